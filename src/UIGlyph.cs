using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows which input presses an action for a player: the keyboard action while the player's last
/// active controller is the keyboard or mouse, the joystick action otherwise.
/// </summary>
public class UIGlyph : MonoBehaviour
{
	public InputDetails inputDetails = new InputDetails();

	[SerializeField]
	private Text m_label;

	private Player m_player;

	private ControllerType m_shownControllerType = (ControllerType)(-1);

	public void SetPlayer(Player player)
	{
		m_player = player;
		ForceUpdateGlyph();
	}

	private void Update()
	{
		if (CurrentControllerType() != m_shownControllerType)
		{
			ForceUpdateGlyph();
		}
	}

	public void ForceUpdateGlyph()
	{
		m_shownControllerType = CurrentControllerType();
		bool joystick = m_shownControllerType == ControllerType.Joystick || m_shownControllerType == ControllerType.Custom;
		if (m_label != null)
		{
			m_label.text = joystick ? inputDetails.joystickAction : inputDetails.keyboardAction;
		}
	}

	private ControllerType CurrentControllerType()
	{
		if (m_player == null)
		{
			return ControllerType.Keyboard;
		}
		Controller controller = m_player.controllers.GetLastActiveController();
		return controller != null ? controller.type : ControllerType.Keyboard;
	}
}
