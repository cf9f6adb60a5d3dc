/*
 * Draws a team's entry on the board scoreboard through IScoreUI: colour, name, gold, trophy count,
 * a placement badge and one row per registered player. Setup draws the team info and calls
 * UpdateStats. RegisterPlayer adds rows that UpdateStats and UpdateNames then refresh. Height
 * grows with the row count, and the Y position is read and written through the anchored position
 * so a caller can stack entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITeamScore : MonoBehaviour, IScoreUI
{
    [SerializeField]
    private Text m_goldText;
    [SerializeField]
    private Text m_trophyText;
    [SerializeField]
    private Text m_nameText;
    [SerializeField]
    private Image m_colorImage;
    [SerializeField]
    private List<Image> m_playerIconImages;
    [SerializeField]
    private Transform m_playerListingsParent;
    [SerializeField]
    private GameObject m_teamPlayerUIPrefab;
    [SerializeField]
    private GameObject[] m_placements;

    private GameTeam m_team;

    private RectTransform m_rectTransform;

    private readonly List<UITeamPlayerScore> m_playerUIs = new List<UITeamPlayerScore>();

    public int Gold { get { return m_team.GetGold(); } }

    public int GoalScore { get { return m_team.GetGoalScore(); } }

    public GameTeam Team { get { return m_team; } }

    public void Setup(GameTeam team, int position)
    {
        m_rectTransform = GetComponent<RectTransform>();

        m_team = team;

        Color teamColor = team.TeamColor.uiColor;
        m_colorImage.color = teamColor;
        m_nameText.text = team.TeamName;

        for (int i = 0; i < m_playerIconImages.Count; i++)
        {
            m_playerIconImages[i].color = teamColor;
            // Icons past the member count are hidden. For example, 2 members with 4 icons show
            // only the first two.
            m_playerIconImages[i].enabled = i < m_team.GetTeamMemberCount();
        }

        UpdateStats(position);
    }

    public void UpdateStats(int position)
    {
        // Hides the badge at the team's previously stored position, shows the new one, then stores
        // the new position on the team. Both positions must be valid indices into m_placements.
        m_placements[m_team.CurrentScorePosition].SetActive(false);
        m_placements[position].SetActive(true);
        m_team.CurrentScorePosition = position;

        m_goldText.text = $"{Gold}";
        m_trophyText.text = $"{GoalScore}";

        foreach (UITeamPlayerScore ui in m_playerUIs)
        {
            ui.UpdateStats();
        }
    }

    public void UpdateNames()
    {
        foreach (UITeamPlayerScore ui in m_playerUIs)
        {
            ui.UpdateName();
        }
    }

    public void RegisterPlayer(GamePlayer player)
    {
        UITeamPlayerScore uiPlayer = Instantiate(m_teamPlayerUIPrefab, m_playerListingsParent).GetComponent<UITeamPlayerScore>();
        uiPlayer.Setup(player);
        m_playerUIs.Add(uiPlayer);
    }

    public void SetIsTurn(GamePlayer player, bool isTurn) { }

    public float GetUIHeight()
    {
        // Height is 75 plus 34 per player row. For example, 3 rows give 177.
        return 75 + 34 * m_playerUIs.Count;
    }

    public float GetYPosition()
    {
        return m_rectTransform.anchoredPosition.y;
    }

    public void SetYPosition(float y)
    {
        m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x, y);
    }

    public int GetPlacement()
    {
        return m_team.CurrentScorePosition;
    }
}
