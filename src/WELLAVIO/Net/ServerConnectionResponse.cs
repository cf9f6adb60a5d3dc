using System.ComponentModel;

namespace WELLAVIO.Net
{
	/// <summary>
	/// An enum of connnection responses for when a server rejects a player.
	/// The [Description] data can also be recieved on client for UI purposes.
	/// </summary>
	public enum ServerConnectionResponse
	{
		/// <summary>
		/// These texts are read through the Description attribute to show to the user. Changing a
		/// text changes what players see.
		/// </summary>
		[Description("Server is full.")]
		SERVER_FULL,

		[Description("Maximum connections reached.")]
		MAXIMUM_CONNECTIONS,

		[Description("Kicked from server.")]
		KICKED
	}
}
