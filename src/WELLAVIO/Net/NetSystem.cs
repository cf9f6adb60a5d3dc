using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// The game's network session. Without a session (Disconnected) this machine is its own server:
	/// a game of local and AI players needs no socket, IsServer is true and SendRPC reaches nobody.
	/// NetGameServer (Hosting) and NetGameClient (Connecting, Connected) carry the messages; each
	/// frame NetSystemUpdater reads what came in, and the NetVars this machine writes are sent.
	/// The server's address and port are the settings NetServerAddress and NetServerPort.
	/// </summary>
	public static class NetSystem
	{
		public const ushort SERVER_ID = 0;
		public const string SETTING_ADDRESS = "NetServerAddress";
		public const string SETTING_PORT = "NetServerPort";
		/// <summary>Largest message of NetVar changes before another is started.</summary>
		private const int MAX_CHANGES_MESSAGE = 4000;

		private static NetSystemStatus s_status = NetSystemStatus.Disconnected;
		private static readonly List<NetPlayer> s_players = new List<NetPlayer>();
		private static readonly List<NetPrefabDefinition> s_prefabs = new List<NetPrefabDefinition>();
		private static readonly Dictionary<uint, NetBehaviour> s_behaviours = new Dictionary<uint, NetBehaviour>();
		private static NetPlayer s_localPlayer;

		public static event PlayerConnectedEventHandler OnPlayerConnected;
		public static event PlayerDisconnectedEventHandler OnPlayerDisconnected;
		public static event PlayerLoadedEventHandler OnPlayerLoaded;
		/// <summary>
		/// Raised by OnDisconnect once this machine left its game (also a local one, such as the
		/// editor's play test), with the reason, for the game's flow to leave the game on.
		/// </summary>
		public static event Action<string> OnDisconnected;

		public static NetSystemStatus Status => s_status;

		/// <summary>True unless this machine is a client of another one.</summary>
		public static bool IsServer => s_status != NetSystemStatus.Connected && s_status != NetSystemStatus.Connecting;

		/// <summary>True while in a network session, hosting or joined.</summary>
		public static bool IsConnected => s_status == NetSystemStatus.Connected || s_status == NetSystemStatus.Hosting;

		/// <summary>Why the last session ended.</summary>
		public static string DisconnectReason { get; private set; } = "";

		/// <summary>This machine's NetPlayer (ID 0 unless joined to a server).</summary>
		public static NetPlayer LocalPlayer
		{
			get
			{
				if (s_localPlayer == null)
				{
					ResetPlayers();
				}
				return s_localPlayer;
			}
		}

		public static IReadOnlyList<NetPlayer> Players
		{
			get
			{
				if (s_localPlayer == null)
				{
					ResetPlayers();
				}
				return s_players;
			}
		}

		/// <summary>Machines in the session, this one included.</summary>
		public static int PlayerCount => Players.Count;

		public static IReadOnlyList<NetPrefabDefinition> Prefabs => s_prefabs;

		public static NetPlayer GetPlayer(ushort id)
		{
			foreach (NetPlayer p in Players)
			{
				if (p.ID == id)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>The server endpoint from the settings; null when the address is not set or unknown.</summary>
		public static IPEndPoint GetServerEndPoint()
		{
			string address = PlayerPrefs.GetString(SETTING_ADDRESS, "");
			int port = PlayerPrefs.GetInt(SETTING_PORT, 0);
			if (address == "")
			{
				return null;
			}
			IPAddress ip;
			if (!IPAddress.TryParse(address, out ip))
			{
				try
				{
					ip = Array.Find(Dns.GetHostAddresses(address), a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
				}
				catch (System.Net.Sockets.SocketException)
				{
					ip = null;
				}
			}
			return ip != null ? new IPEndPoint(ip, port) : null;
		}

		/// <summary>Hosts a game on the settings' address and port. Returns "" or the error.</summary>
		public static string Host()
		{
			IPEndPoint endPoint = GetServerEndPoint();
			if (endPoint == null)
			{
				return "No server address set (" + SETTING_ADDRESS + ")";
			}
			return NetGameServer.Start(endPoint.Address, endPoint.Port);
		}

		/// <summary>Joins the game at the settings' address and port. Returns "" or the error.</summary>
		public static string Join()
		{
			IPEndPoint endPoint = GetServerEndPoint();
			if (endPoint == null)
			{
				return "No server address set (" + SETTING_ADDRESS + ")";
			}
			string result = NetGameClient.Start(0);
			if (result == "" && !NetGameClient.Connect(endPoint))
			{
				result = "Could not connect to " + endPoint;
			}
			return result;
		}

		/// <summary>
		/// Leaves the session: a client tells the server, a server tells its clients; the sockets and
		/// the relay close and this machine is on its own again.
		/// </summary>
		public static void OnDisconnect(string reason)
		{
			Debug.Log("NetSystem: disconnect (" + reason + ")");
			DisconnectReason = reason;
			NetGameClient.Close(reason);
			NetGameServer.Close(reason);
			SetStatus(NetSystemStatus.Disconnected);
			ResetPlayers();
			OnDisconnected?.Invoke(reason);
		}

		/// <summary>Removes the prefabs added while the game ran (runTimeCreated).</summary>
		public static void ClearRunTimePrefabs()
		{
			s_prefabs.RemoveAll(p => p.runTimeCreated);
		}

		/// <summary>
		/// Registers prefabs by name. With replaceExisting a definition replaces one of the same
		/// name; without, a name already registered is skipped.
		/// </summary>
		public static void AddNetPrefabs(NetPrefabDefinition[] definitions, bool replaceExisting)
		{
			foreach (NetPrefabDefinition def in definitions)
			{
				int index = s_prefabs.FindIndex(p => p.prefab_name == def.prefab_name);
				if (index < 0)
				{
					s_prefabs.Add(def);
				}
				else if (replaceExisting)
				{
					s_prefabs[index] = def;
				}
			}
		}

		/// <summary>
		/// Reads the RPC methods and synced fields of the NetBehaviour classes among types (such as a
		/// compiled mod's), so that they are known before the first message.
		/// </summary>
		public static void ParseTypes(Type[] types)
		{
			foreach (Type type in types)
			{
				if (typeof(NetBehaviour).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
				{
					NetBehaviourType.Get(type);
				}
			}
		}

		/// <summary>Tells the session that this machine finished loading the current scene.</summary>
		public static void SetLoaded()
		{
			LocalPlayer.HasLoaded = true;
			if (s_status == NetSystemStatus.Connected)
			{
				NetGameClient.SendToServer(NewMessage(ServerMessageType.LOAD_LEVEL), true);
			}
			else
			{
				PlayerLoaded(LocalPlayer);
			}
		}

		internal static void SetStatus(NetSystemStatus status)
		{
			s_status = status;
			if (status != NetSystemStatus.Disconnected)
			{
				NetSystemUpdater.Ensure();
			}
		}

		/// <summary>
		/// Back to this machine alone, as the server. The local NetPlayer stays the same object for
		/// the whole run, so references to it (GamePlayer.NetOwner, NetBehaviour.Owner) stay valid.
		/// </summary>
		internal static void ResetPlayers()
		{
			if (s_localPlayer == null)
			{
				s_localPlayer = new NetPlayer(SERVER_ID, PlatformUtility.GetUsername(), true);
			}
			s_localPlayer.ID = SERVER_ID;
			s_localPlayer.HasLoaded = false;
			s_players.Clear();
			s_players.Add(s_localPlayer);
		}

		/// <summary>On a client: takes the ID the server gave and the players it listed.</summary>
		internal static void SetPlayers(ushort localID, List<NetPlayer> others)
		{
			ResetPlayers();
			s_localPlayer.ID = localID;
			s_players.AddRange(others);
		}

		internal static void PlayerConnected(NetPlayer player)
		{
			if (!s_players.Contains(player))
			{
				s_players.Add(player);
			}
			Debug.Log("NetSystem: " + player + " connected");
			OnPlayerConnected?.Invoke(player);
		}

		internal static void PlayerDisconnected(NetPlayer player)
		{
			if (s_players.Remove(player))
			{
				Debug.Log("NetSystem: " + player + " disconnected");
				OnPlayerDisconnected?.Invoke(player);
			}
		}

		internal static void PlayerLoaded(NetPlayer player)
		{
			player.HasLoaded = true;
			OnPlayerLoaded?.Invoke(player);
		}

		internal static ZPBitStream NewMessage(ServerMessageType type)
		{
			ZPBitStream stream = new ZPBitStream();
			stream.Write((byte)type);
			return stream;
		}

		/// <summary>The live NetBehaviour with this ID, or null.</summary>
		internal static NetBehaviour FindBehaviour(uint netID)
		{
			NetBehaviour behaviour;
			if (s_behaviours.TryGetValue(netID, out behaviour) && behaviour != null && behaviour.NetID == netID)
			{
				return behaviour;
			}
			s_behaviours.Clear();
			foreach (NetBehaviour b in UnityEngine.Object.FindObjectsOfType<NetBehaviour>(true))
			{
				s_behaviours[b.NetID] = b;
			}
			s_behaviours.TryGetValue(netID, out behaviour);
			return behaviour;
		}

		// ----- RPCs -----

		internal static void SendRPC(NetBehaviour behaviour, string methodName, NetRPCDelivery delivery, object[] args)
		{
			NetBehaviourType info = NetBehaviourType.Get(behaviour.GetType());
			NetRPCAttribute rpc;
			if (!info.RpcAttributes.TryGetValue(methodName, out rpc))
			{
				Debug.LogError(string.Format("SendRPC: {0} has no [NetRPC] method {1}", behaviour.GetType().Name, methodName));
				return;
			}
			if ((rpc.sendSecurity == NetRPCSecurity.SERVER && !IsServer) || (rpc.sendSecurity == NetRPCSecurity.OWNER && !behaviour.IsOwner))
			{
				Debug.LogError(string.Format("SendRPC: this machine may not send {0}.{1}", behaviour.GetType().Name, methodName));
				return;
			}
			if (!IsConnected)
			{
				return;
			}

			ZPBitStream message = NewMessage(ServerMessageType.SEND_RPC);
			message.Write(behaviour.NetID);
			message.Write(methodName);
			message.Write(LocalPlayer.ID);
			message.Write((byte)args.Length);
			foreach (object arg in args)
			{
				NetSerializer.WriteTagged(message, arg);
			}

			if (IsServer)
			{
				foreach (NetPlayer client in NetGameServer.Clients)
				{
					if (RunsOn(rpc.receiveSecurity, behaviour, client))
					{
						NetGameServer.Send(client, message, true);
					}
				}
			}
			else
			{
				NetGameClient.SendToServer(message, true);
			}
		}

		private static bool RunsOn(NetRPCSecurity receiveSecurity, NetBehaviour behaviour, NetPlayer machine)
		{
			switch (receiveSecurity)
			{
				case NetRPCSecurity.ALL:
					return true;
				case NetRPCSecurity.SERVER:
					return machine.IsServer;
				default:
					return behaviour.Owner != null ? behaviour.Owner.ID == machine.ID : machine.IsServer;
			}
		}

		/// <summary>
		/// Runs a received RPC where its attribute allows. On the server, from is the client it came
		/// from: the client must be allowed to send it, and with relay the server passes it on to the
		/// other clients it is for. A client takes what the server sends.
		/// </summary>
		internal static void ReceiveRPC(NetPlayer from, ZPBitStream message)
		{
			uint netID = message.ReadUInt();
			string methodName = message.ReadString();
			ushort senderID = message.ReadUShort();
			object[] args = new object[message.ReadByte() + 1];
			for (int i = 1; i < args.Length; i++)
			{
				args[i] = NetSerializer.ReadTagged(message);
			}

			NetBehaviour behaviour = FindBehaviour(netID);
			if (behaviour == null)
			{
				Debug.LogWarning("NetSystem: RPC " + methodName + " for an unknown object " + netID);
				return;
			}
			NetBehaviourType info = NetBehaviourType.Get(behaviour.GetType());
			NetRPCAttribute rpc;
			if (!info.RpcAttributes.TryGetValue(methodName, out rpc))
			{
				Debug.LogWarning("NetSystem: " + behaviour.GetType().Name + " has no [NetRPC] method " + methodName);
				return;
			}

			NetPlayer sender;
			if (IsServer)
			{
				sender = from;
				bool allowed = rpc.sendSecurity == NetRPCSecurity.ALL
					|| (rpc.sendSecurity == NetRPCSecurity.OWNER && behaviour.Owner != null && behaviour.Owner.ID == from.ID);
				if (!allowed)
				{
					Debug.LogWarning(string.Format("NetSystem: {0} may not send {1}.{2}", from, behaviour.GetType().Name, methodName));
					return;
				}
				if (rpc.relay)
				{
					// The relayed copy names the client it came from.
					ZPBitStream relayed = NewMessage(ServerMessageType.SEND_RPC);
					relayed.Write(netID);
					relayed.Write(methodName);
					relayed.Write(from.ID);
					relayed.Write((byte)(args.Length - 1));
					for (int i = 1; i < args.Length; i++)
					{
						NetSerializer.WriteTagged(relayed, args[i]);
					}
					foreach (NetPlayer client in NetGameServer.Clients)
					{
						if (client != from && RunsOn(rpc.receiveSecurity, behaviour, client))
						{
							NetGameServer.Send(client, relayed, true);
						}
					}
				}
			}
			else
			{
				sender = GetPlayer(senderID) ?? from;
			}

			if (RunsOn(rpc.receiveSecurity, behaviour, LocalPlayer))
			{
				InvokeRPC(behaviour, info, methodName, sender, args);
			}
		}

		private static void InvokeRPC(NetBehaviour behaviour, NetBehaviourType info, string methodName, NetPlayer sender, object[] args)
		{
			System.Reflection.MethodInfo method = info.Rpcs[methodName];
			System.Reflection.ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != args.Length)
			{
				Debug.LogWarning(string.Format("NetSystem: {0}.{1} takes {2} arguments, got {3}", behaviour.GetType().Name, methodName, parameters.Length - 1, args.Length - 1));
				return;
			}
			args[0] = sender;
			for (int i = 1; i < args.Length; i++)
			{
				args[i] = NetSerializer.ConvertArgument(args[i], parameters[i].ParameterType);
			}
			try
			{
				method.Invoke(behaviour, args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		// ----- NetVars -----

		/// <summary>
		/// Whether this machine writes the field: SERVER fields the server, OWNER fields the owner of
		/// the object, NONE fields nobody.
		/// </summary>
		private static bool Writes(NetSendOwner owner, NetBehaviour behaviour, NetPlayer machine)
		{
			switch (owner)
			{
				case NetSendOwner.SERVER:
					return machine.IsServer;
				case NetSendOwner.OWNER:
					return behaviour.Owner != null ? behaviour.Owner.ID == machine.ID : machine.IsServer;
				default:
					return false;
			}
		}

		/// <summary>
		/// Sends the NetVars this machine writes: changed ones reliably, ALWAYS_SEND ones every frame
		/// unreliably; to the clients from a server, to the server from a client. With to set (a
		/// client that just joined), sends every value this machine writes to that client only.
		/// </summary>
		internal static void SendNetVars(NetPlayer to = null)
		{
			if (!IsConnected || (IsServer && NetGameServer.Clients.Count == 0))
			{
				return;
			}
			List<ZPBitStream> reliable = new List<ZPBitStream>();
			List<ZPBitStream> unreliable = new List<ZPBitStream>();
			NetPlayer local = LocalPlayer;
			// Objects in the scene and active: inactive ones (such as prefab templates) send nothing.
			foreach (NetBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<NetBehaviour>())
			{
				NetBehaviourType info = NetBehaviourType.Get(behaviour.GetType());
				uint? netID = null;
				for (int i = 0; i < info.SendFields.Count; i++)
				{
					NetSendAttribute send = info.SendAttributes[i];
					INetVar netVar = (INetVar)info.SendFields[i].GetValue(behaviour);
					if (netVar == null || !Writes(send.owner, behaviour, local))
					{
						continue;
					}
					bool always = (send.flags & NetSendFlags.ALWAYS_SEND) != 0;
					if (to == null && !always && !netVar.IsDirty)
					{
						continue;
					}
					List<ZPBitStream> messages = always && to == null ? unreliable : reliable;
					if (messages.Count == 0 || messages[messages.Count - 1].Length > MAX_CHANGES_MESSAGE)
					{
						messages.Add(NewMessage(ServerMessageType.NETENTITY_CHANGES));
					}
					netID = netID ?? behaviour.NetID;
					WriteEntry(messages[messages.Count - 1], netID.Value, info.SendIds[i], netVar, to != null);
					if (to == null)
					{
						netVar.ClearDirty();
					}
				}
			}

			foreach (ZPBitStream m in reliable)
			{
				SendChanges(to, m, true);
			}
			foreach (ZPBitStream m in unreliable)
			{
				SendChanges(to, m, false);
			}
		}

		private static void SendChanges(NetPlayer to, ZPBitStream message, bool reliable)
		{
			if (to != null)
			{
				NetGameServer.Send(to, message, reliable);
			}
			else if (IsServer)
			{
				foreach (NetPlayer client in NetGameServer.Clients)
				{
					NetGameServer.Send(client, message, reliable);
				}
			}
			else
			{
				NetGameClient.SendToServer(message, reliable);
			}
		}

		private static void WriteEntry(ZPBitStream message, uint netID, short fieldID, INetVar netVar, bool all)
		{
			ZPBitStream value = new ZPBitStream();
			if (all)
			{
				netVar.WriteAll(value);
			}
			else
			{
				netVar.Write(value);
			}
			message.Write(netID);
			message.Write(fieldID);
			message.Write((ushort)value.Length);
			message.Write(value.ToArray(), 0, value.Length);
		}

		/// <summary>
		/// Takes NetVar values that came in. The server takes only values the sending client writes
		/// and passes them on to the other clients.
		/// </summary>
		internal static void ReceiveNetVars(NetPlayer from, ZPBitStream message, bool reliable)
		{
			ZPBitStream relay = IsServer ? NewMessage(ServerMessageType.NETENTITY_CHANGES) : null;
			bool relayAny = false;
			while (message.BytesLeft > 0)
			{
				uint netID = message.ReadUInt();
				short fieldID = message.ReadShort();
				byte[] value = message.ReadBytes(message.ReadUShort());

				NetBehaviour behaviour = FindBehaviour(netID);
				if (behaviour == null)
				{
					continue;
				}
				NetBehaviourType info = NetBehaviourType.Get(behaviour.GetType());
				int index = info.SendIds.IndexOf(fieldID);
				if (index < 0)
				{
					continue;
				}
				if (IsServer && !Writes(info.SendAttributes[index].owner, behaviour, from))
				{
					Debug.LogWarning(string.Format("NetSystem: {0} may not write {1}.{2}", from, behaviour.GetType().Name, info.SendFields[index].Name));
					continue;
				}
				INetVar netVar = (INetVar)info.SendFields[index].GetValue(behaviour);
				netVar.Read(new ZPBitStream(value));
				// A received value is not this machine's change to send.
				netVar.ClearDirty();

				if (relay != null)
				{
					relay.Write(netID);
					relay.Write(fieldID);
					relay.Write((ushort)value.Length);
					relay.Write(value, 0, value.Length);
					relayAny = true;
				}
			}

			if (relayAny)
			{
				foreach (NetPlayer client in NetGameServer.Clients)
				{
					if (client != from)
					{
						NetGameServer.Send(client, relay, reliable);
					}
				}
			}
		}

		/// <summary>Called each frame by NetSystemUpdater.</summary>
		internal static void Update()
		{
			NetGameServer.Update();
			NetGameClient.Update();
			SendNetVars();
		}
	}
}
