/*
 * Five network states; an unset field defaults to Disconnected, value zero.
 */
namespace WELLAVIO.Net
{
	public enum NetSystemStatus
	{
		Disconnected,
		Connecting,
		Connected,
		Hosting,
		Local
	}
}
