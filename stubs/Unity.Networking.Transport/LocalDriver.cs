// Stand-in for the inside of Unity Transport's NetworkDriver: connections between drivers of this
// process, met through the host's relay allocation id; packets are handed over in memory.
using System;
using System.Collections.Generic;
using System.IO;
using Unity.Networking.Transport.Error;
using Unity.Networking.Transport.Relay;

namespace Unity.Networking.Transport
{
    internal sealed partial class LocalDriver
    {
        private sealed class Connection
        {
            public int id;
            public LocalDriver peerDriver;
            public int peerId = -1;
            public bool open = true;
            public readonly List<KeyValuePair<NetworkEvent.Type, byte[]>> pending = new List<KeyValuePair<NetworkEvent.Type, byte[]>>();
            public readonly List<KeyValuePair<NetworkEvent.Type, byte[]>> ready = new List<KeyValuePair<NetworkEvent.Type, byte[]>>();
        }

        private const int Version = 1;

        private static readonly object s_lock = new object();
        private static readonly Dictionary<Guid, LocalDriver> s_hosts = new Dictionary<Guid, LocalDriver>();

        private readonly bool m_hasRelay;
        private readonly RelayServerData m_relay;
        private readonly Dictionary<int, Connection> m_connections = new Dictionary<int, Connection>();
        private readonly List<int> m_pendingAccepts = new List<int>();
        private readonly List<int> m_readyAccepts = new List<int>();
        private int m_nextId;

        public bool Bound { get; private set; }
        public bool Listening { get; private set; }
        public bool Disposed { get; private set; }

        public LocalDriver(NetworkSettings settings)
        {
            m_hasRelay = settings.m_HasRelay;
            m_relay = settings.m_Relay;
        }

        private Connection Find(NetworkConnection connection)
        {
            if (connection.m_NetworkVersion != Version)
                return null;
            return m_connections.TryGetValue(connection.m_NetworkId, out Connection found) ? found : null;
        }

        private Connection NewConnection()
        {
            Connection connection = new Connection { id = m_nextId++ };
            m_connections[connection.id] = connection;
            return connection;
        }

        public int Bind(NetworkEndPoint endpoint)
        {
            lock (s_lock)
            {
                if (Bound)
                    return (int)StatusCode.NetworkStateMismatch;

                if (m_hasRelay && m_relay.IsHost)
                {
                    Guid allocation = m_relay.HostAllocationId;
                    if (s_hosts.TryGetValue(allocation, out LocalDriver other) && other != this && !other.Disposed)
                        return (int)StatusCode.NetworkStateMismatch;
                    s_hosts[allocation] = this;
                }

                Bound = true;
                return 0;
            }
        }

        public int Listen()
        {
            lock (s_lock)
            {
                if (!Bound)
                    throw new InvalidOperationException("Bind the driver to an endpoint before calling Listen.");
                Listening = true;
                return 0;
            }
        }

        public NetworkConnection Connect()
        {
            lock (s_lock)
            {
                if (!Bound)
                    throw new InvalidOperationException("Bind the driver to an endpoint before calling Connect.");
                if (!m_hasRelay || m_relay.IsHost)
                    throw new InvalidOperationException("Connect without an endpoint needs the relay data of a joined allocation");

                Connection local = NewConnection();

                s_hosts.TryGetValue(m_relay.HostAllocationId, out LocalDriver host);
                if (host == null || host.Disposed || !host.Listening || host.m_connections.Count >= host.m_relay.m_HostAllocation.MaxConnections)
                {
                    local.open = false;
                    local.pending.Add(new KeyValuePair<NetworkEvent.Type, byte[]>(NetworkEvent.Type.Disconnect, null));
                }
                else
                {
                    Connection remote = host.NewConnection();
                    remote.peerDriver = this;
                    remote.peerId = local.id;
                    local.peerDriver = host;
                    local.peerId = remote.id;
                    host.m_pendingAccepts.Add(remote.id);
                    local.pending.Add(new KeyValuePair<NetworkEvent.Type, byte[]>(NetworkEvent.Type.Connect, null));
                }

                return new NetworkConnection(local.id, Version);
            }
        }

        public void Update()
        {
            lock (s_lock)
            {
                foreach (Connection connection in m_connections.Values)
                {
                    connection.ready.AddRange(connection.pending);
                    connection.pending.Clear();
                }
                m_readyAccepts.AddRange(m_pendingAccepts);
                m_pendingAccepts.Clear();
            }
        }

        public NetworkConnection Accept()
        {
            lock (s_lock)
            {
                while (m_readyAccepts.Count > 0)
                {
                    int id = m_readyAccepts[0];
                    m_readyAccepts.RemoveAt(0);
                    if (m_connections.ContainsKey(id))
                        return new NetworkConnection(id, Version);
                }
                return default(NetworkConnection);
            }
        }

        public NetworkEvent.Type PopEvent(NetworkConnection connection, out DataStreamReader reader)
        {
            lock (s_lock)
            {
                reader = default(DataStreamReader);
                Connection found = Find(connection);
                if (found == null || found.ready.Count == 0)
                    return NetworkEvent.Type.Empty;

                KeyValuePair<NetworkEvent.Type, byte[]> next = found.ready[0];
                found.ready.RemoveAt(0);

                if (next.Key == NetworkEvent.Type.Data)
                    reader = new DataStreamReader(next.Value);
                else if (next.Key == NetworkEvent.Type.Disconnect)
                    m_connections.Remove(found.id);

                return next.Key;
            }
        }

        public int BeginSend(NetworkConnection connection, out DataStreamWriter writer)
        {
            lock (s_lock)
            {
                writer = default(DataStreamWriter);
                Connection found = Find(connection);
                if (found == null)
                    return (int)StatusCode.NetworkIdMismatch;
                if (!found.open || found.peerDriver == null)
                    return (int)StatusCode.NetworkStateMismatch;

                writer = new DataStreamWriter { m_Stream = new MemoryStream(), m_Driver = this, m_Connection = connection };
                return (int)StatusCode.Success;
            }
        }

        public int EndSend(DataStreamWriter writer)
        {
            lock (s_lock)
            {
                if (writer.m_Stream == null || writer.m_Driver != this)
                    return (int)StatusCode.NetworkSendHandleInvalid;

                Connection found = Find(writer.m_Connection);
                if (found == null || !found.open || found.peerDriver == null)
                    return (int)StatusCode.NetworkStateMismatch;

                byte[] data = writer.m_Stream.ToArray();
                writer.m_Stream.SetLength(0);

                if (found.peerDriver.m_connections.TryGetValue(found.peerId, out Connection remote) && remote.open)
                    remote.pending.Add(new KeyValuePair<NetworkEvent.Type, byte[]>(NetworkEvent.Type.Data, data));

                return data.Length;
            }
        }

        public int Disconnect(NetworkConnection connection)
        {
            lock (s_lock)
            {
                Connection found = Find(connection);
                if (found == null)
                    return (int)StatusCode.NetworkIdMismatch;

                m_connections.Remove(found.id);
                NotifyPeer(found);
                return 0;
            }
        }

        public void Dispose()
        {
            lock (s_lock)
            {
                if (Disposed)
                    return;

                foreach (Connection connection in m_connections.Values)
                    NotifyPeer(connection);
                m_connections.Clear();
                m_pendingAccepts.Clear();
                m_readyAccepts.Clear();

                if (m_hasRelay && m_relay.IsHost && s_hosts.TryGetValue(m_relay.HostAllocationId, out LocalDriver host) && host == this)
                    s_hosts.Remove(m_relay.HostAllocationId);

                Bound = false;
                Listening = false;
                Disposed = true;
            }
        }

        private static void NotifyPeer(Connection connection)
        {
            if (!connection.open || connection.peerDriver == null)
                return;

            connection.open = false;
            if (connection.peerDriver.m_connections.TryGetValue(connection.peerId, out Connection remote) && remote.open)
            {
                remote.open = false;
                remote.pending.Add(new KeyValuePair<NetworkEvent.Type, byte[]>(NetworkEvent.Type.Disconnect, null));
            }
        }
    }
}
