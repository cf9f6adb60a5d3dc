/*
 * Drives the mod editor through EditorSystem.Instance: making mods from each template, listing,
 * renaming, reopening and deleting mods, undo of scene edits, play testing a board, zoom limits,
 * layouts, validator fixes, screenshots and inspector drawing. Each test opens the editor or
 * starts from the first scene, acts, then pumps frames with ModDataTests.Run while joining the
 * returned texts into a log. Most tests fail if that log contains "Exception". Where the menu's
 * behaviour sits in non-public members, reflection reaches them directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
    [Fact]
    public void NewModsAreMadeFromEachTemplateAndBadNamesAreRefused()
    {
        ModDataTests.OpenEditor();
        string templates = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates");
        string[] templateFolders = Directory.GetDirectories(templates);
        // Exactly four template folders are expected under WorkshopTemplates/Templates.
        Assert.Equal(4, templateFolders.Length);
        foreach (string template in templateFolders)
        {
            // Each template's Data/Meta.json gives its mod type. The new mod goes to a folder
            // named "New <type>", and that folder name becomes the mod's name.
            ModDataReaderWriter.LoadObjectFromJson(Path.Combine(template, "Data/Meta.json"), out ModMetaData meta);
            PummelModType type = (PummelModType)meta.ModType;
            string modPath = Path.Combine(EditorSystem.ModFolder, "New " + type);
            EditorSystem.Instance.CreateNewMod(modPath, type, template);
            string log = ModDataTests.RunUntilLoaded();

            PummelMod mod = EditorSystem.Instance.CurrentMod;
            Assert.Equal(type, mod.ModType);
            Assert.Equal("New " + type, mod.GetModName());
            Assert.True(File.Exists(Path.Combine(modPath, "Data", "Meta.json")));
            Assert.True(!log.Contains("Exception"), log);
        }

        // Spaces, underscores, digits and dots are accepted in mod names. An empty name, a name
        // with "../" and " - " are refused.
        Assert.True(EditorPopup.IsValidModnameInput("My Mod_2.0"));
        Assert.False(EditorPopup.IsValidModnameInput(""));
        Assert.False(EditorPopup.IsValidModnameInput("../Other"));
        Assert.False(EditorPopup.IsValidModnameInput(" - "));
    }

    [Fact]
    public void ModsAreRenamedReopenedDeletedAndListedNewestFirst()
    {
        ModDataTests.OpenEditor();
        foreach (string name in new[] { "First", "Second" })
        {
            EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, name), PummelModType.Board);
            ModDataTests.RunUntilLoaded();
            EditorSystem.Instance.SaveCurrentMod();
            // The 60 frames between the two saves set them apart in time. The recent list then
            // puts Second, saved later, before First.
            ModDataTests.Run(60);
        }
        EditorAvailableModManager available = EditorSystem.Instance.GetAvailableModManager();
        available.ReadListOfAvailableMods(EditorSystem.ModFolder);
        Assert.Equal(new[] { "Second", "First" }, available.GetRecentMods().Select(m => m.ModName).ToArray());

        string firstPath = Path.Combine(EditorSystem.ModFolder, "First");
        EditorSystem.Instance.RenameMod(firstPath, "Renamed");
        // Renaming moves the folder, so the old path no longer exists and the mod opens from the
        // new one.
        Assert.False(Directory.Exists(firstPath));
        EditorSystem.Instance.OpenMod(Path.Combine(EditorSystem.ModFolder, "Renamed"));
        string log = ModDataTests.RunUntilLoaded();
        Assert.Equal("Renamed", EditorSystem.Instance.CurrentMod.GetModName());
        Assert.Equal(PummelModType.Board, EditorSystem.Instance.CurrentMod.ModType);

        // "Delete Mod" in the menu, confirmed: the open mod is closed, its folder and entry go.
        available.ReadListOfAvailableMods(EditorSystem.ModFolder);
        MainMenuWidget menu = (MainMenuWidget)EditorSystem.Instance.GetWindow(typeof(MainMenuWidget));
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // deleteModId and DeleteModResult are non-public, so reflection sets the index of
        // "Renamed" and invokes the result handler with 0, the answer this test treats as the
        // confirm.
        typeof(MainMenuWidget).GetField("deleteModId", flags).SetValue(menu, available.GetAvailableMods().FindIndex(m => m.ModName == "Renamed"));
        typeof(MainMenuWidget).GetMethod("DeleteModResult", flags).Invoke(menu, new object[] { 0 });
        log += ModDataTests.Run(2);
        // The open mod was the one deleted, so the editor has no current mod afterwards.
        Assert.Null(EditorSystem.Instance.CurrentMod);
        Assert.False(Directory.Exists(Path.Combine(EditorSystem.ModFolder, "Renamed")));
        Assert.Equal(new[] { "Second" }, available.GetAvailableMods().Select(m => m.ModName).ToArray());
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void DuplicateAndDeleteAreUndone()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "UndoTest"), PummelModType.Minigame);
        ModDataTests.RunUntilLoaded();
        Transform root = EditorSystem.Instance.m_hierarchyRoot;
        // The new trigger is the only ModTrigger, so counts of ModTrigger track duplicate, delete
        // and their undos.
        GameObject trigger = EditorSystem.Instance.AddGameObject(ObjectType.Trigger, EditorSystem.Instance.Root());
        string log = ModDataTests.Run(2);

        // Duplicate works on the current selection. A count of 2 afterwards shows the new trigger
        // was copied.
        EditorSystem.Instance.Duplicate();
        log += ModDataTests.Run(2);
        Assert.Equal(2, root.GetComponentsInChildren<ModTrigger>().Length);
        EditorSystem.Instance.GetUndoManager().Undo();
        log += ModDataTests.Run(2);
        Assert.Single(root.GetComponentsInChildren<ModTrigger>());

        // The trigger is selected explicitly before Delete, so the deletion removes exactly it.
        EditorSystem.Instance.GetSelectionManager().SetSelectedObject(trigger);
        EditorSystem.Instance.Delete();
        log += ModDataTests.Run(2);
        Assert.Empty(root.GetComponentsInChildren<ModTrigger>());
        EditorSystem.Instance.GetUndoManager().Undo();
        log += ModDataTests.Run(2);
        Assert.Single(root.GetComponentsInChildren<ModTrigger>());
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void UndoAfterASelectedObjectWasDestroyedRestoresTheOthers()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "UndoDestroyed"), PummelModType.Minigame);
        string log = ModDataTests.RunUntilLoaded();
        GameObject first = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        GameObject second = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        first.GetComponent<ModTransform>().position = new Vector3(1, 0, 0);
        second.GetComponent<ModTransform>().position = new Vector3(0, 2, 0);
        // Both objects are selected, and the frames after it and after the move let the editor
        // record the change of second from y = 2 to y = 5.
        EditorSystem.Instance.GetSelectionManager().SetSelectedObjects(new[] { first, second });
        log += ModDataTests.Run(10);
        second.GetComponent<ModTransform>().position = new Vector3(0, 5, 0);
        log += ModDataTests.Run(10);

        EditorSystem.Instance.GetSelectionManager().SetSelectedObject(second);
        // first is destroyed outside the editor's own commands. Undo must still put second back at
        // y = 2 without throwing on the missing object.
        Object.DestroyImmediate(first);
        EditorSystem.Instance.GetUndoManager().Undo();
        log += ModDataTests.Run(2);
        Assert.Equal(new Vector3(0, 2, 0), second.transform.localPosition);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void TheAutomatedTestsDriveTheEditor()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "AutomatedTest"), PummelModType.Minigame);
        ModDataTests.RunUntilLoaded();

        // Only four of the automated tests are run: save, rename, new mod and asset selection.
        AutomatedTestSystem.RunTests(AutomatedTestSystem.CreateTestInstances()
            .Where(t => t is AT_SaveMod || t is AT_RenameMod || t is AT_NewMod || t is AT_SelectAsset).ToList());
        string log = ModDataTests.Run(1200);
        // After 1200 frames the system must still report running, and the log must show that tests
        // started.
        Assert.True(AutomatedTestSystem.IsRunning);
        Assert.Contains("Running Automated Test", log);
        Assert.NotNull(EditorSystem.Instance.CurrentMod);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void TheMainMenuOpensTheEditorAndExitReturnsToIt()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        // The menu button loads the editor scene, and after 10 frames the editor instance exists.
        GameManager.MainMenuUIController.DoButtonEvent(MainMenuButtonEventType.GoModEditorScene);
        string log = ModDataTests.Run(10);
        Assert.Equal(MainMenuUIController.ModEditorSceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(EditorSystem.Instance);

        EditorSystem.Instance.ExitModEditor();
        log += ModDataTests.Run(10);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // After exiting, the main menu is back and the editor instance is gone.
        Assert.True(EditorSystem.Instance == null);
        Assert.NotNull(GameManager.MainMenuUIController);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void TheUIZoomStaysBetweenHalfAndOneAndAHalfAndIsKept()
    {
        ModDataTests.OpenEditor();
        for (int i = 0; i < 10; i++)
        {
            EditorSystem.Instance.IncreaseUIZoom();
        }
        // Ten increases are more than needed to reach the top, so the zoom stops at 150 percent.
        // Twenty decreases take it to 50 percent, and that value is stored in PlayerPrefs under
        // "ModEditorUIZoomPercent".
        Assert.Equal(150, EditorSystem.Instance.CurrentUIZoomPercent);
        for (int i = 0; i < 20; i++)
        {
            EditorSystem.Instance.DecreaseUIZoom();
        }
        Assert.Equal(50, PlayerPrefs.GetInt("ModEditorUIZoomPercent"));
    }

    [Fact]
    public void PlayTestingABoardModEntersPlayModeAndStopReturnsToEditing()
    {
        ModDataTests.OpenEditor();
        string modPath = Path.Combine(EditorSystem.ModFolder, "PlayTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Board);
        ModDataTests.RunUntilLoaded();
        BoardNodeType[] types = { BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold };
        // Four spaces, Start first, are added and then linked forward in a ring, 0→1→2→3→0.
        ModBoardSpace[] spaces = types.Select(type =>
        {
            ModBoardSpace space = EditorSystem.Instance.AddGameObject(ObjectType.BoardSpace, EditorSystem.Instance.Root()).GetComponent<ModBoardSpace>();
            space.baseNodeType = type;
            return space;
        }).ToArray();
        for (int i = 0; i < spaces.Length; i++)
        {
            spaces[i].transform.position = new Vector3(i * 3f, 0f, 0f);
            spaces[i].GetBoardNode().ConnectTo(spaces[(i + 1) % spaces.Length].GetBoardNode(), BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
        }
        // Two AI players are seated directly, so the play test has players without a lobby.
        GameManager.ClearPlayers();
        GameManager.AddPlayer("AI 1", default(PlayerColor), true, true, BotDifficulty.Normal);
        GameManager.AddPlayer("AI 2", default(PlayerColor), true, true, BotDifficulty.Normal);
        string log = ModDataTests.Run(2);

        // The toolbar's play: the mod is validated, saved and played in its play scene.
        Assert.True(EditorSystem.Instance.ValidateCurrentMod().IsModValid);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        // The board loads the mod on a thread of its own; the game starts once it is in.
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // The wait is bounded by 10 seconds of real time, not frames. The 5 ms sleep gives the
        // loading thread time between frames.
        while ((GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns) && watch.Elapsed.TotalSeconds < 10)
        {
            log += ModDataTests.Run(1);
            System.Threading.Thread.Sleep(5);
        }
        Assert.Equal(EditorState.PlayMode, EditorSystem.Instance.State);
        Assert.Equal("WorkshopMap_Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Entering play mode has saved the mod's scene file, Data/MainScene.scene.
        Assert.True(File.Exists(Path.Combine(modPath, "Data", "MainScene.scene")));

        // The toolbar's stop.
        Time.timeScale = 1.0f;
        GameManager.disconnectUserEvent = DisconnectUserEventType.LeftGame;
        // Stopping works by raising a disconnect with the LeftGame reason. The editor returns to
        // Editing in its empty scene with the disconnected flag cleared.
        WELLAVIO.Net.NetSystem.OnDisconnect("Left");
        log += ModDataTests.Run(10);
        Assert.Equal(EditorState.Editing, EditorSystem.Instance.State);
        Assert.Equal("ModEditorEmptyScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(GameManager.disconnected);
        // All four spaces are back in the hierarchy after play, so the editing scene was restored.
        Assert.Equal(4, EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModBoardSpace>().Length);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void EachObjectTypeIsAddedAndTheSceneIsEditedAndUndone()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "EditScene"), PummelModType.Minigame);
        string log = ModDataTests.RunUntilLoaded();
        Transform root = EditorSystem.Instance.m_hierarchyRoot;
        // Every ObjectType value is added once, with two frames after each so each object finishes
        // setting up.
        foreach (ObjectType type in System.Enum.GetValues(typeof(ObjectType)))
        {
            EditorSystem.Instance.AddGameObject(type, EditorSystem.Instance.Root());
            log += ModDataTests.Run(2);
        }
        // Three of the added props must have a prop loaded, and the particle system's renderer
        // must have a material.
        Assert.Equal(3, root.GetComponentsInChildren<ModProp>().Count(p => p.prop != null));
        Assert.NotNull(root.GetComponentInChildren<ModParticleSystem>().GetComponent<ParticleSystemRenderer>().sharedMaterial);

        // Add and remove a component as the inspector does.
        GameObject empty = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        // The light component is added and removed through the same calls the inspector uses.
        ModEditorComponentAdderRemover.AddComponentToGameObject(empty, typeof(ModLight));
        log += ModDataTests.Run(2);
        ModEditorComponentAdderRemover.RemoveComponentFromGameObject(empty.GetComponent<ModLight>());
        log += ModDataTests.Run(2);
        Assert.Null(empty.GetComponent<ModLight>());

        // Select and move; the move is undone.
        EditorSystem.Instance.GetSelectionManager().SetSelectedObject(empty);
        log += ModDataTests.Run(10);
        empty.GetComponent<ModTransform>().position = new Vector3(4, 5, 6);
        log += ModDataTests.Run(10);
        // Undo is checked with no frames after it. The object returns to the origin it was added
        // at.
        EditorSystem.Instance.GetUndoManager().Undo();
        Assert.Equal(Vector3.zero, empty.transform.localPosition);

        // Copy and paste; the paste is undone.
        int count = root.childCount;
        // Copy and Paste act on the selection, here the empty object, so the root gains exactly
        // one child and the undo removes it.
        EditorSystem.Instance.Copy();
        EditorSystem.Instance.Paste();
        log += ModDataTests.Run(2);
        Assert.Equal(count + 1, root.childCount);
        EditorSystem.Instance.GetUndoManager().Undo();
        log += ModDataTests.Run(2);
        Assert.Equal(count, root.childCount);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void F10TakesAScreenshotIntoTheModsTextures()
    {
        ModDataTests.OpenEditor();
        // An empty mod, then a mod made from each template.
        foreach (string template in Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates")).Prepend(null))
        {
            EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "Screenshot " + Path.GetFileName(template)), PummelModType.Minigame, template);
            string log = ModDataTests.RunUntilLoaded();
            int assets = EditorSystem.Instance.CurrentMod.Assets.GetAllExternalAssets().Count;

            // F10 is held for two frames and then released, and the screenshot is written within
            // the next five.
            Input.SetKey(KeyCode.F10, true);
            log += ModDataTests.Run(2);
            Input.SetKey(KeyCode.F10, false);
            log += ModDataTests.Run(5);
            // Each mod is new, so its first screenshot is Screenshot1.jpg, and it also becomes one
            // more external asset of the mod.
            Assert.True(File.Exists(Path.Combine(EditorSystem.Instance.CurrentMod.FullTexturesFolder, "Screenshot1.jpg")), log);
            Assert.Equal(assets + 1, EditorSystem.Instance.CurrentMod.Assets.GetAllExternalAssets().Count);
            Assert.True(!log.Contains("Exception"), log);
        }
    }

    [Fact]
    public void LayoutsAreSavedLoadedAndDeleted()
    {
        ModDataTests.OpenEditor();
        ModEditorCustomLayoutManager layouts = new ModEditorCustomLayoutManager();
        string folder = Path.Combine(Application.persistentDataPath, "CustomModEditorLayouts");
        string defaultLayout = File.ReadAllText(Path.Combine(EditorSystem.Instance.BuiltinLayoutsPath, "Default.ini"));
        // With no custom layout loaded, saving "Mine" writes the text of the built-in Default.ini.
        layouts.SaveCustomLayout("Mine");
        Assert.Equal(defaultLayout, File.ReadAllText(Path.Combine(folder, "Mine.ini")));

        File.WriteAllText(Path.Combine(folder, "Other.ini"), "[Window][  Log]\nPos=0,0\n");
        // Loading "Other" and saving "Mine" again makes Mine's file hold Other's text, so a save
        // writes the layout currently in use.
        layouts.LoadCustomLayout("Other");
        ModDataTests.Run(2);
        layouts.SaveCustomLayout("Mine");
        Assert.Equal("[Window][  Log]\nPos=0,0\n", File.ReadAllText(Path.Combine(folder, "Mine.ini")));

        layouts.DeleteCustomlayout("Mine");
        // After the delete, only "Other" remains, assuming the folder held no other layouts.
        Assert.Equal(new[] { "Other" }, layouts.GetCustomLayoutNames());
    }

    [Fact]
    public void TheValidatorsFixAddsTheMissingPlayerSpawns()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "Fix"), PummelModType.Minigame);
        string log = ModDataTests.RunUntilLoaded();
        // A fresh minigame mod must have exactly one fixable error. Fixing it adds player spawns,
        // and that issue's title is gone on the next validation.
        ModIssueInfo issue = EditorSystem.Instance.ValidateCurrentMod().Errors.Single(i => i.HasFixAction());

        issue.FixIssue();
        log += ModDataTests.Run(2);
        Assert.NotEmpty(EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModPlayerSpawn>());
        Assert.DoesNotContain(EditorSystem.Instance.ValidateCurrentMod().Errors, i => i.Title == issue.Title);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void AByteFieldAndAComboWithNoNamesAreDrawnInTheInspector()
    {
        ModDataTests.OpenEditor();
        UnlockSaveData data = new UnlockSaveData { Version = 3 };
        ModEditorGui.StartLabelAlign(data);
        // A byte field must be drawn without error and keep its value of 3.
        ModEditorGui.DrawValue(data, "Version", typeof(UnlockSaveData), typeof(byte));
        // A combo with no names must return the index it was given, 1, unchanged. StartLabelAlign
        // and EndLabelAlign are called as a pair around both draws.
        int picked = ModEditorGui.StartCombo("Empty", null, 1);
        ModEditorGui.EndLabelAlign();
        Assert.Equal(3, data.Version);
        Assert.Equal(1, picked);
    }
}
