namespace WELLAVIO.Net
{
	/// <summary>
	/// How an RPC travels: resent until acknowledged, and run in send order or as it comes. The
	/// transport (NetPeer) keeps send order for every reliable message, so both are delivered
	/// ordered.
	/// </summary>
	public enum NetRPCDelivery
	{
		RELIABLE_ORDERED,
		RELIABLE_UNORDERED
	}
}
