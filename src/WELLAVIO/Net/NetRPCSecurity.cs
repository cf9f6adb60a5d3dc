namespace WELLAVIO.Net
{
	/// <summary>
	/// Which peers an RPC is accepted from (its sender) or run on (its receivers): only the server,
	/// only the owner of the NetBehaviour, or every peer.
	/// </summary>
	public enum NetRPCSecurity
	{
		SERVER,
		OWNER,
		ALL
	}
}
