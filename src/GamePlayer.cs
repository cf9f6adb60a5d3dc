using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// One player taking part in the game. Platform services take it to tell whose achievement or
/// record a call is for.
/// </summary>
public class GamePlayer
{
    /// <summary>Index of the player among all players of the game (its slot).</summary>
    public short GlobalID { get; private set; }
    /// <summary>Index among the human players of this machine; -1 for an AI player.</summary>
    public short LocalIDNoAI { get; private set; }
    public string Name { get; set; }
    public PlayerColor Color { get; set; }
    public bool IsAI { get; private set; }
    public bool IsLocalPlayer { get; private set; }
    public BotDifficulty Difficulty { get; set; }
    /// <summary>The input player that this player reads its input from.</summary>
    public Rewired.Player RewiredPlayer { get; set; }
    /// <summary>The machine that owns this player.</summary>
    public NetPlayer NetOwner { get; set; }
    public GameTeam GameTeam { get; set; }
    /// <summary>The score of the current minigame, which its results are placed by.</summary>
    public int MinigameScore { get; set; }
    /// <summary>The player's piece on the game board.</summary>
    public BoardPlayer BoardObject { get; set; }

    public GamePlayer(short globalID, short localIDNoAI, string name, PlayerColor color, bool isAI, bool isLocalPlayer)
    {
        GlobalID = globalID;
        LocalIDNoAI = localIDNoAI;
        Name = name;
        Color = color;
        IsAI = isAI;
        IsLocalPlayer = isLocalPlayer;
    }
}
