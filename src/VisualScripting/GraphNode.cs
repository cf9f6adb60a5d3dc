using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;

using UnityEngine;

namespace VisualScripting
{
    /// <summary>
    /// The core class of a node inside of a graph.
    /// This class contains all the serialized data required to save/load it.This
    /// is created from the GraphNodeDetails if present.
    /// This is used to implement the code/behaviours for the node itself.
    /// Also stores information on its position/details/id in order to display it.
    /// </summary>
    [System.Serializable]
    public class GraphNode
    {
        #region Serialized Members

        /// <summary>
        /// Unique within the graph's ID pool; node IDs come from the same pool as slot IDs, so a
        /// node ID and a slot ID never collide within one pool unless a load re-adds one.
        /// </summary>
        [SerializeField]
        protected int m_nodeID;

        [SerializeField]
        protected List<GraphSlot> m_slots = new List<GraphSlot>();

        [SerializeField]
        protected Vector2 m_position;

        /// <summary>
        /// Filled from m_baseNode by PrepareToSave and resolved back to a NodeDetails by
        /// LoadFromSave; it is the only link to the node definition that survives serialization.
        /// </summary>
        [SerializeField]
        protected string m_baseNodeGuid = "";

        /// <summary>
        /// Stays Empty for nodes built with the parameterless constructor until CloneNode assigns
        /// one, so a node made that way and then loaded keeps whatever GUID was serialized.
        /// </summary>
        [SerializeField]
        protected SerializableGuid m_guid = SerializableGuid.Empty;
        #endregion

        #region Private Members

        /// <summary>
        /// This holds information on the node, the base node type.
        /// </summary>
        protected NodeDetails m_baseNode = null;

        /// <summary>
        /// This implements data on the node.
        /// </summary>
        protected GraphNodeCodeGenerator m_scriptImp = null;

        /// <summary>
        /// This is a node based pool of id's from which we will generate new id's.
        /// </summary>
        protected IDPool m_pool = new IDPool();

        protected string m_iconString;

        protected bool m_positionChanged;

        // Other cache data
        private MethodInfo m_targetMethod;
        private PropertyInfo m_targetPropertyGetter, m_targetPropertySetter;
        #endregion

        #region Public Properties

        /// <summary>
        /// Get's a reference to the script implementation associated with this node
        /// </summary>
        public GraphNodeCodeGenerator ScriptImplementation { get { return m_scriptImp; } }

        #endregion

        #region Saving/Loading

        /// <summary>
        /// Converts all savable data in the node to a serialized output
        /// </summary>
        public void PrepareToSave()
        {
            // Throws if m_baseNode is null, so only nodes that loaded or were created from a
            // definition may be saved.
            m_baseNodeGuid = m_baseNode.guid.ToString();
            foreach (var slot in m_slots)
            {
                slot.PrepareToSave();
            }
        }

        /// <summary>
        /// Called after loading the node with serialisable data, will get a reference to the real dependencies
        /// </summary>
        /// <returns></returns>
        public bool LoadFromSave(IDPool pool)
        {
            // The loaded node adopts the graph's pool so that new slots added later draw IDs that
            // avoid the IDs re-registered below.
            m_pool = pool;
            m_baseNode = null;
            // Any non-empty string goes to the lookup; an empty GUID leaves m_baseNode null and
            // the node is rejected.
            if (m_baseNodeGuid != "" || m_baseNodeGuid != String.Empty)
            {
                m_baseNode = GraphDefinitionSystem.instance.GetNodeFromGUID((SerializableGuid)m_baseNodeGuid);
            }
            if (m_baseNode != null)
            {
                // Walks backwards so that RemoveAt(i) does not shift the slots still to be
                // visited.
                for (int i = m_slots.Count - 1; i >= 0; i--)
                {
                    GraphSlot slot = m_slots[i];
                    // Set before LoadFromSave so the slot can reach its parent while restoring its
                    // data.
                    slot.ParentNode = this;
                    if (!slot.LoadFromSave())
                    {
                        // A slot whose definition or data type can no longer be resolved is
                        // dropped rather than failing the whole node.
                        m_slots.RemoveAt(i);
                    }
                    else
                    {
                        // Registers saved slot IDs so AddID keeps the pool aware of them; note
                        // GetNextID does not consult this list, so it only records them.
                        m_pool.AddID(slot.ID);
                    }
                }
            }
            else
            {
                // was unable to find a definition for this node, so it will be invalid and should be removed
                return false;
            }
            return true;
        }
        #endregion

        #region Getters/Setters
        public string IconString
        {
            get
            {
                if (m_baseNode != null)
                {
                    // iconType is cast to an index into EditorIcons.Icons, so the enum values must
                    // stay in step with that table's order.
                    return EditorIcons.Icons[(int)m_baseNode.iconType];
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the ID of the node.
        /// Each node has a unique ID stored inside the node
        /// graph, it can be used to identify individual node instances
        /// within the graph.
        /// </summary>
        public int ID
        {
            get { return m_nodeID; }
        }

        /// <summary>
        /// Gets the base node information.
        /// This is infomraiton about its data type and can be used to get
        /// display information about this node.
        /// </summary>
        public NodeDetails BaseNode
        {
            get { return m_baseNode; }
        }

        /// <summary>
        /// Gets the list of slots associated with this node. 
        /// The slots themselves and their details can be used to 
        /// get display information on the class, or query the data type/data stored in the slot.
        /// </summary>
        public List<GraphSlot> Slots
        {
            get { return m_slots; }
        }

        /// <summary>
        /// Gets/Sets the position of the node, it determines its placement in the graph editor.
        /// </summary>
        public Vector2 Position
        {
            get { return m_position; }
            set { m_position = value; }
        }
        public bool PositionChanged
        {
            get { return m_positionChanged; }
            set { m_positionChanged = value; }
        }
        public SerializableGuid GUID { get { return m_guid; } }
        #endregion

        #region Constructors

        public GraphNode()
        {
        }

        public GraphNode(IDPool pool, NodeVariantDetails variant)
        {
            m_pool = pool;
            // Each new node and clone gets a fresh ID and GUID, so a clone never shares identity
            // with its source.
            m_nodeID = pool.GetNextID();
            m_guid = SerializableGuid.NewGuid();
            if (variant != null)
            {
                Create(variant);
            }
        }

        /// <summary>
        /// Copies only the definition and slot layout of the source; position and slot values are
        /// not copied.
        /// </summary>
        public void CloneNode(IDPool pool, GraphNode node)
        {
            m_pool = pool;
            m_nodeID = pool.GetNextID();
            m_guid = SerializableGuid.NewGuid();
            if (node != null)
            {
                Create(node);
            }
        }

        //Create a new node from source
        public static GraphNode CreateFromNode(IDPool pool, GraphNode source)
        {
            var node = new GraphNode();
            node.CloneNode(pool, source);
            return node;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Apply a new variant to this node, and try to match up existing slots
        /// </summary>
        /// <param name="variant"></param>
        public void ApplyNodeVariant(NodeVariantDetails variant, Graph graph)
        {
            // Rebuilds the slot list against the variant: flow slots are always kept, matching
            // data slots are kept and retyped if needed, data slots the variant lacks are dropped,
            // and variant slots with no match are created.
            List<GraphSlot> newSlots = new List<GraphSlot>();
            Dictionary<SerializableGuid, GraphSlotDetails> variantSlotDictionary = new Dictionary<SerializableGuid, GraphSlotDetails>();
            foreach (var variantSlot in variant.slots)
            {
                // Dictionary.Add throws if the variant lists the same slotGUID twice.
                variantSlotDictionary.Add(variantSlot.slotGUID, variantSlot);
            }

            foreach (var slot in m_slots)
            {
                // Flow slots are kept even if the variant does not define them, so existing
                // execution links survive a variant change.
                if (slot.BaseSlot.isFlow)
                {
                    variantSlotDictionary.Remove(slot.BaseSlot.slotGUID);
                    newSlots.Add(slot);
                    continue;
                }

                GraphSlotDetails variantSlot = null;
                if (variantSlotDictionary.TryGetValue(slot.BaseSlot.slotGUID, out variantSlot))
                {
                    // A changed data type invalidates the stored value and any links, so the slot
                    // gets a fresh data type and its connections are cleared; a slot whose type is
                    // unchanged keeps its value and links.
                    if (slot.DataType.baseDataType.guid != variantSlot.dataType)
                    {
                        // Changing data type
                        slot.DataType = GraphUtility.CreateDataType((string)variantSlot.dataType);
                        // Remove slot connections
                        graph.ClearLinksOnSlot(slot.ID);
                    }
                    slot.BaseSlot = variantSlot;
                    // Removing the matched entry leaves only the variant slots that still need
                    // creating.
                    variantSlotDictionary.Remove(slot.BaseSlot.slotGUID);
                    newSlots.Add(slot);
                }
            }

            // Whatever is left had no existing slot, so each gets a new non-custom slot with a
            // fresh ID.
            foreach (var newSlot in variantSlotDictionary)
            {
                GraphSlot slot = new GraphSlot(m_pool.GetNextID(), false, newSlot.Value);
                slot.ParentNode = this;
                newSlots.Add(slot);
            }
            // Existing slots missing from the variant are not added back, so data slots and their
            // values are discarded; their links are cleared here.
            foreach (var slot in m_slots)
            {
                if (!newSlots.Contains(slot))
                {
                    graph.ClearLinksOnSlot(slot.ID);
                }
            }
            m_slots = newSlots;
        }

        /// <summary>
        /// Populates a new node from a node details
        /// </summary>
        /// <param name="nodeDetails"></param>
        private void Create(NodeVariantDetails variant)
        {
            m_baseNode = variant.baseNode;
            foreach (GraphSlotDetails slotdetails in variant.slots)
            {
                // Skips definitions already present so calling Create on a node that already has
                // slots does not duplicate them.
                if (!SlotExists(slotdetails))
                {
                    var temp = new GraphSlot(m_pool.GetNextID(), false, slotdetails);
                    temp.ParentNode = this;
                    m_slots.Add(temp);
                }
            }
        }

        private void Create(GraphNode node)
        {
            m_baseNode = node.BaseNode;
            foreach (var slot in node.Slots)
            {
                if (!SlotExists(slot.BaseSlot))
                {
                    // New slots share the source's slot definitions but get fresh IDs and default
                    // values.
                    var temp = new GraphSlot(m_pool.GetNextID(), false, slot.BaseSlot);
                    temp.ParentNode = this;
                    m_slots.Add(temp);
                }
            }
        }

        private bool SlotExists(GraphSlotDetails slotDetails)
        {
            foreach (var slot in m_slots)
            {
                // Compares by reference, so only the very same GraphSlotDetails instance counts as
                // existing.
                if (slot.BaseSlot == slotDetails)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a custom slot wtih the given name and data type.
        /// It will be serialized and persist on save.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataType"></param>
        /// <param name="slotType"></param>
        /// <returns></returns>
        public GraphSlot AddCustomSlot(string name, BaseDataType dataType, SlotType slotType)
        {
            // A custom slot carries its own details object instead of one from the node
            // definition, and is flagged custom so it is written with its full details.
            GraphSlotDetails slot = new GraphSlotDetails();
            slot.dataType = dataType.guid;
            slot.name = name;
            slot.slotType = slotType;
            var temp = new GraphSlot(m_pool.GetNextID(), true, slot);
            temp.ParentNode = this;
            m_slots.Add(temp);
            return temp;
        }

        /// <summary>
        /// Writes the data in this node to a stream.  It will be read from a matching stream during loading
        /// </summary>
        /// <param name="stream"></param>
        public virtual void Write(BinaryWriter stream)
        {
            WriteNode(stream);
        }

        /// <summary>
        /// Reads the data from a stream, this will overwrite information in the node.  This is called during loading.
        /// </summary>
        /// <param name="binaryStream"></param>
        public virtual bool Read(BinaryReader stream)
        {
            return ReadNode(stream);
        }
        #endregion

        #region Private Static Methods

        private void WriteNode(BinaryWriter stream)
        {
            // Field order here must match ReadNode exactly: ID, base node GUID string, x, y, slot
            // count, then each slot.
            stream.Write(m_nodeID);
            // Throws if m_baseNode is null, so only resolved nodes can be written.
            stream.Write(m_baseNode.guid.ToString());
            stream.Write(m_position.x);
            stream.Write(m_position.y);
            stream.Write(m_slots.Count);
            foreach (var slot in m_slots)
            {
                slot.Write(stream);
            }
        }

        private bool ReadNode(BinaryReader stream)
        {
            m_nodeID = stream.ReadInt32();
            string guid = stream.ReadString();
            // new Guid throws on a string that is not a GUID, so a malformed stream fails here
            // rather than returning false.
            SerializableGuid g = new SerializableGuid(new Guid(guid));
            m_baseNode = GraphDefinitionSystem.instance.GetNodeFromGUID(g);
            float x = stream.ReadSingle();
            float y = stream.ReadSingle();
            m_position = new Vector2(x, y);

            //slots
            int numSlots = stream.ReadInt32();
            for (int i = 0; i < numSlots; i++)
            {
                // The slot's real ID and details are filled in by Read; ID 0 is only a placeholder
                // until then.
                GraphSlot slot = new GraphSlot(0, false, null);
                slot.ParentNode = this;
                // Slots that fail to read are skipped, but Read still consumes their bytes so
                // later slots stay aligned.
                if (slot.Read(stream, m_baseNode))
                {
                    m_slots.Add(slot);
                }
            }

            // Slots are read before checking m_baseNode so the stream is fully consumed even when
            // the node definition is gone; the caller gets false and the node is invalid.
            if (m_baseNode != null)
            {
                return true;
            }
            else
            {
                Debug.LogError("Unable to find graph node details for guid = " + guid);
                return false;
            }
        }

        #endregion

        #region Generate Code
        public void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath path)
        {
            GetScriptGenerator(graph);
            if (m_scriptImp != null)
            {
                m_scriptImp.GenerateCode(graph, builder, path);
            }
        }

        public GraphNodeCodeGenerator GetScriptGenerator(Graph graph)
        {
            // Only do this once
            if (m_scriptImp != null || m_baseNode.generatorClass == "")
                return m_scriptImp;

            Type type = CachedAssembly.GetTypeWithName(m_baseNode.generatorClass, null);
            // Throws if the generator class name does not resolve to a type with a public
            // parameterless constructor.
            m_scriptImp = (GraphNodeCodeGenerator)Activator.CreateInstance(type);
            m_scriptImp.Initialize(this, graph);
            return m_scriptImp;
        }

        #endregion

        #region Runtime Methods

        /// <summary>
        /// This will create and return a new instance of the node to be used in the runtime interpreter
        /// </summary>
        /// <returns></returns>
        public RuntimeNode GetNodeImplementation()
        {
            // Unlike GetScriptGenerator this creates a new instance on every call, so each caller
            // gets its own runtime node.
            if (m_baseNode.implementationClass == null || m_baseNode.implementationClass == "")
            {
                Debug.LogError("Implementation Class not specified for node " + m_baseNode.targetMemberName);
                return null;
            }
            return (RuntimeNode)Activator.CreateInstance(CachedAssembly.GetTypeWithName(m_baseNode.implementationClass, null));
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Gets the <see cref="MethodInfo"/> corresponding to the member name. Caches the value to avoid needing
        /// to search the assembly's reflection data.
        /// </summary>
        /// <param name="types">The parameters of the function</param>
        /// <returns>Method located within this class's methods matching the given name</returns>
        public MethodInfo GetTargetMethod(Type[] types)
        {
            // The cached method is returned regardless of the types passed, so the first call's
            // parameter types decide which overload every later call gets.
            if (m_targetMethod != null)
                return m_targetMethod;
            
            // Get the appropriate method, check if the class is defined in the running assemblies before checking the script files
            var func = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, null);
            if (func == null)
            {
                // Falls back to the loaded script assemblies only when the type is not found in
                // the running assemblies.
                func = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, WorkshopController.Instance.GetScriptAssemblies());
            }

            // Cache the method
            m_targetMethod = func.GetMethod(m_baseNode.targetMemberName, types);

            return m_targetMethod;
        }

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> corresponding to the member name and type. Caches the value to avoid needing
        /// to search the assembly's reflection data.
        /// </summary>
        /// <param name="returnType">The return type of the property</param>
        /// <returns>Property located within this class's properties matching the given name</returns>
        public PropertyInfo GetTargetPropertyGetter(Type returnType)
        {
            // Cached after the first call, so later calls ignore returnType.
            if (m_targetPropertyGetter != null)
                return m_targetPropertyGetter;
            
            var prop = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, null);
            if (prop == null)
            {
                prop = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, WorkshopController.Instance.GetScriptAssemblies());
            }

            // Cache the matching property
            m_targetPropertyGetter = prop.GetProperty(m_baseNode.targetMemberName, returnType);

            return m_targetPropertyGetter;
        }

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> corresponding to the member name and type on the target class type. 
        /// Caches the value to avoid needing to search the assembly's reflection data.
        /// </summary>
        /// <param name="propertyType">Type of the property whose setter we want to get.</param>
        /// <returns>Property located within this class's properties matching the given name</returns>
        public PropertyInfo GetTargetPropertySetter(Type propertyType)
        {
            // Cached after the first call, so later calls ignore propertyType.
            if (m_targetPropertySetter != null)
                return m_targetPropertySetter;

            var prop = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, null);
            if (prop == null)
            {
                prop = CachedAssembly.GetTypeWithName(m_baseNode.QualifiedTypeName, WorkshopController.Instance.GetScriptAssemblies());
            }

            // Cache the matching property
            m_targetPropertySetter = prop.GetProperty(m_baseNode.targetMemberName, propertyType);

            return m_targetPropertySetter;
        }

        /// <summary>
        /// Get the first slot with a given name.
        /// </summary>
        /// <param name="name">The name of the GraphSlot</param>
        /// <returns>The first GraphSlot with the matching name, or null if not found</returns>
        public GraphSlot GetSlotWithName(string name)
        {
            foreach (GraphSlot slot in m_slots)
            {
                if (slot.BaseSlot.name == name)
                {
                    return slot;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a slot by its position within the GraphNode's Slot list. The first slot is 0, second slot 1, and so on.
        /// </summary>
        /// <param name="index">The position of the slot in the GraphNode's Slot list</param>
        /// <returns>The GraphSlot at the 0-based index</returns>
        public GraphSlot GetSlotAtIndex(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            if (index < 0 || index >= m_slots.Count)
            {
                return null;
            }
            return m_slots[index];
        }

        /// <summary>
        /// Returns a list of all GraphSlots on this GraphNode of a specified type.
        /// </summary>
        /// <param name="type">The type of slot we want to find on the node</param>
        /// <returns></returns>
        public List<GraphSlot> GetSlotsOfType(SlotType type)
        {
            List<GraphSlot> slots = new List<GraphSlot>();
            foreach (var slot in m_slots)
            {
                if (slot.BaseSlot.slotType == type)
                {
                    slots.Add(slot);
                }
            }
            return slots;
        }

        /// <summary>
        /// Given a GraphSlot whose parent is this GraphNode, returns the slot's 0-based position within the GraphNode's Slot list.
        /// The first slot is 0, second slot 1, and so on.
        /// </summary>
        /// <param name="slot">The GraphSlot we want the index of.</param>
        /// <returns>The 0-based time of the given GraphSlot</returns>
        public int GetSlotIndex(GraphSlot slot)
        {
            // A slot not on this node, or null, gives -1.
            if (slot == null)
            {
                return -1;
            }

            for (int i = 0; i < m_slots.Count; i++)
            {
                // Matches by reference, not by ID.
                if(m_slots[i] == slot)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
