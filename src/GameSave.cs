using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;

#endif

// Holds all game save information.
[Serializable]
public class GameSaveFile
{
    // This is so I can view my save file properly in notepad.
    public GameSaveFile(List<GameSave> gameSaves) => GameSaves = gameSaves;

    // Public properties.
    public short Version = 26;
    public List<GameSave> GameSaves = new List<GameSave>();
} // End of GameSaveFile

// Holds information about a game save.
[Serializable]
public class GameSave
{
    public int GetPlayerCount()
    {
        if (TurnSaves is not null && TurnSaves.Count > 0)
        {
            return TurnSaves[0].PlayerCount;
        }

        return 0;
    }

    // Public properties.
    public PartyGameMode GameMode;
    public string GameOwnerName = "Default";
    public ulong[] LobbyOptions = new ulong[8];
    public List<TurnSave> TurnSaves = new List<TurnSave>();
} // End of GameSave

// Holds information about the end of a turn.
[Serializable]
public class TurnSave
{
    // Public properties.
    // Put strings at the top of the struct so it shows in notepad.
    public string SaveTime = DateTime.Now.ToString("O");
    public int CurrentTurnNumber;
    public int ShellGameSeed;
    public short[] GoalNodeIDs;

    // Inventory Stuff.
    public List<WeaponCacheSave> WeaponCaches;

    // Key stuff
    public int CurrentKeyID;

    // Dark Udjat stuff
    public bool IsBoardEventActive;
    public int BoardEventValue1;
    public int BoardEventValue2;

    // Map stuff
    public byte RandomMapIndex;
    public int RandomMapSeed;

    public KeySave[] DroppedKeys;

    // Player stuff.
    public List<PlayerSave> Players = new List<PlayerSave>();
    public byte PlayerCount;

    // Reaper stuff
    public ReaperNode[] ReaperNodes;
    public List<SerializedStatInfo> PlayerStatistics = new List<SerializedStatInfo>();

    // Persistent scene items
    public byte[] PersistentItems;

    // Initialized to zero to avoid strange lag spike right after final turn checkpoint
    public Vector3 PummelKillerPosition = Vector3.zero;
} // End of TurnSave

// Holds information about a player.
[Serializable]
public class PlayerSave
{
    // Public properties.
    public string PlayerName = "DefaultPlayer";
    public byte TeamID;

    public byte SlotColor;
    public byte SlotSkin;
    public byte SlotHat = 0x26;
    public byte SlotCape;

    public byte BotDifficulty;

    public int TurnOrderRoll;

    public short Health = 30;
    public short Gold = 35;
    public byte GoalScore;

    public short CurrrentNodeID;

    public bool IsCactusActive;

    // NEW! Quad items or items that need to be consumed after a minigame.
    public List<ulong> PostMinigameItemIDs = new List<ulong>();
    public List<InventoryItemSave> Inventory = new List<InventoryItemSave>();
} // End of PlayerSave

[Serializable]
public class WeaponCacheSave
{
    public short NodeID;
    public ulong ItemID;
}

[Serializable]
public class ReaperNode
{
    public short NodeID;
    public byte PlayerID;
    public byte Choice;
}

[Serializable]
public class KeySave
{
    public byte PlayerID;
    public int KeyID;
    public short NodeID;
    public int Seed;
}

[Serializable]
public class InventoryItemSave
{
    public ulong ItemID;
    public byte Quantity;
}
