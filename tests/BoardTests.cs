/*
 * Drives board play end to end, both through board mods built in the mod editor and on the
 * built-in pirate board, with xunit facts that share the static helpers at the top. The helpers
 * seat AI players through GameManager, build a ring of linked spaces, set private action fields by
 * reflection and pump frames with ModDataTests.Run, appending each returned text to a log that
 * later asserts search. Most tests follow one order: open the editor, create and save a mod, add
 * players, enter play mode, run until a board state, then check GameManager.Board. GameManager's
 * players, rand, SaveToLoad and Board are static and shared between calls, so each test reseats
 * its players before play starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ModSystem.Logic;
using VisualScripting;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Puts the AI players of a lobby in the game, as the lobby does before a board opens.
    /// </summary>
    internal static void AddAIPlayers(int count)
    {
        // Clearing first leaves the lobby with only the players added below, so AddAIPlayers(3)
        // gives the three players that the tests later count on the board.
        GameManager.ClearPlayers();
        for (int i = 0; i < count; i++)
        {
            // The names run "AI 1", "AI 2" and so on, because i + 1 makes them one-based. They
            // must differ, since the save test matches each PlayerSave to its board player by name
            // with Single, which throws on duplicates.
            GameManager.AddPlayer("AI " + (i + 1), default(PlayerColor), true, true, BotDifficulty.Normal);
        }
    }

    /// <summary>
    /// No exception in the log but those of the editor's prefab previews (the editor's preview
    /// camera prefab is not in the host).
    /// </summary>
    internal static void AssertNoExceptions(string log)
    {
        // Each line of the log is checked on its own for the substring "Exception", anywhere in
        // the line. An empty log passes.
        Assert.DoesNotContain(log.Split('\n'), line => line.Contains("Exception"));
    }

    /// <summary>
    /// Runs frames until the board game is over (or the frames run out) and returns the log.
    /// </summary>
    internal static string RunUntilGameOver()
    {
        string log = "";
        // The loop ends once the board exists and is in EndingGame. A null Board, as while the
        // scene is still loading, keeps it going. After at most 300 calls of Run(20) it returns
        // whatever log it has, and the caller's assert on BoardState then fails with that log as
        // its message.
        for (int i = 0; i < 300 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.EndingGame); i++)
        {
            // Every pass appends what Run returns, so callers can search the whole game's output.
            log += ModDataTests.Run(20);
        }
        return log;
    }

    /// <summary>
    /// Runs frames until the board is in the state (or the frames run out) and returns the log.
    /// </summary>
    private static string RunUntilBoardState(GameBoardState state)
    {
        string log = "";
        // This loop steps one frame at a time, for up to 3000 passes, so it stops on the first
        // frame that has the state. A state held for fewer frames than a 20-frame step could pass
        // unseen between two checks.
        for (int i = 0; i < 3000 && (GameManager.Board == null || GameManager.Board.BoardState != state); i++)
        {
            log += ModDataTests.Run(1);
        }
        return log;
    }

    /// <summary>
    /// Makes a board mod in the editor: a ring of spaces from the start space, linked forward.
    /// </summary>
    internal static List<ModBoardSpace> CreateBoardMod(string name, params BoardNodeType[] types)
    {
        // The mod folder is WorkshopMods/<name> under persistentDataPath. RunUntilLoaded waits for
        // the editor to finish opening it before any space is added under Root().
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", name), PummelModType.Board);
        ModDataTests.RunUntilLoaded();
        List<ModBoardSpace> spaces = new List<ModBoardSpace>();
        for (int i = 0; i < types.Length; i++)
        {
            // Spaces are placed 3 units apart along x. For example, the fourth space sits at (9,
            // 0, 0).
            GameObject space = EditorSystem.Instance.AddGameObject(ObjectType.BoardSpace, EditorSystem.Instance.Root());
            space.transform.position = new Vector3(i * 3f, 0f, 0f);
            spaces.Add(space.GetComponent<ModBoardSpace>());
            // Types are applied in order, so types[0] becomes the first space of the ring. Every
            // caller passes Start first.
            spaces[i].baseNodeType = types[i];
        }
        for (int i = 0; i < spaces.Count; i++)
        {
            // (i + 1) % Count wraps the last space back to the first. With four spaces the forward
            // walking links are 0→1, 1→2, 2→3 and 3→0, which closes the ring so players can go
            // round indefinitely.
            spaces[i].GetBoardNode().ConnectTo(spaces[(i + 1) % spaces.Count].GetBoardNode(), BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
        }
        return spaces;
    }

    /// <summary>
    /// Sets a field of a mod action, as the action's inspector does.
    /// </summary>
    internal static void SetField(object target, string name, object value)
    {
        // The field is looked up by exact name among the instance's non-public fields on its
        // runtime type. GetField returns null for a name it doesn't find, and SetValue on that
        // null then throws NullReferenceException.
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Makes the board's custom space: a prefab with a Board Space Event that gives a key to whoever
    /// passes it, and to whoever lands on it a key and a popup with two choices, one paid in keys,
    /// one in health.
    /// </summary>
    private static void AddCustomSpacePrefab()
    {
        GameObject spaceObject = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        spaceObject.name = "KeySpace";
        // The event component carries the OnEnterTrigger and OnPassTrigger lists that are filled
        // below.
        ModBoardSpaceEvent spaceEvent = spaceObject.AddComponent<ModBoardSpaceEvent>();
        BoardPopupAction popup = new BoardPopupAction();
        popup.TargetFlags = ModActionTargets.Source;
        List<InteractionPopupChoice> choices = new List<InteractionPopupChoice>
        {
            new InteractionPopupChoice { ChoiceLabel = "Pay keys", CostType = InteractionCostType.Key, CostAmount = 2 },
            new InteractionPopupChoice { ChoiceLabel = "Pay health", CostType = InteractionCostType.Health, CostAmount = 1 },
        };
        // Both the list and the count are set to match, two choices and a count of 2, as the
        // inspector would leave them.
        SetField(popup, "m_choices", choices);
        SetField(popup, "m_choiceCount", choices.Count);
        // The enter list holds a key gift and the popup, while the pass list holds only a key
        // gift. This gives landing and passing players different effects.
        spaceEvent.OnEnterTrigger.Actions = new ModAction[] { new GiveKeysAction { TargetFlags = ModActionTargets.Source }, popup };
        spaceEvent.OnPassTrigger.Actions = new ModAction[] { new GiveKeysAction { TargetFlags = ModActionTargets.Source } };
        // The configured object is turned into a prefab through its ModTransform.
        PummelPrefab prefab = EditorSystem.Instance.CreateNewPrefab(spaceObject.GetComponent<ModTransform>());
        BoardModSettings settings = (BoardModSettings)EditorSystem.Instance.CurrentMod.GetModSettings();
        // The prefab list is replaced by this single prefab, so index 0 refers to it. The play
        // test assigns that index to every Custom space.
        settings.CustomSpaceSettings.CustomSpacePrefabs = new[] { prefab };
    }

    [Fact]
    public void ABoardModPlayTestIsPlayedToTheEndByItsAIPlayers()
    {
        ModDataTests.OpenEditor();
        // Eight spaces: four Custom alternating with Hazard and Gold, and Start first.
        List<ModBoardSpace> spaces = CreateBoardMod("BoardPlay", BoardNodeType.Start, BoardNodeType.Custom, BoardNodeType.Hazard, BoardNodeType.Custom,
            BoardNodeType.Gold, BoardNodeType.Custom, BoardNodeType.Hazard, BoardNodeType.Custom);
        AddCustomSpacePrefab();
        foreach (ModBoardSpace space in spaces.Where(s => s.baseNodeType == BoardNodeType.Custom))
        {
            // Every Custom space is pointed at index 0 of CustomSpacePrefabs, the key-and-popup
            // prefab made above.
            space.ModCustomBoardSpace = 0;
        }
        // The frames before and after the save let the editor take in the space edits and then
        // finish writing the mod before play mode starts.
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        AddAIPlayers(3);
        // A fixed seed gives GameManager.rand the same sequence on every run, which keeps the
        // game's course and its logged messages repeatable.
        GameManager.rand = new System.Random(1);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        // Two frames are enough for the play scene to become active, as the next assert requires.
        string log = ModDataTests.Run(2);
        Assert.Equal("WorkshopMap_Scene", SceneManager.GetActiveScene().name);
        // A one-hit-kill board (the lobby's rule): every hit takes all of a player's health.
        GameManager.Board.gameObject.AddComponent<Modifier_OneHitKill>();
        log += RunUntilGameOver();

        GameBoardController board = GameManager.Board;
        // The log is passed as the failure message, so a game that didn't end shows what happened.
        Assert.True(board.BoardState == GameBoardState.EndingGame, log);
        Assert.Equal(Scenes.BoardTestTurns, board.CurrentTurn);
        Assert.Equal(3, board.Players.Count);
        // Every player must end on a node that belongs to the mod's own spaces.
        Assert.All(board.Players, p => Assert.NotNull(p.CurrentNode.modBoardSpace));
        Assert.NotNull(board.Winner);
        Assert.Contains("Doing Mod Event Space Interaction", log);
        Assert.Contains("Running Board Popup action!", log);
        Assert.Contains("Clicked a button on this custom popup", log);
        // The two damage texts show whether the modifier took effect. The log must hold "takes 30
        // damage" and never "takes 3 damage".
        Assert.Contains("takes 30 damage", log);
        Assert.DoesNotContain("takes 3 damage", log);
        AssertNoExceptions(log);
    }

    [Fact]
    public void AGiveKeysActionOnABoardSpaceGivesEachPlayerOnItTheKeysOnce()
    {
        ModDataTests.OpenEditor();
        CreateBoardMod("BoardKeysOnce", BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold);
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);
        AddAIPlayers(2);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        // DetermineTurnOrder is reached once players are on the board but before turns are played,
        // so no moves disturb the setup below.
        RunUntilBoardState(GameBoardState.DetermineTurnOrder);

        // Both players stand on one space, the second one arrived last.
        BoardNode node = GameManager.Board.Players[0].CurrentNode;
        // The second player is teleported onto the first player's node, so both fill slots of that
        // node.
        GameManager.Board.Players[1].MoveTeleport(node);
        // NodeSlots can hold null for empty slots, and those are filtered out. The count of two
        // confirms both players share the space.
        BoardPlayer[] onNode = node.NodeSlots.Where(p => p != null).ToArray();
        Assert.Equal(2, onNode.Length);
        int[] gold = onNode.Select(p => p.Gold).ToArray();
        // Receiver targeting aims the action at the space itself. One Execute must raise each
        // player on it by exactly one, so gold {4, 0} becomes {5, 1}, not one per player on the
        // space.
        new GiveKeysAction { TargetFlags = ModActionTargets.Receiver }.Execute(new ModEvent { Receiver = node.modBoardSpace });
        Assert.Equal(gold.Select(g => g + 1), onNode.Select(p => p.Gold));
    }

    [Fact]
    public void TheBoardSavesEveryRoundAndALoadedSavePutsThePlayersBack()
    {
        ModDataTests.OpenEditor();
        // Six spaces; the game runs to its end with no seed set, and only the save contents are
        // compared with the live players.
        CreateBoardMod("BoardSave", BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold, BoardNodeType.Heal, BoardNodeType.Hazard);
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);
        AddAIPlayers(3);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        string log = RunUntilGameOver();
        Assert.Equal(GameBoardState.EndingGame, GameManager.Board.BoardState);

        // Only one game save is in the file, and it holds one TurnSave per round, numbered 1, 2
        // and 3.
        GameSave save = Assert.Single(GameBoardController.ReadSaveFile(GameBoardController.SaveFilePath));
        Assert.Equal(PartyGameMode.BoardGame, save.GameMode);
        Assert.Equal(new[] { 1, 2, 3 }, save.TurnSaves.Select(t => t.CurrentTurnNumber));
        TurnSave last = save.TurnSaves[2];
        Assert.Equal(3, last.PlayerCount);
        foreach (PlayerSave player in last.Players)
        {
            // The save is matched to its player by name, and then gold, health and node ID must
            // equal the live values after the final round.
            BoardPlayer boardPlayer = GameManager.Board.Players.Single(p => p.GamePlayer.Name == player.PlayerName);
            Assert.Equal(boardPlayer.Gold, player.Gold);
            Assert.Equal(boardPlayer.ServerHealth, player.Health);
            // CurrrentNodeID is spelt as the PlayerSave field is.
            Assert.Equal(GameManager.Board.GetNodeID(boardPlayer.CurrentNode), player.CurrrentNodeID);
        }

        // Going back to the checkpoint of round 2: the board is opened again with that save.
        save.TurnSaves.RemoveAt(2);
        TurnSave checkpoint = save.TurnSaves[1];
        // SaveToLoad must be set before OpenScene. The board consumes it, so it reads null once
        // the board is playing.
        GameManager.SaveToLoad = save;
        GameManager.OpenScene("WorkshopMap_Scene");
        for (int i = 0; i < 100 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns); i++)
        {
            log += ModDataTests.Run(1);
        }
        GameBoardController board = GameManager.Board;
        Assert.Equal(GameBoardState.PlayTurns, board.BoardState);
        Assert.Null(GameManager.SaveToLoad);
        Assert.Equal(3, board.CurrentTurn);
        foreach (PlayerSave player in checkpoint.Players)
        {
            BoardPlayer boardPlayer = board.Players.Single(p => p.GamePlayer.Name == player.PlayerName);
            Assert.Equal(player.Gold, boardPlayer.Gold);
            Assert.Equal(player.Health, boardPlayer.ServerHealth);
            Assert.Equal(player.GoalScore, boardPlayer.GoalScore);
            Assert.Equal(player.CurrrentNodeID, board.GetNodeID(boardPlayer.CurrentNode));
        }
        // Goal nodes are compared by ID and in order, and the seed read back from a fresh turn
        // save must equal the checkpoint's seed.
        Assert.Equal(checkpoint.GoalNodeIDs, board.GoalNode.Select(board.GetNodeID));
        Assert.Equal(checkpoint.ShellGameSeed, board.CreateTurnSave().ShellGameSeed);

        log += RunUntilGameOver();
        Assert.Equal(GameBoardState.EndingGame, board.BoardState);
        // After replaying from the checkpoint to the end, the file again holds three turn saves,
        // not four.
        Assert.Equal(3, GameBoardController.ReadSaveFile(GameBoardController.SaveFilePath)[0].TurnSaves.Count);
        AssertNoExceptions(log);
    }

    [Fact]
    public void AnItemModWithAnItemScriptIsGivenEquippedUsedAndFinishedOnTheBoard()
    {
        ModDataTests.OpenEditor();
        // The mod is made from the Item Template folder under StreamingAssets, so it starts with
        // that template's contents.
        string template = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates", "Item Template");
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "ItemScript");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Item, template);
        ModDataTests.RunUntilLoaded();
        // The item's script says when it is equipped and used, and finishes when used.
        PummelVisualScript script = EditorSystem.Instance.CreateNewVisualScript("Fizzle", VisualScriptType.Item);
        Graph graph = script.Graphs[0];
        // AddLog returns the log node hung on the MOD_OnUse event. Linking its "out" to MOD_Finish
        // makes the use log first and then finish the item.
        GraphNode used = ScriptingTests.AddLog(graph, ScriptingTests.AddNode(graph, "MOD_Item.MOD_OnUse"), "Fizzle used");
        ScriptingTests.Link(graph, used, "out", ScriptingTests.AddNode(graph, "MOD_Item.MOD_Finish(bool)"), "in");
        // A second chain logs "Fizzle equipped" from MOD_OnSetup. Nothing links it to the use
        // chain.
        ScriptingTests.AddLog(graph, ScriptingTests.AddNode(graph, "MOD_Item.MOD_OnSetup"), "Fizzle equipped");
        script.Save();
        // The script is saved and the mod opened again, so the script is read back from the mod's
        // files.
        EditorSystem.Instance.OpenMod(modPath);
        string log = ModDataTests.RunUntilLoaded();

        ItemDetails details = ((ItemMod)EditorSystem.Instance.CurrentMod).GetItemDetails();
        // The item name token "Fizzle" is how the test later finds this item in
        // GameManager.ItemList.enabledItems.
        details.itemNameToken = "Fizzle";
        GameObject use = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        use.name = "FizzleUse";
        details.PummelPrefab = EditorSystem.Instance.CreateNewPrefab(use.GetComponent<ModTransform>());
        // The script goes on the use prefab, opened in the editor.
        details.PummelPrefab.Open();
        ModScriptReference reference = details.PummelPrefab.PrefabObject.AddComponent<ModScriptReference>();
        reference.ScriptType = ModScriptReferenceType.Visual;
        reference.VisualScript = EditorSystem.Instance.CurrentMod.GetAllVisualScripts().Single();
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        AddAIPlayers(2);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        for (int i = 0; i < 100 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns); i++)
        {
            log += ModDataTests.Run(1);
        }
        // This item mod is played on PirateMap_Scene, not on the workshop map that board mods use.
        Assert.Equal("PirateMap_Scene", SceneManager.GetActiveScene().name);
        // Every player starts with one of the tested item, loaded from the saved mod.
        int itemIndex = Array.FindIndex(GameManager.ItemList.enabledItems, d => d.itemNameToken == "Fizzle");
        Assert.All(GameManager.Board.Players, p => Assert.Equal(1, p.inventory[itemIndex]));

        // An AI player uses it on its turn: its use prefab comes with the compiled item script,
        // which is equipped, used and finishes, and the turns go on to the end.
        log += RunUntilGameOver();
        Assert.Equal(GameBoardState.EndingGame, GameManager.Board.BoardState);
        Assert.DoesNotContain("has no Item component", log);
        // At least one player's count must have dropped to 0, which shows the item was used and
        // consumed.
        Assert.Contains(GameManager.Board.Players, p => p.inventory[itemIndex] == 0);
        // The two log lines must be adjacent and in this order: equipped directly before used.
        Assert.Contains("Fizzle equipped\nFizzle used", log);
        AssertNoExceptions(log);
    }

    [Fact]
    public void TheBuiltInBoardsStepsGoalsDroppedKeysAndGraveyardFollowTheRules()
    {
        // Starts the game from its first scene rather than the editor, so this test plays the
        // built-in board.
        StartTests.Start(Scenes.FirstScene, 600);
        AddAIPlayers(2);
        GameManager.OpenScene("PirateMap_Scene");
        for (int i = 0; i < 100 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns); i++)
        {
            ModDataTests.Run(1);
        }
        GameBoardController board = GameManager.Board;
        Assert.Equal(GameBoardState.PlayTurns, board.BoardState);
        // Spaces are looked up by their object names, "Space0", "Space1" and so on.
        BoardNode Space(int i) => GameObject.Find("Space" + i).GetComponent<BoardNode>();

        // Pathing spaces cost no step; the jump from space 3 to 8 is a shortcut, but not for walkers.
        Assert.Equal(7, board.DistToNode(Space(0), Space(8), new[] { BoardNodeTransition.Walking }));
        // Walking alone takes 7 steps from space 0 to 8, but allowing every transition takes 3.
        // Jumping from 8 back to 3 finds no path and returns -1.
        Assert.Equal(3, board.DistToNode(Space(0), Space(8), GameBoardController.AllTransitions));
        Assert.Equal(-1, board.DistToNode(Space(8), Space(3), new[] { BoardNodeTransition.Jumping }));
        Assert.Single(board.GoalNode);
        Assert.True(board.GoalNode[0].CanSupportGoalSpawnBasic());

        // A player at the goal with enough keys buys a trophy, and the goal moves on.
        BoardPlayer buyer = board.Players[0];
        BoardNode goal = board.GoalNode[0];
        // Giving the buyer GOAL_COST + 5 keys means a purchase at the goal should leave exactly 5.
        buyer.SetGoldCount(GameBoardController.GOAL_COST + 5, false);
        // DoGoalAtNode is an enumerator. A single MoveNext runs it only up to its first yield, and
        // the asserts below need the trophy and the key cost to be applied by then.
        board.DoGoalAtNode(buyer, goal).MoveNext();
        Assert.Equal(1, buyer.GoalScore);
        Assert.Equal(5, buyer.Gold);
        Assert.NotSame(goal, board.GoalNode[0]);
        // With only the 5 keys left, calling it at the new goal must not add a second trophy.
        board.DoGoalAtNode(buyer, board.GoalNode[0]).MoveNext();
        Assert.Equal(1, buyer.GoalScore);

        // A player killed by a blow that takes keys drops half of them on its space, for the next
        // to pass; it comes back with full health on the graveyard.
        BoardPlayer victim = board.Players[1];
        victim.MoveTeleport(Space(5));
        victim.SetGoldCount(20, false);
        // 100 damage with removeKeys kills the victim. Of its 20 keys, 10 are kept and 10 are
        // dropped on Space5.
        victim.ApplyDamage(new DamageInstance { damage = 100, removeKeys = true, details = "test" });
        Assert.True(victim.IsDead);
        Assert.Equal(10, victim.Gold);
        // The buyer picks up the 10 dropped keys, going from 5 to 15. A second collect on the same
        // space finds 0.
        Assert.Equal(10, GameManager.KeyController.CollectKeys(Space(5), buyer));
        Assert.Equal(15, buyer.Gold);
        Assert.Equal(0, GameManager.KeyController.CollectKeys(Space(5), buyer));
        victim.Respawn();
        Assert.False(victim.IsDead);
        Assert.Equal(victim.maxHealth, victim.ServerHealth);
        // Respawn returns the victim with full health on Space7, this board's graveyard space.
        Assert.Same(Space(7), victim.CurrentNode);
    }

    [Fact]
    public void AMinigameIsPlayedBetweenRoundsOverTheHiddenBoardAndItsGoldGoesToTheBoardPlayers()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        AddAIPlayers(3);
        // The fixed seed keeps the picked minigame and the AI play repeatable from run to run.
        GameManager.rand = new System.Random(1);
        GameManager.OpenScene("PirateMap_Scene");
        string log = ModDataTests.Run(2);
        GameBoardController board = GameManager.Board;
        // Double time on the board, normal time in minigames.
        board.gameObject.AddComponent<Modifier_BoardDoubleTime>();
        log += RunUntilBoardState(GameBoardState.Minigame);
        Assert.Equal(1, board.CurrentTurn);
        MinigameDefinition minigame = GameManager.CurrentMinigameDef;
        // Each player's keys are recorded before the minigame, so the rewards can be checked as
        // differences.
        Dictionary<BoardPlayer, int> gold = board.Players.ToDictionary(p => p, p => p.Gold);

        log += RunUntilBoardState(GameBoardState.ShowMinigameResults);
        // Workshop minigames play in one shared scene, and built-in ones play in their own scene.
        Assert.Equal(minigame.isWorkshop ? GameManager.WorkshopMinigameSceneName : minigame.sceneName, SceneManager.GetActiveScene().name);
        // The board camera is gone during the minigame because the board is hidden, not drawn
        // behind it.
        Assert.Null(GameObject.Find("BoardCamera"));
        Assert.Equal(1f, Time.timeScale);
        MinigameResults results = GameManager.LastMinigameResults;
        Assert.Equal(3, results.players.Count);
        for (int i = 0; i < results.players.Count; i++)
        {
            BoardPlayer player = results.players[i].BoardObject;
            // Each result row's gold is added to that player's keys. For example, 4 before and 3
            // won must give 7.
            Assert.Equal(gold[player] + results.gold[i], player.Gold);
        }

        log += RunUntilBoardState(GameBoardState.PlayTurns);
        // The same controller instance comes back, so the board was kept, not reloaded, and only
        // one scene is open.
        Assert.Same(board, GameManager.Board);
        Assert.Equal("PirateMap_Scene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.NotNull(GameObject.Find("BoardCamera"));
        Assert.Equal(2f, Time.timeScale);
        log += RunUntilGameOver();
        Assert.Equal(GameBoardState.EndingGame, board.BoardState);
        AssertNoExceptions(log);
    }

    [Fact]
    public void BoardModValidationFindsMissingStartsAndDeadEndsAndFixesAnEmptyBoard()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "BoardCheck"), PummelModType.Board);
        ModDataTests.RunUntilLoaded();

        // A fresh board mod has no spaces and is invalid. The "no board nodes" issue must offer a
        // fix.
        ModValidationResult result = ModValidationSystem.ValidateCurrentMod();
        Assert.False(result.IsModValid);
        Assert.Contains(result.Errors, issue => issue.Title == "Your map has no board nodes!" && issue.HasFixAction());
        result.FixAllIssues();
        ModDataTests.Run(2);
        result = ModValidationSystem.ValidateCurrentMod();
        Assert.True(result.Errors.Count == 0, string.Join("\n", result.Errors.Select(e => e.Title)));
        // The fix adds three spaces, and after that validation reports no errors.
        Assert.Equal(3, EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModBoardSpace>().Length);

        // A space without links is a dead end and cut off from the board; a board without a start
        // space gets one from the fix.
        List<ModBoardSpace> spaces = EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModBoardSpace>().ToList();
        // A Gold space with no links is added, and the existing Start space is changed to Gold.
        // This gives one dead end, one disconnected space and no start.
        EditorSystem.Instance.AddGameObject(ObjectType.BoardSpace, EditorSystem.Instance.Root()).GetComponent<ModBoardSpace>().baseNodeType = BoardNodeType.Gold;
        spaces.Single(s => s.baseNodeType == BoardNodeType.Start).baseNodeType = BoardNodeType.Gold;
        ModDataTests.Run(2);
        result = ModValidationSystem.ValidateCurrentMod();
        Assert.Contains(result.Errors, issue => issue.Title == "You have one or more board spaces that have no outgoing connections!");
        Assert.Contains(result.Errors, issue => issue.Title == "You have disconnected board spaces!");
        Assert.Contains(result.Errors, issue => issue.Title == "You are missing a \"Start\" board space!" && issue.HasFixAction());
        result.FixAllIssues();
        // The fix for the missing start leaves exactly one Start space on the board.
        Assert.Single(EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModBoardSpace>(), s => s.baseNodeType == BoardNodeType.Start);
    }
}
