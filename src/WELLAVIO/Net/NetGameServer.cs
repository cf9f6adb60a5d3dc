using System.Collections.Generic;
using System.Net;
using Lidgren.Network;
using UnityEngine;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// The hosting side of a network game: a UDP socket on this machine and/or a relay provider,
	/// the connected clients (each a NetPlayer with the next free ID), and the messages from them.
	/// Without Start or a relay the game is local (IsLocal): this machine is the server of its own
	/// players and nothing is sent.
	/// </summary>
	public static class NetGameServer
	{
		private const double HEARTBEAT_SECONDS = 1.0;

		private static NetPeer s_peer;
		private static INetRelay s_relay;
		private static ushort s_nextID = 1;
		private static double s_lastHeartbeat;
		private static readonly List<NetPlayer> s_clients = new List<NetPlayer>();

		/// <summary>True while no network game is hosted.</summary>
		public static bool IsLocal => s_peer == null;

		public static IReadOnlyList<NetPlayer> Clients => s_clients;

		/// <summary>The socket's address and port (the port chosen when started with 0), or null.</summary>
		public static IPEndPoint LocalEndPoint => s_peer?.LocalEndPoint;

		/// <summary>Hosts on address:port (port 0: any free port). Returns "" or the error.</summary>
		public static string Start(IPAddress address, int port)
		{
			if (s_peer != null || NetSystem.Status == NetSystemStatus.Connected || NetSystem.Status == NetSystemStatus.Connecting)
			{
				return "Already in a network game";
			}
			NetPeer peer = new NetPeer();
			string result = peer.Start(address, port);
			if (result != "")
			{
				return result;
			}
			Begin(peer);
			Debug.Log("NetGameServer: hosting on " + peer.LocalEndPoint);
			return "";
		}

		/// <summary>
		/// Sends and receives through relay for the peers it maps (null: no relay). Setting one
		/// while not hosting starts hosting through the relay alone.
		/// </summary>
		public static void SetRelayProvider(INetRelay relay)
		{
			s_relay = relay;
			if (s_peer == null && relay != null)
			{
				Begin(new NetPeer());
			}
			if (s_peer != null)
			{
				s_peer.Relay = relay;
			}
		}

		private static void Begin(NetPeer peer)
		{
			s_peer = peer;
			s_peer.Relay = s_relay;
			s_nextID = 1;
			s_clients.Clear();
			NetSystem.ResetPlayers();
			NetSystem.SetStatus(NetSystemStatus.Hosting);
		}

		internal static void Send(NetPlayer client, ZPBitStream message, bool reliable)
		{
			if (reliable)
			{
				s_peer.SendReliable(client, message.ToArray());
			}
			else
			{
				s_peer.SendUnreliable(client, message.ToArray());
			}
		}

		internal static void Update()
		{
			if (s_peer == null)
			{
				return;
			}
			s_peer.Poll(Accept, Deliver);

			double now = NetPeer.Now;
			foreach (NetPlayer client in s_clients.ToArray())
			{
				if (now - client.m_lastReceiveTime > NetPeer.TIMEOUT_SECONDS)
				{
					Drop(client, "Timed out");
				}
			}
			if (now - s_lastHeartbeat >= HEARTBEAT_SECONDS)
			{
				s_lastHeartbeat = now;
				foreach (NetPlayer client in s_clients)
				{
					Send(client, NetSystem.NewMessage(ServerMessageType.HEARTBEAT), false);
				}
			}
		}

		/// <summary>A packet from a new endpoint opens a connection only if it asks to join.</summary>
		private static NetPlayer Accept(IPEndPoint from, byte[] message)
		{
			if (message.Length == 0 || message[0] != (byte)ServerMessageType.PLAYER_CONNECTED)
			{
				return null;
			}
			return new NetPlayer(s_nextID++, "", false);
		}

		private static void Deliver(NetPlayer from, byte[] data, bool reliable)
		{
			ZPBitStream message = new ZPBitStream(data);
			switch ((ServerMessageType)message.ReadByte())
			{
				case ServerMessageType.PLAYER_CONNECTED:
					if (!s_clients.Contains(from))
					{
						from.Name = message.ReadString();
						Approve(from);
					}
					break;
				case ServerMessageType.PLAYER_DISCONNECTED:
					Drop(from, message.BytesLeft > 0 ? message.ReadString() : "Left");
					break;
				case ServerMessageType.SEND_RPC:
					NetSystem.ReceiveRPC(from, message);
					break;
				case ServerMessageType.NETENTITY_CHANGES:
					NetSystem.ReceiveNetVars(from, message, reliable);
					break;
				case ServerMessageType.LOAD_LEVEL:
					NetSystem.PlayerLoaded(from);
					foreach (NetPlayer client in s_clients)
					{
						if (client != from)
						{
							ZPBitStream loaded = NetSystem.NewMessage(ServerMessageType.LOAD_LEVEL);
							loaded.Write(from.ID);
							Send(client, loaded, true);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Tells the new client its ID and the players already here, tells the others about it and
		/// sends it every value this machine writes.
		/// </summary>
		private static void Approve(NetPlayer client)
		{
			ZPBitStream approved = NetSystem.NewMessage(ServerMessageType.CONNECTION_APPROVED);
			approved.Write(client.ID);
			approved.Write((ushort)NetSystem.PlayerCount);
			foreach (NetPlayer p in NetSystem.Players)
			{
				approved.Write(p.ID);
				approved.Write(p.Name);
				approved.Write(p.HasLoaded);
			}
			Send(client, approved, true);

			foreach (NetPlayer other in s_clients)
			{
				ZPBitStream connected = NetSystem.NewMessage(ServerMessageType.PLAYER_CONNECTED);
				connected.Write(client.ID);
				connected.Write(client.Name);
				Send(other, connected, true);
			}
			s_clients.Add(client);
			NetSystem.PlayerConnected(client);
			NetSystem.SendNetVars(client);
		}

		private static void Drop(NetPlayer client, string reason)
		{
			if (!s_clients.Remove(client))
			{
				return;
			}
			s_peer.Connections.Remove(client.EndPoint);
			foreach (NetPlayer other in s_clients)
			{
				ZPBitStream left = NetSystem.NewMessage(ServerMessageType.PLAYER_DISCONNECTED);
				left.Write(client.ID);
				left.Write(reason);
				Send(other, left, true);
			}
			NetSystem.PlayerDisconnected(client);
		}

		/// <summary>Tells every client the game ends, then closes the socket and the relay.</summary>
		internal static void Close(string reason)
		{
			if (s_peer == null)
			{
				return;
			}
			foreach (NetPlayer client in s_clients)
			{
				ZPBitStream end = NetSystem.NewMessage(ServerMessageType.PLAYER_DISCONNECTED);
				end.Write(NetSystem.SERVER_ID);
				end.Write(reason);
				Send(client, end, false);
			}
			s_clients.Clear();
			s_peer.Close();
			s_peer = null;
			INetRelay relay = s_relay;
			s_relay = null;
			relay?.Shutdown();
		}
	}
}
