using System.Collections.Generic;
using System.Net;

namespace WELLAVIO.Net
{
	/// <summary>
	/// One machine taking part in the network game: the server is ID 0, each client gets the next
	/// free ID from the server. IsLocal marks the NetPlayer of this machine. On the server each
	/// remote NetPlayer also holds the endpoint its packets come from and the state of its reliable
	/// channel; on a client, the server's NetPlayer holds them.
	/// </summary>
	public class NetPlayer
	{
		public ushort ID { get; internal set; }
		public string Name { get; internal set; }
		public bool IsLocal { get; internal set; }
		public bool IsServer => ID == NetSystem.SERVER_ID;

		/// <summary>True once the player reported it finished loading (NetSystem.OnPlayerLoaded).</summary>
		public bool HasLoaded { get; internal set; }

		/// <summary>Where this peer's packets come from; null for players not talked to directly.</summary>
		public IPEndPoint EndPoint { get; internal set; }

		// Reliable channel to this peer: the next sequence number to send, the next one expected,
		// the sent packets not yet acknowledged, the received ones that came early, and when the last
		// packet came (NetPeer's clock).
		internal ushort m_nextSendSequence;
		internal ushort m_nextReceiveSequence;
		internal readonly Dictionary<ushort, NetPeer.ReliablePacket> m_unacknowledged = new Dictionary<ushort, NetPeer.ReliablePacket>();
		internal double m_lastReceiveTime;
		internal readonly Dictionary<ushort, byte[]> m_earlyPackets = new Dictionary<ushort, byte[]>();

		public NetPlayer(ushort id, string name, bool isLocal)
		{
			ID = id;
			Name = name;
			IsLocal = isLocal;
		}

		public override string ToString()
		{
			return string.Format("NetPlayer {0} ({1})", ID, Name);
		}
	}
}
