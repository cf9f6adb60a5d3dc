using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Lidgren.Network;

namespace WELLAVIO.Net
{
	/// <summary>
	/// One end of the game's transport: a UDP socket on this machine, or the relay provider for
	/// peers whose endpoint the relay maps (while one is set, nothing is sent over the socket). Each packet starts with a kind byte: 0 unreliable
	/// (then the message), 1 reliable (then a sequence number and the message) and 2 the
	/// acknowledgement of a reliable sequence number. Reliable messages are resent until
	/// acknowledged and handed on in the order they were sent.
	/// </summary>
	internal class NetPeer
	{
		private const byte KIND_UNRELIABLE = 0;
		private const byte KIND_RELIABLE = 1;
		private const byte KIND_ACK = 2;
		private const double RESEND_SECONDS = 0.1;
		/// <summary>A peer that sent nothing for this long is lost.</summary>
		public const double TIMEOUT_SECONDS = 10.0;

		internal class ReliablePacket
		{
			public byte[] data;
			public double lastSent;
		}

		private static readonly Stopwatch s_clock = Stopwatch.StartNew();
		public static double Now => s_clock.Elapsed.TotalSeconds;

		private UdpClient m_socket;
		private readonly byte[] m_relayBuffer = new byte[65536];

		public INetRelay Relay { get; set; }

		/// <summary>The bound socket's address and port, or null without a socket.</summary>
		public IPEndPoint LocalEndPoint => m_socket != null ? (IPEndPoint)m_socket.Client.LocalEndPoint : null;

		/// <summary>Peers by the endpoint their packets come from.</summary>
		public readonly Dictionary<IPEndPoint, NetPlayer> Connections = new Dictionary<IPEndPoint, NetPlayer>();

		/// <summary>Binds the UDP socket to address:port (port 0: any free port). Returns "" or the error.</summary>
		public string Start(IPAddress address, int port)
		{
			try
			{
				m_socket = new UdpClient(new IPEndPoint(address, port));
				return "";
			}
			catch (SocketException e)
			{
				return e.Message;
			}
		}

		public void Close()
		{
			m_socket?.Close();
			m_socket = null;
			Relay = null;
			Connections.Clear();
		}

		public void SendUnreliable(NetPlayer to, byte[] message)
		{
			byte[] packet = new byte[message.Length + 1];
			packet[0] = KIND_UNRELIABLE;
			Array.Copy(message, 0, packet, 1, message.Length);
			SendPacket(to.EndPoint, packet, NetRelaySendType.Unreliable);
		}

		public void SendReliable(NetPlayer to, byte[] message)
		{
			ushort sequence = to.m_nextSendSequence++;
			byte[] packet = new byte[message.Length + 3];
			packet[0] = KIND_RELIABLE;
			packet[1] = (byte)sequence;
			packet[2] = (byte)(sequence >> 8);
			Array.Copy(message, 0, packet, 3, message.Length);
			to.m_unacknowledged[sequence] = new ReliablePacket { data = packet, lastSent = Now };
			SendPacket(to.EndPoint, packet, NetRelaySendType.Reliable);
		}

		private void SendPacket(IPEndPoint target, byte[] packet, NetRelaySendType type)
		{
			if (Relay != null && Relay.IsPeerUsingRelay(target))
			{
				Relay.SendData(packet, packet.Length, target, type);
			}
			else if (m_socket != null && Relay == null)
			{
				try
				{
					m_socket.Send(packet, packet.Length, target);
				}
				catch (SocketException e)
				{
					UnityEngine.Debug.LogWarning("NetPeer: send to " + target + " failed: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Reads every waiting packet, acknowledges reliable ones and hands each message on in order
		/// to deliver(sender, message, reliable). A packet from an endpoint without a connection is handed on
		/// only if accept(endpoint, message) gives a NetPlayer for it, which is then added. Then
		/// resends what is not acknowledged yet.
		/// </summary>
		public void Poll(Func<IPEndPoint, byte[], NetPlayer> accept, Action<NetPlayer, byte[], bool> deliver)
		{
			while (m_socket != null && m_socket.Available > 0)
			{
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				byte[] packet;
				try
				{
					packet = m_socket.Receive(ref from);
				}
				catch (SocketException)
				{
					// An earlier send reached no socket; the peer's timeout deals with it.
					continue;
				}
				HandlePacket(from, packet, packet.Length, accept, deliver);
			}

			while (Relay != null && Relay.IsDataAvailable() > 0)
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int length = Relay.ReadData(m_relayBuffer, m_relayBuffer.Length, ref from);
				byte[] packet = new byte[length];
				Array.Copy(m_relayBuffer, packet, length);
				HandlePacket((IPEndPoint)from, packet, length, accept, deliver);
			}

			double now = Now;
			foreach (NetPlayer player in Connections.Values)
			{
				foreach (ReliablePacket p in player.m_unacknowledged.Values)
				{
					if (now - p.lastSent >= RESEND_SECONDS)
					{
						p.lastSent = now;
						SendPacket(player.EndPoint, p.data, NetRelaySendType.Reliable);
					}
				}
			}
		}

		private void HandlePacket(IPEndPoint from, byte[] packet, int length, Func<IPEndPoint, byte[], NetPlayer> accept, Action<NetPlayer, byte[], bool> deliver)
		{
			if (length < 1)
			{
				return;
			}
			byte kind = packet[0];
			int headerLength = kind == KIND_RELIABLE ? 3 : 1;
			if (kind > KIND_ACK || length < (kind == KIND_UNRELIABLE ? 1 : 3))
			{
				return;
			}

			NetPlayer player;
			if (!Connections.TryGetValue(from, out player))
			{
				if (kind == KIND_ACK)
				{
					return;
				}
				byte[] first = new byte[length - headerLength];
				Array.Copy(packet, headerLength, first, 0, first.Length);
				player = accept(from, first);
				if (player == null)
				{
					return;
				}
				player.EndPoint = from;
				Connections[from] = player;
			}
			player.m_lastReceiveTime = Now;

			if (kind == KIND_ACK)
			{
				player.m_unacknowledged.Remove((ushort)(packet[1] | (packet[2] << 8)));
				return;
			}

			byte[] message = new byte[length - headerLength];
			Array.Copy(packet, headerLength, message, 0, message.Length);
			if (kind == KIND_UNRELIABLE)
			{
				deliver(player, message, false);
				return;
			}

			ushort sequence = (ushort)(packet[1] | (packet[2] << 8));
			SendPacket(from, new byte[] { KIND_ACK, packet[1], packet[2] }, NetRelaySendType.Unreliable);
			// Sequence numbers wrap, so "already had" is a short distance behind the expected one.
			short ahead = (short)(sequence - player.m_nextReceiveSequence);
			if (ahead < 0)
			{
				return;
			}
			player.m_earlyPackets[sequence] = message;
			byte[] next;
			while (player.m_earlyPackets.TryGetValue(player.m_nextReceiveSequence, out next))
			{
				player.m_earlyPackets.Remove(player.m_nextReceiveSequence);
				player.m_nextReceiveSequence++;
				deliver(player, next, true);
				// deliver may have closed this peer (a disconnect message).
				if (!Connections.ContainsKey(from))
				{
					return;
				}
			}
		}
	}
}
