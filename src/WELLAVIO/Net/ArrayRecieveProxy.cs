namespace WELLAVIO.Net
{
	/// <summary>
	/// Receives one element of a synced array: its index and its new value.
	/// </summary>
	public delegate void ArrayRecieveProxy( int index, object val );
}
