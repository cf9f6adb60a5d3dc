using System.Collections.Generic;
using System.Net;
using Lidgren.Network;
using UnityEngine;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// The joining side of a network game: Start binds a UDP socket on this machine, Connect asks
	/// the server at an endpoint to let this machine in (through the relay provider when it maps
	/// that endpoint), and the messages from the server are handled here. Losing the server for
	/// longer than the timeout, or being told the game ended, disconnects (NetSystem.OnDisconnect).
	/// </summary>
	public static class NetGameClient
	{
		private const double HEARTBEAT_SECONDS = 1.0;

		private static NetPeer s_peer;
		private static INetRelay s_relay;
		private static NetPlayer s_server;
		private static double s_lastHeartbeat;

		/// <summary>True once the server approved this machine.</summary>
		public static bool IsConnected => s_server != null && NetSystem.Status == NetSystemStatus.Connected;

		/// <summary>
		/// Binds the client's socket to port on this machine (0: any free port). Returns "" or the
		/// error.
		/// </summary>
		public static string Start(int port)
		{
			if (s_peer != null)
			{
				// A second Start replaces the socket; the relay provider stays.
				s_peer.Close();
				s_peer = null;
			}
			NetPeer peer = new NetPeer();
			string result = peer.Start(IPAddress.Any, port);
			if (result != "")
			{
				return result;
			}
			s_peer = peer;
			s_peer.Relay = s_relay;
			return "";
		}

		/// <summary>Sends and receives through relay for the endpoints it maps (null: no relay).</summary>
		public static void SetRelayProvider(INetRelay relay)
		{
			s_relay = relay;
			if (s_peer != null)
			{
				s_peer.Relay = relay;
			}
		}

		/// <summary>
		/// Asks the server at server to join; false if Start was not called or a game is already
		/// open. The answer comes in a later frame: the status goes from Connecting to Connected.
		/// </summary>
		public static bool Connect(IPEndPoint server)
		{
			if (s_peer == null || NetSystem.Status != NetSystemStatus.Disconnected)
			{
				return false;
			}
			s_server = new NetPlayer(NetSystem.SERVER_ID, "", false);
			s_server.EndPoint = server;
			s_server.m_lastReceiveTime = NetPeer.Now;
			s_peer.Connections[server] = s_server;
			NetSystem.ResetPlayers();
			NetSystem.SetStatus(NetSystemStatus.Connecting);

			ZPBitStream join = NetSystem.NewMessage(ServerMessageType.PLAYER_CONNECTED);
			join.Write(NetSystem.LocalPlayer.Name);
			SendToServer(join, true);
			return true;
		}

		internal static void SendToServer(ZPBitStream message, bool reliable)
		{
			if (s_peer == null || s_server == null)
			{
				return;
			}
			if (reliable)
			{
				s_peer.SendReliable(s_server, message.ToArray());
			}
			else
			{
				s_peer.SendUnreliable(s_server, message.ToArray());
			}
		}

		internal static void Update()
		{
			if (s_peer == null || s_server == null)
			{
				return;
			}
			// Only the server is listened to.
			s_peer.Poll((from, message) => null, Deliver);
			if (s_server == null)
			{
				return;
			}

			double now = NetPeer.Now;
			if (now - s_server.m_lastReceiveTime > NetPeer.TIMEOUT_SECONDS)
			{
				NetSystem.OnDisconnect("Lost connection to the server");
				return;
			}
			if (now - s_lastHeartbeat >= HEARTBEAT_SECONDS)
			{
				s_lastHeartbeat = now;
				SendToServer(NetSystem.NewMessage(ServerMessageType.HEARTBEAT), false);
			}
		}

		private static void Deliver(NetPlayer from, byte[] data, bool reliable)
		{
			ZPBitStream message = new ZPBitStream(data);
			switch ((ServerMessageType)message.ReadByte())
			{
				case ServerMessageType.CONNECTION_APPROVED:
				{
					ushort localID = message.ReadUShort();
					int count = message.ReadUShort();
					List<NetPlayer> others = new List<NetPlayer>();
					for (int i = 0; i < count; i++)
					{
						ushort id = message.ReadUShort();
						NetPlayer p = id == NetSystem.SERVER_ID ? s_server : new NetPlayer(id, "", false);
						p.Name = message.ReadString();
						p.HasLoaded = message.ReadBool();
						others.Add(p);
					}
					NetSystem.SetPlayers(localID, others);
					NetSystem.SetStatus(NetSystemStatus.Connected);
					Debug.Log("NetGameClient: joined as player " + localID);
					foreach (NetPlayer p in others)
					{
						NetSystem.PlayerConnected(p);
					}
					break;
				}
				case ServerMessageType.PLAYER_CONNECTED:
					NetSystem.PlayerConnected(new NetPlayer(message.ReadUShort(), message.ReadString(), false));
					break;
				case ServerMessageType.PLAYER_DISCONNECTED:
				{
					ushort id = message.ReadUShort();
					string reason = message.ReadString();
					if (id == NetSystem.SERVER_ID || id == NetSystem.LocalPlayer.ID)
					{
						NetSystem.OnDisconnect(reason);
					}
					else
					{
						NetPlayer p = NetSystem.GetPlayer(id);
						if (p != null)
						{
							NetSystem.PlayerDisconnected(p);
						}
					}
					break;
				}
				case ServerMessageType.SEND_RPC:
					NetSystem.ReceiveRPC(from, message);
					break;
				case ServerMessageType.NETENTITY_CHANGES:
					NetSystem.ReceiveNetVars(from, message, reliable);
					break;
				case ServerMessageType.LOAD_LEVEL:
				{
					NetPlayer p = NetSystem.GetPlayer(message.ReadUShort());
					if (p != null)
					{
						NetSystem.PlayerLoaded(p);
					}
					break;
				}
			}
		}

		/// <summary>Tells the server this machine leaves, then closes the socket and the relay.</summary>
		internal static void Close(string reason)
		{
			if (s_peer == null)
			{
				return;
			}
			if (s_server != null)
			{
				ZPBitStream leave = NetSystem.NewMessage(ServerMessageType.PLAYER_DISCONNECTED);
				leave.Write(reason);
				SendToServer(leave, false);
				NetPlayer server = s_server;
				s_server = null;
				NetSystem.PlayerDisconnected(server);
			}
			s_peer.Close();
			s_peer = null;
			INetRelay relay = s_relay;
			s_relay = null;
			relay?.Shutdown();
		}
	}
}
