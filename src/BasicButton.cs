using UnityEngine;

/// <summary>
/// Menu button that hands its OnClickEvent to the UIController when pressed.
/// </summary>
public class BasicButton : BasicButtonBase
{
	[Header("Basic Button Vars")]
	public MainMenuButtonEventType OnClickEvent;

	public override void OnSubmit()
	{
		GameManager.UIController.DoButtonEvent(OnClickEvent);
		base.OnSubmit();
	}
}
