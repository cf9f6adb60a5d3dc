namespace WELLAVIO.Net
{
	/// <summary>
	/// An enum of snapshot types that the server sends.
	/// </summary>
	public enum SnapshotType
	{
		/// <summary>
		/// This is the first snapshot of the server, which should instruct the client
		/// to load the level it sends, as well as all objects within that level.
		/// </summary>
		FULL,

		/// <summary>
		/// This snapshot is simply everything that has changed in a given tick.
		/// </summary>
		DELTA
	}
}
