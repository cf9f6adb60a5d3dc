using Rewired;
using UnityEngine;
using UnityEngine.UI; //UI is where buttons and text boxes are stored.

public class ToggleInteractableWhenUsingController : MonoBehaviour
{
	[SerializeField]
	private Selectable m_selectable;

	private Player m_player;
	
	private void Start()
	{
		//If Rewired is ready,
		if (ReInput.isReady)
		{
			//m_player is set to the first player.
			this.m_player = ReInput.players.GetPlayer(0);
			//run OnControllerChanged whenever the player's last active controller changes.
			this.m_player.controllers.AddLastActiveControllerChangedDelegate(new PlayerActiveControllerChangedDelegate(this.OnControllerChanged));
			//run it once manually for the current controller.
			this.OnControllerChanged(this.m_player, this.m_player.controllers.GetLastActiveController());
		}
	}

	private void OnControllerChanged(Player player, Controller controller)
	{
		//use the controller's type; without a controller, the first player is treated as using the mouse and anyone else as using a joystick.
		ControllerType controllerType = ((controller!=null) ? controller.type : ((player.id == 0) ? ControllerType.Mouse : ControllerType.Joystick));
		//the target is interactable unless a joystick is used.
		this.m_selectable.interactable = (controllerType != ControllerType.Joystick);
	}

	//When this script is destroyed,
	private void OnDestroy()
	{
		if (this.m_player != null)
		{
			//stop listening for controller changes.
			this.m_player.controllers.RemoveLastActiveControllerChangedDelegate(new PlayerActiveControllerChangedDelegate(this.OnControllerChanged));
		}
	}
}
