using UnityEngine;

/// <summary>
/// Describes one minigame: its names, player counts, the scene and prefabs that run it, the
/// screenshot and input help shown before it starts, and how its scores are shown.
/// </summary>
public class MinigameDefinition : ScriptableObject
{
    public string minigameName = "Minigame";
    public string description = "Minigame Description";
    public string minigameNameToken = "MinigameName";
    public string descriptionToken = "DescriptionName";
    public int MinigameID;
    /// <summary>The scene that holds the minigame's controller and world.</summary>
    public string sceneName;
    public string minigameControllerPfbPath;
    public string minigamePlayerPfbPath;
    public int minPlayers = 2;
    public int maxPlayers = 8;
    public Texture2D screenshotTexture;
    public string screenshotTextureGuid;
    public InputHelp inputHelp = new InputHelp();
    public bool pointsVisibleInUI = true;
    public bool hidePlayerPointsInTeamMode;
    public bool showUIHealthBar;
    public bool isWorkshop;
    public bool isInternalMod;
    public ulong publishedFileId;

    /// <summary>
    /// True for a minigame that came from the workshop rather than with the game.
    /// </summary>
    public bool IsWorkshopNotInternal => isWorkshop && !isInternalMod;
}
