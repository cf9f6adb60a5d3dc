/*
 * Exercises the mod scripting features end to end: visual script graphs that are built, saved,
 * reloaded, compiled and run on a played board, logic triggers whose actions run on a played
 * board, a mod's own C# reaching the game through the MOD_ API, and the binary round trip of
 * graphs and variables. AddNode and Link build graphs from named node variants and named slots,
 * and AddLog chains a log node with the same two helpers. Each test starts with
 * ModDataTests.OpenEditor and then works through the shared EditorSystem.Instance and GameManager
 * state. The ModDataTests.Run and RunUntilLoaded calls step the game between steps and collect its
 * log text, which the tests use as assertion messages and check for exceptions.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ModSystem.Logic;
using VisualScripting;
using Xunit;

public class ScriptingTests
{
    /// <summary>
    /// Both GUIDs are passed to GraphUtility.CreateDataType as data type identifiers, and the
    /// serialization test also uses IntType as a text pattern to replace.
    /// </summary>
    private const string IntType = "414ef7ea-8ccf-5169-9c51-c3ac509d0d81";
    private const string StringType = "4309f060-82e8-5260-8072-ccbd70d0a4f7";

    /// <summary>
    /// Adds the node of the node list with that name to the graph.
    /// </summary>
    internal static GraphNode AddNode(Graph graph, string uniqueName)
    {
        // The lookup goes by unique variant name, such as "Event.Start" or "Constant.int", and the
        // result is added to the graph as a new node.
        return graph.AddNewNode(GraphDefinitionSystem.instance.GetVariantWithName(uniqueName));
    }

    /// <summary>
    /// Adds a Debug.Log of the text after the node.
    /// </summary>
    internal static GraphNode AddLog(Graph graph, GraphNode after, string text)
    {
        // The log node is chained after the given node by its "out" to "in" link, and its
        // "message" input gets the text from a separate string constant node.
        GraphNode log = AddNode(graph, "Debug.Log(object)");
        GraphNode message = AddNode(graph, "Constant.string");
        message.GetSlotWithName("value").Value = text;
        Link(graph, after, "out", log, "in");
        Link(graph, message, "constant", log, "message");
        return log;
    }

    internal static void Link(Graph graph, GraphNode from, string output, GraphNode to, string input)
    {
        // The first slot is read from the source node's output and the second from the target's
        // input, so swapping the node arguments would link the wrong pair of slots.
        graph.AddLink(from.GetSlotWithName(output), to.GetSlotWithName(input));
    }

    [Fact]
    public void AVisualScriptIsSavedLoadedBackCompiledAndRunsItsStartEventOnTheBoard()
    {
        ModDataTests.OpenEditor();
        // The board mod has four nodes, and gold, hazard and gold follow the start node.
        BoardTests.CreateBoardMod("ScriptBoard", BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold);
        string modPath = EditorSystem.Instance.CurrentMod.GetModPath();

        // On Start: score = 42, then the object's name becomes "Greeted".
        PummelVisualScript script = EditorSystem.Instance.CreateNewVisualScript("Greeter", VisualScriptType.Basic);
        script.AddVariable("score", GraphUtility.CreateDataType(IntType));
        // Graphs[0] is the graph that a new Basic script starts with, and every node below is
        // added to it.
        Graph graph = script.Graphs[0];
        GraphNode start = AddNode(graph, "Event.Start");
        GraphNode setScore = AddNode(graph, "Variable.Set");
        setScore.GetSlotWithName("name").Value = "score";
        GraphNode number = AddNode(graph, "Constant.int");
        number.GetSlotWithName("value").Value = 42;
        GraphNode rename = AddNode(graph, "GameObject.name.Set");
        GraphNode self = AddNode(graph, "Component.gameObject.Get");
        GraphNode text = AddNode(graph, "Constant.string");
        text.GetSlotWithName("value").Value = "Greeted";
        // This chain gives the order Start, then Variable.Set, then the name setter, so score is
        // already 42 by the time the object is renamed.
        Link(graph, start, "out", setScore, "in");
        Link(graph, number, "constant", setScore, "value");
        Link(graph, setScore, "out", rename, "in");
        // The reference input takes the script's own game object, which is why the holder object
        // itself ends up named "Greeted".
        Link(graph, self, "value", rename, "reference");
        Link(graph, text, "constant", rename, "value");
        script.Save();
        Assert.True(File.Exists(Path.Combine(modPath, "Assets", "VisualScripts", "Greeter.pgf")));

        // Run(2) is called before and after the save so that the editor gets runs on both sides of
        // SaveCurrentMod.
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        // Opened again, the mod reads the script back from its .pgf and compiles its C#.
        EditorSystem.Instance.OpenMod(modPath);
        // RunUntilLoaded returns the log text of the load, and the play loop below adds to it so
        // that failures can print it.
        string log = ModDataTests.RunUntilLoaded();
        PummelVisualScript loaded = Assert.Single(EditorSystem.Instance.CurrentMod.GetAllVisualScripts());
        // The loaded script must be a different instance from the one just built, which shows that
        // it came from the .pgf file and not from memory.
        Assert.NotSame(script, loaded);
        // The six nodes and five links are the ones built above, so the counts show the save
        // dropped nothing.
        Assert.Equal(6, loaded.Graphs[0].Nodes.Count);
        Assert.Equal(5, loaded.Graphs[0].Links.Count);
        Assert.Contains("public class Greeter : MonoBehaviour, IVisualScriptComponent", loaded.ScriptString);
        Assert.Null(EditorSystem.Instance.CurrentMod.CompileResult.errors);
        Assert.NotNull(EditorSystem.Instance.CurrentMod.CompileResult.assembly.GetType("Greeter"));

        // The compiled script is put on an object of the map, which is saved with its values.
        GameObject holder = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        holder.name = "Greeter object";
        ModScriptReference reference = holder.AddComponent<ModScriptReference>();
        reference.ScriptType = ModScriptReferenceType.Visual;
        reference.VisualScript = loaded;
        // Once VisualScript is assigned, scriptObject is expected to be an instance of the
        // compiled Greeter class.
        Assert.Equal("Greeter", reference.scriptObject.GetType().Name);
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        // Played, the board loads the mod's map and the script's Start event runs on its object.
        BoardTests.AddAIPlayers(2);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        // The loop stops once a board exists and is in PlayTurns, or after 100 runs, and each
        // run's log is kept for the message at the Find check.
        for (int i = 0; i < 100 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns); i++)
        {
            log += ModDataTests.Run(1);
        }
        Assert.Equal("WorkshopMap_Scene", SceneManager.GetActiveScene().name);
        // The script renamed the object at Start, so finding "Greeted" in the played scene shows
        // that the Start event ran there.
        GameObject greeted = GameObject.Find("Greeted");
        Assert.True(greeted != null, log);
        Component component = greeted.GetComponent<ModScriptReference>().scriptObject;
        Assert.Equal("Greeter", component.GetType().Name);
        // A score of 42 on the played component shows that the Variable.Set step also ran, and not
        // only the rename.
        Assert.Equal(42, component.GetType().GetField("score").GetValue(component));
        BoardTests.AssertNoExceptions(log);
    }

    [Fact]
    public void AVisualScriptWithQuotedTextAndAPrivateSyncedVariableCompilesAndInitializes()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(Application.persistentDataPath, "WorkshopMods", "QuoteMod"), PummelModType.Minigame);
        ModDataTests.RunUntilLoaded();
        PummelVisualScript script = EditorSystem.Instance.CreateNewVisualScript("Quoter", VisualScriptType.Basic);
        script.AddVariable("line", GraphUtility.CreateDataType(StringType));
        // The value holds double quotes and a trailing backslash, which the generated C# literal
        // has to escape for the script to compile and keep the text.
        script.Variables[0].Value = "Say \"hi\" to C:\\";
        script.AddVariable("turns", GraphUtility.CreateDataType(IntType));
        // The second variable is private and network synced, and the test checks that generated
        // code compiles with that combination.
        script.Variables[1].IsPublic = false;
        script.Variables[1].NetworkSync = true;
        script.Generate();

        // The generated ScriptString is compiled on its own, without a mod, and a null errors list
        // means the compile succeeded.
        Pummel.Compiler.CompileResult compiled = Pummel.Compiler.ScriptCompiler.Compile("Quoter", new[] { script.ScriptString });
        Assert.True(compiled.errors == null, compiled.errors == null ? "" : string.Join("\n", compiled.errors));
        GameObject holder = new GameObject("Quoter object");
        holder.AddComponent<ModScriptReference>();
        Component component = holder.AddComponent(compiled.assembly.GetType("Quoter"));
        ((IVisualScriptComponent)component).Initialize(script);
        Assert.Equal("Say \"hi\" to C:\\", component.GetType().GetField("line").GetValue(component));
    }

    [Fact]
    public void AStartTriggerRunsItsActionsInOrderWithTheirWaitOnTheBoard()
    {
        ModDataTests.OpenEditor();
        BoardTests.CreateBoardMod("LogicBoard", BoardNodeType.Start, BoardNodeType.Gold, BoardNodeType.Hazard, BoardNodeType.Gold);
        GameObject platform = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        platform.name = "Platform";
        ModLogic logic = platform.AddComponent<ModLogic>();
        // On start: the platform is put at (0, 5, 0), waits 2 seconds, then moves 3 along x.
        PositionAction place = new PositionAction { TargetFlags = ModActionTargets.Receiver };
        BoardTests.SetField(place, "m_position", new Vector3(0f, 5f, 0f));
        PositionAction move = new PositionAction { TargetFlags = ModActionTargets.Receiver };
        BoardTests.SetField(move, "m_operation", ModActionOperation.Add);
        BoardTests.SetField(move, "m_position", new Vector3(3f, 0f, 0f));
        // Only min is set, and the timing check below expects the wait to last between 2 and 2.1
        // seconds.
        WaitAction wait = new WaitAction { Seconds = new ModComplexFloat { min = 2f } };
        logic.Triggers = new ModLogicTrigger[] { new StartTrigger { Actions = new ModAction[] { place, wait, move } } };
        ModDataTests.Run(2);
        EditorSystem.Instance.SaveCurrentMod();
        ModDataTests.Run(2);

        BoardTests.AddAIPlayers(2);
        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
        string log = "";
        GameObject played = null;
        // The loop stops once a Platform object sits at (0, 5, 0) or after 100 runs, and Find is
        // repeated each run because the played object only shows up after the scene loads.
        for (int i = 0; i < 100 && (played == null || played.transform.position != new Vector3(0f, 5f, 0f)); i++)
        {
            log += ModDataTests.Run(1);
            played = GameObject.Find("Platform");
        }
        Assert.Equal("WorkshopMap_Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The found object must not be the editor's platform, which shows that the played map
        // built its own copy.
        Assert.True(played != null && played != platform, log);
        Assert.Equal(new Vector3(0f, 5f, 0f), played.transform.position);
        // The timing check starts from the frame where the place action has been seen.
        float placedAt = Time.time;

        // The loop steps until the platform leaves (0, 5, 0), with up to 400 runs so that the two
        // second wait can pass.
        for (int i = 0; i < 400 && played.transform.position == new Vector3(0f, 5f, 0f); i++)
        {
            log += ModDataTests.Run(1);
        }
        // The expected (3, 5, 0) is the placed (0, 5, 0) plus the added (3, 0, 0).
        Assert.Equal(new Vector3(3f, 5f, 0f), played.transform.position);
        Assert.InRange(Time.time - placedAt, 2f, 2.1f);
        // Sixty more runs must leave the position unchanged, which shows that the Start trigger's
        // add ran only once.
        log += ModDataTests.Run(60);
        Assert.Equal(new Vector3(3f, 5f, 0f), played.transform.position);
        BoardTests.AssertNoExceptions(log);
    }

    /// <summary>
    /// A mod's own C# file using the mod scripting API: a minigame controller, a minigame player,
    /// a moving player and an item.
    /// </summary>
    private const string ApiScript = @"
using UnityEngine;

public class ProbeController : MOD_MinigameController
{
    public void Begin() { MOD_RoundLength = 45f; MOD_TimeRemaining = 12f; }
}

public class ProbePlayer : MOD_MinigamePlayer
{
    public MinigameController joined;
    public override void MOD_OnNetInitialize() { joined = MOD_MinigameController; }
}

public class ProbeMover : MOD_MovingPlayer
{
    public bool ai;
    public override void MOD_OnNetInitialize() { MOD_InitializeController(); ai = MOD_IsAI; }
    public void Update() { MOD_UpdateController(); }
    public override void MOD_OnDoMovement() { transform.position += MOD_Input.GetNormalizedMovement(MOD_Player); }
}

public class ProbeItem : MOD_Item
{
    public MinigameController minigame;
    public bool accepted;
    public override void MOD_OnUse(int seed)
    {
        minigame = MOD_GameManager.CurrentMinigame;
        accepted = MOD_Input.GetButton(MOD_Player, MOD_InputButton.Accept);
        MOD_Finish(false);
    }
}
";

    [Fact]
    public void AModScriptCompiledWithItsModReachesTheGameThroughTheScriptingAPI()
    {
        ModDataTests.OpenEditor();
        string modPath = Path.Combine(Application.persistentDataPath, "WorkshopMods", "ApiMod");
        string template = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates", "Item Template");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Item, template);
        ModDataTests.RunUntilLoaded();
        // The Scripts folder is created first because File.WriteAllText does not create missing
        // directories.
        Directory.CreateDirectory(Path.Combine(modPath, "Assets", "Scripts"));
        File.WriteAllText(Path.Combine(modPath, "Assets", "Scripts", "Probe.cs"), ApiScript);
        // The mod is opened again so that its compile includes the Probe.cs written above.
        EditorSystem.Instance.OpenMod(modPath);
        string log = ModDataTests.RunUntilLoaded();
        Pummel.Compiler.CompileResult compiled = EditorSystem.Instance.CurrentMod.CompileResult;
        Assert.True(compiled.errors == null, compiled.errors == null ? "" : string.Join("\n", compiled.errors));

        GameManager.ClearPlayers();
        // The two players differ only in name and in the third argument, and the human one is used
        // for all spawns and input below.
        GamePlayer human = GameManager.AddPlayer("Human", default(PlayerColor), false, true, BotDifficulty.Normal);
        GamePlayer bot = GameManager.AddPlayer("Bot", default(PlayerColor), true, true, BotDifficulty.Normal);

        // The controller becomes the game's minigame; its API sets the round's length and time.
        MinigameController controller = (MinigameController)new GameObject("Controller").AddComponent(compiled.assembly.GetType("ProbeController"));
        // The test spawns the minigame's players itself, so the controller's own rounds stay off.
        controller.enabled = false;
        controller.GetType().GetMethod("Begin").Invoke(controller, null);
        // The test never registers the controller by hand, so this checks that adding the
        // component made it GameManager.Minigame.
        Assert.Same(controller, GameManager.Minigame);
        Assert.Equal(45f, controller.RoundLength);
        Assert.Equal(12f, controller.TimeRemaining);

        // Spawned for its player, the minigame player joins the minigame.
        CharacterBase player = (CharacterBase)new GameObject("Player").AddComponent(compiled.assembly.GetType("ProbePlayer"));
        player.Spawned(human);
        Assert.Same(controller, player.GetType().GetField("joined").GetValue(player));
        // The spawned player is expected to sit in the controller's first player slot.
        Assert.Same(player, controller.GetPlayer(0));

        // The moving player walks where its player's input points.
        CharacterBase mover = (CharacterBase)new GameObject("Mover").AddComponent(compiled.assembly.GetType("ProbeMover"));
        mover.Spawned(human);
        // The mover was spawned for the human player, so its MOD_IsAI reading is false.
        Assert.Equal(false, mover.GetType().GetField("ai").GetValue(mover));
        human.RewiredPlayer.SetAxis(InputActions.Horizontal, 1f);
        log += ModDataTests.Run(3);
        // With the horizontal axis at 1, the expected (3, 0, 0) matches one unit of x per update
        // over the three runs.
        Assert.Equal(new Vector3(3f, 0f, 0f), mover.transform.position);

        // The item, used by its player, reads the minigame and the player's button and finishes.
        human.RewiredPlayer.SetButton(InputActions.Accept, true);
        Item item = (Item)new GameObject("Item").AddComponent(compiled.assembly.GetType("ProbeItem"));
        item.player = human;
        item.Setup();
        // UseAndWait is given 7 as its seed, and MoveNext returning false shows the use ended in
        // one step because MOD_OnUse calls MOD_Finish directly.
        Assert.False(item.UseAndWait(7).MoveNext());
        Assert.Equal(ItemState.Finished, item.NetworkState);
        Assert.Same(controller, item.GetType().GetField("minigame").GetValue(item));
        Assert.Equal(true, item.GetType().GetField("accepted").GetValue(item));
        // The button and axis are set back to their released values so that later input reads
        // start from rest.
        human.RewiredPlayer.SetButton(InputActions.Accept, false);
        human.RewiredPlayer.SetAxis(InputActions.Horizontal, 0f);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void AGraphAndItsVariablesReadBackFromAStreamAndAVariableOfAGoneTypeIsSkipped()
    {
        ModDataTests.OpenEditor();
        Graph graph = new Graph(new IDPool());
        AddNode(graph, "Constant.int").GetSlotWithName("value").Value = 42;
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // The stream holds, in order, the graph, the variable with the replaced type, and score,
        // and the reads below must follow that same order.
        graph.Write(writer);
        // The first variable's type GUID is one that no data type has.
        MemoryStream goneStream = new MemoryStream();
        new GraphVariable(1, "gone", GraphUtility.CreateDataType(IntType)).Write(new BinaryWriter(goneStream));
        // Latin1 maps each byte to a single char and back, so only the GUID text changes, and a
        // new GUID string is 36 characters like IntType, which keeps the record's length
        // unchanged.
        writer.Write(System.Text.Encoding.Latin1.GetBytes(System.Text.Encoding.Latin1.GetString(goneStream.ToArray()).Replace(IntType, Guid.NewGuid().ToString())));
        GraphVariable score = new GraphVariable(2, "score", GraphUtility.CreateDataType(IntType));
        score.Value = 7;
        score.Write(writer);

        // Reading uses a fresh stream over a copy of the written bytes, so it starts at position
        // zero.
        BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        Graph loaded = new Graph(new IDPool());
        loaded.Read(reader);
        Assert.Equal(42, loaded.Nodes.Single().GetSlotWithName("value").Value);
        GraphVariable gone = new GraphVariable();
        gone.Read(reader);
        // A type GUID that no data type has gives a null DataType instead of an exception.
        Assert.Null(gone.DataType);
        GraphVariable scoreLoaded = new GraphVariable();
        scoreLoaded.Read(reader);
        // Reading score correctly afterwards shows that the skipped variable still consumed
        // exactly its own bytes.
        Assert.Equal(7, scoreLoaded.Value);
    }
}
