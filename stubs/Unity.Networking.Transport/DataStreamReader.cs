// Stand-in for Unity.Networking.Transport.DataStreamReader over one received packet (Unity Transport is not here).
using System;
using Unity.Collections;

namespace Unity.Networking.Transport
{
    public partial struct DataStreamReader
    {
        private readonly byte[] m_Data;
        private int m_Position;

        internal DataStreamReader(byte[] data)
        {
            m_Data = data;
            m_Position = 0;
        }

        public bool IsCreated => m_Data != null;

        public int Length => m_Data?.Length ?? 0;

        /// <summary>Reads as many bytes as the array holds.</summary>
        public void ReadBytes(NativeArray<byte> array)
        {
            int count = array.Length;
            if (m_Data == null || m_Position + count > m_Data.Length)
                throw new InvalidOperationException("Trying to read " + count + " bytes from a stream with " + (Length - m_Position) + " bytes left.");
            Array.Copy(m_Data, m_Position, array.m_Buffer, 0, count);
            m_Position += count;
        }
    }
}
