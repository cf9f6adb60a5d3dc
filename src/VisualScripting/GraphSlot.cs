using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;

namespace VisualScripting
{
    /// <summary>
    /// This is a slot that can exist on a node. It can contain data which can be
    /// manipulated by nodes. Data does not have to be connected to be stored.
    /// An unconnected slot can provide a constant data to a node.
    /// This is the actual slot itself. Base template data for this slot is stored
    /// within m_baseSlot.
    /// </summary>
    [System.Serializable]
    public class GraphSlot
    {
        #region Serialized Members

        [SerializeField]
        protected int m_slotID;

        [SerializeField]
        protected string m_data = "";

        [SerializeField]
        protected string m_slotGuid;

        [SerializeField]
        protected bool m_customSlot;

        /// <summary>
        /// If we share this slot with the node details it will reference that here.
        /// </summary>
        [SerializeField]
        protected GraphSlotDetails m_baseSlot;
        #endregion

        #region Private Members

        protected GraphDataType m_dataType;
        protected GraphNode m_parentNode;
        protected List<GraphSlot> m_connectedSlots = new List<GraphSlot>();

        #endregion

        #region Saving/Loading

        public void PrepareToSave()
        {
            // Throws if m_baseSlot is null; only slots with resolved details can be saved.
            m_slotGuid = m_baseSlot.slotGUID.ToString();

            // Flow slots hold no value, so their data string is always stored as empty.
            if (!m_baseSlot.isFlow)
                m_data = m_dataType.SaveToString();
            else
                m_data = "";
        }

        public bool LoadFromSave()
        {
            if (m_baseSlot != null)
            {
                
                if (!m_baseSlot.isFlow)
                {
                    // The saved string is parsed with the data type recreated from the slot
                    // definition, so a definition whose type changed loads the old string into the
                    // new type.
                    m_dataType = GraphUtility.CreateDataType(m_baseSlot.dataType.ToString());
                    if (m_dataType == null)
                    {
                        return false;
                    }
                    m_dataType.LoadFromString(m_data);
                }
                else
                {
                    m_dataType = new FlowDataType();
                }
                // Guards the case where CreateDataType could not resolve the definition's data
                // type.
                if (m_dataType == null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Getters/Setters

        public object Value
        {
            get { return m_dataType.Value; }
            set { m_dataType.Value = value; }
        }
        public GraphNode ParentNode
        {
            get { return m_parentNode; }
            set { m_parentNode = value; }
        }
        public GraphDataType DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; }
        }
        public List<GraphSlot> ConnectedSlots
        {
            get { return m_connectedSlots; }
        }
        /// <summary>
        /// A custom slot writes its whole details to the stream, while a normal slot writes only
        /// its GUID and data type.
        /// </summary>
        public bool IsCustomSlot { get { return m_customSlot; } set { m_customSlot = value; } }


        #endregion

        #region Constructors

        public GraphSlot(int id, bool customSlot, GraphSlotDetails baseSlot)
        {
            Create(id, customSlot, baseSlot);
        }
        public GraphSlot()
        {

        }
        private void Create(int id, bool customSlot, GraphSlotDetails baseSlot)
        {
            m_slotID = id;
            m_customSlot = customSlot;
            m_baseSlot = baseSlot;
            // With null details the slot has no data type; Read relies on this for slots whose
            // definition is unknown.
            if (baseSlot != null)
            {
                if (!baseSlot.isFlow)
                {
                    m_dataType = GraphUtility.CreateDataType(baseSlot.dataType.ToString());
                }
                else
                {
                    m_dataType = new FlowDataType();
                }
            }
        }
        #endregion

        #region Public Methods

        public void AddConnectedSlot(GraphSlot slot)
        {
            m_connectedSlots.Add(slot);
        }

        /// <summary>
        /// If a slot is connected is will have a reference to the other node. If there is nothing connected
        /// there will be no references.
        /// </summary>
        public bool IsConnected
        {
            get { return m_connectedSlots.Count > 0; }
        }

        /// <summary>
        /// Gets/Sets the base data used to create this slot. This can be used to
        /// determine the expected data type or to display infomraiton about the slot.
        /// </summary>
        public GraphSlotDetails BaseSlot
        {
            get { return m_baseSlot; }
            set { m_baseSlot = value; }
        }

        /// <summary>
        /// Gets the ID of the slot.
        /// Each slot has a unique ID stored inside the node.
        /// </summary> 
        public int ID
        {
            get { return m_slotID; }
        }

        public bool IsMulti()
        {
            // Flow slots and input slots take a single connection; every other data slot may
            // connect to many.
            if (m_baseSlot.isFlow || BaseSlot.slotType == SlotType.Input)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes this class's data to a stream to allow the graph to be saved.
        /// </summary>
        /// <param name="stream">Stream to save slot's data to</param>
        public virtual void Write(BinaryWriter stream)
        {
            // Order must match Read: ID, custom flag, details or GUID and type, then the value
            // block.
            stream.Write(m_slotID);
            stream.Write(m_customSlot);
            if (m_customSlot)
            {
                m_baseSlot.WriteCustomSlot(stream);
            }
            else
            {
                stream.Write(m_baseSlot.slotGUID.ToString());
                stream.Write(m_baseSlot.dataType.ToString());
            }
            if (!m_baseSlot.isFlow)
            {
                m_dataType.Serialize(stream);
            }
            else
            {
                // A flow slot writes a zero int so every slot has a value block and Read can skip
                // or consume it uniformly.
                stream.Write(0); // Empty int serializable for flow types
            }
        }

        /// <summary>
        /// Saves data accepted from a stream to this class.
        /// </summary>
        /// <param name="stream">Stream to read the slot data from</param>
        /// <param name="baseNode">The GraphNode whos child this slot is</param>
        public virtual bool Read(BinaryReader stream, NodeDetails baseNode)
        {
            int id = stream.ReadInt32();
            bool customSlot = stream.ReadBoolean();
            string dataType = "";
            GraphSlotDetails baseSlot = null;
            if (customSlot)
            {
                baseSlot = new GraphSlotDetails();
                dataType = baseSlot.ReadCustomSlot(stream);
            }
            else
            {
                string guid = stream.ReadString();
                dataType = stream.ReadString();
                // The details come from the node's variant definitions; baseSlot stays null when
                // the node or a slot of this GUID and type is gone, and the value is then skipped.
                baseSlot = GraphDefinitionSystem.instance.GetAllNodeVariants()
                    .Where(v => v.baseNode == baseNode).Select(v => v.GetSlotWithGUID((SerializableGuid)guid))
                    .FirstOrDefault(slot => slot != null && slot.dataType.ToString() == dataType);
            }

            // The value is only deserialized when the recorded type matches the details; otherwise
            // its bytes are skipped so the stream stays aligned.
            bool typesMatch = ((baseSlot != null) && (baseSlot.dataType.ToString() == dataType));
            // Create runs before reading the value because Deserialize needs the data type it
            // builds.
            Create(id, customSlot, baseSlot);

            if (typesMatch)
            {
                if (!m_baseSlot.isFlow)
                {
                    m_dataType.Deserialize(stream);
                }
                else
                {
                    stream.ReadInt32(); // Empty int serializable for flow types
                }
            }
            else
            {
                GraphDataType.SkipReadingType(stream);
            }
            return typesMatch;
        }

        #endregion

        #region Code Generation
        public string GenerateCode()
        {
            StringBuilder builder = new StringBuilder();
            // An unconnected slot emits its stored value as a constant; a connected one emits the
            // first linked node's output code, even if more are linked.
            if (m_connectedSlots.Count == 0)
            {
                builder.Append(ScriptGenerator.GenerateConstantString(m_dataType, m_dataType.Value));
            }
            else
            {
                m_connectedSlots[0].ParentNode.GenerateCode(null, builder, ExecutionPath.Output);
            }
            return builder.ToString();
        }
        #endregion
    }
}
