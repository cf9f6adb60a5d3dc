using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's slot in the multiplayer lobby. The on-screen keyboard's keys type into the slot's
/// player name: letters, digits and space add a character, Backspace and Delete remove the last one.
/// </summary>
public class UIMultiplayerLobbySlot : MonoBehaviour
{
	[SerializeField]
	private Text m_nameText;

	[SerializeField]
	private int m_maxNameLength = 16;

	private string m_playerName = "";

	public string PlayerName
	{
		get { return m_playerName; }
	}

	public void KeyboardPress(KeyboardKeyCode keyCode)
	{
		if (keyCode == KeyboardKeyCode.Backspace || keyCode == KeyboardKeyCode.Delete)
		{
			if (m_playerName.Length > 0)
			{
				SetName(m_playerName.Substring(0, m_playerName.Length - 1));
			}
			return;
		}

		bool typed = keyCode == KeyboardKeyCode.Space
			|| (keyCode >= KeyboardKeyCode.Alpha0 && keyCode <= KeyboardKeyCode.Alpha9)
			|| (keyCode >= KeyboardKeyCode.A && keyCode <= KeyboardKeyCode.Z);
		if (typed && m_playerName.Length < m_maxNameLength)
		{
			// The key codes of these keys are their characters; names begin each word in capitals.
			char c = (char)(int)keyCode;
			if (m_playerName.Length == 0 || m_playerName[m_playerName.Length - 1] == ' ')
			{
				c = char.ToUpperInvariant(c);
			}
			SetName(m_playerName + c);
		}
	}

	private void SetName(string playerName)
	{
		m_playerName = playerName;
		if (m_nameText != null)
		{
			m_nameText.text = playerName;
		}
	}
}
