using System;
using UnityEngine;

/// <summary>
/// The screen shown while a minigame loads; its buttons hand their events to it, and the minigame
/// code that listens to ButtonEvent acts on them.
/// </summary>
public class MinigameLoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Raised for each button event the screen receives.
	/// </summary>
	public event Action<MinigameLoadingScreenButtonEvent> ButtonEvent;

	public void DoButtonEvent(MinigameLoadingScreenButtonEvent buttonEvent)
	{
		ButtonEvent?.Invoke(buttonEvent);
	}
}
