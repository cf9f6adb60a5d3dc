using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Represents a single "player" in the social menu. Can be a party member, a friend (online or offline), or a recently-played-with user.
/// </summary>
public class SocialMenuPlayer : MonoBehaviour
{
	#region Private Variables
	[SerializeField]
	private Image m_background;
	[SerializeField]
	private Image m_border;
	[SerializeField]
	private Text m_playerName;
	[SerializeField]
	private Image m_icon;

	/// <summary>
	/// The background color of this data chunk
	/// </summary>
	[SerializeField]
	private Color m_backgroundColor;
	/// <summary>
	/// The border color of this data chunk
	/// </summary>
	[SerializeField]
	private Color m_borderColor;
	/// <summary>
	/// the background color of this data chunk if its selected
	/// </summary>
	[SerializeField]
	private Color m_selectedBackgroundColor;
	/// <summary>
	/// the border color of this data chunk if its selected
	/// </summary>
	[SerializeField]
	private Color m_selectedBorderColor;
	/// <summary>
	/// The default color of the text if not in game
	/// </summary>
	[SerializeField]
	private Color m_defaultColor;

	/// <summary>
	/// The user data we have associated to this card.
	/// </summary>
	private IPlatformOnlineUser m_onlineUser;

	/// <summary>
	/// The current color of the card.
	/// </summary>
	private Color m_playerColor;
	#endregion // Private Variables

	#region Unity Functions
	/// <summary>
	/// The cached colour starts at the default, so a card reads as not in game before any user is
	/// assigned.
	/// </summary>
	public void Awake()
	{
		m_playerColor = m_defaultColor;
	}
	#endregion // Unity Functions

	/// <summary>
	/// Sets the player selectable state data.
	/// </summary>
	/// <param name="selected"></param>
	public void SetSelected(bool selected)
	{
		this.m_background.color = selected ? m_selectedBackgroundColor : m_backgroundColor;
	}

	/// <summary>
	/// Sets the user data for the card.
	/// </summary>
	public void SetUser(IPlatformOnlineUser user)
	{
		m_onlineUser = user;
		m_playerName.text = user.GetName();
		// Refresh at once so a reused card does not keep the previous user's in-game colour.
		OnPlayerStateChanged();
	}

	/// <summary>
	/// A listener function for update calls to the player state.
	/// </summary>
	public void OnPlayerStateChanged()
	{
		// Reset first, so a user no longer found below falls back to the default colour.
		SetPlayerColor(m_defaultColor);

		// If we have saved user data, load it in.
		if (m_onlineUser != null)
		{
			// Attempt to find the user in
			for (int i = 0; i < GameManager.PlayerList.Count; ++i)
			{
				if (GameManager.PlayerList != null && GameManager.PlayerList[i] != null)
				{
					// Matching is by display name, so the first player in the list with an equal
					// name supplies the colour.
					if (GameManager.PlayerList[i].Name == m_onlineUser.GetName())
					{
						SetPlayerColor(GameManager.PlayerList[i].Color.uiColor);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// The icon and name text always share one colour.
	/// </summary>
	private void SetPlayerColor(Color color)
	{
		m_playerColor = color;
		m_icon.color = m_playerColor;
		m_playerName.color = m_playerColor;
	}
}
