/// <summary>
/// Reports every achievement as unlocked for any ID and any player.
/// </summary>
public class SwitchAchievementManager : PlatformAchievementManager
{
    public override bool HasUnlockedAchievement(string achievementID, GamePlayer gamePlayer = null)
    {
        return true;
    }
}
