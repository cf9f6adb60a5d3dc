/*
 * Draws one player's row in a team score panel: name, team-assigned colour, health number and a
 * two-part health bar. Setup stores the player and draws the first values. UpdateStats and
 * UpdateName later redraw from the stored player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITeamPlayerScore : MonoBehaviour
{
    [SerializeField]
    private Text m_nameText;
    [SerializeField]
    private Image m_colorImage;
    [SerializeField]
    private Text m_healthText;
    [SerializeField]
    private Image m_healthBackground1;
    [SerializeField]
    private Image m_healthBackground2;

    private GamePlayer m_player;


    public void Setup(GamePlayer player)
    {
        m_player = player;

        m_nameText.text = player.Name;
        m_colorImage.color = player.GameTeam.GetPlayerColor(player).uiColor;

        m_healthText.text = player.BoardObject.ServerHealth.ToString();

        // The fill is health divided by max health as floats; the cast avoids integer division.
        // For example, 30 of 100 fills 0.3 and the second background fills 0.7, so the two always
        // sum to 1.
        m_healthBackground1.fillAmount = (float)player.BoardObject.ServerHealth / (float)player.BoardObject.maxHealth;
        m_healthBackground2.fillAmount = 1f - m_healthBackground1.fillAmount;
    }

    public void UpdateStats()
    {
        // Setup must have run first. Unlike UpdateName, this does not check m_player for null.
        m_healthText.text = m_player.BoardObject.ServerHealth.ToString();

        m_healthBackground1.fillAmount = (float)m_player.BoardObject.ServerHealth / (float)m_player.BoardObject.maxHealth;
        m_healthBackground2.fillAmount = 1f - m_healthBackground1.fillAmount;
    }

    /// <summary>
    /// Lets us update the name of a player if it has changed since we created/last refreshed.
    /// </summary>
    public void UpdateName()
    {
        if (m_player == null)
        {
            return;
        }

        m_nameText.text = m_player.Name;
    }
}
