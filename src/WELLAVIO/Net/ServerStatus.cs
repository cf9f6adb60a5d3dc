/*
 * Two server states; an unset field defaults to LOBBY, value zero.
 */
namespace WELLAVIO.Net
{
	public enum ServerStatus
	{
		LOBBY,
		INGAME
	}
}
