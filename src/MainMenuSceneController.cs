using System;
using UnityEngine;

/// <summary>
/// Object of the main menu scene that tells listeners the game has (re)entered the main menu, for
/// instance to ask for a vote on the workshop map or minigame just played.
/// </summary>
public class MainMenuSceneController : MonoBehaviour
{
	/// <summary>
	/// Raised once each time the main menu scene starts.
	/// </summary>
	public static event Action OnEnterMainMenu;

	private void Start()
	{
		GameManager.CurState = GameState.MainMenu;
		OnEnterMainMenu?.Invoke();
	}
}
