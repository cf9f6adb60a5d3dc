/// <summary>
/// The value type of one saved preference.
/// </summary>
public enum PrefType
{
	Float,
	Int,
	String
}
