/*
 * Callback taking one value as object, so value types are boxed.
 */
namespace WELLAVIO.Net
{
	public delegate void RecieveProxy( object val );
}
