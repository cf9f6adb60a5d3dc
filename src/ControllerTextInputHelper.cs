/*
 * Lets a controller user fill a parent InputField through an on-screen keyboard. A click hides the
 * parent MainMenuWindow and opens the keyboard with this helper; Finish writes the
 * profanity-filtered text into the field and Cancel does not, and both show the window again.
 * While the component is disabled, its button is made non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerTextInputHelper : MonoBehaviour
{
	private Button button;

	private MainMenuWindow mainMenuWindow;

	private InputField inputField;

	private bool m_wasButtonInteractable;

	private void Start()
	{
		mainMenuWindow = GetComponentInParent<MainMenuWindow>();
		inputField = GetComponentInParent<InputField>();
		button = GetComponent<Button>();
	}

	private void OnDisable()
	{
		if (button != null)
		{
			m_wasButtonInteractable = button.interactable;
			button.interactable = false;
		}
	}

	/// <summary>
	/// On the first enable Start has not run yet, so button is still null and nothing is restored.
	/// </summary>
	private void OnEnable()
	{
		if (button != null)
		{
			button.interactable = m_wasButtonInteractable;
		}
	}

	public void OnClick()
	{
		mainMenuWindow.SetState(MainMenuWindowState.Disabled);
		GameManager.MainMenuUIController.onScreenKeyboardUI.Show(this);
	}

	/// <summary>
	/// Any result other than Success is handled as a cancel, so the field keeps its previous text.
	/// </summary>
	private void OnTextInputComplete(SanitizeTextResultCode result, string text)
	{
		if (result.Equals(SanitizeTextResultCode.Success))
		{
			Finish(text);
		}
		else
		{
			Cancel();
		}
	}

	public void Finish(string text)
	{
		inputField.text = text.FilterProfanityInString();
		mainMenuWindow.SetState(MainMenuWindowState.Visible);
	}

	public void Cancel()
	{
		mainMenuWindow.SetState(MainMenuWindowState.Visible);
	}
}
