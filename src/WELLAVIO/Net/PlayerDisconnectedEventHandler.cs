namespace WELLAVIO.Net
{
	/// <summary>
	/// A delegate used for ZPNetworkingManager.OnPlayerDisconnected events.
	/// </summary>
	/// <param name="player">The player that just disconnected.</param>
	public delegate void PlayerDisconnectedEventHandler( NetPlayer player );
}
