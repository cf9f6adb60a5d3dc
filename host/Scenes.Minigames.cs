using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The minigame scenes: "WorkshopMinigame_Scene", into which a minigame mod's world is loaded and
/// SimpleModController plays it, and the scene of each built-in minigame. Each holds the
/// minigame's root with its camera and spawn points, the UI the minigame puts its score cards,
/// timer and results into, the cosmetics, the load screen the mods report to, and the minigame's
/// controller.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Seconds a built-in minigame's round lasts here.
    /// </summary>
    public const float MinigameTestRoundLength = 5f;

    public static void RegisterMinigames()
    {
        Runtime.RegisterScene(GameManager.WorkshopMinigameSceneName, BuildWorkshopMinigame);
        Runtime.RegisterScene("BaseTemplate_Scene", () => BuildMinigameScene<BaseMinigameController>("Minigame"));
        Runtime.RegisterScene("TopDownTemplate_Scene", () => BuildMinigameScene<TopDownMinigameController>("Minigame"));
        Runtime.RegisterScene("ThirdPersonTemplate_Scene", () => BuildMinigameScene<ThirdPersonMinigameController>("Minigame"));
        Runtime.RegisterScene("SpeedDemon_Scene", () => BuildMinigameScene<SpeedDemonController>("Minigame"));
        Runtime.RegisterScene("RiskyRubberbands_Scene", BuildRiskyRubberbands);
        Runtime.RegisterScene("ForkliftFling_Scene", BuildForkliftFling);
    }

    /// <summary>
    /// The workshop minigame: the mod's world is loaded under "MinigameRoot"; the controller
    /// follows all players with its CameraFollow when the mod asks for it, and makes its own
    /// top-down camera from the rig prefab otherwise.
    /// </summary>
    private static void BuildWorkshopMinigame()
    {
        SimpleModController controller = BuildMinigameScene<SimpleModController>("MinigameRoot", false);
        CameraFollow follow = controller.gameObject.AddComponent<CameraFollow>();
        AddChild<Camera>(follow.gameObject, "FollowCamera").gameObject.AddComponent<CameraShake>();
        SetField(controller, "m_topDownCameraPrefab", Prefabs.BuildCameraRig("SimpleModController/TopDownCamera"));
        controller.m_healthBarPrefab = new GameObject("HealthBar");
        controller.m_healthBarPrefab.transform.SetParent(controller.transform, false);
        controller.m_healthBarPrefab.SetActive(false);
        // The mod's events and network objects go through the board controller (GameManager.Board):
        // the board's when the minigame is played over a board, else this one, switched off, so no
        // board game is played here.
        if (GameManager.Board == null)
        {
            new GameObject("GameBoardController").AddComponent<GameBoardController>().enabled = false;
        }
    }

    private static void BuildRiskyRubberbands()
    {
        RiskyRubberbandsController controller = BuildMinigameScene<RiskyRubberbandsController>("Minigame");
        GameObject root = controller.minigame_root;
        GameObject cameraParent = new GameObject("CameraParent");
        cameraParent.transform.SetParent(root.transform, false);
        root.GetComponentInChildren<Camera>().transform.SetParent(cameraParent.transform, false);
        foreach (string name in new[] { "FourPlayerCameraPosition", "EightPlayerCameraPosition", "EightPlayerStage" })
        {
            new GameObject(name).transform.SetParent(root.transform, false);
        }
    }

    /// <summary>
    /// Forklift Fling: where pallets drop, and a bin for each player or team.
    /// </summary>
    private static void BuildForkliftFling()
    {
        ForkliftFlingController controller = BuildMinigameScene<ForkliftFlingController>("Minigame");
        GameObject root = controller.minigame_root;
        GameObject drops = new GameObject("BoxDropLocations");
        drops.transform.SetParent(root.transform, false);
        for (int i = 0; i < 6; i++)
        {
            GameObject drop = new GameObject("Drop" + i);
            drop.transform.SetParent(drops.transform, false);
            drop.transform.localPosition = new Vector3(i * 2f - 5f, 5f, 0f);
        }
        GameObject world = new GameObject("World");
        world.transform.SetParent(root.transform, false);
        GameObject bins = new GameObject("Bins");
        bins.transform.SetParent(world.transform, false);
        for (int i = 0; i < 8; i++)
        {
            GameObject bin = new GameObject("Bin" + i, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            bin.transform.SetParent(bins.transform, false);
            bin.transform.localPosition = new Vector3(0f, 0f, 10f);
            bin.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Bin" };
            AddChild<Light>(bin, "Light");
        }
    }

    /// <summary>
    /// What every minigame scene holds: the root with its screen-effect volume, its camera (on a
    /// CameraFollow unless the controller brings its own) and a ring of spawn points, the UI, the
    /// cosmetics and the controller. Returns the controller.
    /// </summary>
    private static T BuildMinigameScene<T>(string rootName, bool followCamera = true) where T : MinigameController
    {
        AddCosmetics();
        if (BoardLoadScreen.Instance == null)
        {
            BuildBoardLoadScreen();
        }

        GameObject ui = new GameObject("UI", typeof(RectTransform));
        ui.AddComponent<Canvas>();
        UIController uiController = ui.AddComponent<UIController>();
        GameObject uiRoot = new GameObject("MinigameUIRoot", typeof(RectTransform));
        uiRoot.transform.SetParent(ui.transform, false);
        SetField(uiController, "m_minigameUIRoot", uiRoot.transform);
        // The texts that rise over the world: one style for each kind.
        GameObject worldTextRoot = new GameObject("WorldTextRoot", typeof(RectTransform));
        worldTextRoot.transform.SetParent(ui.transform, false);
        SetField(uiController, "m_worldTextRoot", worldTextRoot.transform);
        SetField(uiController, "m_worldTextPrefab", Resources.Load<GameObject>(Prefabs.WorldTextKey).GetComponent<UIWorldText>());
        WorldTextData[] worldTextData = new WorldTextData[System.Enum.GetValues(typeof(WorldTextType)).Length];
        for (int i = 0; i < worldTextData.Length; i++)
        {
            worldTextData[i] = new WorldTextData();
        }
        SetField(uiController, "m_worldTextData", worldTextData);

        GameObject root = new GameObject(rootName);
        Camera minigameCamera = null;
        root.AddComponent<PostProcessVolume>();
        if (followCamera)
        {
            GameObject cameraObject = new GameObject("CameraFollow");
            cameraObject.transform.SetParent(root.transform, false);
            cameraObject.AddComponent<CameraFollow>();
            Camera camera = AddChild<Camera>(cameraObject, "Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<CameraShake>();
            minigameCamera = camera;
        }

        GameObject controllerObject = new GameObject("MinigameController");
        controllerObject.SetActive(false);
        T controller = controllerObject.AddComponent<T>();
        controller.minigame_root = root;
        controller.roundLength = MinigameTestRoundLength;
        typeof(MinigameController).GetField("m_minigameCamera", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(controller, minigameCamera);
        if (rootName != "MinigameRoot")
        {
            controller.spawnPoints = new Transform[8];
            for (int i = 0; i < controller.spawnPoints.Length; i++)
            {
                GameObject point = new GameObject("SpawnPoint" + i);
                point.transform.SetParent(root.transform, false);
                float angle = i * Mathf.PI * 2f / controller.spawnPoints.Length;
                point.transform.position = new Vector3(Mathf.Cos(angle) * 4f, 0f, Mathf.Sin(angle) * 4f);
                controller.spawnPoints[i] = point.transform;
            }
        }
        controllerObject.SetActive(true);
        return controller;
    }

    /// <summary>
    /// The minigames-only choice: a window with a button per minigame the game knows, built in the
    /// loaded scene (the game's code has nothing that opens one).
    /// </summary>
    public static MinigameChoiceWindow BuildMinigameChoiceWindow()
    {
        GameObject windowObject = new GameObject("MinigameChoiceWindow", typeof(RectTransform));
        windowObject.SetActive(false);
        MinigameChoiceWindow window = windowObject.AddComponent<MinigameChoiceWindow>();
        window.buttonParent = windowObject.transform;
        GameObject buttonObject = new GameObject("MinigameChoiceButton", typeof(RectTransform));
        window.buttonPrefab = buttonObject.AddComponent<MinigameChoiceButton>();
        window.buttonPrefab.button_text = AddChild<UnityEngine.UI.Text>(buttonObject, "Text");
        Runtime.RegisterAsset("UI/MinigameChoiceButton", buttonObject);
        windowObject.SetActive(true);
        return window;
    }
}
