using UnityEngine;

/// <summary>
/// The minigames that come with the game: the asset keys of their definitions.
/// </summary>
public class BuiltInMinigameList : ScriptableObject
{
    public string[] minigames = new string[0];
}
