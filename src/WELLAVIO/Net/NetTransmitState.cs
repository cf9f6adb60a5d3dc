namespace WELLAVIO.Net
{
	/// <summary>
	/// Transmit options for when networked var syncing occors.
	/// </summary>
	public enum NetTransmitState : int
	{
		/// <summary>
		/// The state will always be synced to all clients.
		/// </summary>
		ALWAYS_ALL	=	0,
		/// <summary>
		/// The state will always be synced to the owner.
		/// </summary>
		ALWAYS_OWNER	=	1,
		/// <summary>
		/// The state will be sent once as a send-on-create packet.
		/// </summary>
		ONCE			= 2,
		/// <summary>
		/// The state value will be checked every time SendEntityDeltas is called.
		/// </summary>
		CHECK			= 3,
		/// <summary>
		/// The state value will never be updated over the network.
		/// </summary>
		NEVER			= 4
	}
}
