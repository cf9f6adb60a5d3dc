/*
 * Holds a team built from a GameTeamData asset and tracks its members. Each member's
 * GamePlayer.GameTeam is kept pointing back at this team. Gold and goal score are read from the
 * first member's board object. UpdateTeamResourcesFromPlayer copies one member's gold, trophies
 * and inventory to the rest. Four member colour variants are derived from the team colour by
 * shifting hue, saturation and value.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameTeam {

    private readonly GameTeamData m_teamData;
    public string TeamName => I2.Loc.LocalizationManager.GetTranslation(m_teamData.TeamName);
    public byte TeamID => m_teamData.TeamID;
    public PlayerColor TeamColor => m_teamData.TeamColor.Color;
    public Sprite TeamEmblem => m_teamData.TeamSprite;
    public int CurrentScorePosition;
    private readonly List<GamePlayer> m_teamMembers;
    /// <summary>
    /// Four colour variants indexed by member order, replaced by the constructor's result.
    /// </summary>
    private readonly List<PlayerColor> m_teamMemberColors = new List<PlayerColor>();

    /// <summary>
    /// Sum of members' minigame scores; 0 for an empty team.
    /// </summary>
    public int GetTeamMinigameScore() {
        int score = 0;
        foreach (GamePlayer member in m_teamMembers) {
            score += member.MinigameScore;
        }
        return score;
    }

    public GameTeam(GameTeamData data) {
        m_teamData = data;
        m_teamMembers = new List<GamePlayer>();
        m_teamMemberColors = CalculatePlayerColors();
    }

    /// <summary>
    /// Already a member: nothing happens. Otherwise the player leaves any other team first, so they
    /// belong to one team at a time.
    /// </summary>
    public void AddTeamMember(GamePlayer member) {
        if (!m_teamMembers.Contains(member)) {
            if (member.GameTeam != null && member.GameTeam != this) {
                member.GameTeam.RemoveTeamMember(member);
            }
            m_teamMembers.Add(member);
            member.GameTeam = this;
        }
    }

    /// <summary>
    /// Also clears the player's back-reference; a non-member only logs an error.
    /// </summary>
    public void RemoveTeamMember(GamePlayer member) {
        if (m_teamMembers.Contains(member)) {
            m_teamMembers.Remove(member);
            member.GameTeam = null;
        } else {
            Debug.LogError("Team " + this.TeamName + " doesn't contain " + member.Name + " so they can't be removed.");
        }
    }

    public void ClearPlayers() {
        // Works on a copy because RemoveTeamMember shrinks m_teamMembers.
        List<GamePlayer> membersCopy = new List<GamePlayer>(m_teamMembers);
        for (int i = 0; i < membersCopy.Count; i++) {
            this.RemoveTeamMember(membersCopy[i]);
        }
    }

    /// <summary>
    /// Resources are shared, so the first member's board stands for the team; 0 when there are no
    /// members or no board.
    /// </summary>
    public int GetGold() {
        if (m_teamMembers.Count > 0) {
            BoardPlayer cachedBoard = m_teamMembers[0].BoardObject;
            if (cachedBoard != null) {
                return cachedBoard.Gold;
            }
        }
        return 0;
    }

    public int GetGoalScore() {
        if (m_teamMembers.Count > 0) {
            BoardPlayer cachedBoard = m_teamMembers[0].BoardObject;
            if (cachedBoard != null) {
                return cachedBoard.GoalScore;
            }
        }
        return 0;
    }

    /// <summary>
    /// Every other member's BoardObject must be non-null, as must the source player's.
    /// </summary>
    public void UpdateTeamResourcesFromPlayer(GamePlayer player) {
        foreach (GamePlayer member in m_teamMembers) {
            if (member != player) {
                member.BoardObject.SetGoldCount(player.BoardObject.Gold, false);
                member.BoardObject.SetTrophyCount(player.BoardObject.GoalScore, false);
                member.BoardObject.SetInventory(player.BoardObject.inventory.GetData(), false);
            }
        }
    }

    public bool IsInTeam(GamePlayer player) {
        return m_teamMembers.Contains(player);
    }

    /// <summary>
    /// Returns a copy, so callers cannot change membership through it.
    /// </summary>
    public List<GamePlayer> GetTeamMembers() {
        return new List<GamePlayer>(m_teamMembers);
    }

    public int GetTeamMemberCount() {
        return m_teamMembers.Count;
    }

    /// <summary>
    /// The fifth and later members clamp to the last variant; non-members get the base team colour.
    /// </summary>
    public PlayerColor GetPlayerColor(GamePlayer player) {
        int playerIndex = m_teamMembers.IndexOf(player);
        if (playerIndex != -1) {
            return m_teamMemberColors[Mathf.Clamp(playerIndex, 0, m_teamMemberColors.Count - 1)];
        }
        return m_teamData.TeamColor.Color;
    }

    private List<PlayerColor> CalculatePlayerColors() {
        List<PlayerColor> teamMemberColors = new List<PlayerColor>();
        for (int i = 0; i < 4; i++) {
            teamMemberColors.Add(CalculatePlayerColor(i));
        }
        return teamMemberColors;
    }

    private PlayerColor CalculatePlayerColor(int offset) {
        // Starts from the base colour so other fields carry over; the outline colour stays
        // unshifted.
        PlayerColor playerColor = m_teamData.TeamColor.Color;

        playerColor.uiColor = CreateOffsetColor(m_teamData.TeamColor.Color.uiColor, offset);
        playerColor.skinColor1 = CreateOffsetColor(m_teamData.TeamColor.Color.skinColor1, offset);
        playerColor.skinColor2 = CreateOffsetColor(m_teamData.TeamColor.Color.skinColor2, offset);
        playerColor.textOutlineColor = m_teamData.TeamColor.Color.textOutlineColor;
        return playerColor;
    }

    private Color CreateOffsetColor(Color input, int offset) {
        // Slots 0 to 3 map to offsets 0, 1, -1, 2. For offset 1, hue drops 0.02, saturation rises
        // 0.05 and value drops 0.1.
        offset = new int[] {0, 1, -1, 2}[Mathf.Clamp(offset, 0, 3)];
        Color.RGBToHSV(input, out float h, out float s, out float v);
        h = h - 0.02f * offset;
        // Wraps hue past 1, e.g. 0.99 + 0.02 = 1.01 becomes 0.01.
        h = h % 1;
        s = s + 0.05f * offset;
        s = Mathf.Clamp(s, 0f, 1f);
        v = v - 0.1f * offset;
        v = Mathf.Clamp(v, 0f, 1f);
        return Color.HSVToRGB(h, s, v);
    }
}
