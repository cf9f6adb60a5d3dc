using System;
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// Base of every minigame. Runs the round life cycle (players ready, round start wait, playing,
/// round end, reset, score screen), keeps the players that registered with AddPlayer in slot
/// order, the score cards and the round timer, and builds the results the result screen shows.
/// The controller of a minigame's scene makes itself GameManager.Minigame when it wakes; in its
/// first frame it initializes the minigame, and every frame UpdateBase advances the life cycle;
/// the derived controllers end rounds with EndRound.
/// </summary>
public class MinigameController : NetBehaviour
{
    /// <summary>Resources key of the score card made for each player.</summary>
    public const string ScoreUIPrefabKey = "UI/UIMinigameScore";
    /// <summary>Resources key of the score panel made for each team.</summary>
    public const string ScoreTeamUIPrefabKey = "UI/UIMinigameScoreTeam";
    /// <summary>Resources key of the round timer.</summary>
    public const string TimerPrefabKey = "UI/UIMinigameTimer";

    [Header("Minigame Settings")]
    public float roundLength = 60f;
    public int rounds = 1;
    public PlayerSpawnType spawnType = PlayerSpawnType.Instant;
    public AudioClip music;
    public float musicVolume = 0.3f;
    public AudioClip ambience;
    public float ambienceVolume = 0.5f;

    [Header("Scene References")]
    /// <summary>The root of the minigame's world in its scene.</summary>
    public GameObject minigame_root;
    /// <summary>The camera that shows the minigame, when it has one shared camera.</summary>
    [SerializeField]
    private Camera m_minigameCamera;
    /// <summary>Where the players are placed, one per slot.</summary>
    public Transform[] spawnPoints;

    /// <summary>The players that registered with AddPlayer, ordered by slot.</summary>
    public List<CharacterBase> players = new List<CharacterBase>();
    /// <summary>Every camera of the minigame's world.</summary>
    public List<Camera> minigameCameras = new List<Camera>();

    /// <summary>The round being played, counting from 0.</summary>
    protected int round;
    protected MinigameControllerState controllerState = MinigameControllerState.WaitingForPlayers;

    public UIMinigameTimer ui_timer;
    protected UIMinigameScore[] uiScore = new UIMinigameScore[0];
    protected UIMinigameScoreTeam[] uiScoreTeam = new UIMinigameScoreTeam[0];
    /// <summary>The team panel of each player's card, by GlobalID (team mode only).</summary>
    private UIMinigameScoreTeam[] m_playerTeamScore = new UIMinigameScoreTeam[0];
    private readonly Dictionary<CharacterBase, UIPlayerName> m_nameTags = new Dictionary<CharacterBase, UIPlayerName>();

    protected List<ModPlayerSpawn> m_modSpawnPoints = new List<ModPlayerSpawn>();
    protected List<ModPlayerSpawn> m_modRespawnPoints = new List<ModPlayerSpawn>();

    private float m_timeRemaining;
    private float m_stateTimer;
    private float m_roundStartDelay = 1f;
    private bool m_lastRound;
    private bool m_started;
    private bool m_initialized;
    private bool m_timerHiddenForReset;
    private bool m_released;

    /// <summary>Fired when a round starts playing.</summary>
    public event Action OnNewRoundStart;
    /// <summary>Fired when a round ends.</summary>
    public event Action OnRoundEnd;

    public MinigameControllerState State => controllerState;
    public GameObject Root => minigame_root;
    /// <summary>
    /// The camera that shows the minigame: the one set in the scene, else the first camera of the
    /// minigame's world.
    /// </summary>
    public Camera MinigameCamera
    {
        get
        {
            if (m_minigameCamera == null)
            {
                m_minigameCamera = (Root != null ? Root : gameObject).GetComponentInChildren<Camera>();
            }
            return m_minigameCamera;
        }
    }
    public Transform[] SpawnPoints => spawnPoints;

    /// <summary>True while a round is being played: players may move and score.</summary>
    public bool Playable => controllerState == MinigameControllerState.Playing;

    /// <summary>True from the start of the first round until the score screen is shown.</summary>
    public bool IsMinigameRunning => m_started && controllerState != MinigameControllerState.ShowScoreScreen;

    public float RoundLength
    {
        get { return roundLength; }
        set { roundLength = value; }
    }

    /// <summary>
    /// Seconds left in the round. With a timer this is the timer's own count.
    /// </summary>
    public float TimeRemaining
    {
        get { return ui_timer != null ? ui_timer.time_test : m_timeRemaining; }
        set
        {
            m_timeRemaining = value;
            if (ui_timer != null)
            {
                ui_timer.time_test = value;
            }
        }
    }

    #region Life cycle
    /// <summary>
    /// Called in the minigame's first frame; the derived controllers spawn their players here.
    /// </summary>
    public virtual void InitializeMinigame()
    {
        m_timeRemaining = roundLength;
        if (minigame_root == null)
        {
            minigame_root = gameObject;
        }
    }

    /// <summary>
    /// Called once every player has registered: the minigame's music and ambience start, and the
    /// first round starts after the start delay.
    /// </summary>
    public virtual void StartMinigame()
    {
        if (music != null)
        {
            AudioSystem.PlayMusic(music, 1f, musicVolume);
        }
        if (ambience != null)
        {
            AudioSource ambienceSource = gameObject.AddComponent<AudioSource>();
            ambienceSource.clip = ambience;
            ambienceSource.volume = ambienceVolume;
            ambienceSource.loop = true;
            ambienceSource.Play();
        }
        m_started = true;
        round = 0;
        TimeRemaining = roundLength;
        SetState(MinigameControllerState.RoundStartWait, m_roundStartDelay);
    }

    /// <summary>
    /// Called when every player of the game has spawned and registered.
    /// </summary>
    public virtual void OnPlayersReady()
    {
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Deactivate();
        }
    }

    /// <summary>
    /// Called when the start wait is over: the players are switched on.
    /// </summary>
    public virtual void RoundStarting()
    {
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Activate();
        }
    }

    /// <summary>
    /// Called when a round begins to play: the timer that the reset hid shows again.
    /// </summary>
    public virtual void StartNewRound()
    {
        if (m_timerHiddenForReset)
        {
            ui_timer.Show();
            m_timerHiddenForReset = false;
        }
        SetState(MinigameControllerState.Playing, 0f);
        OnNewRoundStart?.Invoke();
    }

    /// <summary>
    /// Called once when a round ends: the players stop.
    /// </summary>
    public virtual void RoundEnded()
    {
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Deactivate();
        }
        OnRoundEnd?.Invoke();
    }

    /// <summary>
    /// Called after the round-end wait: the timer hides, and the next round is set up (players
    /// back at their spawn points, the full round time) or after the last round the score screen
    /// is shown.
    /// </summary>
    public virtual void ResetRound()
    {
        if (ui_timer != null && ui_timer.IsShown)
        {
            ui_timer.Hide();
            m_timerHiddenForReset = true;
        }

        round++;
        if (round >= rounds || m_lastRound)
        {
            controllerState = MinigameControllerState.ShowScoreScreen;
            if (NetSystem.IsServer)
            {
                GameManager.ShowResultScreen();
            }
        }
        else
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (spawnPoints != null && spawnPoints.Length > 0)
                {
                    Transform point = spawnPoints[i % spawnPoints.Length];
                    players[i].transform.SetPositionAndRotation(point.position, point.rotation);
                }
                players[i].ResetPlayer();
            }
            TimeRemaining = roundLength;
            SetState(MinigameControllerState.RoundStartWait, m_roundStartDelay);
        }

        for (int i = 0; i < players.Count; i++)
        {
            players[i].Deactivate();
        }
    }

    /// <summary>
    /// Writes each player's score into its GamePlayer's MinigameScore, which the results are
    /// placed by.
    /// </summary>
    public virtual void BuildResults()
    {
        for (int i = 0; i < players.Count; i++)
        {
            players[i].GamePlayer.MinigameScore = players[i].Score;
        }
    }

    /// <summary>
    /// Called when the minigame is left: its UI (timer, score cards, name tags) goes and its life
    /// cycle stops.
    /// </summary>
    public virtual void ReleaseMinigame()
    {
        if (ui_timer != null)
        {
            Destroy(ui_timer.gameObject);
            ui_timer = null;
        }
        for (int i = 0; i < uiScore.Length; i++)
        {
            if (uiScore[i] != null)
            {
                Destroy(uiScore[i].gameObject);
            }
        }
        for (int i = 0; i < uiScoreTeam.Length; i++)
        {
            if (uiScoreTeam[i] != null)
            {
                Destroy(uiScoreTeam[i].gameObject);
            }
        }
        uiScore = new UIMinigameScore[0];
        uiScoreTeam = new UIMinigameScoreTeam[0];
        m_playerTeamScore = new UIMinigameScoreTeam[0];
        foreach (UIPlayerName nameTag in m_nameTags.Values)
        {
            UIPlayerNameManager.RemovePlayerName(nameTag);
        }
        m_nameTags.Clear();
        m_started = false;
        m_released = true;
        controllerState = MinigameControllerState.ShowScoreScreen;
    }

    /// <summary>
    /// True once every player of the game has spawned here and registered.
    /// </summary>
    public virtual bool HasLoadedLocally()
    {
        return players.Count >= GameManager.GetPlayerCount();
    }

    /// <summary>
    /// Advances the life cycle by one frame: the players' name tags, the waits between rounds and
    /// the round timer.
    /// </summary>
    public virtual void UpdateBase()
    {
        if (m_released)
        {
            return;
        }
        UpdateNameTags();

        switch (controllerState)
        {
            case MinigameControllerState.WaitingForPlayers:
                if (GameManager.IsLoadingMinigameMod)
                {
                    break;
                }
                if (!m_initialized)
                {
                    m_initialized = true;
                    InitializeMinigame();
                }
                else if (HasLoadedLocally())
                {
                    OnPlayersReady();
                    StartMinigame();
                }
                break;
            case MinigameControllerState.RoundStartWait:
                m_stateTimer -= Time.deltaTime;
                if (m_stateTimer <= 0f)
                {
                    SetState(MinigameControllerState.EnablePlayers, 0f);
                    RoundStarting();
                }
                break;
            case MinigameControllerState.EnablePlayers:
                StartNewRound();
                break;
            case MinigameControllerState.Playing:
                TimeRemaining = Mathf.Max(0f, TimeRemaining - Time.deltaTime);
                break;
            case MinigameControllerState.RoundResetWait:
                m_stateTimer -= Time.deltaTime;
                if (m_stateTimer <= 0f)
                {
                    // The start wait of the next round, for a reset that moves on to it.
                    m_stateTimer = m_roundStartDelay;
                    ResetRound();
                }
                break;
        }
    }

    /// <summary>
    /// Gives each player a name tag (when the game has a name tag manager) and keeps it over the
    /// player, shown while the player wants it shown.
    /// </summary>
    private void UpdateNameTags()
    {
        if (UIPlayerNameManager.Instance == null)
        {
            return;
        }
        Camera camera = GameManager.CurrentCamera();
        for (int i = 0; i < players.Count; i++)
        {
            CharacterBase player = players[i];
            UIPlayerName nameTag;
            if (!m_nameTags.TryGetValue(player, out nameTag))
            {
                UIPlayerNameTagType tagType = player.GetPlayerNameTagType();
                nameTag = UIPlayerNameManager.CreatePlayerName(tagType);
                nameTag.Setup(player.GamePlayer, tagType);
                m_nameTags.Add(player, nameTag);
            }
            nameTag.SetDesiredVisibility(player.ShouldShowPlayerNameTag());
            nameTag.UpdatePosition(camera, player.GetPlayerPosition(), player.GetPlayerNameTagWorldOffset(), player.GetPlayerNameTagUIOffset());
        }
    }

    /// <summary>
    /// Called after SpawnPlayers has made every player.
    /// </summary>
    public virtual void OnSpawnPlayers()
    {
    }

    private void Awake()
    {
        GameManager.OnMinigameLoaded(this);
    }

    /// <summary>
    /// Runs after the derived controllers' Update, which end the rounds.
    /// </summary>
    private void LateUpdate()
    {
        UpdateBase();
    }
    #endregion

    /// <summary>
    /// Ends the current round (the server tells the clients): the players stop, and after
    /// roundResetDelay seconds the round is reset; the next round starts roundStartDelay seconds
    /// after that. With lastRound the minigame ends after this round whatever the round count.
    /// </summary>
    public void EndRound(float roundResetDelay = 1f, float roundStartDelay = 1f, bool lastRound = false)
    {
        if (controllerState != MinigameControllerState.Playing)
        {
            return;
        }
        if (NetSystem.IsServer)
        {
            SendRPC(nameof(RPCEndRound), NetRPCDelivery.RELIABLE_ORDERED, roundResetDelay, roundStartDelay, lastRound);
        }
        m_roundStartDelay = roundStartDelay;
        m_lastRound = lastRound;
        SetState(MinigameControllerState.RoundResetWait, roundResetDelay);
        RoundEnded();
    }

    /// <summary>
    /// Makes a minigame object. Every peer makes the same objects in the same order (the server
    /// tells the clients by RPC), so they match without being sent.
    /// </summary>
    protected GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Instantiate(prefab, position, rotation);
    }

    /// <summary>
    /// Server: sends the minigame's results (MinigameResults.WriteResultsToStream) to the clients,
    /// which show them.
    /// </summary>
    public void SendResults(byte[] resultData)
    {
        SendRPC(nameof(RPCShowResults), NetRPCDelivery.RELIABLE_ORDERED, resultData);
    }

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    private void RPCShowResults(NetPlayer sender, byte[] resultData)
    {
        GameManager.ShowResultScreen(resultData);
    }

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    private void RPCEndRound(NetPlayer sender, float roundResetDelay, float roundStartDelay, bool lastRound)
    {
        EndRound(roundResetDelay, roundStartDelay, lastRound);
    }

    private void SetState(MinigameControllerState state, float wait)
    {
        controllerState = state;
        m_stateTimer = wait;
    }

    #region Players
    /// <summary>
    /// Makes one player object from the prefab named prefabName for each player of the game, at
    /// its spawn point: the given points, else the controller's spawnPoints, else the mod's player
    /// spawns under the minigame root. The server tells the clients to make the same players.
    /// Each one registers itself with AddPlayer when it starts on the network.
    /// </summary>
    public void SpawnPlayers(string prefabName, Transform[] points = null)
    {
        if (NetSystem.IsServer)
        {
            SendRPC(nameof(RPCSpawnPlayers), NetRPCDelivery.RELIABLE_ORDERED, prefabName);
        }

        List<GamePlayer> gamePlayers = GameManager.PlayerList;
        Vector3[] positions = new Vector3[gamePlayers.Count];
        Quaternion[] rotations = new Quaternion[gamePlayers.Count];
        if (points == null)
        {
            points = spawnPoints;
        }
        if (points != null && points.Length > 0)
        {
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                Transform point = points[i % points.Length];
                positions[i] = point.position;
                rotations[i] = point.rotation;
            }
        }
        else
        {
            FindSpawnPoints();
            ModPlayerSpawn.DetermineInitialSpawnPoints(gamePlayers.Count, ref positions, ref rotations, m_modSpawnPoints);
        }

        GameObject prefab = FindPlayerPrefab(prefabName);
        for (int i = 0; i < gamePlayers.Count; i++)
        {
            GameObject playerObject = Instantiate(prefab, positions[i], rotations[i]);
            // A name of its own gives each player its own network id.
            playerObject.name = prefabName + " " + gamePlayers[i].GlobalID;
            playerObject.SetActive(true);
            playerObject.GetComponent<CharacterBase>().Spawned(gamePlayers[i]);
        }
        OnSpawnPlayers();
    }

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    private void RPCSpawnPlayers(NetPlayer sender, string prefabName)
    {
        SpawnPlayers(prefabName);
    }

    /// <summary>
    /// The player prefab with the name: one of the game's (a Resources key), else one of the
    /// loaded mods' network prefabs under the workshop's prefab root.
    /// </summary>
    private static GameObject FindPlayerPrefab(string prefabName)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null && WorkshopController.Instance != null && WorkshopController.Instance.prefabRoot != null)
        {
            foreach (NetBehaviour behaviour in WorkshopController.Instance.prefabRoot.GetComponentsInChildren<NetBehaviour>(true))
            {
                if (behaviour.gameObject.name == prefabName)
                {
                    return behaviour.gameObject;
                }
            }
        }
        return prefab;
    }

    /// <summary>
    /// Registers a spawned player, keeping the list in slot order.
    /// </summary>
    public void AddPlayer(CharacterBase player)
    {
        if (players.Contains(player))
        {
            return;
        }
        int index = 0;
        while (index < players.Count && players[index].GamePlayer.GlobalID < player.GamePlayer.GlobalID)
        {
            index++;
        }
        players.Insert(index, player);
    }

    public int GetPlayerCount()
    {
        return players.Count;
    }

    public CharacterBase GetPlayer(int index)
    {
        return players[index];
    }

    /// <summary>
    /// The player whose GamePlayer has the slot, or null.
    /// </summary>
    public CharacterBase GetPlayerInSlot(short slot)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].GamePlayer.GlobalID == slot)
            {
                return players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Whether the player with the global id has spawned here yet.
    /// </summary>
    public MinigameLoadStatus GetPlayerStatus(short globalID)
    {
        return GetPlayerInSlot(globalID) != null ? MinigameLoadStatus.Loaded : MinigameLoadStatus.WaitingForLocalLoadComplete;
    }

    /// <summary>
    /// Collects the mod's player spawns under the minigame root: the spawns used at the start of
    /// a round and those used for respawns.
    /// </summary>
    protected void FindSpawnPoints()
    {
        m_modSpawnPoints.Clear();
        m_modRespawnPoints.Clear();
        GameObject root = Root != null ? Root : gameObject;
        foreach (ModPlayerSpawn spawn in root.GetComponentsInChildren<ModPlayerSpawn>(true))
        {
            if (spawn.HasSpawnUsage(ModSpawnUsageType.InitialSpawn))
            {
                m_modSpawnPoints.Add(spawn);
            }
            if (spawn.HasSpawnUsage(ModSpawnUsageType.Respawn))
            {
                m_modRespawnPoints.Add(spawn);
            }
        }
    }

    /// <summary>
    /// Collects every camera of the minigame's world into minigameCameras.
    /// </summary>
    protected void FindAllCameras()
    {
        minigameCameras.Clear();
        GameObject root = Root != null ? Root : gameObject;
        minigameCameras.AddRange(root.GetComponentsInChildren<Camera>(true));
        if (m_minigameCamera == null && minigameCameras.Count > 0)
        {
            m_minigameCamera = minigameCameras[0];
        }
    }
    #endregion

    #region UI
    /// <summary>
    /// Makes the score cards: one per player, or in team mode one panel per team holding its
    /// members' cards, laid out from the anchor spacing apart, across (or downwards when
    /// vertical). showPlayerNames shows the players' names on their own cards.
    /// </summary>
    public void CreateScoreUI(UIAnchorType anchor, Vector2 offset, float spacing, bool showPlayerNames = true, bool vertical = false)
    {
        RectTransform uiRoot = GameManager.UIController.MinigameUIRoot;
        List<GamePlayer> gamePlayers = GameManager.PlayerList;
        Vector2 step = vertical ? new Vector2(0f, spacing) : new Vector2(spacing, 0f);
        uiScore = new UIMinigameScore[gamePlayers.Count];
        m_playerTeamScore = new UIMinigameScoreTeam[gamePlayers.Count];

        if (GameManager.PlayingTeamMode)
        {
            List<GameTeam> teams = GameManager.GetActiveTeams();
            uiScoreTeam = new UIMinigameScoreTeam[teams.Count];
            GameObject teamPrefab = Resources.Load<GameObject>(ScoreTeamUIPrefabKey);
            for (int t = 0; t < teams.Count; t++)
            {
                UIMinigameScoreTeam teamUI = Instantiate(teamPrefab, uiRoot, false).GetComponent<UIMinigameScoreTeam>();
                PlaceUI((RectTransform)teamUI.transform, anchor, offset + step * t);
                teamUI.SetTeam(teams[t]);
                for (int i = 0; i < gamePlayers.Count; i++)
                {
                    if (gamePlayers[i].GameTeam == teams[t])
                    {
                        uiScore[i] = teamUI.AddPlayer(gamePlayers[i]);
                        m_playerTeamScore[i] = teamUI;
                    }
                }
                teamUI.Initialize();
                uiScoreTeam[t] = teamUI;
            }
        }
        else
        {
            GameObject prefab = Resources.Load<GameObject>(ScoreUIPrefabKey);
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                UIMinigameScore scoreUI = Instantiate(prefab, uiRoot, false).GetComponent<UIMinigameScore>();
                PlaceUI((RectTransform)scoreUI.transform, anchor, offset + step * i);
                scoreUI.Initialize(gamePlayers[i], showPlayerNames);
                uiScore[i] = scoreUI;
            }
        }
    }

    /// <summary>
    /// Makes the round timer at the anchor, counting down from seconds.
    /// </summary>
    public void CreateTimer(UIAnchorType anchor, Vector2 offset, float seconds)
    {
        GameObject prefab = Resources.Load<GameObject>(TimerPrefabKey);
        ui_timer = Instantiate(prefab, GameManager.UIController.MinigameUIRoot, false).GetComponent<UIMinigameTimer>();
        ui_timer.SetAnchor(anchor, offset);
        ui_timer.time_test = seconds;
    }

    public void SetScoreTextUpdateSettings(int updateSpeed, int minChange)
    {
        for (int i = 0; i < uiScore.Length; i++)
        {
            if (uiScore[i] != null)
            {
                uiScore[i].SetTextUpdateSettings(updateSpeed, minChange);
            }
        }
        for (int i = 0; i < uiScoreTeam.Length; i++)
        {
            if (uiScoreTeam[i] != null)
            {
                uiScoreTeam[i].SetTextUpdateSettings(updateSpeed, minChange);
            }
        }
    }

    /// <summary>
    /// Shows a player's score on its card (and its team's panel).
    /// </summary>
    public void SetPlayerScoreUI(int globalID, int score)
    {
        if (globalID < uiScore.Length && uiScore[globalID] != null)
        {
            uiScore[globalID].SetScore(score);
        }
        if (globalID < m_playerTeamScore.Length && m_playerTeamScore[globalID] != null)
        {
            m_playerTeamScore[globalID].SetMemberScore(globalID, score);
        }
    }

    public void SetPlayerHealthUI(int globalID, int currentHealth, int maxHealth)
    {
        if (globalID < uiScore.Length && uiScore[globalID] != null)
        {
            uiScore[globalID].SetHealth(currentHealth, maxHealth);
        }
    }

    public void SetPlayerDeadUI(int globalID, bool isDead)
    {
        if (globalID < uiScore.Length && uiScore[globalID] != null)
        {
            uiScore[globalID].SetDead(isDead);
        }
    }

    public void SetPlayerFinishedUI(int globalID, bool isFinished)
    {
        if (globalID < uiScore.Length && uiScore[globalID] != null)
        {
            uiScore[globalID].SetFinished(isFinished);
        }
    }

    private static void PlaceUI(RectTransform rect, UIAnchorType anchor, Vector2 offset)
    {
        UIMinigameTimer.Anchor(rect, anchor, offset);
    }
    #endregion
}
