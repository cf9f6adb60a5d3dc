/*
 * Plays minigames end to end and checks their outcomes: AI routes over navigation nodes, a
 * minigame mod play-tested from the editor, every built-in minigame played by AI players, the
 * score cards and results screen in solos and teams, a prop's collider swap, and the
 * destroyed-object collector. The tests step the game by frames through ModDataTests.Run, and each
 * appends the returned log so that it can fail with it or search it for exceptions. GameManager's
 * statics carry over between tests. RunUntilResults finds a minigame's end by watching
 * GameManager.LastMinigameResults change reference.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using ModSystem.Logic;
using Xunit;

/// <summary>
/// xUnit makes one instance per test and disposes it afterwards, so the reset in Dispose follows
/// every test here, whether it passed or failed.
/// </summary>
public class MinigameTests : System.IDisposable
{
    /// <summary>
    /// The game mode and team mode the tests choose stay with the process; the next test starts
    /// with the defaults.
    /// </summary>
    public void Dispose()
    {
        GameManager.partyGameMode = PartyGameMode.BoardGame;
        // The team test sets TeamMode to 1, and without this a later solo test would start in
        // teams.
        GameManager.TeamMode = 0;
    }

    /// <summary>
    /// Runs frames until the minigame's results are shown (or the frames run out) and returns the log.
    /// </summary>
    internal static string RunUntilResults(MinigameResults previous = null)
    {
        string log = "";
        // The loop compares references, so passing the results of an earlier minigame waits for
        // new ones. The cap is 300 steps of 20 frames, plus loading waits. On timeout it returns
        // quietly, so callers must check the results themselves.
        for (int i = 0; i < 300 && GameManager.LastMinigameResults == previous; i++)
        {
            log += ModDataTests.Run(20);
            // A minigame mod is prepared on a thread of the workshop's, in real time.
            for (int wait = 0; wait < 2000 && GameManager.IsLoadingMinigameMod; wait++)
            {
                // Frames alone pass little real time, so each one is followed by a 5 ms sleep for
                // the loading thread. The 2000 waits cap this at about ten seconds per step.
                log += ModDataTests.Run(1);
                System.Threading.Thread.Sleep(5);
            }
        }
        return log;
    }

    /// <summary>
    /// A higher score places better, an equal score places the same.
    /// </summary>
    private static void AssertPlacementsFollowScores(MinigameResults results)
    {
        for (int i = 0; i < results.players.Count; i++)
        {
            for (int j = 0; j < results.players.Count; j++)
            {
                // The result is positive when player j outscored player i. The placement of i must
                // then compare greater, because a lower placement is better. For example, with i
                // at 3 points and j at 5, i might be placed 1 and j placed 0. Equal scores need
                // equal placements, and i == j always holds.
                int scoreOrder = results.players[j].MinigameScore.CompareTo(results.players[i].MinigameScore);
                Assert.Equal(System.Math.Sign(scoreOrder), System.Math.Sign(results.placements[i].CompareTo(results.placements[j])));
            }
        }
    }

    [Fact]
    public void AIPathsTakeTheShortestRouteOverTheNavigationNodesLeftAfterOneIsDestroyed()
    {
        StartTests.Start("MainMenu", 10);
        ModAINavigation.ClearNodes();
        // Six nodes on the x axis one unit apart, so each link's length is the gap in x.
        ModAINavigation[] nodes = new[] { 0f, 1f, 2f, 3f, 4f, 5f }.Select(x =>
        {
            GameObject node = new GameObject("Node");
            node.transform.position = new Vector3(x, 0f, 0f);
            return node.AddComponent<ModAINavigation>();
        }).ToArray();
        // DestroyImmediate removes node 0 within this frame. Plain Destroy would wait for the
        // frame's end, and the path would still be searched with it present.
        Object.DestroyImmediate(nodes[0].gameObject);
        // start 1 -> 2 -> 3 -> target 4 is 3 long; start 1 -> far 5 -> target 4 is 5 long.
        ModAINavigation start = nodes[1], near = nodes[2], next = nodes[3], target = nodes[4], far = nodes[5];
        start.ConnectToNode(near);
        start.ConnectToNode(far);
        near.ConnectToNode(next);
        next.ConnectToNode(target);
        far.ConnectToNode(target);

        List<ModAINavigation> route = new List<ModAINavigation>();
        // GetPath returns a chain that is walked through next until null.
        for (ModAISearchNode step = ModAINavigation.GetPath(start, target); step != null; step = step.next)
        {
            route.Add(step.node);
        }
        ModAINavigation.ClearNodes();
        // The chain runs from the target back to the start, with the target listed twice. The
        // route through far, 5 long, must not appear.
        Assert.Equal(new[] { target, target, next, near, start }, route);
    }

    [Fact]
    public void AMinigameModPlayTestIsPlayedByTheTestPlayersToItsResults()
    {
        ModDataTests.OpenEditor();
        string template = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates", "Minigame Template");
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "MinigamePlay"), PummelModType.Minigame, template);
        ModDataTests.RunUntilLoaded();
        MinigameModSettings settings = (MinigameModSettings)EditorSystem.Instance.CurrentMod.GetModSettings();
        // Two 5-second rounds keep the play-through short.
        settings.SimpleMinigameSettings.RoundDuration = 5f;
        settings.SimpleMinigameSettings.NumberOfRounds = 2;
        // The mod's tick trigger gives each player a point every 0.1 to 1 seconds.
        ChangeScoreAction addPoint = new ChangeScoreAction { TargetFlags = ModActionTargets.Source };
        // m_operation and m_value are private, so they are set by reflection. If either field is
        // renamed, GetField returns null and SetValue throws.
        typeof(ChangeScoreAction).GetField("m_operation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addPoint, ModActionOperation.Add);
        typeof(ChangeScoreAction).GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addPoint, 1);
        settings.SimpleModPlayerSettings.tickTrigger.Actions = new ModAction[] { addPoint };
        settings.SimpleModPlayerSettings.tickTrigger.Interval = new ModComplexFloat { valueType = ComplexValueType.RandomBetweenTwoValues, min = 0.1f, max = 1f };
        GameObject spawn = EditorSystem.Instance.AddGameObject(ObjectType.PlayerSpawn, EditorSystem.Instance.Root());
        spawn.transform.position = new Vector3(20f, 0f, 0f);
        ModDataTests.Run(2);
        // The mod is saved before play mode, as it is again before the second play-test.
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        string log = ModDataTests.Run(2);
        Assert.Equal(GameManager.WorkshopMinigameSceneName, SceneManager.GetActiveScene().name);
        // At most 100 frames for the minigame to exist and become playable.
        for (int i = 0; i < 100 && (GameManager.Minigame == null || !GameManager.Minigame.Playable); i++)
        {
            log += ModDataTests.Run(1);
        }
        SimpleModController controller = Assert.IsType<SimpleModController>(GameManager.Minigame);
        Assert.True(controller.Playable, log);
        // The editor's test players: by default four, the first a local human, the rest AI.
        Assert.Equal(4, controller.GetPlayerCount());
        Assert.Equal(new[] { false, true, true, true }, controller.players.Select(p => p.GamePlayer.IsAI));
        Vector3[] start = controller.players.Select(p => p.transform.position).ToArray();
        Assert.All(start, p => Assert.True(Vector3.Distance(p, new Vector3(20f, p.y, 0f)) < 5f, p.ToString()));

        log += ModDataTests.Run(60);
        // Positions are indexed by OwnerSlot, which matches the list order only while the slots
        // run 0 to 3 in order.
        Assert.Contains(controller.players, p => p.GamePlayer.IsAI && Vector3.Distance(p.transform.position, start[p.OwnerSlot]) > 0.5f);
        log += RunUntilResults();
        MinigameResults results = GameManager.LastMinigameResults;
        Assert.True(results != null, log);
        Assert.Equal(MinigameControllerState.ShowScoreScreen, controller.State);
        Assert.Equal(4, results.players.Count);
        AssertPlacementsFollowScores(results);
        // Ticks come at most 1 s apart over two 5 s rounds, so every player should have scored.
        Assert.All(results.players, p => Assert.True(p.MinigameScore > 0));

        // The toolbar's stop, and a second play-test with health and health bars: every player
        // spawns again, and a player's death leaves its ragdoll.
        GameManager.disconnectUserEvent = DisconnectUserEventType.LeftGame;
        WELLAVIO.Net.NetSystem.OnDisconnect("Left");
        log += ModDataTests.Run(10);
        // The chained assignment turns on both health and its bars.
        settings.SimpleModPlayerSettings.useHealth = settings.SimpleModPlayerSettings.showHealthBar = true;
        EditorSystem.Instance.SaveCurrentMod();
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        log += WorkshopTests.RunUntil(() => GameManager.Minigame != null && GameManager.Minigame.Playable);
        controller = Assert.IsType<SimpleModController>(GameManager.Minigame);
        Assert.Equal(4, controller.GetPlayerCount());
        // One health bar per test player.
        Assert.Equal(4, GameManager.UIController.MinigameUIRoot.GetComponentsInChildren<MinigameUIHealthBar>().Length);
        log += ModDataTests.Run(100);
        SimpleModPlayer victim = (SimpleModPlayer)controller.players[1];
        victim.KillPlayer();
        Assert.True(victim.IsDead);
        // Unity's Instantiate appends "(Clone)" to a copy's name, and GameObject.Find only sees
        // active objects.
        Assert.NotNull(GameObject.Find("SimpleModPlayerRagdoll(Clone)"));
        // Lines naming PreviewRender are left out of the exception check, and Distinct keeps the
        // failure message short.
        string[] exceptions = log.Split('\n').Where(line => line.Contains("Exception") && !line.Contains("PreviewRender")).ToArray();
        Assert.True(exceptions.Length == 0, string.Join("\n", exceptions.Distinct()));
    }

    /// <summary>
    /// Puts AI players in the game in the first colours, as the lobby does.
    /// </summary>
    private static void AddAIPlayers(int count)
    {
        GameManager.ClearPlayers();
        for (int i = 0; i < count; i++)
        {
            // The colour with ID i is used, so count must not pass the colours the database holds.
            PlayerColor color = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, (byte)i)).Color;
            GameManager.AddPlayer("AI " + (i + 1), color, true, true, BotDifficulty.Normal);
        }
    }

    [Fact]
    public void EachBuiltInMinigameIsPlayedByAIPlayersFromTheMinigamesOnlyChoiceToItsResults()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        GameManager.partyGameMode = PartyGameMode.MinigamesOnly;
        AddAIPlayers(4);
        string log = WorkshopTests.WaitForInstalls();
        // The built-in minigames, and one of the built-in minigame mods, loaded for play.
        foreach (MinigameDefinition minigame in GameManager.MinigameList.Where(m => !m.isWorkshop).Append(GameManager.MinigameList.First(m => m.isWorkshop)).ToArray())
        {
            // Kept so that RunUntilResults waits for this minigame's own results.
            MinigameResults previous = GameManager.LastMinigameResults;
            MinigameChoiceWindow window = Scenes.BuildMinigameChoiceWindow();
            // Single throws unless exactly one button carries the minigame's name.
            window.Buttons.Single(b => b.button_text.text == minigame.minigameName).OnButtonPress();
            log += ModDataTests.Run(2);
            // Workshop minigames load into a shared scene, not one named by their definition.
            Assert.Equal(minigame.isWorkshop ? "WorkshopMinigame_Scene" : minigame.sceneName, SceneManager.GetActiveScene().name);
            Assert.Same(minigame, GameManager.CurrentMinigameDef);
            log += RunUntilResults(previous);
            MinigameResults results = GameManager.LastMinigameResults;
            Assert.True(results != previous, minigame.minigameName + "\n" + log);
            Assert.Equal(4, GameManager.Minigame.GetPlayerCount());
            Assert.Equal(4, results.players.Count);
            AssertPlacementsFollowScores(results);
            // After 400 frames the minigame must have ended and been cleared before the next one
            // is chosen.
            log += ModDataTests.Run(400);
            Assert.Null(GameManager.Minigame);
        }
        string[] exceptions = log.Split('\n').Where(line => line.Contains("Exception")).ToArray();
        Assert.True(exceptions.Length == 0, string.Join("\n", exceptions.Distinct()));
    }

    /// <summary>
    /// The texts shown under a piece of UI.
    /// </summary>
    private static string[] Texts(Component ui)
    {
        // The true argument includes texts on inactive objects.
        return ui.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text).ToArray();
    }

    private static int ShownPlacement(Transform markers)
    {
        // The placement is the index of the one active marker: with children 0 to 3 and only child
        // 2 active, it is 2. Single throws if none or several are active.
        return Enumerable.Range(0, markers.childCount).Single(i => markers.GetChild(i).gameObject.activeSelf);
    }

    [Fact]
    public void TheScoreCardsAndResultScreenFollowThePlayInSolosAndTeams()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        GameManager.partyGameMode = PartyGameMode.MinigamesOnly;
        MinigameDefinition rubberbands = GameManager.MinigameList.Single(m => m.sceneName == "RiskyRubberbands_Scene");
        AddAIPlayers(4);
        GameManager.StartMinigame(rubberbands);
        // With no previous results given, the wait ends as soon as any results exist.
        string log = RunUntilResults();

        // Every player's card shows its score; the screen lists the players by placement.
        MinigameResults results = GameManager.LastMinigameResults;
        Assert.True(results != null, log);
        UIMinigameScore[] cards = GameManager.UIController.MinigameUIRoot.GetComponentsInChildren<UIMinigameScore>();
        Assert.Equal(4, cards.Length);
        for (int i = 0; i < cards.Length; i++)
        {
            // Cards are matched to players by PlayerList order.
            GamePlayer player = GameManager.PlayerList[i];
            Assert.Contains(player.Name, Texts(cards[i]));
            Assert.Contains(player.MinigameScore.ToString(), Texts(cards[i].GetComponentInChildren<UIMinigameScoreText>()));
        }
        MinigameResultsScreen screen = GameManager.UIController.MinigameUIRoot.GetComponentInChildren<MinigameResultsScreen>();
        Assert.Same(results, screen.Results);
        AssertPlacementsFollowScores(results);
        // The first listed player must strictly beat the last, so ties along the whole board fail
        // here.
        Assert.True(results.players[0].MinigameScore > results.players[3].MinigameScore);
        for (int i = 0; i < 4; i++)
        {
            UIMinigameResultsPlayerResult row = screen.PlayerResults[i];
            Assert.Contains(results.players[i].Name, Texts(row));
            Assert.Equal(results.placements[i], ShownPlacement(row.GetPlacementContainerTransform()));
        }

        // In teams the screen shows one panel per team, placed by the sum of its members' scores.
        log += ModDataTests.Run(400);
        GameManager.TeamMode = 1;
        for (int i = 0; i < 4; i++)
        {
            // i / 2 puts players 0 and 1 in team 0 and players 2 and 3 in team 1. A team is added
            // only when fewer than i / 2 + 1 exist, loaded by key prefix plus 0 or 1.
            if (GameManager.GetGameTeamCount() <= i / 2)
            {
                GameManager.AddTeam(Resources.Load<GameTeamData>(GameManager.TeamDataKeyPrefix + i / 2));
            }
            GameManager.GetGameTeamAtIndex(i / 2).AddTeamMember(GameManager.PlayerList[i]);
        }
        GameManager.StartMinigame(rubberbands);
        // The solo results are passed so that the wait ends only on the team game's results.
        log += RunUntilResults(results);
        results = GameManager.LastMinigameResults;
        screen = GameManager.UIController.MinigameUIRoot.GetComponentInChildren<MinigameResultsScreen>();
        Assert.Equal(2, GameManager.UIController.MinigameUIRoot.GetComponentsInChildren<UIMinigameScoreTeam>().Length);
        Assert.Equal(2, screen.TeamResults.Count);
        int[] teamScores = results.teams.Select(t => t.GetTeamMinigameScore()).ToArray();
        // The same rule as for players: the team with more points has the lower placement, and
        // equal sums share one.
        Assert.Equal(System.Math.Sign(teamScores[1].CompareTo(teamScores[0])), System.Math.Sign(results.teamPlacements[0].CompareTo(results.teamPlacements[1])));
        for (int i = 0; i < 2; i++)
        {
            Assert.All(results.teams[i].GetTeamMembers(), member => Assert.Contains(member.Name, Texts(screen.TeamResults[i])));
            Assert.Contains(teamScores[i].ToString(), Texts(screen.TeamResults[i]));
        }
        string[] exceptions = log.Split('\n').Where(line => line.Contains("Exception")).ToArray();
        Assert.True(exceptions.Length == 0, string.Join("\n", exceptions.Distinct()));
    }

    [Fact]
    public void APropWhoseCollisionTypeChangesInPlayKeepsOnlyTheNewCollider()
    {
        ModDataTests.OpenEditor();
        string template = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates", "Minigame Template");
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "PropPlay"), PummelModType.Minigame, template);
        ModDataTests.RunUntilLoaded();
        // The name lets the play-mode copy be found later by its prefix.
        EditorSystem.Instance.AddGameObject(ObjectType.Cube, EditorSystem.Instance.Root()).name = "Crate";
        EditorSystem.Instance.AddGameObject(ObjectType.PlayerSpawn, EditorSystem.Instance.Root());
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        string log = WorkshopTests.RunUntil(() => GameManager.Minigame != null && GameManager.Minigame.Playable);
        ModProp crate = Object.FindObjectsOfType<ModProp>().Single(p => p.gameObject.name.StartsWith("Crate"));
        // Two changes without a frame between them. After the frames that follow, only the last
        // type's collider may remain.
        crate.collisionType = PropCollisionType.Box;
        crate.collisionType = PropCollisionType.Sphere;
        log += ModDataTests.Run(2);
        Assert.True(crate.GetComponents<BoxCollider>().Length == 0, log);
        Assert.Single(crate.GetComponents<SphereCollider>());
    }

    [Fact]
    public void AMarkedObjectIsDestroyedAfterTheCollectorWasDisabledAndEnabledAgain()
    {
        ModDataTests.OpenEditor();
        ModDestroyedObjectGarbageCollector collector = new GameObject("Collector").AddComponent<ModDestroyedObjectGarbageCollector>();
        ModDataTests.Run(2);
        // Disabled and enabled again before anything is marked, so the collector must still work
        // after re-enabling.
        collector.enabled = false;
        collector.enabled = true;
        GameObject marked = new GameObject("Marked");
        marked.AddComponent<ModTransform>().MarkAsDestroyed();
        // 720 frames, enough for the collector to act.
        ModDataTests.Run(60 * 12);
        // Unity's == reports a destroyed object as null, though the C# reference remains.
        Assert.True(marked == null);
    }
}
