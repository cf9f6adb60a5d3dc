/*
 * Records a connection between two slots by integer ids: its own link id, the start slot id and
 * the end slot id. Unity serializes the private fields, while Write and Read use a fixed layout of
 * three Int32 values in the order id, start, end, which Read must mirror.
 */
using System;
using System.IO;
using UnityEngine;

namespace VisualScripting
{
    [Serializable]
    public class GraphLink
    {
        [SerializeField]
        private int m_linkID;

        [SerializeField]
        private int m_startSlotID;

        [SerializeField]
        private int m_endSlotID;

        public GraphLink(int id, int startID, int endID)
        {
            m_linkID = id;
            m_startSlotID = startID;
            m_endSlotID = endID;
        }

        /// <summary>
        /// Leaves every id at 0 until Read or Unity's deserializer fills them.
        /// </summary>
        public GraphLink()
        {

        }

        public int LinkID
        {
            get
            {
                return m_linkID;
            }
        }

        public int StartSlotID
        {
            get
            {
                return m_startSlotID;
            }
        }

        public int EndSlotID
        {
            get
            {
                return m_endSlotID;
            }
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(m_linkID);
            stream.Write(m_startSlotID);
            stream.Write(m_endSlotID);
        }

        public void Read(BinaryReader stream)
        {
            m_linkID = stream.ReadInt32();
            m_startSlotID = stream.ReadInt32();
            m_endSlotID = stream.ReadInt32();
        }
    }

}
