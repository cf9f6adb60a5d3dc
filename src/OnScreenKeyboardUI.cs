using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's on-screen keyboard for text fields used with a controller. Show opens it for a
/// field's ControllerTextInputHelper; its keys type into the text, and Submit or Cancel hand the
/// result back to that helper and close the keyboard.
/// </summary>
public class OnScreenKeyboardUI : MonoBehaviour
{
	[SerializeField]
	private MainMenuWindow m_window;

	[SerializeField]
	private Text m_textLabel;

	[SerializeField]
	private int m_maxLength = 64;

	private ControllerTextInputHelper m_helper;

	private string m_text = "";

	public string Text
	{
		get { return m_text; }
	}

	public void Show(ControllerTextInputHelper helper)
	{
		m_helper = helper;
		SetText("");
		m_window.SetState(MainMenuWindowState.Visible);
	}

	public void TypeCharacter(string character)
	{
		if (m_text.Length + character.Length <= m_maxLength)
		{
			SetText(m_text + character);
		}
	}

	public void Backspace()
	{
		if (m_text.Length > 0)
		{
			SetText(m_text.Substring(0, m_text.Length - 1));
		}
	}

	public void Submit()
	{
		ControllerTextInputHelper helper = Close();
		if (helper != null)
		{
			helper.Finish(m_text);
		}
	}

	public void Cancel()
	{
		ControllerTextInputHelper helper = Close();
		if (helper != null)
		{
			helper.Cancel();
		}
	}

	private ControllerTextInputHelper Close()
	{
		ControllerTextInputHelper helper = m_helper;
		m_helper = null;
		m_window.SetState(MainMenuWindowState.Hidden);
		return helper;
	}

	private void SetText(string text)
	{
		m_text = text;
		if (m_textLabel != null)
		{
			m_textLabel.text = text;
		}
	}
}
