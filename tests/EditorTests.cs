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
        Assert.Equal(4, templateFolders.Length);
        foreach (string template in templateFolders)
        {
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

        Assert.True(EditorPopup.IsValidModnameInput("My Mod_2.0"));
        Assert.False(EditorPopup.IsValidModnameInput(""));
        Assert.False(EditorPopup.IsValidModnameInput("../Other"));
        Assert.False(EditorPopup.IsValidModnameInput(" - "));
    }

    [Fact]
    public void ModsAreRenamedReopenedAndListedNewestFirst()
    {
        ModDataTests.OpenEditor();
        foreach (string name in new[] { "First", "Second" })
        {
            EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, name), PummelModType.Board);
            ModDataTests.RunUntilLoaded();
            EditorSystem.Instance.SaveCurrentMod();
            ModDataTests.Run(60);
        }
        EditorAvailableModManager available = EditorSystem.Instance.GetAvailableModManager();
        available.ReadListOfAvailableMods(EditorSystem.ModFolder);
        Assert.Equal(new[] { "Second", "First" }, available.GetRecentMods().Select(m => m.ModName).ToArray());

        string firstPath = Path.Combine(EditorSystem.ModFolder, "First");
        EditorSystem.Instance.RenameMod(firstPath, "Renamed");
        Assert.False(Directory.Exists(firstPath));
        EditorSystem.Instance.OpenMod(Path.Combine(EditorSystem.ModFolder, "Renamed"));
        string log = ModDataTests.RunUntilLoaded();
        Assert.Equal("Renamed", EditorSystem.Instance.CurrentMod.GetModName());
        Assert.Equal(PummelModType.Board, EditorSystem.Instance.CurrentMod.ModType);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void DuplicateAndDeleteAreUndone()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "UndoTest"), PummelModType.Minigame);
        ModDataTests.RunUntilLoaded();
        Transform root = EditorSystem.Instance.m_hierarchyRoot;
        GameObject trigger = EditorSystem.Instance.AddGameObject(ObjectType.Trigger, EditorSystem.Instance.Root());
        string log = ModDataTests.Run(2);

        EditorSystem.Instance.Duplicate();
        log += ModDataTests.Run(2);
        Assert.Equal(2, root.GetComponentsInChildren<ModTrigger>().Length);
        EditorSystem.Instance.GetUndoManager().Undo();
        log += ModDataTests.Run(2);
        Assert.Single(root.GetComponentsInChildren<ModTrigger>());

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
    public void TheAutomatedTestsDriveTheEditor()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "AutomatedTest"), PummelModType.Minigame);
        ModDataTests.RunUntilLoaded();

        AutomatedTestSystem.RunTests(AutomatedTestSystem.CreateTestInstances()
            .Where(t => t is AT_SaveMod || t is AT_RenameMod || t is AT_NewMod || t is AT_SelectAsset).ToList());
        string log = ModDataTests.Run(1200);
        Assert.True(AutomatedTestSystem.IsRunning);
        Assert.Contains("Running Automated Test", log);
        Assert.NotNull(EditorSystem.Instance.CurrentMod);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void TheMainMenuOpensTheEditorAndExitReturnsToIt()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        GameManager.MainMenuUIController.DoButtonEvent(MainMenuButtonEventType.GoModEditorScene);
        string log = ModDataTests.Run(10);
        Assert.Equal(MainMenuUIController.ModEditorSceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(EditorSystem.Instance);

        EditorSystem.Instance.ExitModEditor();
        log += ModDataTests.Run(10);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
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
        Assert.Equal(150, EditorSystem.Instance.CurrentUIZoomPercent);
        for (int i = 0; i < 20; i++)
        {
            EditorSystem.Instance.DecreaseUIZoom();
        }
        Assert.Equal(50, PlayerPrefs.GetInt("ModEditorUIZoomPercent"));
    }
}
