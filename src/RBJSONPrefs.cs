/*
 * Serializable records that store preferences as key/string pairs tagged with a type byte (0
 * float, 1 int, 2 string). GetValue maps the byte through PrefType back to a typed value.
 */
using System.Collections.Generic;

[System.Serializable]
public class PrefValue
{
	public byte type;

	public string key;

	public string val;

	public PrefValue(string key, float value)
	{
		type = 0;
		this.key = key;
		val = value.ToString();
	}

	public PrefValue(string key, int value)
	{
		type = 1;
		this.key = key;
		val = value.ToString();
	}

	public PrefValue(string key, string value)
	{
		type = 2;
		this.key = key;
		val = value;
	}

	public PrefType GetPrefType()
	{
		return (PrefType)type;
	}

	public float GetFloatValue()
	{
		// A failed parse leaves result at 0, so a stored "abc" reads back as 0f.
		float.TryParse(val, out var result);
		return result;
	}

	public int GetIntValue()
	{
		int.TryParse(val, out var result);
		return result;
	}

	public object GetValue()
	{
		switch (GetPrefType())
		{
		case PrefType.Float:
			return GetFloatValue();
		case PrefType.Int:
			return GetIntValue();
		case PrefType.String:
			return val;
		// Any type byte other than the three written by the constructors yields null.
		default:
			return null;
		}
	}
}
[System.Serializable]
public class RBJSONPrefs
{
	public List<PrefValue> values = new List<PrefValue>();
}
