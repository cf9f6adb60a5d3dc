using UnityEngine;
using UnityEngine.UI; //UI is where buttons and text boxes are stored.
using WELLAVIO.Net;

/// <summary>
/// The button is shown only for workshop minigames.
/// </summary>
public class SkipMinigameButton : MonoBehaviour
{
	//create a variable of type 'Button' named 'm_button'
	private Button m_button;
	
	private void Start()
	{
		//'m_button' gets set to the first button it finds in itself (ie the object the script is attached to) or its children.
		m_button = GetComponentInChildren<Button>(true);
	}
	
	private void Update()
	{
		//if there is a minigame, it has a definition, and that minigame comes from the workshop (ie the minigame is modded),
		bool isWorkshopMinigame = GameManager.Minigame != null && GameManager.CurrentMinigameDef != null && GameManager.CurrentMinigameDef.IsWorkshopNotInternal;
		
		//the button is only shown for workshop minigames.
		m_button.gameObject.SetActive(isWorkshopMinigame);
		
		// Only the server can click it, and only while a minigame is running. Clients always get a
		// disabled button.
		if (isWorkshopMinigame && NetSystem.IsServer && GameManager.Minigame != null && GameManager.Minigame.IsMinigameRunning)
		{
			//this makes it so the button is unclickable if the thing itsn't the server.
			m_button.interactable = true;
			return;
		}
		m_button.interactable = false;
	}
}
