/// <summary>
/// The colours a minigame team is shown in; the value indexes UIMinigameTeam.team_colors.
/// </summary>
public enum MinigameTeamColor
{
    Red,
    Blue,
    Green,
    Yellow
}
