using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELLAVIO.Utility;

/// <summary>
/// The players and teams of the game, the minigames it knows, the minigame being played and the
/// flow that starts it and shows its results.
/// </summary>
public static partial class GameManager
{
    /// <summary>Resources key of the result screen shown after a minigame.</summary>
    public const string MinigameResultsPrefabKey = "UI/MinigameResultsScreen";

    /// <summary>Resources key of the list of the minigames that come with the game.</summary>
    public const string BuiltInMinigameListKey = "Minigames/MinigameList";

    /// <summary>Resources key of the data of team n, without n.</summary>
    public const string TeamDataKeyPrefix = "Teams/Team";

    /// <summary>The scene that plays minigame mods.</summary>
    public const string WorkshopMinigameSceneName = "WorkshopMinigame_Scene";

    private static readonly List<GamePlayer> s_players = new List<GamePlayer>();
    private static readonly List<GameTeam> s_teams = new List<GameTeam>();
    private static readonly List<MinigameDefinition> s_minigames = new List<MinigameDefinition>();
    private static readonly List<MinigameDefinition> s_psuedoRandomMinigames = new List<MinigameDefinition>();
    private static bool s_captureInput;
    /// <summary>The players are the play-test's, made anew for each play-test.</summary>
    private static bool s_playingWithTestPlayers;

    /// <summary>Fired when the minigame being played has been left (after its results).</summary>
    public static event System.Action OnMinigameEnded;

    /// <summary>The results of the last minigame played.</summary>
    public static MinigameResults LastMinigameResults { get; private set; }

    /// <summary>Relics (goblets) a player needs to win the board game; 9999 for no limit.</summary>
    public static int WinningRelics { get; set; }

    /// <summary>True while the mod of a workshop minigame is being loaded into its scene.</summary>
    public static bool IsLoadingMinigameMod { get; private set; }

    /// <summary>The minigame being played, or null.</summary>
    public static MinigameController Minigame { get; set; }

    /// <summary>The definition of the minigame being played, or null.</summary>
    public static MinigameDefinition CurrentMinigameDef { get; set; }

    /// <summary>The players of the game, in slot order (GlobalID is the index).</summary>
    public static List<GamePlayer> PlayerList => s_players;

    /// <summary>Every minigame that can be played.</summary>
    public static List<MinigameDefinition> MinigameList => s_minigames;

    /// <summary>0: every player for themselves; 1: teams.</summary>
    public static int TeamMode { get; set; }

    public static bool PlayingTeamMode => TeamMode == 1;
    public static bool PlayingSoloMode => TeamMode == 0;

    public static bool IsMinigameTeamFriendlyFireEnabled { get; set; }

    /// <summary>How many players the editor's play-test starts with.</summary>
    public static int NumTestPlayers { get; set; } = 2;

    /// <summary>For a play-test in teams: the team index of each test player.</summary>
    public static int[] TestPlayersTeamComposition { get; set; } = new int[0];

    /// <summary>A play-test with AI players only.</summary>
    public static bool AIOnlyTest { get; set; }

    public static bool IsGamePaused { get; set; }

    /// <summary>False while something else (a dialog, a text field) takes the players' input.</summary>
    public static bool PollInput { get; set; } = true;

    /// <summary>
    /// While set the mouse cursor is locked to the game and hidden, as a third-person camera needs.
    /// </summary>
    public static bool CaptureInput
    {
        get { return s_captureInput; }
        set
        {
            s_captureInput = value;
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    /// <summary>
    /// The camera that shows the game now: the minigame's camera while one is played, otherwise
    /// the main camera.
    /// </summary>
    public static Camera CurrentCamera()
    {
        if (Minigame != null && Minigame.MinigameCamera != null)
        {
            return Minigame.MinigameCamera;
        }
        return Camera.main;
    }

    #region Players
    /// <summary>
    /// Adds a player in the next slot.
    /// </summary>
    public static GamePlayer AddPlayer(string name, PlayerColor color, bool isAI, bool isLocalPlayer, BotDifficulty difficulty)
    {
        short localIDNoAI = -1;
        if (isLocalPlayer && !isAI)
        {
            localIDNoAI = (short)GetLocalNonAIPlayers().Count;
        }
        GamePlayer player = new GamePlayer((short)s_players.Count, localIDNoAI, name, color, isAI, isLocalPlayer);
        player.Difficulty = difficulty;
        if (isLocalPlayer)
        {
            player.NetOwner = WELLAVIO.Net.NetSystem.LocalPlayer;
        }
        if (localIDNoAI >= 0)
        {
            player.RewiredPlayer = Rewired.ReInput.players.GetPlayer(localIDNoAI);
        }
        s_players.Add(player);
        return player;
    }

    /// <summary>
    /// Removes every player and team.
    /// </summary>
    public static void ClearPlayers()
    {
        s_playingWithTestPlayers = false;
        for (int i = 0; i < s_teams.Count; i++)
        {
            s_teams[i].ClearPlayers();
        }
        s_teams.Clear();
        s_players.Clear();
    }

    public static int GetPlayerCount()
    {
        return s_players.Count;
    }

    public static GamePlayer GetPlayerAt(int index)
    {
        return index >= 0 && index < s_players.Count ? s_players[index] : null;
    }

    public static GamePlayer GetPlayerWithID(short globalID)
    {
        for (int i = 0; i < s_players.Count; i++)
        {
            if (s_players[i].GlobalID == globalID)
            {
                return s_players[i];
            }
        }
        return null;
    }

    public static List<GamePlayer> GetLocalNonAIPlayers()
    {
        return s_players.FindAll(p => p.IsLocalPlayer && !p.IsAI);
    }

    public static List<GamePlayer> GetLocalAIPlayers()
    {
        return s_players.FindAll(p => p.IsLocalPlayer && p.IsAI);
    }

    /// <summary>
    /// Whether a player of the game reads its input from the input player.
    /// </summary>
    public static bool IsPlayerActive(Rewired.Player rewiredPlayer)
    {
        return s_players.Exists(p => p.RewiredPlayer == rewiredPlayer);
    }
    #endregion

    #region Teams
    /// <summary>
    /// Adds a team; players join it with GameTeam.AddTeamMember.
    /// </summary>
    public static GameTeam AddTeam(GameTeamData data)
    {
        GameTeam team = new GameTeam(data);
        s_teams.Add(team);
        return team;
    }

    public static int GetGameTeamCount()
    {
        return s_teams.Count;
    }

    public static GameTeam GetGameTeamAtIndex(int index)
    {
        return s_teams[index];
    }

    /// <summary>The teams that have members.</summary>
    public static List<GameTeam> GetActiveTeams()
    {
        return s_teams.FindAll(t => t.GetTeamMemberCount() > 0);
    }

    public static int GetActiveGameTeamCount()
    {
        return GetActiveTeams().Count;
    }
    #endregion

    #region Minigames
    /// <summary>
    /// At start the game has no players and plays no minigame, and the minigames that come with
    /// the game make up the minigame list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void InitializeMinigames()
    {
        ClearPlayers();
        Minigame = null;
        IsLoadingMinigameMod = false;
        CurrentMinigameDef = null;
        LastMinigameResults = null;
        s_minigames.Clear();
        s_psuedoRandomMinigames.Clear();

        BuiltInMinigameList list = Resources.Load<BuiltInMinigameList>(BuiltInMinigameListKey);
        foreach (string key in list.minigames)
        {
            AddMinigame(Resources.Load<MinigameDefinition>(key));
        }
        UpdatePsuedoRandomMinigameList();
    }

    public static void AddMinigame(MinigameDefinition minigame)
    {
        if (!s_minigames.Contains(minigame))
        {
            s_minigames.Add(minigame);
        }
    }

    public static void RemoveMinigame(MinigameDefinition minigame)
    {
        s_minigames.Remove(minigame);
        s_psuedoRandomMinigames.Remove(minigame);
    }

    /// <summary>
    /// Refills the bag the next minigames are drawn from, so each is played once before any
    /// repeats, leaving out minigames that are gone.
    /// </summary>
    public static void UpdatePsuedoRandomMinigameList()
    {
        s_psuedoRandomMinigames.RemoveAll(m => m == null || !s_minigames.Contains(m));
        if (s_psuedoRandomMinigames.Count == 0)
        {
            s_psuedoRandomMinigames.AddRange(s_minigames);
        }
    }

    /// <summary>
    /// Draws the next minigame from the bag (see UpdatePsuedoRandomMinigameList).
    /// </summary>
    public static MinigameDefinition GetPsuedoRandomMinigame()
    {
        UpdatePsuedoRandomMinigameList();
        if (s_psuedoRandomMinigames.Count == 0)
        {
            return null;
        }
        int index = rand.Next(0, s_psuedoRandomMinigames.Count);
        MinigameDefinition minigame = s_psuedoRandomMinigames[index];
        s_psuedoRandomMinigames.RemoveAt(index);
        return minigame;
    }

    public static MinigameDefinition GetMinigameWithID(int minigameID)
    {
        return s_minigames.Find(m => m.MinigameID == minigameID);
    }

    /// <summary>
    /// Starts a minigame. With local human players and a minigame loading screen, the screen shows
    /// first and its Ready button goes on (Skip leaves the minigame out). Then its scene opens
    /// (for a minigame mod the workshop minigame scene, where SimpleModController plays the mod),
    /// and the MinigameController in it runs the rounds with the players of the game.
    /// </summary>
    public static void StartMinigame(MinigameDefinition minigame)
    {
        CurrentMinigameDef = minigame;
        for (int i = 0; i < s_players.Count; i++)
        {
            s_players[i].MinigameScore = 0;
        }

        MinigameLoadingScreen loadScreen = UIController != null ? UIController.MinigameLoadScreen : null;
        if (loadScreen != null && GetLocalNonAIPlayers().Count > 0)
        {
            loadScreen.gameObject.SetActive(true);
            loadScreen.ButtonEvent += OnMinigameLoadScreenButton;
            return;
        }
        OpenMinigameScene();
    }

    private static void OnMinigameLoadScreenButton(MinigameLoadingScreenButtonEvent buttonEvent)
    {
        MinigameLoadingScreen loadScreen = UIController.MinigameLoadScreen;
        loadScreen.ButtonEvent -= OnMinigameLoadScreenButton;
        loadScreen.gameObject.SetActive(false);
        if (buttonEvent == MinigameLoadingScreenButtonEvent.Ready)
        {
            OpenMinigameScene();
        }
        else
        {
            CurrentMinigameDef = null;
            OnMinigameEnded?.Invoke();
        }
    }

    /// <summary>
    /// A minigame of a board game opens over the board, which stays loaded, and is the active scene
    /// until the board unloads it.
    /// </summary>
    private static void OpenMinigameScene()
    {
        string sceneName = CurrentMinigameDef.isWorkshop ? WorkshopMinigameSceneName : CurrentMinigameDef.sceneName;
        if (Board == null || Board.BoardState != GameBoardState.Minigame)
        {
            OpenScene(sceneName);
            return;
        }
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive).completed += op => SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    /// <summary>
    /// Called by a minigame's controller when its scene has loaded. A minigame opened without a
    /// definition (the editor's play-test) plays the active minigame mod's, and one started
    /// without players gets the test players (made anew with the present test settings for each
    /// play-test; a minigame played over a board keeps the board's).
    /// </summary>
    public static void OnMinigameLoaded(MinigameController minigame)
    {
        Minigame = minigame;
        if (CurrentMinigameDef == null && WorkshopController.CurrentActiveMod is MinigameMod minigameMod)
        {
            CurrentMinigameDef = minigameMod.GetMinigameDefinition();
        }
        if (s_players.Count == 0 || (s_playingWithTestPlayers && Board == null))
        {
            AddTestPlayers();
        }
        if (CurrentMinigameDef != null && CurrentMinigameDef.isWorkshop && WorkshopController.Instance != null)
        {
            IsLoadingMinigameMod = true;
            DoCoroutine(LoadMinigameMod(CurrentMinigameDef));
        }
    }

    /// <summary>
    /// Prepares the minigame mods and loads the world of the minigame's mod into the scene's
    /// root, before the minigame initializes.
    /// </summary>
    private static IEnumerator LoadMinigameMod(MinigameDefinition minigame)
    {
        WorkshopController workshop = WorkshopController.Instance;
        workshop.PrepareModsForIngame();
        while (!workshop.IsDonePreparingMods)
        {
            yield return null;
        }
        ModLoadResult result = workshop.SetupWorkshopMinigame(minigame);
        if (result != ModLoadResult.Success)
        {
            Debug.LogError("Loading the minigame mod failed: " + result);
        }
        IsLoadingMinigameMod = false;
    }

    /// <summary>
    /// Adds the play-test players: NumTestPlayers of them, the first a local human unless
    /// AIOnlyTest, the rest AI; in teams (TeamMode 1) each joins the team that
    /// TestPlayersTeamComposition gives it.
    /// </summary>
    public static void AddTestPlayers()
    {
        ClearPlayers();
        s_playingWithTestPlayers = true;
        for (int i = 0; i < NumTestPlayers; i++)
        {
            bool isAI = AIOnlyTest || i > 0;
            PlayerColor color = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, (byte)i)).Color;
            AddPlayer((isAI ? "AI " : "Player ") + (i + 1), color, isAI, true, BotDifficulty.Normal);
        }

        if (PlayingTeamMode)
        {
            for (int i = 0; i < s_players.Count && i < TestPlayersTeamComposition.Length; i++)
            {
                int teamIndex = TestPlayersTeamComposition[i];
                while (s_teams.Count <= teamIndex)
                {
                    AddTeam(Resources.Load<GameTeamData>(TeamDataKeyPrefix + s_teams.Count));
                }
                s_teams[teamIndex].AddTeamMember(s_players[i]);
            }
        }
    }

    /// <summary>
    /// Server: ends the minigame being played. Its results are built (placements by score, and
    /// in a board game gold and items by placement), sent to the clients, kept in
    /// LastMinigameResults, and the result screen shows them.
    /// </summary>
    public static void ShowResultScreen()
    {
        Minigame.BuildResults();
        MinigameResults results = new MinigameResults(s_players.Count);
        results.SetPlayers(new List<GamePlayer>(s_players));
        results.SetGoldPerPlacement();
        results.CalculateItemsForPlayers();
        if (PlayingTeamMode)
        {
            results.SetTeamGoldPerPlacement();
            results.CalculateItemsForTeams();
        }

        ZPBitStream stream = new ZPBitStream();
        results.WriteResultsToStream(stream);
        Minigame.SendResults(stream.ToArray());

        ShowResults(results);
    }

    /// <summary>
    /// Client: shows the results the server sent (see ShowResultScreen).
    /// </summary>
    public static void ShowResultScreen(byte[] resultData)
    {
        MinigameResults results = new MinigameResults(s_players.Count);
        results.ReadResultsFromStream(new ZPBitStream(resultData));
        ShowResults(results);
    }

    private static void ShowResults(MinigameResults results)
    {
        LastMinigameResults = results;
        MinigameResultsScreen screen = Object.Instantiate(Resources.Load<GameObject>(MinigameResultsPrefabKey), UIController.MinigameUIRoot, false).GetComponent<MinigameResultsScreen>();
        screen.Show(results);
    }

    /// <summary>
    /// Leaves the minigame being played.
    /// </summary>
    public static void EndMinigame()
    {
        if (Minigame != null)
        {
            Minigame.ReleaseMinigame();
        }
        Minigame = null;
        CurrentMinigameDef = null;
        CaptureInput = false;
        // A minigame played on its own ends the match; one between board rounds does not.
        if (partyGameMode == PartyGameMode.MinigamesOnly)
        {
            WorkshopController.Instance.UnprepareMods();
        }
        OnMinigameEnded?.Invoke();
    }
    #endregion
}
