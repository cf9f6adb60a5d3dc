/*
 * Turns main menu button events into window changes: each event hides the window it leaves and
 * shows the one it goes to, and any event the switch does not name goes to the base UIController.
 * While this controller is alive, it is published as GameManager.MainMenuUIController.
 */
using UnityEngine;

/// <summary>
/// The main menu's UIController: its buttons' events open and close the menu's windows (the main
/// window, the unlock shop, the loadouts, the workshop browser) and open the mod editor. It holds
/// the on-screen keyboard that text fields use with a controller.
/// </summary>
public class MainMenuUIController : UIController
{
	/// <summary>
	/// The scene that holds the mod editor.
	/// </summary>
	public const string ModEditorSceneName = "ModEditor";

	public OnScreenKeyboardUI onScreenKeyboardUI;

	public UnlockWindowManager unlockWindowManager;

	[SerializeField]
	private MainMenuWindow m_mainWindow;

	[SerializeField]
	private MainMenuWindow m_loadoutWindow;

	[SerializeField]
	private LoadoutWindowManager m_loadoutWindowManager;

	[SerializeField]
	private WorkshopWindowManager m_workshopWindowManager;

	protected override void Awake()
	{
		base.Awake();
		GameManager.MainMenuUIController = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the shared reference only if it still points here, so a controller that
		// registered itself later is not wiped.
		if (GameManager.MainMenuUIController == this)
		{
			GameManager.MainMenuUIController = null;
		}
	}

	public override void DoButtonEvent(MainMenuButtonEventType eventType)
	{
		switch (eventType)
		{
			case MainMenuButtonEventType.None:
				break;
			case MainMenuButtonEventType.GoUnlockWindow:
				m_mainWindow.SetState(MainMenuWindowState.Hidden);
				unlockWindowManager.Show();
				break;
			case MainMenuButtonEventType.LeaveUnlockWindow:
				unlockWindowManager.Hide();
				m_mainWindow.SetState(MainMenuWindowState.Visible);
				break;
			case MainMenuButtonEventType.GoLoadoutWindow:
				m_mainWindow.SetState(MainMenuWindowState.Hidden);
				ShowLoadoutWindow();
				break;
			case MainMenuButtonEventType.LeaveLoadoutWindow:
				HideLoadoutWindow();
				m_mainWindow.SetState(MainMenuWindowState.Visible);
				break;
			case MainMenuButtonEventType.GoUnlockWindowFromLoadoutWindow:
				HideLoadoutWindow();
				unlockWindowManager.Show();
				break;
			case MainMenuButtonEventType.GoLoadoutWindowFromUnlockWindow:
				unlockWindowManager.Hide();
				ShowLoadoutWindow();
				break;
			case MainMenuButtonEventType.GoWorkshopWindow:
				m_mainWindow.SetState(MainMenuWindowState.Hidden);
				m_workshopWindowManager.Show();
				break;
			case MainMenuButtonEventType.LeaveWorkshopWindow:
				m_workshopWindowManager.Hide();
				m_mainWindow.SetState(MainMenuWindowState.Visible);
				break;
			case MainMenuButtonEventType.GoModEditorScene:
				// Disabled rather than Hidden keeps the main window on screen without input while
				// the editor scene opens.
				m_mainWindow.SetState(MainMenuWindowState.Disabled);
				GameManager.OpenScene(ModEditorSceneName);
				break;
			// Any event not named above, such as VoteUpWorkshopPopup, goes to UIController's
			// handling.
			default:
				base.DoButtonEvent(eventType);
				break;
		}
	}

	private void ShowLoadoutWindow()
	{
		m_loadoutWindow.SetState(MainMenuWindowState.Visible);
		// The window is made visible before its manager prepares it. HideLoadoutWindow runs the
		// reverse order, cleaning up before it hides the window.
		m_loadoutWindowManager.Prepare();
	}

	private void HideLoadoutWindow()
	{
		m_loadoutWindowManager.Cleanup();
		m_loadoutWindow.SetState(MainMenuWindowState.Hidden);
	}
}
