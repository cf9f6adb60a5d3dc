using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ModDataTests
{
    /// <summary>
    /// Starts the game, goes from the main menu to the mod editor and returns what the editor
    /// logged (the start has its own tests).
    /// </summary>
    internal static string OpenEditor()
    {
        // Starts from the first scene before opening the editor; OpenEditor relies on that start
        // succeeding and does not check it.
        StartTests.Start(Scenes.FirstScene, 600);
        GameManager.OpenScene(MainMenuUIController.ModEditorSceneName);
        // The ten editor frames are logged before whatever the workshop install wait logs, in that
        // order.
        return Run(10) + WorkshopTests.WaitForInstalls();
    }

    internal static string Run(int frames)
    {
        return Capture(() => Runtime.Run(frames));
    }

    /// <summary>
    /// Runs the action and returns what the game logged meanwhile.
    /// </summary>
    internal static string Capture(Action action)
    {
        // The current writer is kept so it can be put back. The finally restores it even when the
        // action throws; the exception then propagates and the captured log is lost. A nested
        // Capture restores the outer writer, so the inner output lands only in the inner log.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// Runs frames until the editor has finished loading its mod.
    /// </summary>
    internal static string RunUntilLoaded()
    {
        string log = "";
        // At least five frames always run, even if IsLoading already reads false, so a load that
        // starts a frame late is still waited for. The cap is 3000 frames, and with the 5 ms pause
        // that is at least 15 seconds of waiting.
        for (int i = 0; i < 3000 && (EditorSystem.Instance.IsLoading || i < 5); i++)
        {
            log += Run(1);
            System.Threading.Thread.Sleep(5);
        }
        // Reaching the frame cap while still loading fails the test here, not later.
        Assert.False(EditorSystem.Instance.IsLoading);
        return log;
    }

    [Fact]
    public void SavedModLoadsBackWithItsHierarchyAndValues()
    {
        string log = OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "SaveTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame);
        log += RunUntilLoaded();

        GameObject light = EditorSystem.Instance.AddGameObject(ObjectType.PointLight, EditorSystem.Instance.Root());
        light.name = "Lamp";
        light.GetComponent<ModLight>().intensity = 3.5f;
        light.transform.position = new Vector3(1, 2, 3);
        // Files are checked only after five more frames, so saving is allowed to finish over
        // frames rather than inside this call.
        EditorSystem.Instance.SaveCurrentMod();
        log += Run(5);

        // Every saved mod must have these five files in its Data folder; a failure names the
        // missing file and the log.
        foreach (string file in new[] { "Meta.json", "WorkshopItem.json", "Lighting.json", "PostProcessing.data", "MainScene.scene" })
        {
            Assert.True(File.Exists(Path.Combine(modPath, "Data", file)), file + "\n" + log);
        }

        EditorSystem.Instance.OpenMod(modPath);
        log += RunUntilLoaded();

        ModLight loaded = EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModLight>().Single();
        // The reopened light must be a new object, so the values checked below come from disk and
        // not from the old light.
        Assert.True(loaded != light.GetComponent<ModLight>());
        Assert.Equal("Lamp", loaded.gameObject.name);
        Assert.Equal(3.5f, loaded.intensity);
        Assert.Equal(new Vector3(1, 2, 3), loaded.transform.position);
        // Any "Exception" text in the log fails the test, even one that was caught and logged.
        Assert.DoesNotContain("Exception", log);
    }

    /// <summary>
    /// Builds a mono, 16-bit PCM WAV at 8000 Hz. The byte rate is 8000 × 2 = 16000, and the RIFF
    /// size is 36 plus the data bytes. Wav(100) gives 200 data bytes, a RIFF size of 236 and 244
    /// bytes in all.
    /// </summary>
    private static byte[] Wav(int samples)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVE".ToCharArray());
        w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(samples * 2);
        // The cast wraps once i * 100 passes 32767, so from sample 328 on the values go negative;
        // only the format matters here.
        for (int i = 0; i < samples; i++) w.Write((short)(i * 100));
        return stream.ToArray();
    }

    [Fact]
    public void ImportedAssetsGetMetaFilesAndLoadBackWithTheirGuids()
    {
        string log = OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "ImportTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame);
        log += RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;

        string inputs = Path.Combine(Application.persistentDataPath, "Inputs");
        Directory.CreateDirectory(inputs);
        Texture2D texture = new Texture2D(4, 4);
        File.WriteAllBytes(Path.Combine(inputs, "Tile.png"), texture.EncodeToPNG());
        File.WriteAllBytes(Path.Combine(inputs, "Beep.wav"), Wav(100));
        File.WriteAllText(Path.Combine(inputs, "Tri.obj"), "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        // The file has a .png name but not PNG content, so the import itself must fail.
        File.WriteAllText(Path.Combine(inputs, "Broken.png"), "not an image");

        // Each import returns a list, and only its first asset is checked and kept.
        var imported = new[] { "Tile.png", "Beep.wav", "Tri.obj" }.Select(f => mod.AddAsset(Path.Combine(inputs, f), "Imported")).ToList();
        Assert.All(imported, assets => Assert.NotEmpty(assets));
        Assert.IsType<PummelTexture>(imported[0][0]);
        Assert.IsType<PummelAudioClip>(imported[1][0]);
        Assert.IsType<PummelProp>(imported[2][0]);
        // A successful import writes a .pmeta file next to the copy in the assets folder.
        Assert.True(File.Exists(Path.Combine(mod.FullAssetsFolder, "Imported", "Tile.png.pmeta")));
        PummelMaterial material = EditorSystem.Instance.CreateNewMaterial();
        PummelPrefab prefab = EditorSystem.Instance.CreateNewPrefab(EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root()).GetComponent<ModTransform>());
        log += Run(5);

        List<ModAssetExternal> broken = null;
        // A failed import logs "Couldn't import", returns null and must leave no copy behind.
        Assert.Contains("Couldn't import", Capture(() => broken = mod.AddAsset(Path.Combine(inputs, "Broken.png"), "Imported")));
        Assert.Null(broken);
        Assert.False(File.Exists(Path.Combine(mod.FullAssetsFolder, "Imported", "Broken.png")));

        EditorSystem.Instance.SaveCurrentMod();
        log += Run(5);
        EditorSystem.Instance.OpenMod(modPath);
        log += RunUntilLoaded();
        ModAssetList assets = EditorSystem.Instance.CurrentMod.Assets;
        // After a save and reopen, every asset must be found by its guid, so guids have to persist
        // across a reload.
        foreach (ModAsset asset in imported.Select(a => a[0]).Concat(new ModAsset[] { material, prefab }))
        {
            Assert.True(assets.GetAssetWithGuid(asset.guid) != null, asset.name + "\n" + log);
        }
    }

    [Fact]
    public void AShortAudioClipGetsItsPreviewRendered()
    {
        OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "AudioPreviewTest"), PummelModType.Minigame);
        RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;
        string inputs = Path.Combine(Application.persistentDataPath, "Inputs");
        Directory.CreateDirectory(inputs);
        File.WriteAllBytes(Path.Combine(inputs, "Short.wav"), Wav(1000));

        ModAssetExternal clip = mod.AddAsset(Path.Combine(inputs, "Short.wav"), "Imported")[0];
        // OnPostImport is called directly; the preview atlas is expected within the five frames
        // after it.
        mod.OnPostImport();
        string log = Run(5);
        Assert.True(clip.runtimeAtlas != null, log);
    }

    [Fact]
    public void ValidationReportsByTheSeverityAndFixesWhatItCan()
    {
        OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "ValidateTest"), PummelModType.Minigame);
        RunUntilLoaded();

        ModValidationResult result = ModValidationSystem.ValidateCurrentMod();
        // A fresh minigame mod is invalid: it has no player spawns (a fixable error) and no
        // preview image (a warning).
        Assert.False(result.IsModValid);
        Assert.Contains(result.Errors, issue => issue.Title == "There are no player spawns in your map." && issue.HasFixAction());
        Assert.Contains(result.Warnings, issue => issue.Title == "Missing minigame preview image.");
        Assert.True(result.HasFixableIssues);

        // Only the spawn error is checked as fixed; the preview warning is not asserted either
        // way.
        result.FixAllIssues();
        Assert.NotEmpty(EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModPlayerSpawn>());
        Assert.DoesNotContain(ModValidationSystem.ValidateCurrentMod().Errors, issue => issue.Title == "There are no player spawns in your map.");
    }

    [Fact]
    public void ALightingAndScreenEffectPresetIsUsedInsteadOfTheModsOwnSettings()
    {
        OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "PresetTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame);
        RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;
        // The mod's own halo strength of 0.25 must survive in CustomLighting while the active
        // lighting takes the preset's value of 1.
        mod.CustomLighting.haloStrength = 0.25f;
        mod.SetSelectedLightingPreset("Default");
        mod.SetSelectedPostProcessingPreset("Default");
        EditorSystem.Instance.SaveCurrentMod();
        Run(5);

        EditorSystem.Instance.OpenMod(modPath);
        string log = RunUntilLoaded();
        mod = EditorSystem.Instance.CurrentMod;
        Assert.Equal("Default", mod.lighting.PresetName);
        Assert.Equal(1f, mod.lighting.haloStrength);
        Assert.Equal(0.25f, mod.CustomLighting.haloStrength);
        Assert.Equal("Default", mod.postProcess.PresetName);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void SceneReferencesRangesFlagsAndArraysSurviveASave()
    {
        OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "ValuesTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame);
        RunUntilLoaded();
        GameObject target = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        target.name = "Target";
        ModSpawner spawner = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root()).AddComponent<ModSpawner>();
        spawner.SpawnPoints = new[] { target.transform };
        // The min and clamp are set but not checked after loading; only the value type and the max
        // of 4 are.
        spawner.Delay = new ModComplexFloat { valueType = ComplexValueType.RandomBetweenTwoValues, min = 2f, max = 4f, maxClamp = 10f };
        spawner.LocationType = ModSpawnerLocationType.OnSpawner | ModSpawnerLocationType.OnTargets;
        Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        Run(5);

        EditorSystem.Instance.OpenMod(modPath);
        string log = RunUntilLoaded();
        ModSpawner loaded = EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModSpawner>().Single();
        Assert.Equal(ModSpawnerLocationType.OnSpawner | ModSpawnerLocationType.OnTargets, loaded.LocationType);
        Assert.Equal(ComplexValueType.RandomBetweenTwoValues, loaded.Delay.valueType);
        Assert.Equal(4f, loaded.Delay.max);
        // The spawn point must be restored as a reference to the reloaded object named Target, not
        // to the old transform.
        Transform loadedTarget = Assert.Single(loaded.SpawnPoints);
        Assert.Equal("Target", loadedTarget.name);
        Assert.True(loadedTarget != target.transform);
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void AMaterialIsReopenedWithItsColourAndValues()
    {
        OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "MaterialTest");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame);
        RunUntilLoaded();
        Material material = EditorSystem.Instance.CreateNewMaterial().UnityMaterial;
        material.SetColor("_Color", new Color(0.2f, 0.8f, 0.3f, 1f));
        material.SetFloat("_Glossiness", 0.7f);
        EditorSystem.Instance.SaveCurrentMod();
        Run(5);

        EditorSystem.Instance.OpenMod(modPath);
        string log = RunUntilLoaded();
        Material loaded = EditorSystem.Instance.CurrentMod.Assets.GetAllExternalAssets().OfType<PummelMaterial>().Single().UnityMaterial;
        Assert.True(loaded != material);
        Assert.Equal(new Color(0.2f, 0.8f, 0.3f, 1f), loaded.GetColor("_Color"));
        Assert.Equal(0.7f, loaded.GetFloat("_Glossiness"));
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void ASavedComponentWhoseTypeIsGoneIsSkippedAndTheRestLoads()
    {
        OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "GoneTypeTest"), PummelModType.Minigame);
        RunUntilLoaded();
        GameObject light = EditorSystem.Instance.AddGameObject(ObjectType.PointLight, EditorSystem.Instance.Root());
        light.name = "Lamp";
        light.transform.position = new Vector3(1, 2, 3);
        Run(2);
        MemoryStream saved = new MemoryStream();
        ModHierarchySerializer.SaveTransform(new BinaryWriter(saved), light.transform);

        // The file names a component type that no longer exists (same length, so the rest stays).
        byte[] bytes = saved.ToArray();
        byte[] typeName = System.Text.Encoding.UTF8.GetBytes("ModLight");
        int at = Enumerable.Range(0, bytes.Length - typeName.Length).First(i => bytes.Skip(i).Take(typeName.Length).SequenceEqual(typeName));
        System.Text.Encoding.UTF8.GetBytes("ModLamp_").CopyTo(bytes, at);

        GameObject loaded = null;
        // Loading must log the unknown type and still restore the name and position.
        string log = Capture(() => loaded = ModHierarchySerializer.LoadTransform(new BinaryReader(new MemoryStream(bytes)), EditorSystem.Instance.Root()));
        Assert.Equal("Lamp", loaded.name);
        Assert.Null(loaded.GetComponent<ModLight>());
        Assert.Equal(new Vector3(1, 2, 3), loaded.transform.position);
        Assert.Contains("Unknown component type: ModLamp_", log);
    }

    [Fact]
    public void AFileWithNoImporterIsRefusedAndItsCopyRemoved()
    {
        OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "NoImporterTest"), PummelModType.Minigame);
        RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;
        // A .txt file has no importer, so the import is refused and the copy must not remain.
        string notes = Path.Combine(Application.persistentDataPath, "Notes.txt");
        File.WriteAllText(notes, "not an asset");

        List<ModAssetExternal> added = null;
        Assert.Contains("Couldn't import", Capture(() => added = mod.AddAsset(notes, "Imported")));
        Assert.Null(added);
        Assert.False(File.Exists(Path.Combine(mod.FullAssetsFolder, "Imported", "Notes.txt")));
    }
}
