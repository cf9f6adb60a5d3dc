using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board game's part of the game state: the map being played and the maps on offer, the board
/// and its controllers, the items, the party's game mode and the saved game to continue.
/// </summary>
public static partial class GameManager
{
    private static readonly List<MapDetails> s_maps = new List<MapDetails>();
    private static readonly ItemList s_itemList = new ItemList();

    /// <summary>
    /// The controller of the board game being played; null when no board is loaded.
    /// </summary>
    public static GameBoardController Board { get; set; }

    /// <summary>
    /// The map chosen for (or played in) the board game.
    /// </summary>
    public static MapDetails CurMap { get; set; }

    /// <summary>
    /// The root object of the loaded board scene.
    /// </summary>
    public static GameObject BoardRoot { get; set; }

    public static KeyController KeyController { get; set; }

    /// <summary>
    /// The loading screen shown while a board game loads.
    /// </summary>
    public static BoardLoadScreen LoadScreen { get; set; }

    /// <summary>
    /// The party is playing the board game or minigames only.
    /// </summary>
    public static PartyGameMode partyGameMode = PartyGameMode.BoardGame;

    /// <summary>
    /// A saved game to continue when the next board game starts; the board clears it once read.
    /// </summary>
    public static GameSave SaveToLoad { get; set; }

    /// <summary>
    /// The rules the party plays with.
    /// </summary>
    public static RulesetManager RulesetManager { get; } = new RulesetManager();

    public static ItemList ItemList
    {
        get { return s_itemList; }
    }

    public static void AddMap(MapDetails map)
    {
        if (!s_maps.Contains(map))
        {
            s_maps.Add(map);
        }
    }

    public static void RemoveMap(MapDetails map)
    {
        s_maps.Remove(map);
        if (CurMap == map)
        {
            CurMap = null;
        }
    }

    public static void AddItem(ItemDetails item)
    {
        s_itemList.Add(item);
    }

    public static void RemoveItem(ItemDetails item)
    {
        s_itemList.Remove(item);
    }
}
