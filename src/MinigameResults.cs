/*
 * Works out and transfers the outcome of one minigame round. Players are sorted by score and given
 * tie-aware placements, then gold and one random item per placement; in team mode teams get the
 * same treatment with two item slots each. SetPlayers must run before the gold and item methods,
 * because they read the placements it fills. One side then calls WriteResultsToStream, and the
 * other side builds an instance with the same player count and calls ReadResultsFromStream, which
 * reads the fields in the same order. Every array is index-aligned with the sorted players or
 * teams list, and 255 marks no item.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using RTLTMPro;
using UnityEngine;
using DG.Tweening;
using WELLAVIO.Utility;

public class MinigameResults
{
    public List<GamePlayer> players = new List<GamePlayer>();
    public List<GameTeam> teams = new List<GameTeam>();
    public byte[] placements;
    public byte[] itemIDs;
    public byte[] gold;

    public byte[] teamPlacements;
    public byte[] teamItemIDs;
    public byte[] teamGold;

    private readonly int m_numPlayers;

    // Adjustable settings
    bool m_sameItemsForTiedPlayers = true;
    /// <summary>
    /// When true, the item pass stops at the first player or team slot left at 255, so everyone
    /// below it also keeps 255.
    /// </summary>
    bool m_dontDropItemsForLowerPlacementsIfHigherGotNothing = true;
    /// <summary>
    /// Passed as the last argument of ChooseItemIndex for both players and teams.
    /// </summary>
    bool m_considerPlayersCurrentObtainedItems = true;
    /// <summary>
    /// Indexed by placement, so a solo placement must be 0–7; places 6 and 7 earn nothing.
    /// </summary>
    private readonly byte[] m_solosGoldPerPlacement = new byte[] { 6, 5, 4, 3, 2, 1, 0, 0 };
    /// <summary>
    /// Indexed by team placement, so only placements 0–3 are covered.
    /// </summary>
    private readonly byte[] m_teamGoldPerPlacement = new byte[] { 20, 16, 12, 8 };
    /// <summary>
    /// One table per placement. A lookup starts at the player's own place and moves to later tables
    /// until one has valid items; the last three are empty. Entries with value 255 match the
    /// no-item marker set in the constructor.
    /// </summary>
    readonly MinigameItemLootTable[] m_soloLootTables = new MinigameItemLootTable[]
    {
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(8, 30),
            new LootTableItem<int>(5, 30),
            new LootTableItem<int>(6, 10),
            new LootTableItem<int>(10, 20),
            new LootTableItem<int>(4, 10),
            new LootTableItem<int>(7, 5),
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(7, 20),
            new LootTableItem<int>(4, 20),
            new LootTableItem<int>(3, 20),
            new LootTableItem<int>(9, 10),
            new LootTableItem<int>(2, 5)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(9, 25),
            new LootTableItem<int>(0, 25),
            new LootTableItem<int>(1, 20),
            new LootTableItem<int>(2, 15)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(255, 20),
            new LootTableItem<int>(2, 20)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(255, 40),
            new LootTableItem<int>(2, 20)
        },
        new MinigameItemLootTable(),
        new MinigameItemLootTable(),
        new MinigameItemLootTable(),
    };

    /// <summary>
    /// Tables for team item slot 0, also indexed by placement with fallback to later tables.
    /// </summary>
    readonly MinigameItemLootTable[] m_teamPrimaryLootTables = new MinigameItemLootTable[]
    {
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(8, 30),
            new LootTableItem<int>(5, 30),
            new LootTableItem<int>(10, 20),
            new LootTableItem<int>(6, 10),
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(7, 20),
            new LootTableItem<int>(4, 20),
            new LootTableItem<int>(3, 20),
            new LootTableItem<int>(9, 10)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(2, 25),
            new LootTableItem<int>(9, 25),
            new LootTableItem<int>(0, 25),
            new LootTableItem<int>(1, 20),
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(2, 20),
            new LootTableItem<int>(9, 10),
            new LootTableItem<int>(1, 10)
        }
    };

    /// <summary>
    /// Tables for team item slot 1. The last one is empty, so fourth place can only get this slot
    /// by tying with the team above.
    /// </summary>
    readonly MinigameItemLootTable[] m_teamSecondaryItemLootTables = new MinigameItemLootTable[]
    {
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(5, 10),
            new LootTableItem<int>(3, 10),
            new LootTableItem<int>(4, 10),
            new LootTableItem<int>(7, 5),
            new LootTableItem<int>(9, 5)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(255, 30),
            new LootTableItem<int>(7, 20),
            new LootTableItem<int>(4, 20),
            new LootTableItem<int>(3, 20),
            new LootTableItem<int>(9, 10),
            new LootTableItem<int>(2, 10)
        },
        new MinigameItemLootTable()
        {
            new LootTableItem<int>(255, 100),
            new LootTableItem<int>(9, 20),
            new LootTableItem<int>(4, 20),
            new LootTableItem<int>(2, 15),
            new LootTableItem<int>(1, 10),
        },
        new MinigameItemLootTable()
    };

    public MinigameResults(int numPlayers)
    {
        m_numPlayers = numPlayers;
        placements = new byte[numPlayers];
        itemIDs = new byte[numPlayers];
        gold = new byte[numPlayers];

        int teamCount = GameManager.GetActiveGameTeamCount();
        teamPlacements = new byte[teamCount];
        // Two item slots per team, stored slot-major: slot 0 for every team first, then slot 1.
        // With 4 teams, team 2's second item sits at index 1 * 4 + 2 = 6.
        teamItemIDs = new byte[teamCount * 2];
        teamGold = new byte[teamCount];

        for (int i = 0; i < numPlayers; ++i)
        {
            itemIDs[i] = 255; // Initialize with nothing.
        }

        for (int i = 0; i < teamItemIDs.Length; ++i)
        {
            teamItemIDs[i] = 255; // Initialize with nothing.
        }
    }

    public void SetPlayers(List<GamePlayer> players)
    {
        this.players = players;

        // Placements are computed by comparing neighbours, so the list must be sorted first.
        SortPlayers();
        CalculatePlayerPlacements();

        if (GameManager.PlayingTeamMode)
        {
            CalculateTeamPlacements();
        }
    }

    void SortPlayers()
    {
        // OrderByDescending is a stable sort, so players with equal scores keep their incoming
        // relative order.
        players = players.OrderByDescending(o => o.MinigameScore).ToList();
    }

    void CalculateTeamPlacements()
    {
        teams.Clear();
        CalculateTeamPlacementsBasedOnTeamScore();
    }

    void CalculateTeamPlacementsBasedOnTeamScore()
    {
        // First, get all of the teams in an array.
        foreach (var player in players)
        {
            // Teams are collected in order of first appearance among the sorted players, and each
            // team appears only once.
            if (!teams.Contains(player.GameTeam))
                teams.Add(player.GameTeam);
        }

        // Then sort them.
        teams.Sort((a, b) => b.GetTeamMinigameScore() - a.GetTeamMinigameScore());
        
        // Then set the placements.
        for (int i = 0; i < teamPlacements.Length; ++i)
        {
            // Same tie rule as the player placements: tied teams share the index of the first of
            // them, and the next team takes its own list index.
            teamPlacements[i] = (byte)i;
            int teamsWithTie = 0;
            for (int j = i + 1; j < teamPlacements.Length; ++j)
            {
                if (teams[i].GetTeamMinigameScore() != teams[j].GetTeamMinigameScore())
                    break;

                teamPlacements[j] = (byte)i;
                ++teamsWithTie;
            }

            i += teamsWithTie;
        }
    }

    /// <summary>
    /// Standard competition ranking over the sorted players. Scores 10, 8, 8, 5 give placements 0,
    /// 1, 1, 3: the inner loop marks the tied run, then i skips past it.
    /// </summary>
    void CalculatePlayerPlacements()
    {
        // First, set the placements.
        for (int i = 0; i < placements.Length; ++i)
        {
            placements[i] = (byte)i;
            int playersWithTie = 0;
            for (int j = i + 1; j < players.Count; ++j)
            {
                if (players[i].MinigameScore != players[j].MinigameScore)
                    break;

                placements[j] = (byte)i;
                ++playersWithTie;
            }

            i += playersWithTie;
        }
    }

    public void SetGoldPerPlacement()
    {
        for (int i = 0; i < placements.Length; ++i)
        {
            // For example, placement 1 (second place, or tied for it) earns 5 gold.
            gold[i] = m_solosGoldPerPlacement[placements[i]];
        }
    }

    public void CalculateItemsForPlayers()
    {
        for (int i = 0; i < players.Count; ++i)
        {
            var player = players[i];
            int place = placements[i];

            // Once the previous player ended up with no item, nobody further down gets one.
            // Breaking here leaves every later entry at the 255 set in the constructor.
            if (m_dontDropItemsForLowerPlacementsIfHigherGotNothing && i > 0 && itemIDs[i - 1] == 255)
                break;

            if (m_sameItemsForTiedPlayers && i > 0 && place == placements[i - 1])
            {
                // Tied players share the exact item already rolled for the first of them, not a
                // second roll.
                itemIDs[i] = itemIDs[i - 1];
            }
            else
            {
                // Falls through to lower-placement tables when the table for this place has
                // nothing valid for the player's BoardObject. If no table qualifies, the entry
                // stays 255.
                for (int place2 = place; place2 < m_soloLootTables.Length; place2++)
                {
                    if (m_soloLootTables[place2] == null)
                        continue;

                    var statusMask = player.BoardObject;
                    if (m_soloLootTables[place2].HasValidItems(statusMask, true))
                    {
                        itemIDs[i] = (byte)m_soloLootTables[place2].ChooseItemIndex(GameManager.rand, statusMask, m_considerPlayersCurrentObtainedItems);
                        break;
                    }
                }
            }
        }
    }

    public void SetTeamGoldPerPlacement()
    {
        for (int i = 0; i < teamPlacements.Length; ++i)
        {
            // For example, tied first-place teams both get 20.
            teamGold[i] = m_teamGoldPerPlacement[teamPlacements[i]];
        }
    }

    public void CalculateItemsForTeams()
    {
        for (int i = 0; i < teams.Count; ++i)
        {
            // Important: Send the first item to the first teams on the list. Then switch.
            GiveTeamsNthItemDrop(i, 0);
            GiveTeamsNthItemDrop(i, 1);
        }
    }

    /// <summary>
    /// Fills one slot for one team, using the same rules as the player pass: stop after an empty
    /// neighbour, copy for ties, otherwise roll from fallback tables.
    /// </summary>
    private void GiveTeamsNthItemDrop(int teamIndex, int rewardSlotIndex)
    {
        var team = teams[teamIndex];
        int place = teamPlacements[teamIndex];

        int itemIndex = rewardSlotIndex * GameManager.GetActiveGameTeamCount();
        int itemIDIndex = teamIndex + itemIndex;
        // The neighbour checked is the previous team in the same slot region, because teamIndex >
        // 0 keeps the index inside it. Returning instead of breaking still cascades: each later
        // team sees the 255 left above it and also returns.
        if (m_dontDropItemsForLowerPlacementsIfHigherGotNothing && teamIndex > 0 && teamItemIDs[itemIDIndex - 1] == 255)
            return;

        if (m_sameItemsForTiedPlayers && teamIndex > 0 && place == teamPlacements[teamIndex - 1])
        {
            teamItemIDs[itemIDIndex] = teamItemIDs[itemIDIndex - 1];
        }
        else
        {
            var lootTables = (rewardSlotIndex == 0) ? m_teamPrimaryLootTables : m_teamSecondaryItemLootTables;
            for (int place2 = place; place2 < lootTables.Length; ++place2)
            {
                if (lootTables[place2] == null)
                    continue;

                // The first listed member's BoardObject decides which items are valid for the
                // whole team.
                var member = team.GetTeamMembers()[0];
                var statusMask = member.BoardObject;

                if (lootTables[place2].HasValidItems(statusMask, true))
                {
                    teamItemIDs[itemIDIndex] = (byte)lootTables[place2].ChooseItemIndex(GameManager.rand, statusMask, m_considerPlayersCurrentObtainedItems);
                    break;
                }
            }
        }
    }

    public void WriteResultsToStream(ZPBitStream bs)
    {
        // The per-player field order (ID, score, placement, gold, item) is what
        // ReadResultsFromStream expects, so the two must change together.
        for (int i = 0; i < players.Count; ++i)
        {
            bs.Write(players[i].GlobalID);
            bs.Write(players[i].MinigameScore);
            bs.Write(placements[i]);
            bs.Write(gold[i]);
            bs.Write(itemIDs[i]);
        }

        if (GameManager.PlayingTeamMode)
        {
            for (int i = 0; i < teams.Count; ++i)
            {
                bs.Write(teams[i].TeamID);
                bs.Write(teamPlacements[i]);
                bs.Write(teamGold[i]);
                bs.Write(teamItemIDs[i]);
                // Writes the team's slot 1 item, stored one team count further along.
                bs.Write(teamItemIDs[i + GameManager.GetActiveGameTeamCount()]);
            }
        }
    }

    public void ReadResultsFromStream(ZPBitStream bs)
    {
        // Appends to players without clearing it, so this expects a fresh instance whose player
        // count matches the writer's list.
        for (int i = 0; i < m_numPlayers; ++i)
        {
            var id = bs.ReadShort();
            GamePlayer player = GameManager.GetPlayerWithID(id);
            // Overwrites the local player's score with the transmitted one.
            player.MinigameScore = bs.ReadInt();
            players.Add(player);
            placements[i] = bs.ReadByte();
            gold[i] = bs.ReadByte();
            itemIDs[i] = bs.ReadByte();
        }

        if (GameManager.PlayingTeamMode)
        {
            teams.Clear();
            var activeTeams = GameManager.GetActiveTeams();
            
            // Reads exactly the active team count. The stream stays aligned only if the writer's
            // teams list had that many entries.
            for (int i = 0; i < GameManager.GetActiveGameTeamCount(); ++i)
            {
                byte teamID = bs.ReadByte();
                // Any active team with the read ID is added; if none matches, teams gets shorter
                // than the arrays filled below.
                foreach (var team in activeTeams)
                {
                    if (team.TeamID == teamID)
                    {
                        teams.Add(team);
                    }
                }

                teamPlacements[i] = bs.ReadByte();
                teamGold[i] = bs.ReadByte();
                teamItemIDs[i] = bs.ReadByte();
                teamItemIDs[i + GameManager.GetActiveGameTeamCount()] = bs.ReadByte();
            }
        }
    }
}
