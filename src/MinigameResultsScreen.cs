using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen shown after a minigame: one row per player in placement order (name, score,
/// placement, and in a board game the gold and item won) or, in teams, one panel per team. It
/// closes itself after showTime seconds and the minigame is left.
/// </summary>
public class MinigameResultsScreen : MonoBehaviour
{
    public UIMinigameResultsPlayerResult playerResultPrefab;
    public UIMinigameResultsTeamResult teamResultPrefab;
    public Transform resultParent;
    /// <summary>Seconds the results stay on screen.</summary>
    public float showTime = 5f;

    private readonly List<UIMinigameResultsPlayerResult> m_playerResults = new List<UIMinigameResultsPlayerResult>();
    private readonly List<UIMinigameResultsTeamResult> m_teamResults = new List<UIMinigameResultsTeamResult>();
    private MinigameResults m_results;
    private float m_timeLeft;

    public MinigameResults Results => m_results;
    public List<UIMinigameResultsPlayerResult> PlayerResults => m_playerResults;
    public List<UIMinigameResultsTeamResult> TeamResults => m_teamResults;

    public void Show(MinigameResults results)
    {
        m_results = results;
        // Restarts the countdown on every Show.
        m_timeLeft = showTime;
        bool isBoardGame = GameManager.partyGameMode == PartyGameMode.BoardGame;
        // Points show when there is no current minigame definition.
        bool pointsVisible = GameManager.CurrentMinigameDef == null || GameManager.CurrentMinigameDef.pointsVisibleInUI;

        if (GameManager.PlayingTeamMode)
        {
            // teams, teamPlacements and teamGold are read by the same index, so they must be the
            // same length.
            for (int i = 0; i < results.teams.Count; i++)
            {
                UIMinigameResultsTeamResult teamResult = Instantiate(teamResultPrefab, resultParent, false);
                teamResult.SetTeam(results.teams[i], results);
                teamResult.SetTeamPlacement(results.teamPlacements[i]);
                teamResult.SetGold(results.teamGold[i]);
                teamResult.SetMinigameScoreVisible(pointsVisible);
                teamResult.BeginAnimation();
                m_teamResults.Add(teamResult);
            }
            // In team mode no player rows are made.
            return;
        }

        // players, placements, gold and itemIDs are parallel lists by index. Rows are added to the
        // ones already there: the lists are never cleared.
        for (int i = 0; i < results.players.Count; i++)
        {
            GamePlayer player = results.players[i];
            UIMinigameResultsPlayerResult playerResult = Instantiate(playerResultPrefab, resultParent, false);
            playerResult.SetName(player);
            playerResult.SetScore(player);
            playerResult.SetMinigameScore(player.MinigameScore);
            playerResult.SetMinigameScoreVisible(pointsVisible);
            playerResult.SetPlacementContainerActive(true);
            playerResult.SetPlacement(results.placements[i]);
            // The gold text is set in every mode, but its container is shown only in a board game.
            playerResult.SetGoldItemContainerActive(isBoardGame);
            playerResult.SetGoldText(results.gold[i].ToString());
            playerResult.ItemImageSetActive(results.itemIDs[i] != MinigameItemLootTable.NoItem);
            m_playerResults.Add(playerResult);
        }
    }

    private void Update()
    {
        // Nothing counts down before Show.
        if (m_results == null)
        {
            return;
        }
        m_timeLeft -= Time.deltaTime;
        if (m_timeLeft <= 0f)
        {
            // Cleared first so the minigame is ended only once. Destroy only takes effect at the
            // end of the frame.
            m_results = null;
            Destroy(gameObject);
            GameManager.EndMinigame();
        }
    }
}
