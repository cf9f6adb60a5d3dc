/*
 * A visual-script asset made of graphs and variables that take their IDs from one shared IDPool,
 * stored as indented JSON in a .pgf file. Saving first runs GenerateTypesAndNodes. That registers
 * the first graph as a component data type, and every non-class graph with input and output nodes
 * as a custom function node and variant, in GraphDefinitionSystem. It then unregisters whatever
 * the previous generation produced that was not rebuilt. Loading parses the JSON, restores graphs
 * and variables and records their IDs in the pool. Generate turns the asset into script text, and
 * Read and Write hold a versioned binary layout of the same data.
 */
using System.Collections.Generic;
using System.IO;
using VisualScripting;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System;

[Serializable]
public class PummelVisualScript : ModAssetExternal
{
    /// <summary>
    /// This is the shape of the JSON file. The version numbers are written with each save, while
    /// LoadInternal uses only the graph and variable arrays.
    /// </summary>
    [System.Serializable]
    public class PummelVisualScriptSaveData
    {
        public int majorVersion;
        public int minorVersion;
        public Graph[] graphs;
        public GraphVariable[] variables;

        public PummelVisualScriptSaveData()
        {
            majorVersion = SCRIPT_MAJOR_VERSION;
            minorVersion = SCRIPT_MINOR_VERSION;
            graphs       = null;
            variables    = null;
        }
    }
    
    /// <summary>
    /// These are stored as bytes, so Write emits each one as a single byte.
    /// </summary>
    private static readonly byte SCRIPT_MAJOR_VERSION = 1;
    private static readonly byte SCRIPT_MINOR_VERSION = 0;

    [SerializeField] public VisualScriptType      type;
    /// <summary>
    /// These three are marked for Unity serialization and are not part of the .pgf JSON. That is
    /// why the previous generation's results are still present when GenerateTypesAndNodes compares
    /// against them.
    /// </summary>
    [SerializeField] private BaseDataType          m_generatedType;
    [SerializeField] private List<NodeDetails>     m_generatedNodes = new List<NodeDetails>();
    [SerializeField] private List<NodeVariantDetails> m_generatedNodeVariants = new List<NodeVariantDetails>();

    /// <summary>
    /// Holds the script text filled by Generate; it is not written to the .pgf file.
    /// </summary>
    private                  string             m_scriptString = "";
    private                  List<Graph>        m_graphs       = new List<Graph>();
    private                  List<GraphVariable> m_variables    = new List<GraphVariable>();

    /// <summary>
    /// Shared by every graph and variable in this script. Graphs receive it when created or loaded,
    /// and variables take their IDs from it.
    /// </summary>
    private                  IDPool             m_pool;
    public readonly static   string[]           extensions = { "pgf" };

    public string ScriptString
    {
        get { return m_scriptString; }
        set { m_scriptString = value; }
    }

    public List<Graph> Graphs
    {
        get { return m_graphs; }
    }

    public List<GraphVariable> Variables
    {
        get { return m_variables; }
    }

    public BaseDataType ScriptGeneratedType
    {
        get { return m_generatedType; }
        set { m_generatedType = value; }
    }

    public List<NodeDetails> ScriptGeneratedNodes
    {
        get { return m_generatedNodes; }
    }

    public List<NodeVariantDetails> ScriptGeneratedVariants
    {
        get { return m_generatedNodeVariants; }
    }

    /// <summary>
    /// Leaves the graphs and variables empty until Load or Read fills them.
    /// </summary>
    public PummelVisualScript()
    {
        m_pool = new IDPool();
    }

    /// <summary>
    /// Creates a new script and saves it immediately. The path is the mod's visual script folder
    /// with the name plus ".pgf" appended directly. The default class graph has to exist before
    /// Save, because generation reads Graphs[0].
    /// </summary>
    public PummelVisualScript(string name, VisualScriptType type)
    {
        this.name    = name;
        fileName     = name + ".pgf";
        filePath     = EditorSystem.Instance.CurrentMod.FullVisualScriptFolder + fileName;
        assetLocation = AssetLocationGuid.External;
        this.type = type;
        m_pool = new IDPool();

        AddGraph("DefaultGraph", VisualScriptingGraphType.Class);

        Save();
    }

    /// <summary>
    /// New graphs go to the end of the list, so the first graph stays the primary one used for the
    /// generated type.
    /// </summary>
    public void AddGraph(string name, VisualScriptingGraphType graphType)
    {
        Graph newGraph = new Graph(m_pool, name, graphType);
        
        //Add function inputs and outputs
        if (graphType == VisualScriptingGraphType.Function)
        {
            NodeVariantDetails functionInputNode  = GraphDefinitionSystem.instance.GetVariantWithName("Function.$Input");
            NodeVariantDetails functionOutputNode = GraphDefinitionSystem.instance.GetVariantWithName("Function.$Output");

            GraphNode functionInput = newGraph.AddNewNode(functionInputNode);
            GraphNode functionOutput = newGraph.AddNewNode(functionOutputNode);

            // The input and output nodes are placed 250 units on either side of the origin and
            // flagged as moved.
            functionInput.Position = new Vector2(-250f, 0f);
            functionInput.PositionChanged = true;

            functionOutput.Position = new Vector2(250f, 0f);
            functionOutput.PositionChanged = true;
        }
        
        m_graphs.Add(newGraph);
    }

    /// <summary>
    /// Variable IDs come from the same pool as the graphs' IDs.
    /// </summary>
    public void AddVariable(string name, GraphDataType type)
    {
        m_variables.Add(new GraphVariable(m_pool.GetNextID(), name, type));
    }

    /// <summary>
    /// At least one graph is needed, since Graphs[0] throws on an empty list. The primary graph's
    /// GUID identifies the generated type, so an already registered type object is reused and
    /// overwritten instead of a second one being created.
    /// </summary>
    public void GenerateTypesAndNodes()
    {
        Graph primaryGraph = Graphs[0];

        //Generate graph type
        BaseDataType generatedType = GraphDefinitionSystem.instance.GetDataTypeFromGUID(primaryGraph.GUID);

        if (generatedType == null)
        {
            generatedType = new BaseDataType();
        }

        m_generatedType                = generatedType;
        m_generatedType.typeNamespace  = "";
        m_generatedType.typeName       = name;
        m_generatedType.simpleTypeName = name;
        m_generatedType.guid           = primaryGraph.GUID;
        m_generatedType.folder         = "Mod/Types/";
        // The type is named after the asset, has an empty namespace, and is registered as a Unity
        // component type.
        m_generatedType.typeClass      = DataTypeClass.UnityComponent;
        m_generatedType.systemType     = typeof(Component);
        m_generatedType.Initialize();

        GraphDefinitionSystem.instance.AddDataType(m_generatedType);
        
        // These are copies of the last generation's nodes and variants. Each one rebuilt below is
        // removed from the copies, and whatever is left at the end is unregistered.
        List<NodeDetails> remainingNodes = new List<NodeDetails>(m_generatedNodes);
        List<NodeVariantDetails> remainingVariants = new List<NodeVariantDetails>(m_generatedNodeVariants);

        // The IsUsed flags are reset so that only entries rebuilt in this pass end up marked.
        foreach (NodeDetails details in m_generatedNodes)
        {
            details.IsUsed = false;
        }
        
        foreach (NodeVariantDetails details in m_generatedNodeVariants)
        {
            details.IsUsed = false;
        }

        m_generatedNodes.Clear();
        m_generatedNodeVariants.Clear();

        //Generate node for each graph
        foreach(Graph graph in m_graphs)
        {
            // Class graphs are skipped; every other graph is considered for a node.
            if (graph.GraphType == VisualScriptingGraphType.Class) continue;
            
            // Registered details are looked up by the graph's GUID and updated in place, so
            // existing references keep the same object.
            NodeDetails nodeDetails = GraphDefinitionSystem.instance.GetNodeFromGUID(graph.GUID);

            if (nodeDetails == null)
            {
                nodeDetails = new NodeDetails();
            }

            nodeDetails.folder                = "Mod";
            nodeDetails.generatorClass        = "GraphFunctionGenerator";
            nodeDetails.guid                  = graph.GUID;
            nodeDetails.iconCol               = IconColor.BoxColliderGreen;
            nodeDetails.iconType              = IconType.Function;
            nodeDetails.implementationClass   = "CustomFunctionNode";
            nodeDetails.nodeType              = NodeType.CustomFunction;
            nodeDetails.searchVisibility      = SlotSearchVisibility.Always;
            // Names combine the script and the graph: script "Player" with graph "Jump" gives the
            // uniqueName "Player.Jump".
            nodeDetails.uniqueName            = m_generatedType.simpleTypeName + "." + graph.Name;
            nodeDetails.targetTypeName        = m_generatedType.simpleTypeName;
            nodeDetails.targetMemberName      = graph.Name;
            nodeDetails.uiTypeName            = m_generatedType.simpleTypeName;
            nodeDetails.uiMemberName          = graph.Name;
            nodeDetails.userNode              = true;
            nodeDetails.IsUsed                = true;

            NodeVariantDetails nodeVariant = GraphDefinitionSystem.instance.GetVariantWithGUID(graph.GUID);

            if (nodeVariant == null)
            {
                nodeVariant = new NodeVariantDetails();
            }

            nodeVariant.baseNode      = nodeDetails;
            nodeVariant.baseNodeGuid  = nodeDetails.guid;

            string functionSignature = graph.Name;
            //Define slots

            //Find function input and output
            List<GraphNode> functionInputNodes  = graph.FindAllNodesOfType(NodeType.FunctionInput);
            // Only the first input node and first output node count. A graph lacking either gets
            // no node, so its earlier node and variant stay in the leftovers and are unregistered.
            List<GraphNode> functionOutputNodes = graph.FindAllNodesOfType(NodeType.FunctionOutput);
            List<GraphNode> functionParameterNodes = graph.FindAllNodesOfType(NodeType.FunctionParameter);
            GraphNode functionInputNode  = functionInputNodes.Count > 0  ? functionInputNodes[0] : null;
            GraphNode functionOutputNode = functionOutputNodes.Count > 0 ? functionOutputNodes[0] : null;

            if (functionInputNode != null && functionOutputNode != null)
            {
                // Works on a copy of the variant's existing slots so that matching slots keep
                // their settings. All start unused, and only the slots re-marked below survive.
                List<GraphSlotDetails> slots = nodeVariant.slots != null ? new List<GraphSlotDetails>(nodeVariant.slots) : new List<GraphSlotDetails>();

                foreach (GraphSlotDetails slot in slots)
                {
                    slot.isUsed = false;
                }

                //Add input flow slots
                GraphSlotDetails flowInput = FindSlot(slots, SlotType.Input, true, "in");

                if (flowInput == null)
                {
                    flowInput = new GraphSlotDetails();

                    //Default parameters for flow input do not change for each node regardless
                    // of the node type, so it is ok to set the defaults here
                    flowInput.isFlow     = true;
                    flowInput.name       = "in";
                    flowInput.slotType   = SlotType.Input;

                    slots.Add(flowInput);
                }

                flowInput.isUsed = true;

                //Add additional input slots
                foreach (GraphNode node in functionParameterNodes)
                {
                    // Each parameter node's first output slot becomes a data input on the calling
                    // node, taking that slot's name and data type. Its slotGUID points back at the
                    // parameter node.
                    GraphSlot baseSlotDetails = node.GetSlotsOfType(SlotType.Output)[0];
                    GraphSlotDetails parameter = FindSlot(slots, SlotType.Output, false, baseSlotDetails.BaseSlot.name);

                    if (parameter == null)
                    {
                        parameter = new GraphSlotDetails();
                        slots.Add(parameter);
                    }

                    //Parameters will always be data output, so they have to be data input to our node
                    parameter.name        = baseSlotDetails.BaseSlot.name;
                    parameter.slotType    = SlotType.Input;
                    parameter.dataType    = baseSlotDetails.BaseSlot.dataType;
                    parameter.isUsed      = true;
                    parameter.slotGUID    = node.GUID;
                }

                //Add output flow slots
                GraphSlotDetails flowOutput = FindSlot(slots, SlotType.Output, true, "out");

                if (flowOutput == null)
                {
                    flowOutput = new GraphSlotDetails();

                    //Default parameters for flow output do not change for each node regardless
                    // of the node type, so it is ok to set the defaults here
                    flowOutput.isFlow     = true;
                    flowOutput.name       = "out";
                    flowOutput.slotType   = SlotType.Output;

                    slots.Add(flowOutput);
                }

                flowOutput.isUsed = true;

                //Add additional output slots
                GraphSlot returnSlotDetails = functionOutputNode.GetSlotWithName("return");

                // A return value is exposed as a data output named "result" only when the output
                // node has a "return" slot whose type is not void.
                if (returnSlotDetails != null && returnSlotDetails.DataType.baseDataType.SystemType != typeof(void))
                {
                    GraphSlotDetails returnSlot = FindSlot(slots, SlotType.Output, false, "result");

                    if (returnSlot == null)
                    {
                        returnSlot = new GraphSlotDetails();
                        slots.Add(returnSlot);
                    }

                    returnSlot.isFlow   = false;
                    returnSlot.name     = "result";
                    returnSlot.slotType = SlotType.Output;
                    returnSlot.dataType = returnSlotDetails.BaseSlot.dataType;
                    returnSlot.isUsed   = true;
                }

                // Unused slots are removed back to front, so RemoveAt does not shift entries not
                // yet visited. For example, the slot for a deleted parameter disappears here.
                for (int i = slots.Count - 1; i >= 0; --i)
                {
                    if (!slots[i].isUsed)
                    {
                        slots.RemoveAt(i);
                    }
                }

                nodeVariant.IsUsed = true;
                nodeVariant.uiTargetSignature = functionSignature;
                nodeVariant.slots = slots.ToArray();

                m_generatedNodes.Add(nodeDetails);
                m_generatedNodeVariants.Add(nodeVariant);

                // Removing the rebuilt entries from the leftovers keeps them from being
                // unregistered below.
                remainingNodes.Remove(nodeDetails);
                remainingVariants.Remove(nodeVariant);
            }
        }
        
        // Remove any old custom functions that don't have graphs anymore
        foreach (NodeDetails details in remainingNodes)
        {
            GraphDefinitionSystem.instance.RemoveNode(details);
        }

        foreach (NodeVariantDetails details in remainingVariants)
        {
            GraphDefinitionSystem.instance.RemoveVariant(details);
        }
        
        
        if (m_generatedNodes != null && m_generatedNodes.Count > 0)
        {
            foreach (NodeDetails details in m_generatedNodes)
            {
                GraphDefinitionSystem.instance.AddNode(details);
            }
        }

        if (m_generatedNodeVariants != null && m_generatedNodeVariants.Count > 0)
        {
            foreach (NodeVariantDetails details in m_generatedNodeVariants)
            {
                //The base node is obtained from the GUID because it is not assigned during deserialization
                details.baseNode = GraphDefinitionSystem.instance.GetNodeFromGUID(details.baseNodeGuid);
                GraphDefinitionSystem.instance.RemoveVariant(details);
                GraphDefinitionSystem.instance.AddVariant(details);
            }
        }
    }

    /// <summary>
    /// Every custom function node in every graph whose base node has the given GUID either gets the
    /// currently registered variant reapplied, or is removed when no variant with that GUID
    /// remains.
    /// </summary>
    public void UpdateCustomFunctionNodes(SerializableGuid guid)
    {
        foreach (Graph graph in m_graphs)
        {
            List<GraphNode> customNodes = graph.FindAllNodesOfType(NodeType.CustomFunction);

            // Walks the node list back to front, because nodes may be removed from the graph
            // during the loop.
            for(int i = customNodes.Count - 1; i >= 0; --i)
            {
                GraphNode node = customNodes[i];
                if (node.BaseNode.guid != guid) continue;

                //Get variant with guid
                NodeVariantDetails variantDetails = GraphDefinitionSystem.instance.GetVariantWithGUID(node.BaseNode.guid);

                if (variantDetails != null)
                {
                    node.ApplyNodeVariant(variantDetails, graph);
                }
                else
                {
                    graph.RemoveNode(node);
                }
            }
        }
    }

    public void RemoveCustomNodesWithGuid(SerializableGuid guid)
    {
        foreach (Graph graph in m_graphs)
        {
            List<GraphNode> customNodes = graph.FindAllNodesOfType(NodeType.CustomFunction);
            
            foreach(GraphNode node in customNodes)
            {
                if (node.BaseNode.guid == guid)
                {
                    graph.RemoveNode(node);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first slot that matches the direction, the flow flag and the exact name, or null
    /// when none does.
    /// </summary>
    private GraphSlotDetails FindSlot(List<GraphSlotDetails> slots, SlotType type, bool isFlow, string name)
    {
        foreach (GraphSlotDetails slot in slots)
        {
            if (slot.slotType == type && slot.isFlow == isFlow && slot.name == name)
                return slot;
        }

        return null;
    }

    public override void DrawInspector()
    {
        base.DrawInspector();
    }

    /// <summary>
    /// Keeps the generated type's names in step with the asset and regenerates the script text.
    /// Node and variant names built from the old name change only when GenerateTypesAndNodes runs
    /// again, as it does on Save. With no generated type, nothing is renamed and an error is
    /// logged.
    /// </summary>
    protected override void OnNameChanged(string newName)
    {
        if (m_generatedType != null)
        {
            m_generatedType.typeName = newName;
            m_generatedType.simpleTypeName = newName;
            Generate();
        }
        else
        {
            Debug.LogError("Couldn't rename generated type as it is null");
        }
    }

    /// <summary>
    /// ScriptGenerator produces the script text from this asset, using the asset name as the class
    /// name and the type field as the script type.
    /// </summary>
    public void Generate()
    {
        ScriptGenerator gen = new ScriptGenerator();
        gen.ScriptType = type;
        gen.ClassName = name;
        gen.Script = this;

        ScriptString = gen.Generate(true);
    }

    /// <summary>
    /// Generation runs first so the registry matches the graphs being saved, and every graph and
    /// variable is prepared before serialization. File errors, including a failed folder creation,
    /// are logged rather than thrown, and base.Save runs either way.
    /// </summary>
    public override void Save()
    {
        GenerateTypesAndNodes();
        
        PummelVisualScriptSaveData saveData = new PummelVisualScriptSaveData();

        string jsonData;

        foreach (var graph in m_graphs) graph.PrepareToSave();
        foreach (var variable in m_variables) variable.PrepareToSave();

        saveData.graphs    = m_graphs.ToArray();
        saveData.variables = m_variables.ToArray();

        jsonData = JsonUtility.ToJson(saveData, true);
     
        try 
        {
            string dirPath = Path.GetDirectoryName(filePath);

            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);

            File.WriteAllText(filePath, jsonData);
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
        }

        base.Save();
    }

    /// <summary>
    /// On success the generated type's names are reset to the asset name. This needs
    /// m_generatedType to be present already, since it is not stored in the .pgf file.
    /// </summary>
    public bool Load(string filePath)
    {
        bool result = LoadInternal(filePath);

        if (result)
        {
            m_generatedType.typeNamespace  = "";
            m_generatedType.typeName       = name;
            m_generatedType.simpleTypeName = name;
        }
        
        return result;
    }

    /// <summary>
    /// A read or parse error is logged and returns false without touching the current graphs or
    /// variables.
    /// </summary>
    private bool LoadInternal(string filepath)
    {
        PummelVisualScriptSaveData saveData = new PummelVisualScriptSaveData();

        try
        {
            string json = File.ReadAllText(filepath);
            saveData = JsonUtility.FromJson<PummelVisualScriptSaveData>(json);
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }

        // The loaded arrays replace the current lists. The pool is not reset, so IDs already
        // recorded in it stay there.
        m_graphs    = new List<Graph>(saveData.graphs);
        m_variables = new List<GraphVariable>(saveData.variables);

        foreach (Graph graph in m_graphs)
        {
            graph.LoadFromSave(m_pool);
        }

        // Variables that fail to load are dropped, walking back to front for RemoveAt. Each
        // variable kept has its ID recorded in the pool.
        for(int i = m_variables.Count - 1; i >= 0; --i)
        {
            GraphVariable variable = m_variables[i];

            if (variable.LoadFromSave())
            {
                m_pool.AddID(variable.ID);
            }
            else
            {
                m_variables.RemoveAt(i);
            }
        }

        return true;
    }

    /// <summary>
    /// The binary layout is a major and a minor version byte, a ushort graph count followed by the
    /// graphs, then a ushort variable count followed by the variables. Read appends to the existing
    /// lists.
    /// </summary>
    private void Read(BinaryReader stream)
    {
        // Don't remove these lines - if we change the file format in the future, these might be handy!
        byte majorVersion = stream.ReadByte();
        byte minorVersion = stream.ReadByte();

        ushort numGraphs = stream.ReadUInt16();

        for(int i = 0; i < numGraphs; ++i)
        {
            // Each graph starts as a class graph named "DefaultGraph" on the shared pool before
            // reading its own data from the stream.
            Graph g = new Graph(m_pool, "DefaultGraph", VisualScriptingGraphType.Class);
            g.Read(stream);
            m_graphs.Add(g);
        }

        ushort numVariables = stream.ReadUInt16();

        for (int i = 0; i < numVariables; ++i)
        {
            GraphVariable v = new GraphVariable();
            v.Read(stream);
            m_variables.Add(v);
            m_pool.AddID(v.ID);
        }
    }

    /// <summary>
    /// Mirrors Read field for field. The counts are cast to ushort, so 65,536 graphs would be
    /// written as a count of 0.
    /// </summary>
    private void Write(BinaryWriter stream)
    {
        stream.Write(SCRIPT_MAJOR_VERSION);
        stream.Write(SCRIPT_MINOR_VERSION);

        stream.Write((ushort)m_graphs.Count);

        foreach(Graph graph in m_graphs)
        {
            graph.Write(stream);
        }

        stream.Write((ushort)m_variables.Count);

        foreach(GraphVariable variable in m_variables)
        {
            variable.Write(stream);
        }
    }

    public override void Open()
    {
        
    }

    /// <summary>
    /// Replaces the value of every string-typed slot, in all graphs and nodes, that equals curText
    /// exactly and case-sensitively; partial matches are left alone. Null slots are skipped, and
    /// slots whose data type is not found are ignored.
    /// </summary>
    public void RenameStringNode(string curText, string newText)
    {
        foreach(Graph graph in Graphs)
        {
            foreach(GraphNode node in graph.Nodes)
            {
                foreach(GraphSlot slot in node.Slots)
                {
                    if (slot == null) continue;

                    BaseDataType t = GraphDefinitionSystem.instance.GetDataTypeFromGUID(slot.BaseSlot.dataType);

                    if (t != null && t.SystemType == typeof(string) && ((string)slot.Value).Equals(curText))
                    {
                        slot.Value = newText;
                    }
                }
            }
        }
    }
}
