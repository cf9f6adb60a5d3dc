using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the runtime's statics and the process-wide console, which is why parallel runs
/// are turned off for the assembly.
/// </summary>
public class StartTests
{
    /// <summary>
    /// Starts the game the way the host does, in a data folder of its own (or the one given, for a
    /// next start on what an earlier one saved), and returns the log.
    /// </summary>
    internal static string Start(string firstScene, int frames, string dataPath = null)
    {
        WorkshopTests.EndPreviousRun();
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // Set before the runtime is reset and booted, so each run saves into its own folder.
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dataPath);

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Runtime.Reset();
            Scenes.Register();
            Runtime.Boot(typeof(Init).Assembly);
            Runtime.LoadFirstScene(firstScene);
            Runtime.Run(frames);
        }
        finally
        {
            // Restored in finally, so a run that throws does not send later output into this run's
            // log.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void StartLoadsMainMenuAndRemovesBootstrap()
    {
        string log = Start(Scenes.FirstScene, 600);

        Assert.Contains("PreInitializing platform managers", log);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("Begin Loading Main Menu", log);
        Assert.Contains("Finish Loading Main Menu", log);
        // Compared with == rather than Assert.Null, since a destroyed Unity object equals null
        // without being a null reference.
        Assert.True(Init.Instance == null);
        Assert.Null(GameObject.Find("Init"));
        Assert.Null(GameObject.Find("FadeUI"));
        Assert.NotNull(GameObject.Find("InitComplete"));
    }

    [Fact]
    public void MainMenuStartsWithoutBootstrap()
    {
        string log = Start("MainMenu", 10);

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("InitComplete"));
        Assert.DoesNotContain("Finish Loading Main Menu", log);
    }
}
