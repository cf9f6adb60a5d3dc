namespace WELLAVIO.Net
{
	/// <summary>
	/// A delegate used for ZPNetworkingManager.OnPlayerConnected events.
	/// </summary>
	/// <param name="player">The player that just connected.</param>
	public delegate void PlayerConnectedEventHandler( NetPlayer player );
}
