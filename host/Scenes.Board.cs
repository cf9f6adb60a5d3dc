using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The board scenes: "WorkshopMap_Scene", into which a board mod's map is loaded (the editor's
/// play-test of a board mod), and the built-in board "PirateMap_Scene" (the play-test of an item
/// mod), each with the board root, the board camera, the load screen, the board UI and the
/// GameBoardController that runs the game.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Rounds a play-test board lasts.
    /// </summary>
    public const int BoardTestTurns = 3;

    public static void RegisterBoard()
    {
        Runtime.RegisterScene("WorkshopMap_Scene", BuildWorkshopMap);
        Runtime.RegisterScene("PirateMap_Scene", BuildPirateMap);
    }

    /// <summary>
    /// The scene a workshop board is loaded into: the board's objects come from the mod.
    /// </summary>
    private static void BuildWorkshopMap()
    {
        BuildBoardScene();
    }

    /// <summary>
    /// The built-in board: a ring of spaces from the start space (keys, heal, hazard, item and
    /// plain spaces) with a jump across it, and a graveyard.
    /// </summary>
    private static void BuildPirateMap()
    {
        GameObject world = BuildBoardScene();
        BoardNodeType[] types =
        {
            BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Pathing, BoardNodeType.Heal,
            BoardNodeType.Hazard, BoardNodeType.Gold, BoardNodeType.Item, BoardNodeType.Graveyard,
            BoardNodeType.Gold, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold,
        };
        BoardNode[] nodes = new BoardNode[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            GameObject space = new GameObject("Space" + i);
            space.transform.SetParent(world.transform, false);
            float angle = i * Mathf.PI * 2f / types.Length;
            space.transform.position = new Vector3(Mathf.Cos(angle) * 10f, 0f, Mathf.Sin(angle) * 10f);
            BoardNode node = space.AddComponent<BoardNode>();
            node.BaseNodeType = types[i];
            node.CurrentNodeType = types[i];
            node.eventAction = GetEventAction(types[i]);
            nodes[i] = node;
        }
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].ConnectTo(nodes[(i + 1) % nodes.Length], BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
        }
        nodes[3].ConnectTo(nodes[8], BoardNodeConnectionDirection.Forward, BoardNodeTransition.Jumping);
    }

    private static NodeEventAction GetEventAction(BoardNodeType type)
    {
        switch (type)
        {
            case BoardNodeType.Gold: return NodeEventAction.GiveGold;
            case BoardNodeType.Heal: return NodeEventAction.GiveHealth;
            case BoardNodeType.Hazard: return NodeEventAction.Damage;
            case BoardNodeType.Item: return NodeEventAction.GiveItem;
            default: return NodeEventAction.None;
        }
    }

    /// <summary>
    /// What both board scenes hold: the "BoardWorld" root with its screen-effect volume, the board
    /// camera, the load screen (kept across scenes, made once), the UI with the popup dialog, turn
    /// order and score rows, and the GameBoardController. Returns the root.
    /// </summary>
    private static GameObject BuildBoardScene()
    {
        GameObject world = new GameObject("BoardWorld");
        world.AddComponent<PostProcessVolume>();

        GameObject boardCamera = new GameObject("BoardCamera");
        boardCamera.AddComponent<BoardCamera>();
        AddChild<Camera>(boardCamera, "Camera").tag = "MainCamera";

        if (BoardLoadScreen.Instance == null)
        {
            BuildBoardLoadScreen();
        }

        GameObject ui = new GameObject("UI");
        ui.AddComponent<Canvas>();
        UIController controller = ui.AddComponent<UIController>();
        InteractionDialogUI dialog = AddChild<InteractionDialogUI>(ui, "BoardPopupDialog");
        dialog.window = dialog.gameObject.AddComponent<MainMenuWindow>();
        dialog.titleText = AddChild<Text>(dialog.gameObject, "Title");
        dialog.descriptionText = AddChild<Text>(dialog.gameObject, "Description");
        SetField(controller, "m_boardPopupDialog", dialog);

        UITurnOrder turnOrder = AddChild<UITurnOrder>(ui, "TurnOrder");
        turnOrder.images = new Image[8];
        for (int i = 0; i < turnOrder.images.Length; i++)
        {
            turnOrder.images[i] = AddChild<Image>(turnOrder.gameObject, "Player" + i);
        }
        for (int i = 0; i < 4; i++)
        {
            BuildPlayerScore(ui, i);
        }

        GameObject board = new GameObject("GameBoardController");
        board.AddComponent<GameBoardController>().maxTurns = BoardTestTurns;
        return world;
    }

    private static void BuildBoardLoadScreen()
    {
        GameObject loadScreen = new GameObject("BoardLoadScreen");
        loadScreen.AddComponent<Canvas>();
        loadScreen.AddComponent<CanvasGroup>();
        loadScreen.SetActive(false);
        // The bars come first, so that they wake before the screen hides itself in its Awake.
        LoadingScreenProgressBar[] bars = new LoadingScreenProgressBar[2];
        for (int i = 0; i < bars.Length; i++)
        {
            GameObject barObject = new GameObject("LoadingBar" + i, typeof(CanvasGroup));
            barObject.transform.SetParent(loadScreen.transform, false);
            LoadingScreenProgressBar bar = barObject.AddComponent<LoadingScreenProgressBar>();
            SetField(bar, "m_statusText", AddChild<Text>(barObject, "Status"));
            SetField(bar, "m_progressText", AddChild<Text>(barObject, "Progress"));
            SetField(bar, "m_fillImage", AddChild<Image>(barObject, "Fill"));
            bars[i] = bar;
        }
        BoardLoadScreen screen = loadScreen.AddComponent<BoardLoadScreen>();
        SetField(screen, "m_primaryLoadingBar", bars[0]);
        SetField(screen, "m_secondaryLoadingBar", bars[1]);
        foreach (string field in new[] { "m_loadStatusText", "m_loadSubStatusText", "m_modWarningText", "m_playerReadyCountText" })
        {
            SetField(screen, field, AddChild<Text>(loadScreen, field));
        }
        loadScreen.SetActive(true);
    }

    /// <summary>
    /// One row of the score board: name, health, keys and trophies, and a marker per placement.
    /// </summary>
    private static void BuildPlayerScore(GameObject ui, int index)
    {
        GameObject row = new GameObject("PlayerScore" + index, typeof(RectTransform));
        row.transform.SetParent(ui.transform, false);
        UIPlayerScore score = row.AddComponent<UIPlayerScore>();
        score.colorBackgrounds = new[] { score.gameObject.AddComponent<Image>() };
        score.nameText = AddChild<Text>(score.gameObject, "Name");
        score.healthText = AddChild<Text>(score.gameObject, "Health");
        score.goldText = AddChild<Text>(score.gameObject, "Keys");
        score.trophyText = AddChild<Text>(score.gameObject, "Trophies");
        score.healthBackground1 = AddChild<Image>(score.gameObject, "Health1");
        score.healthBackground2 = AddChild<Image>(score.gameObject, "Health2");
        GameObject[] placements = new GameObject[8];
        for (int i = 0; i < placements.Length; i++)
        {
            placements[i] = new GameObject("Placement" + i);
            placements[i].transform.SetParent(score.transform, false);
        }
        SetField(score, "m_placements", placements);
    }

    private static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }
}
