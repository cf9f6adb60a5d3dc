/*
 * Three sender choices; an unset field defaults to SERVER, value zero.
 */
namespace WELLAVIO.Net
{
	public enum NetSendOwner
	{
		SERVER,
		OWNER,
		NONE
	}
}
