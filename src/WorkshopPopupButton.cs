/*
 * Forwards this button's configured event to the WorkshopVotePopup found in Start on this object
 * or a parent, then runs the base submit handling.
 */
using UnityEngine;

public class WorkshopPopupButton : BasicButtonBase
{
	[Header("Basic Button Vars")]
	public MainMenuButtonEventType OnClickEvent;
	
	protected override void Start()
	{
		//So the button works regardless of its local object position.
		m_workshopVotePopup = GetComponentInParent<WorkshopVotePopup>();
		base.Start();
	}

	public override void OnSubmit()
	{
		m_workshopVotePopup.HandleButtonPress(OnClickEvent);
		base.OnSubmit();
	}

	public override void Update()
	{
		base.Update();
	}

	private WorkshopVotePopup m_workshopVotePopup;
}
