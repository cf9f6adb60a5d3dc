using System.Collections.Generic;

/// <summary>
/// The rules a party plays with: the general board settings and the minigames switched off.
/// </summary>
public class Ruleset
{
    /// <summary>
    /// General board rules.
    /// </summary>
    public class GeneralRules
    {
        /// <summary>
        /// Ended rounds until a weapons cache appears.
        /// </summary>
        public int WeaponsCacheRespawnTurns = 3;

        public override string ToString()
        {
            return $"WeaponsCacheRespawnTurns: {WeaponsCacheRespawnTurns}";
        }
    }

    /// <summary>
    /// Which minigames are played: every minigame is, except the workshop ones switched off here.
    /// </summary>
    public class MinigameRules
    {
        /// <summary>
        /// Published file IDs of the workshop minigames switched off.
        /// </summary>
        public List<ulong> DisabledMinigames = new List<ulong>();

        public bool IsMinigameEnabled(MinigameDefinition minigame)
        {
            return minigame != null && !DisabledMinigames.Contains(minigame.publishedFileId);
        }

        /// <summary>
        /// Whether the ruleset names the workshop minigame.
        /// </summary>
        public bool IsMinigameInRuleset(ulong publishedFileId)
        {
            return DisabledMinigames.Contains(publishedFileId);
        }

        public override string ToString()
        {
            return $"DisabledMinigames: {DisabledMinigames.Count}";
        }
    }

    public string Name = "Default";
    public GeneralRules General = new GeneralRules();
    public MinigameRules Minigames = new MinigameRules();

    public override string ToString()
    {
        return $"{Name}\n{General}\n{Minigames}";
    }
}
