/*
 * Holds one named graph variable: its ID, GUID, visibility and network settings, plus a typed
 * value in a GraphDataType. There are two save paths. PrepareToSave flattens the GUID and value
 * into string fields for Unity serialization, and LoadFromSave rebuilds them. Write and Read move
 * the same settings and the value through a BinaryWriter and BinaryReader in a fixed order.
 */
using System;
using UnityEngine;
using System.IO;

namespace VisualScripting
{
    /// <summary>
    /// This is a simple variable class to hold variables on a graph, which can be synced over the network.
    /// </summary>
    [Serializable]
    public class GraphVariable
    {
        #region Serialized Members

        [SerializeField]
        private int m_id;

        [SerializeField]
        private string m_name = "DefaultVariable";

        [SerializeField]
        private bool m_isPublic = true;

        /// <summary>
        /// PrepareToSave writes this field and the next two as string copies of m_guid, the data
        /// type's GUID and its value, and LoadFromSave reads them back; Write and Read never use
        /// them.
        /// </summary>
        [SerializeField]
        private string m_guidStr = "";

        [SerializeField]
        private string m_dataTypeGuid = "";

        [SerializeField]
        private string m_data = "";

        [SerializeField]
        private bool m_networkSync;

        /// <summary>
        /// Stored as a single byte in the binary stream.
        /// </summary>
        [SerializeField]
        private GraphVariableNetworkOwner m_owner;

        [SerializeField]
        private bool m_alwaysSend;

        #endregion

        #region Private Members

        /// <summary>
        /// Has no SerializeField, so Unity does not save it; each new instance gets a fresh GUID
        /// until LoadFromSave or Read replaces it.
        /// </summary>
        private System.Guid m_guid = System.Guid.NewGuid();
        /// <summary>
        /// Rebuilt from the string fields by LoadFromSave, or from the stream by Read.
        /// </summary>
        private GraphDataType m_dataType = null;

        #endregion

        #region Saving/Loading

        public void PrepareToSave()
        {
            m_guidStr = m_guid.ToString();
            // Without a data type or base data type, both strings are cleared, and a later
            // LoadFromSave then returns false for this variable.
            if (m_dataType != null && m_dataType.baseDataType != null)
            {
                m_dataTypeGuid = m_dataType.baseDataType.guid.ToString();
                m_data = m_dataType.SaveToString();
            }
            else
            {
                m_dataTypeGuid = "";
                m_data = "";
            }
        }

        public bool LoadFromSave()
        {
            // m_guidStr must hold a GUID string such as PrepareToSave writes; the System.Guid
            // constructor throws on an empty or malformed string.
            m_guid = new System.Guid(m_guidStr);
            m_dataType = null;
            if (m_dataTypeGuid != "" && m_dataTypeGuid != String.Empty)
            {
                m_dataType = GraphUtility.CreateDataType(m_dataTypeGuid);
            }
            // If no data type was created, the stored value is not loaded and the call reports
            // failure.
            if (m_dataType != null)
            {
                m_dataType.LoadFromString(m_data);
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Getters/Setters

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public int ID
        {
            get { return m_id; }
        }
        public System.Guid GUID
        {
            get { return m_guid; }
            set { m_guid = value; }
        }
        public GraphDataType DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; }
        }
        public object Value
        {
            get { return m_dataType != null ? m_dataType.Value : null; }
            set { m_dataType.Value = value; }
        }
        public bool IsPublic
        {
            get { return m_isPublic; }
            set { m_isPublic = value; }
        }
        public bool NetworkSync { get { return m_networkSync; } set { m_networkSync = value; } }
        public GraphVariableNetworkOwner Owner { get { return m_owner; } set { m_owner = value; } }
        public bool AlwaysSend { get { return m_alwaysSend; } set { m_alwaysSend = value; } }
        #endregion

        #region Constructors

        public GraphVariable(int id, string name, GraphDataType type)
        {
            Create(id, name, type);
        }

        public GraphVariable()
        {

        }

        private void Create(int id, string name, GraphDataType type)
        {
            m_id = id;
            m_name = name;
            m_dataType = type;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the graph variable to a BinaryWriter stream
        /// </summary>
        /// <param name="stream">Stream to save graph variable's data to</param>
        public void Write(BinaryWriter stream)
        {
            // The order here must match Read exactly: name, ID, GUID string, public flag, network
            // flag, owner byte, always-send flag, then a null flag and, if a type exists, its GUID
            // and value.
            stream.Write(m_name);
            stream.Write(m_id);
            stream.Write(m_guid.ToString());
            stream.Write(m_isPublic);
            stream.Write(m_networkSync);
            stream.Write((byte)m_owner);
            stream.Write(m_alwaysSend);
            bool isNull = (m_dataType == null);
            stream.Write(isNull);
            if (!isNull)
            {
                stream.Write((string)m_dataType.baseDataType.guid);
                // Values of UnityComponent types are not written; Read makes the same check, so
                // the stream stays aligned.
                if (m_dataType.baseDataType.typeClass != DataTypeClass.UnityComponent)
                {
                    ModReflectionTypes.WriteType(stream, m_dataType, "Value", typeof(ObjectDataType),
                        m_dataType.baseDataType.SystemType, SafeSerialization.Size);
                }
            }
        }

        /// <summary>
        /// Reads the graph variable data from a BinaryReader stream
        /// </summary>
        /// <param name="stream">Stream to read the graph variable data from</param>
        public void Read(BinaryReader stream)
        {

            m_name = stream.ReadString();
            m_id = stream.ReadInt32();
            // Guid.Parse throws if the stream does not hold a valid GUID string at this point.
            m_guid = System.Guid.Parse(stream.ReadString());
            m_isPublic = stream.ReadBoolean();
            m_networkSync = stream.ReadBoolean();
            m_owner = (GraphVariableNetworkOwner)stream.ReadByte();
            m_alwaysSend = stream.ReadBoolean();
            bool isNull = stream.ReadBoolean();
            if (!isNull)
            {
                SerializableGuid guid = (SerializableGuid)stream.ReadString();
                // A GUID that no longer resolves leaves the data type null and its value is skipped.
                m_dataType = GraphUtility.CreateDataType((string)guid);
                if (m_dataType == null)
                {
                    GraphDataType.SkipReadingType(stream);
                }
                else if (m_dataType.baseDataType.typeClass != DataTypeClass.UnityComponent)
                {
                    // Reads the value with the same type and size arguments that Write passes to
                    // WriteType.
                    ModReflectionTypes.ReadType(stream, m_dataType, "Value", typeof(ObjectDataType),
                        m_dataType.baseDataType.SystemType, SafeSerialization.Size);
                }
            }
        }

        #endregion
    }
}
