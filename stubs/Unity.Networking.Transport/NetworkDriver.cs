// Stand-in for Unity.Networking.Transport.NetworkDriver: a driver that talks through the local Relay
// stand-in to drivers of the same process only; nothing is sent over a socket (Unity Transport is not here).
using System;
using Unity.Jobs;

namespace Unity.Networking.Transport
{
    public partial struct NetworkDriver : IDisposable
    {
        internal LocalDriver m_Driver;

        public static NetworkDriver Create(NetworkSettings settings)
        {
            return new NetworkDriver { m_Driver = new LocalDriver(settings) };
        }

        public bool IsCreated => m_Driver != null && !m_Driver.Disposed;

        public bool Bound => IsCreated && m_Driver.Bound;

        private LocalDriver Driver
        {
            get
            {
                if (m_Driver == null)
                    throw new InvalidOperationException("The NetworkDriver has not been created.");
                if (m_Driver.Disposed)
                    throw new ObjectDisposedException("The NetworkDriver has been disposed.");
                return m_Driver;
            }
        }

        public int Bind(NetworkEndPoint endpoint) => Driver.Bind(endpoint);

        public int Listen() => Driver.Listen();

        /// <summary>Connects to the host of the relay allocation given in the settings.</summary>
        public NetworkConnection Connect() => Driver.Connect();

        /// <summary>Delivers what arrived since the last update; the job is already done when it returns.</summary>
        public JobHandle ScheduleUpdate(JobHandle dependency = default)
        {
            Driver.Update();
            return default;
        }

        public NetworkConnection Accept() => Driver.Accept();

        public NetworkEvent.Type PopEventForConnection(NetworkConnection connectionId, out DataStreamReader reader)
        {
            return Driver.PopEvent(connectionId, out reader);
        }

        public int BeginSend(NetworkConnection id, out DataStreamWriter writer, int requiredPayloadSize = 0)
        {
            return Driver.BeginSend(id, out writer);
        }

        public int EndSend(DataStreamWriter writer)
        {
            return Driver.EndSend(writer);
        }

        public int Disconnect(NetworkConnection id) => Driver.Disconnect(id);

        public void Dispose()
        {
            m_Driver?.Dispose();
        }
    }
}
