/*
 * Parameterless callback, so handlers are given no details of the change.
 */
namespace WELLAVIO.Net
{
	public delegate void ServerListChangedEventHandler();
}
