namespace WELLAVIO.Net
{
	/// <summary>
	/// A delegate used when a client finishes loading the server's scene.
	/// </summary>
	/// <param name="player">The player that has loaded.</param>
	public delegate void PlayerLoadedEventHandler( NetPlayer player );
}
