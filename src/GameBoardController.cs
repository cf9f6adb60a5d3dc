using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ModSystem.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELLAVIO.Net;

/// <summary>
/// Runs a board game: it finds the board's spaces, puts a piece for every player on the start space,
/// places the goals, and plays the rounds (each player rolls, moves along the spaces and lands),
/// applying the board's modifiers and persistent items, with a minigame between two rounds, until
/// the last round; then the player with the most trophies (then keys) wins. It also spawns mod
/// prefabs with network IDs, runs mod triggers and relays them to the other machines, and writes
/// and reads saved games.
/// </summary>
public class GameBoardController : NetBehaviour
{
    /// <summary>
    /// The network ID of a receiver that has none.
    /// </summary>
    public const int NULL_NET_ID = -1;

    /// <summary>
    /// The first network ID handed to objects spawned during play.
    /// </summary>
    public const int FIRST_RUNTIME_NET_ID = 10000;

    /// <summary>
    /// Keys a trophy costs at a goal.
    /// </summary>
    public const int GOAL_COST = 40;

    /// <summary>
    /// Every way of crossing a link.
    /// </summary>
    public static readonly BoardNodeTransition[] AllTransitions = (BoardNodeTransition[])Enum.GetValues(typeof(BoardNodeTransition));

    /// <summary>
    /// Raised when the players come back from a minigame, with the minigame played.
    /// </summary>
    public static event Action<MinigameDefinition> OnExitMinigame;

    /// <summary>
    /// Raised when a board game ends, with its map.
    /// </summary>
    public static event Action<MapDetails> OnEndBoardGame;

    /// <summary>
    /// Number of rounds a game lasts.
    /// </summary>
    public int maxTurns = 10;

    /// <summary>
    /// The prefab of a player's piece; an empty object when not set.
    /// </summary>
    public GameObject boardPlayerPrefab;

    private GameBoardState m_boardState = GameBoardState.Loading;
    private readonly Dictionary<int, NetworkID> m_networkObjects = new Dictionary<int, NetworkID>();
    private int m_curNetworkIDIndex = FIRST_RUNTIME_NET_ID;
    private float m_smoothServerTime;

    private BoardNode[] m_nodes = new BoardNode[0];
    private readonly List<BoardPlayer> m_players = new List<BoardPlayer>();
    private readonly List<BoardPlayer> m_turnOrder = new List<BoardPlayer>();
    private readonly List<BoardModifier> m_modifiers = new List<BoardModifier>();
    private readonly List<PersistentItem> m_persistentItems = new List<PersistentItem>();
    private readonly List<WeaponCacheSave> m_weaponCaches = new List<WeaponCacheSave>();
    private readonly List<UIPlayerScore> m_scoreUIs = new List<UIPlayerScore>();
    private BoardNode[] m_goalNodes = new BoardNode[0];
    private int m_currentTurn;
    private int m_currentPlayerIndex = -1;
    private System.Random m_rand;
    private int m_seed;
    private BoardPlayer m_winner;
    private GameSave m_gameSave;
    private readonly List<GameObject> m_hiddenForMinigame = new List<GameObject>();
    private UIController m_boardUI;

    /// <summary>
    /// The file the board writes its saved game to at the end of every round.
    /// </summary>
    public static string SaveFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameSaves.json"); }
    }

    public GameBoardState BoardState
    {
        get { return m_boardState; }
    }

    /// <summary>
    /// The network ID the next spawned object gets.
    /// </summary>
    public int CurNetworkIDIndex
    {
        get { return m_curNetworkIDIndex; }
    }

    /// <summary>
    /// The server's clock: on the server the game time, on a client the time counted on from the
    /// last one the server sent.
    /// </summary>
    public float SmoothServerTime
    {
        get { return m_smoothServerTime; }
    }

    /// <summary>
    /// The spaces the goals stand at.
    /// </summary>
    public BoardNode[] GoalNode
    {
        get { return m_goalNodes; }
    }


    public List<BoardPlayer> Players
    {
        get { return m_players; }
    }





    /// <summary>
    /// The round being played, from 1.
    /// </summary>
    public int CurrentTurn
    {
        get { return m_currentTurn; }
    }

    /// <summary>
    /// The index in the turn order of the player whose turn it is; -1 outside turns.
    /// </summary>
    public int CurrentPlayerIndex
    {
        get { return m_currentPlayerIndex; }
    }

    public BoardPlayer CurrentPlayer
    {
        get { return m_currentPlayerIndex >= 0 && m_currentPlayerIndex < m_turnOrder.Count ? m_turnOrder[m_currentPlayerIndex] : null; }
    }

    /// <summary>
    /// The player who won, once the game has ended.
    /// </summary>
    public BoardPlayer Winner
    {
        get { return m_winner; }
    }

    private void Awake()
    {
        GameManager.Board = this;
        if (GameManager.BoardRoot == null)
        {
            GameManager.BoardRoot = gameObject;
        }
        KeyController keys = FindObjectOfType<KeyController>();
        if (keys == null)
        {
            keys = gameObject.AddComponent<KeyController>();
        }
        GameManager.KeyController = keys;
    }

    private IEnumerator Start()
    {
        yield return RunGame();
    }

    private void Update()
    {
        m_smoothServerTime += Time.deltaTime;
        if (NetSystem.IsServer)
        {
            m_smoothServerTime = Time.time;
        }
    }

    private void OnDestroy()
    {
        if (GameManager.Board == this)
        {
            GameManager.Board = null;
        }
        if (GameManager.BoardRoot == gameObject)
        {
            GameManager.BoardRoot = null;
        }
        GameManager.KeyController = null;
    }

    #region Game flow

    private void SetBoardState(GameBoardState state)
    {
        m_boardState = state;
        BoardStateLogger.AddLog(BoardStateEventLogType.RunningBoardAction, state, BoardActionType.None, SimpleBoardAction.Other,
            m_currentPlayerIndex, CurrentPlayer != null ? CurrentPlayer.State : BoardPlayerState.Idle, state.ToString());
    }

    /// <summary>
    /// Plays the whole game.
    /// </summary>
    public IEnumerator RunGame()
    {
        SetBoardState(GameBoardState.Loading);
        yield return LoadMods();
        SetBoardState(GameBoardState.Initializing);
        // Mod spaces are set up when their mod loads; wait a frame so they have run.
        yield return null;
        Initialize();
        GiveTestedItem();
        if (GameManager.SaveToLoad != null && GameManager.SaveToLoad.TurnSaves.Count > 0)
        {
            SetBoardState(GameBoardState.LoadingSave);
            GameSave save = GameManager.SaveToLoad;
            GameManager.SaveToLoad = null;
            m_gameSave = save;
            LoadTurnSave(save.TurnSaves[save.TurnSaves.Count - 1]);
        }
        else
        {
            SetBoardState(GameBoardState.DetermineTurnOrder);
            DetermineTurnOrder();
            SetBoardState(GameBoardState.SpawnGoal);
            int goals = GameManager.CurMap != null ? Mathf.Max(1, GameManager.CurMap.defaultGoalChestCount) : 1;
            for (int i = 0; i < goals; i++)
            {
                SpawnGoal(-1);
            }
        }
        SetupUI();
        if (m_players.Count == 0 || m_nodes.Length == 0)
        {
            Debug.LogError("The board has no players or no spaces; the game ends.");
            EndGame();
            yield break;
        }
        while (m_currentTurn < maxTurns)
        {
            m_currentTurn++;
            yield return PlayRound();
            if (m_currentTurn < maxTurns)
            {
                yield return PlayMinigame();
            }
            SaveTurnCheckpoint();
        }
        EndGame();
    }

    /// <summary>
    /// Prepares the mods the game needs and loads a workshop map into the scene's board root. In
    /// the editor's play-test the map is the board mod being edited, and an item mod being edited
    /// is prepared so its item can be used.
    /// </summary>
    private IEnumerator LoadMods()
    {
        WorkshopController workshop = WorkshopController.Instance;
        if (workshop == null)
        {
            yield break;
        }
        PummelMod editedMod = EditorSystem.Instance != null ? EditorSystem.Instance.CurrentMod : null;
        if (editedMod is BoardMod && GameManager.CurMap == null)
        {
            GameManager.CurMap = ((BoardMod)editedMod).GetMapDetails();
        }
        if (editedMod is ItemMod)
        {
            workshop.PrepareMods<ItemMod>();
        }
        if (GameManager.CurMap == null || !GameManager.CurMap.isWorkshop)
        {
            yield break;
        }
        workshop.PrepareModsForIngame();
        while (!workshop.IsDonePreparingMods)
        {
            yield return null;
        }
        yield return workshop.SetupWorkshopMap(GameManager.CurMap);
        if (workshop.CoroutineModLoadResult != ModLoadResult.Success)
        {
            Debug.LogError("Loading the board map failed: " + workshop.CoroutineModLoadResult);
        }
    }

    /// <summary>
    /// In the editor's play-test of an item mod every player starts with one of the item.
    /// </summary>
    private void GiveTestedItem()
    {
        ItemMod itemMod = EditorSystem.Instance != null ? EditorSystem.Instance.CurrentMod as ItemMod : null;
        if (itemMod == null)
        {
            return;
        }
        ItemDetails[] items = GameManager.ItemList.enabledItems;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].itemID == itemMod.GetItemDetails().itemID)
            {
                foreach (BoardPlayer player in m_players)
                {
                    player.GiveItem((byte)i);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Finds the spaces and modifiers and makes a piece for every player (the test players when the
    /// game has none).
    /// </summary>
    public void Initialize()
    {
        m_seed = GameManager.rand.Next();
        m_rand = new System.Random(m_seed);
        m_nodes = FindObjectsOfType<BoardNode>();
        Array.Sort(m_nodes, (a, b) => string.CompareOrdinal(GetNodeSortKey(a), GetNodeSortKey(b)));
        m_modifiers.Clear();
        m_modifiers.AddRange(GetComponentsInChildren<BoardModifier>());
        foreach (BoardModifier modifier in m_modifiers)
        {
            modifier.BoardPreInitialize(this);
        }
        foreach (BoardNode node in m_nodes)
        {
            foreach (BoardNodeConnection connection in node.nodeConnections)
            {
                if (connection.disabledOnStart)
                {
                    connection.isEnabled = false;
                }
            }
            if (node.BaseNodeType != BoardNodeType.Start && node.DisabledOnStart)
            {
                node.EnabledState = false;
            }
        }
        BoardNode start = GetStartNode();
        int itemCount = GameManager.ItemList.enabledItems.Length;
        m_players.Clear();
        if (GameManager.PlayerList.Count == 0)
        {
            // A board opened without players (the editor's play-test) gets the test players.
            GameManager.AddTestPlayers();
        }
        foreach (GamePlayer player in GameManager.PlayerList)
        {
            GameObject pieceObject = boardPlayerPrefab != null ? Instantiate(boardPlayerPrefab) : new GameObject();
            if (GameManager.BoardRoot != null)
            {
                pieceObject.transform.SetParent(GameManager.BoardRoot.transform, true);
            }
            BoardPlayer piece = pieceObject.GetComponent<BoardPlayer>();
            if (piece == null)
            {
                piece = pieceObject.AddComponent<BoardPlayer>();
            }
            piece.Setup(player, start, itemCount);
            m_players.Add(piece);
        }
        m_turnOrder.Clear();
        m_turnOrder.AddRange(m_players);
        m_persistentItems.Clear();
        if (GameManager.CurMap == null || GameManager.CurMap.supportsWeaponCache)
        {
            m_persistentItems.Add(new WeaponsCacheSpawnPersistent());
        }
    }

    /// <summary>
    /// Fills the scene's turn order strip and one score row per player, as far as the scene has
    /// them.
    /// </summary>
    private void SetupUI()
    {
        UITurnOrder turnOrderUI = FindObjectOfType<UITurnOrder>();
        if (turnOrderUI != null)
        {
            turnOrderUI.UpdateOrder(m_turnOrder);
        }
        m_scoreUIs.Clear();
        m_scoreUIs.AddRange(FindObjectsOfType<UIPlayerScore>());
        List<BoardPlayer> places = GetPlacements();
        for (int i = 0; i < m_scoreUIs.Count && i < places.Count; i++)
        {
            m_scoreUIs[i].Setup(places[i], i);
        }
    }

    private void UpdateScoreUI()
    {
        List<BoardPlayer> places = GetPlacements();
        foreach (UIPlayerScore scoreUI in m_scoreUIs)
        {
            if (scoreUI != null && scoreUI.Player != null)
            {
                scoreUI.UpdateStats(places.IndexOf(scoreUI.Player));
            }
        }
    }

    /// <summary>
    /// The players from first to last place: most trophies, then most keys.
    /// </summary>
    public List<BoardPlayer> GetPlacements()
    {
        List<BoardPlayer> places = new List<BoardPlayer>(m_players);
        places.Sort((a, b) => a.GoalScore != b.GoalScore ? b.GoalScore.CompareTo(a.GoalScore) : b.Gold.CompareTo(a.Gold));
        return places;
    }

    private static string GetNodeSortKey(BoardNode node)
    {
        string key = "";
        for (Transform t = node.transform; t != null; t = t.parent)
        {
            key = t.GetSiblingIndex().ToString("D5") + "/" + key;
        }
        return key;
    }

    public BoardNode GetStartNode()
    {
        foreach (BoardNode node in m_nodes)
        {
            if (node.BaseNodeType == BoardNodeType.Start)
            {
                return node;
            }
        }
        return m_nodes.Length > 0 ? m_nodes[0] : null;
    }

    /// <summary>
    /// Every player rolls once; the highest roll goes first (ties keep the player order).
    /// </summary>
    private void DetermineTurnOrder()
    {
        Dictionary<BoardPlayer, int> rolls = new Dictionary<BoardPlayer, int>();
        foreach (BoardPlayer player in m_players)
        {
            rolls[player] = m_rand.Next(1, BoardPlayer.DICE_SIDES + 1);
        }
        m_turnOrder.Clear();
        m_turnOrder.AddRange(m_players);
        List<BoardPlayer> byIndex = new List<BoardPlayer>(m_players);
        m_turnOrder.Sort((a, b) => rolls[a] != rolls[b] ? rolls[b].CompareTo(rolls[a]) : byIndex.IndexOf(a).CompareTo(byIndex.IndexOf(b)));
    }

    /// <summary>
    /// Every player takes a turn in order, then the persistent items run.
    /// </summary>
    private IEnumerator PlayRound()
    {
        SetBoardState(GameBoardState.PlayTurns);
        for (m_currentPlayerIndex = 0; m_currentPlayerIndex < m_turnOrder.Count; m_currentPlayerIndex++)
        {
            BoardPlayer player = m_turnOrder[m_currentPlayerIndex];
            BoardCamera boardCamera = FindObjectOfType<BoardCamera>();
            if (boardCamera != null)
            {
                boardCamera.SetTrackedObject(player.transform);
            }
            BoardStateLogger.AddLog(BoardStateEventLogType.RunningBoardAction, m_boardState, BoardActionType.StartTurn, SimpleBoardAction.RollDiceMovement, m_currentPlayerIndex, player.State);
            yield return player.DoTurn(m_rand);
            UpdateScoreUI();
            BoardStateLogger.AddLog(BoardStateEventLogType.RunningBoardAction, m_boardState, BoardActionType.EndTurn, SimpleBoardAction.EndTurn, m_currentPlayerIndex, player.State);
        }
        m_currentPlayerIndex = -1;
        SetBoardState(GameBoardState.RunPersistentItems);
        yield return RunPersistentItems(PersistentItemEventType.OnTurnEnded);
    }

    private IEnumerator RunPersistentItems(PersistentItemEventType type)
    {
        foreach (PersistentItem item in m_persistentItems.ToArray())
        {
            yield return item.RunEvent(type, null);
            if (item.IsDone)
            {
                m_persistentItems.Remove(item);
            }
        }
        if (!HasPersistentItem(PersistentItemDefinition.WeaponsCacheSpawnPersistent) && m_weaponCaches.Count == 0
            && (GameManager.CurMap == null || GameManager.CurMap.supportsWeaponCache))
        {
            // A taken weapons cache starts the count to the next one.
            m_persistentItems.Add(new WeaponsCacheSpawnPersistent());
        }
    }

    private bool HasPersistentItem(PersistentItemDefinition definition)
    {
        foreach (PersistentItem item in m_persistentItems)
        {
            if (item.PersistentItemID() == (short)definition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The game is over: the player with the most trophies, then keys, wins.
    /// </summary>
    private void EndGame()
    {
        SetBoardState(GameBoardState.EndingGame);
        List<BoardPlayer> places = GetPlacements();
        m_winner = places.Count > 0 ? places[0] : null;
        if (m_winner != null)
        {
            Debug.Log($"Board game over after {m_currentTurn} rounds: {m_winner.GamePlayer.Name} wins with {m_winner.GoalScore} trophies and {m_winner.Gold} keys");
        }
        if (OnEndBoardGame != null)
        {
            OnEndBoardGame(GameManager.CurMap);
        }
        WorkshopController.Instance.UnprepareMods();
    }

    /// <summary>
    /// Between two rounds the players play the minigame the game draws (built-in or mod). While its
    /// results show, each player gets the gold and item of its placement; once they close, the
    /// minigame's scene is unloaded and the players come back to the board.
    /// </summary>
    private IEnumerator PlayMinigame()
    {
        SetBoardState(GameBoardState.SelectingMinigame);
        MinigameDefinition minigame = GameManager.GetPsuedoRandomMinigame();
        if (minigame == null)
        {
            yield break;
        }
        MinigameResults lastResults = GameManager.LastMinigameResults;
        PummelMod boardMod = WorkshopController.CurrentActiveMod;
        EnterMinigame();
        GameManager.StartMinigame(minigame);
        // A minigame skipped on its load screen ends without results.
        yield return new WaitUntil(() => GameManager.CurrentMinigameDef == null || GameManager.LastMinigameResults != lastResults);
        if (GameManager.LastMinigameResults != lastResults)
        {
            SetBoardState(GameBoardState.ShowMinigameResults);
            ApplyMinigameResults(GameManager.LastMinigameResults);
            UpdateScoreUI();
        }
        yield return new WaitUntil(() => GameManager.CurrentMinigameDef == null);
        if (SceneManager.GetActiveScene() != gameObject.scene)
        {
            yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        }
        // A minigame mod made itself the active mod; the board's is again (the editor's is by default).
        WorkshopController.SetCurrentActiveMod(EditorSystem.Instance != null && boardMod == EditorSystem.Instance.CurrentMod ? null : boardMod);
        ReturnFromMinigame(minigame);
    }

    /// <summary>
    /// Gives each player the gold and item of its placement; in teams each team's go to its first
    /// member, who shares them with the team. GiveItem leaves out "no item" (255), which is past
    /// the inventory.
    /// </summary>
    private static void ApplyMinigameResults(MinigameResults results)
    {
        if (GameManager.PlayingTeamMode)
        {
            for (int i = 0; i < results.teams.Count; i++)
            {
                BoardPlayer member = results.teams[i].GetTeamMembers()[0].BoardObject;
                member.GiveGold(results.teamGold[i], true);
                member.GiveItem(results.teamItemIDs[i]);
                member.GiveItem(results.teamItemIDs[i + GameManager.GetActiveGameTeamCount()]);
            }
            return;
        }
        for (int i = 0; i < results.players.Count; i++)
        {
            results.players[i].BoardObject.GiveGold(results.gold[i], false);
            results.players[i].BoardObject.GiveItem(results.itemIDs[i]);
        }
    }

    /// <summary>
    /// The players leave the board for a minigame: the board's objects (its scene's roots but this
    /// controller's, and the players' pieces) are hidden until they come back.
    /// </summary>
    public void EnterMinigame()
    {
        SetBoardState(GameBoardState.Minigame);
        m_boardUI = GameManager.UIController;
        List<GameObject> boardObjects = new List<GameObject>(gameObject.scene.GetRootGameObjects());
        boardObjects.Remove(gameObject);
        boardObjects.AddRange(m_players.ConvertAll(p => p.gameObject));
        m_hiddenForMinigame.Clear();
        foreach (GameObject boardObject in boardObjects)
        {
            if (boardObject.activeSelf)
            {
                boardObject.SetActive(false);
                m_hiddenForMinigame.Add(boardObject);
            }
        }
        foreach (BoardModifier modifier in m_modifiers)
        {
            modifier.OnBoardEnterMinigame();
        }
    }

    /// <summary>
    /// The players come back from the minigame: the board shows again and is the active scene, and
    /// its UI the game's.
    /// </summary>
    public void ReturnFromMinigame(MinigameDefinition minigame)
    {
        foreach (GameObject boardObject in m_hiddenForMinigame)
        {
            boardObject.SetActive(true);
        }
        SceneManager.SetActiveScene(gameObject.scene);
        GameManager.UIController = m_boardUI;
        SetBoardState(GameBoardState.PlayTurns);
        foreach (BoardModifier modifier in m_modifiers)
        {
            modifier.OnBoardReturnFromMinigame();
        }
        if (OnExitMinigame != null)
        {
            OnExitMinigame(minigame);
        }
    }

    public void ApplyModifierDamage(BoardPlayer target, ref DamageInstance damage)
    {
        foreach (BoardModifier modifier in m_modifiers)
        {
            modifier.OnApplyDamage(target, ref damage);
        }
    }

    #endregion

    #region Goals

    /// <summary>
    /// Moves the goal with the index (or adds one, for -1) to a random space that can hold it.
    /// </summary>
    public void SpawnGoal(int goalIndex)
    {
        List<BoardNode> candidates = new List<BoardNode>();
        foreach (BoardNode node in m_nodes)
        {
            if (node.CanSupportGoalSpawn() && Array.IndexOf(m_goalNodes, node) < 0 && !HasWeaponCache(node))
            {
                candidates.Add(node);
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        BoardNode chosen = candidates[m_rand.Next(0, candidates.Count)];
        if (goalIndex < 0 || goalIndex >= m_goalNodes.Length)
        {
            List<BoardNode> goals = new List<BoardNode>(m_goalNodes);
            goals.Add(chosen);
            m_goalNodes = goals.ToArray();
        }
        else
        {
            m_goalNodes[goalIndex] = chosen;
        }
    }

    /// <summary>
    /// The index of the goal fewest steps ahead of the space (of the current player's space when
    /// null); -1 when none can be reached.
    /// </summary>
    public int ClosestGoalIndex(BoardNode from)
    {
        if (from == null)
        {
            from = CurrentPlayer != null ? CurrentPlayer.CurrentNode : GetStartNode();
        }
        int best = -1;
        int bestDist = int.MaxValue;
        for (int i = 0; i < m_goalNodes.Length; i++)
        {
            int dist = DistToNode(from, m_goalNodes[i], AllTransitions);
            if (dist >= 0 && dist < bestDist)
            {
                bestDist = dist;
                best = i;
            }
        }
        if (best < 0 && m_goalNodes.Length > 0)
        {
            best = 0;
        }
        return best;
    }

    /// <summary>
    /// The steps (spaces that cost a step) from one space forward to another, following only links
    /// of the given transitions; -1 when it cannot be reached.
    /// </summary>
    public int DistToNode(BoardNode from, BoardNode to, BoardNodeTransition[] transitions)
    {
        if (from == null || to == null)
        {
            return -1;
        }
        Dictionary<BoardNode, int> dist = new Dictionary<BoardNode, int>();
        LinkedList<BoardNode> queue = new LinkedList<BoardNode>();
        dist[from] = 0;
        queue.AddLast(from);
        while (queue.Count > 0)
        {
            BoardNode node = queue.First.Value;
            queue.RemoveFirst();
            if (node == to)
            {
                return dist[node];
            }
            foreach (BoardNodeConnection connection in node.nodeConnections)
            {
                if (connection == null || connection.node == null || !connection.isEnabled
                    || Array.IndexOf(transitions, connection.transition) < 0
                    || (connection.connection_type != BoardNodeConnectionDirection.Forward && connection.connection_type != BoardNodeConnectionDirection.Both))
                {
                    continue;
                }
                int cost = connection.node.CostsAStepToPass() ? 1 : 0;
                int newDist = dist[node] + cost;
                int oldDist;
                if (dist.TryGetValue(connection.node, out oldDist) && oldDist <= newDist)
                {
                    continue;
                }
                dist[connection.node] = newDist;
                // Free steps go to the front so the nearest spaces are always taken first.
                if (cost == 0)
                {
                    queue.AddFirst(connection.node);
                }
                else
                {
                    queue.AddLast(connection.node);
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// A player at a space with a goal buys a trophy when it has the keys; the goal then moves. A
    /// player at a weapons cache takes its item.
    /// </summary>
    public IEnumerator DoGoalAtNode(BoardPlayer player, BoardNode node)
    {
        int goalIndex = Array.IndexOf(m_goalNodes, node);
        if (goalIndex >= 0 && player.Gold >= GetGoalCost())
        {
            player.GiveTrophy(goalIndex, GetGoalCost(), true, 1, true);
            SpawnGoal(goalIndex);
            yield return new WaitForSeconds(1f);
        }
        for (int i = m_weaponCaches.Count - 1; i >= 0; i--)
        {
            if (m_weaponCaches[i].NodeID == GetNodeID(node))
            {
                int itemIndex = GetItemIndex(m_weaponCaches[i].ItemID);
                if (itemIndex >= 0)
                {
                    player.GiveItem((byte)itemIndex);
                }
                m_weaponCaches.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The keys a trophy costs; the random chest cost modifier sets its own.
    /// </summary>
    public int GetGoalCost()
    {
        foreach (BoardModifier modifier in m_modifiers)
        {
            Modifier_RandomChestCost randomCost = modifier as Modifier_RandomChestCost;
            if (randomCost != null)
            {
                return randomCost.GetLastChestCost();
            }
        }
        return GOAL_COST;
    }

    /// <summary>
    /// Places a weapons cache holding the item of the index (in the enabled item list) on a random
    /// space that can hold a goal.
    /// </summary>
    public void SpawnNewWeaponGoal(int itemIndex)
    {
        if (itemIndex < 0 || itemIndex >= GameManager.ItemList.enabledItems.Length)
        {
            return;
        }
        List<BoardNode> candidates = new List<BoardNode>();
        foreach (BoardNode node in m_nodes)
        {
            if (node.CanSupportGoalSpawn() && Array.IndexOf(m_goalNodes, node) < 0 && !HasWeaponCache(node))
            {
                candidates.Add(node);
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        BoardNode chosen = candidates[m_rand.Next(0, candidates.Count)];
        m_weaponCaches.Add(new WeaponCacheSave { NodeID = GetNodeID(chosen), ItemID = GameManager.ItemList.enabledItems[itemIndex].itemID });
    }

    private bool HasWeaponCache(BoardNode node)
    {
        short id = GetNodeID(node);
        foreach (WeaponCacheSave cache in m_weaponCaches)
        {
            if (cache.NodeID == id)
            {
                return true;
            }
        }
        return false;
    }

    private static int GetItemIndex(ulong itemID)
    {
        ItemDetails[] items = GameManager.ItemList.enabledItems;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].itemID == itemID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The space of the type fewest steps from the given one (the first of the type when none can
    /// be reached); null when the board has none.
    /// </summary>
    public BoardNode GetClosestNodeOfType(BoardNode from, BoardNodeType type)
    {
        BoardNode best = null;
        int bestDist = int.MaxValue;
        foreach (BoardNode node in m_nodes)
        {
            if (node.CurrentNodeType != type)
            {
                continue;
            }
            int dist = DistToNode(from, node, AllTransitions);
            if (dist < 0)
            {
                dist = int.MaxValue - 1;
            }
            if (best == null || dist < bestDist)
            {
                best = node;
                bestDist = dist;
            }
        }
        return best;
    }

    public short GetNodeID(BoardNode node)
    {
        return (short)Array.IndexOf(m_nodes, node);
    }

    public BoardNode GetNode(short nodeID)
    {
        return nodeID >= 0 && nodeID < m_nodes.Length ? m_nodes[nodeID] : null;
    }

    #endregion

    #region Network objects and mod events

    public void RegisterNetworkIDObject(NetworkID networkID)
    {
        m_networkObjects[networkID.ID] = networkID;
    }

    public void RemoveNetworkID(NetworkID networkID)
    {
        NetworkID registered;
        if (m_networkObjects.TryGetValue(networkID.ID, out registered) && registered == networkID)
        {
            m_networkObjects.Remove(networkID.ID);
        }
    }

    /// <summary>
    /// The registered object with the network ID, or null.
    /// </summary>
    public NetworkID GetNetworkObject(int netID)
    {
        NetworkID networkID;
        if (m_networkObjects.TryGetValue(netID, out networkID) && networkID != null)
        {
            return networkID;
        }
        return null;
    }

    /// <summary>
    /// Spawns a copy of the mod prefab. Its network IDs are numbered from startNetID, and the next
    /// free ID moves past them, so every machine that spawns the same prefab with the same start
    /// gives its objects the same IDs. With setLayerFromParent the copy takes the parent's layer.
    /// </summary>
    public GameObject SpawnPummelPrefab(PummelPrefab prefab, Vector3 position, Quaternion rotation, int startNetID, Transform parent = null, string instanceName = null, bool setLayerFromParent = false)
    {
        if (prefab == null || prefab.PrefabObject == null)
        {
            return null;
        }
        GameObject spawned = Instantiate(prefab.PrefabObject, position, rotation, parent);
        if (!string.IsNullOrEmpty(instanceName))
        {
            spawned.name = instanceName;
        }
        if (setLayerFromParent && parent != null)
        {
            foreach (Transform t in spawned.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = parent.gameObject.layer;
            }
        }
        NetworkID[] ids = spawned.GetComponentsInChildren<NetworkID>(true);
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i].SetID(startNetID + i);
        }
        m_curNetworkIDIndex = Mathf.Max(m_curNetworkIDIndex, startNetID + ids.Length);
        spawned.SetActive(true);
        return spawned;
    }

    /// <summary>
    /// Tells the other machines to play the effect (the caller plays it here).
    /// </summary>
    public void RelaySpawnEffect(Vector3 position, SpawnEffectType type)
    {
        if (NetSystem.IsConnected)
        {
            SendRPC(nameof(RPCSpawnEffect), NetRPCDelivery.RELIABLE_ORDERED, position, (byte)type);
        }
    }

    [NetRPC(false, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
    public void RPCSpawnEffect(NetPlayer sender, Vector3 position, byte type)
    {
        SpawnEffectAction.SpawnEffect(position, (SpawnEffectType)type);
    }

    /// <summary>
    /// Runs the trigger of the event's receiver here and sends the event to the other machines.
    /// With serverOnly, only the server runs and relays it; a client leaves it to the server.
    /// </summary>
    public void ExecuteTriggerAndRelayEvent(ushort triggerIndex, ModEvent modEvent, bool serverOnly = false)
    {
        if (serverOnly && !NetSystem.IsServer)
        {
            return;
        }
        if (modEvent.Receiver == null)
        {
            return;
        }
        if (NetSystem.IsConnected && modEvent.IsOrigin)
        {
            int receiverID = FindNetID(modEvent.Receiver);
            if (receiverID != NULL_NET_ID)
            {
                ModNetworkEventLogger.AddLog(modEvent, triggerIndex, -1, ModNetworkEventLogType.Relaying);
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                modEvent.Serialize(writer);
                writer.Flush();
                SendRPC(nameof(RPCExecuteTrigger), NetRPCDelivery.RELIABLE_ORDERED, receiverID, FindNetID(modEvent.Source), triggerIndex,
                    modEvent.GetType().AssemblyQualifiedName, (byte)modEvent.EventType, Convert.ToBase64String(stream.ToArray()));
            }
        }
        ModNetworkEventLogger.AddLog(modEvent, triggerIndex, -1, ModNetworkEventLogType.RunningTrigger);
        modEvent.Receiver.OnExecuteTrigger(modEvent, triggerIndex);
    }

    /// <summary>
    /// Rebuilds an event sent by RelayActionEvent or the trigger relay; null when its receiver or
    /// type is unknown here.
    /// </summary>
    private ModEvent ReadRelayedEvent(int receiverID, int sourceID, string eventType, byte modEventType, string data)
    {
        NetworkID receiver = GetNetworkObject(receiverID);
        Type type = Type.GetType(eventType);
        if (receiver == null || !(receiver.TargetBehaviour is IEventReceiver) || type == null)
        {
            return null;
        }
        ModEvent modEvent = (ModEvent)Activator.CreateInstance(type);
        modEvent.Deserialize(new BinaryReader(new MemoryStream(Convert.FromBase64String(data))));
        modEvent.EventType = (ModEventType)modEventType;
        modEvent.IsOrigin = false;
        modEvent.Receiver = (IEventReceiver)receiver.TargetBehaviour;
        NetworkID source = GetNetworkObject(sourceID);
        modEvent.Source = source != null ? source.TargetBehaviour as IEventReceiver : null;
        return modEvent;
    }

    [NetRPC(false, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
    public void RPCExecuteTrigger(NetPlayer sender, int receiverID, int sourceID, ushort triggerIndex, string eventType, byte modEventType, string data)
    {
        ModEvent modEvent = ReadRelayedEvent(receiverID, sourceID, eventType, modEventType, data);
        if (modEvent == null)
        {
            return;
        }
        ModNetworkEventLogger.AddLog(modEvent, triggerIndex, -1, ModNetworkEventLogType.Receiving);
        modEvent.Receiver.OnExecuteTrigger(modEvent, triggerIndex);
    }

    /// <summary>
    /// Sends one action that the server ran to the other machines, where the receiver of the event
    /// queues it on the runner of the event's seed.
    /// </summary>
    public void RelayActionEvent(ushort triggerIndex, ushort actionIndex, ModEvent modEvent)
    {
        int receiverID = FindNetID(modEvent.Receiver);
        if (!NetSystem.IsConnected || receiverID == NULL_NET_ID)
        {
            return;
        }
        ModNetworkEventLogger.AddLog(modEvent, triggerIndex, actionIndex, ModNetworkEventLogType.Relaying);
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        modEvent.Serialize(writer);
        writer.Flush();
        SendRPC(nameof(RPCExecuteAction), NetRPCDelivery.RELIABLE_ORDERED, receiverID, FindNetID(modEvent.Source), triggerIndex, actionIndex,
            modEvent.GetType().AssemblyQualifiedName, (byte)modEvent.EventType, Convert.ToBase64String(stream.ToArray()));
    }

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    public void RPCExecuteAction(NetPlayer sender, int receiverID, int sourceID, ushort triggerIndex, ushort actionIndex, string eventType, byte modEventType, string data)
    {
        ModEvent modEvent = ReadRelayedEvent(receiverID, sourceID, eventType, modEventType, data);
        if (modEvent == null)
        {
            return;
        }
        ModNetworkEventLogger.AddLog(modEvent, triggerIndex, actionIndex, ModNetworkEventLogType.Receiving);
        modEvent.Receiver.OnExecuteAction(modEvent, triggerIndex, actionIndex);
    }

    private static int FindNetID(IEventReceiver receiver)
    {
        INetID netID = receiver as INetID;
        return netID != null ? netID.GetNetID() : NULL_NET_ID;
    }

    #endregion

    #region Saved games

    /// <summary>
    /// The board's state at this point as one turn of a saved game.
    /// </summary>
    public TurnSave CreateTurnSave()
    {
        TurnSave save = new TurnSave();
        save.CurrentTurnNumber = m_currentTurn;
        save.ShellGameSeed = m_seed;
        save.GoalNodeIDs = new short[m_goalNodes.Length];
        for (int i = 0; i < m_goalNodes.Length; i++)
        {
            save.GoalNodeIDs[i] = GetNodeID(m_goalNodes[i]);
        }
        save.WeaponCaches = new List<WeaponCacheSave>(m_weaponCaches);
        KeyController keys = GameManager.KeyController;
        save.CurrentKeyID = keys != null ? keys.CurrentKeyID : 0;
        List<KeySave> droppedKeys = new List<KeySave>();
        if (keys != null)
        {
            foreach (KeyController.DroppedKey key in keys.DroppedKeys)
            {
                droppedKeys.Add(new KeySave { KeyID = key.KeyID, NodeID = GetNodeID(key.Node), PlayerID = key.PlayerID, Seed = key.Seed });
            }
        }
        save.DroppedKeys = droppedKeys.ToArray();
        save.ReaperNodes = new ReaperNode[0];
        ItemDetails[] items = GameManager.ItemList.enabledItems;
        foreach (BoardPlayer player in m_turnOrder)
        {
            PlayerSave playerSave = new PlayerSave();
            playerSave.PlayerName = player.GamePlayer.Name;
            playerSave.BotDifficulty = (byte)player.GamePlayer.Difficulty;
            playerSave.TurnOrderRoll = player.LastRoll;
            playerSave.Health = (short)player.ServerHealth;
            playerSave.Gold = (short)player.Gold;
            playerSave.GoalScore = (byte)player.GoalScore;
            playerSave.CurrrentNodeID = GetNodeID(player.CurrentNode);
            for (int i = 0; i < player.inventory.Length && i < items.Length; i++)
            {
                if (player.inventory[i] > 0)
                {
                    playerSave.Inventory.Add(new InventoryItemSave { ItemID = items[i].itemID, Quantity = player.inventory[i] });
                }
            }
            save.Players.Add(playerSave);
        }
        save.PlayerCount = (byte)save.Players.Count;
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(m_persistentItems.Count);
        foreach (PersistentItem item in m_persistentItems)
        {
            writer.Write(item.PersistentItemID());
            item.Save(writer);
        }
        writer.Flush();
        save.PersistentItems = stream.ToArray();
        return save;
    }

    /// <summary>
    /// Puts the board back into the state of the turn save. Each saved player is matched to the
    /// first game player of the same name not matched yet; the saved order is the turn order.
    /// </summary>
    public void LoadTurnSave(TurnSave save)
    {
        m_currentTurn = save.CurrentTurnNumber;
        m_seed = save.ShellGameSeed;
        m_rand = new System.Random(m_seed);
        List<BoardNode> goals = new List<BoardNode>();
        if (save.GoalNodeIDs != null)
        {
            foreach (short id in save.GoalNodeIDs)
            {
                BoardNode node = GetNode(id);
                if (node != null)
                {
                    goals.Add(node);
                }
            }
        }
        m_goalNodes = goals.ToArray();
        m_weaponCaches.Clear();
        if (save.WeaponCaches != null)
        {
            m_weaponCaches.AddRange(save.WeaponCaches);
        }
        KeyController keys = GameManager.KeyController;
        if (keys != null)
        {
            keys.Clear();
            if (save.DroppedKeys != null)
            {
                foreach (KeySave key in save.DroppedKeys)
                {
                    keys.AddKey(key.KeyID, GetNode(key.NodeID), key.PlayerID, key.Seed);
                }
            }
            keys.CurrentKeyID = save.CurrentKeyID;
        }
        ItemDetails[] items = GameManager.ItemList.enabledItems;
        m_turnOrder.Clear();
        foreach (PlayerSave playerSave in save.Players)
        {
            BoardPlayer player = m_players.Find(p => p.GamePlayer.Name == playerSave.PlayerName && !m_turnOrder.Contains(p));
            if (player == null)
            {
                continue;
            }
            player.SetGoldCount(playerSave.Gold, false);
            player.SetTrophyCount(playerSave.GoalScore, false);
            player.SetHealth(playerSave.Health);
            byte[] inventory = new byte[player.inventory.Length];
            foreach (InventoryItemSave itemSave in playerSave.Inventory)
            {
                int index = GetItemIndex(itemSave.ItemID);
                if (index >= 0 && index < inventory.Length)
                {
                    inventory[index] = itemSave.Quantity;
                }
            }
            player.SetInventory(inventory, false);
            BoardNode node = GetNode(playerSave.CurrrentNodeID);
            if (node != null)
            {
                player.PlaceOnNode(node);
            }
            m_turnOrder.Add(player);
        }
        foreach (BoardPlayer player in m_players)
        {
            if (!m_turnOrder.Contains(player))
            {
                m_turnOrder.Add(player);
            }
        }
        m_persistentItems.Clear();
        if (save.PersistentItems != null && save.PersistentItems.Length > 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(save.PersistentItems));
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PersistentItem item = PersistentItem.Create(reader.ReadInt16());
                item.Load(reader);
                m_persistentItems.Add(item);
            }
        }
    }

    /// <summary>
    /// The end of a round is a checkpoint: its turn is added to the game's save (a new one for a
    /// new game, the loaded one for a loaded game) and the save is written to SaveFilePath.
    /// </summary>
    private void SaveTurnCheckpoint()
    {
        if (m_gameSave == null)
        {
            m_gameSave = CreateGameSave();
        }
        else
        {
            m_gameSave.TurnSaves.Add(CreateTurnSave());
        }
        WriteSaveFile(SaveFilePath, new List<GameSave> { m_gameSave });
    }

    /// <summary>
    /// A saved game of this board holding the current turn.
    /// </summary>
    public GameSave CreateGameSave()
    {
        GameSave save = new GameSave();
        save.GameMode = GameManager.partyGameMode;
        save.GameOwnerName = m_players.Count > 0 ? m_players[0].GamePlayer.Name : save.GameOwnerName;
        save.TurnSaves.Add(CreateTurnSave());
        return save;
    }

    /// <summary>
    /// Writes the saved games as JSON to the file.
    /// </summary>
    public static void WriteSaveFile(string path, List<GameSave> saves)
    {
        File.WriteAllText(path, JsonUtility.ToJson(new GameSaveFile(saves), true));
    }

    /// <summary>
    /// Reads the saved games from the file written by WriteSaveFile.
    /// </summary>
    public static List<GameSave> ReadSaveFile(string path)
    {
        GameSaveFile file = JsonUtility.FromJson<GameSaveFile>(File.ReadAllText(path));
        return file != null ? file.GameSaves : new List<GameSave>();
    }

    #endregion
}
