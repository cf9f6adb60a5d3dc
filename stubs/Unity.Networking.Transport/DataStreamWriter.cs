// Stand-in for Unity.Networking.Transport.DataStreamWriter for one outgoing packet (Unity Transport is not here).
using System.IO;
using Unity.Collections;

namespace Unity.Networking.Transport
{
    public partial struct DataStreamWriter
    {
        internal MemoryStream m_Stream;
        internal LocalDriver m_Driver;
        internal NetworkConnection m_Connection;

        public bool IsCreated => m_Stream != null;

        public int Length => (int)(m_Stream?.Length ?? 0);

        public bool WriteBytes(NativeArray<byte> value)
        {
            if (m_Stream == null || !value.IsCreated)
                return false;
            // The stream grows without a capacity limit here, unlike Unity Transport's writer.
            m_Stream.Write(value.m_Buffer, 0, value.Length);
            return true;
        }
    }
}
