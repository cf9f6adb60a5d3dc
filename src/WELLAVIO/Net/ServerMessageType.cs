namespace WELLAVIO.Net
{
	/// <summary>
	/// An enum of server-client messages.
	/// </summary>
	public enum ServerMessageType
	{
		/// <summary>
		/// The server sends all data from the world to the client.
		/// </summary>
		SNAPSHOT_FULL			= 0,

		/// <summary>
		/// The server sends only that which has changed to all clients.
		/// </summary>
		SNAPSHOT_DELTA			= 1,

		/// <summary>
		/// Continually let's the client know the server connection has not
		/// been lost.
		/// </summary>
		HEARTBEAT				= 2,

		/// <summary>
		/// Changes to networked entities.
		/// </summary>
		NETENTITY_CHANGES		= 4,

		/// <summary>
		/// Fired between both client -> server and server -> client
		/// for player RPCs.
		/// </summary>
		SEND_RPC = 6,

		/// <summary>
		/// Sent from the server to remote clients when the server changes the level.
		/// </summary>
		LOAD_LEVEL				= 8,

		/// <summary>
		/// Sent from a specific client, or from the server to all clients.
		/// </summary>
		CHAT_SERVER_MSG = 10,

		/// <summary>
		/// Signifies that a NetPlayer joined the game.
		/// Sent from server.
		/// </summary>
		PLAYER_CONNECTED = 12,

		/// <summary>
		/// Signifies that a NetPlayer left the game.
		/// Sent from server.
		/// </summary>
		PLAYER_DISCONNECTED = 14,

		/// <summary>
		/// Sent by the server once the joining player has completed connection.
		/// </summary>
		CONNECTION_APPROVED		= 16,

		/// <summary>
		/// Sent by the server in response to a change in the max players allowed in the server.
		/// </summary>
		SLOTS_CHANGED		= 18,

		/// <summary>
		/// Sent by the server in response to a change in mutable lobby settings.
		/// </summary>
		LOBBY_SETTINGS_CHANGED = 20,

		/// <summary>
		/// Used to filter streams/misc purposes.
		/// Sent from server.
		/// </summary>
		STREAM_0		= 22,

		/// <summary>
		/// Used to filter streams/misc purposes.
		/// Sent from server.
		/// </summary>
		STREAM_1		= 24,

		/// <summary>
		/// Used to filter streams/misc purposes.
		/// Sent from server.
		/// </summary>
		STREAM_2		= 26,

		/// <summary>
		/// Used to filter streams/misc purposes.
		/// Sent from server.
		/// </summary>
		STREAM_3		= 28
	}
}
