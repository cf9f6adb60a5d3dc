using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's saved preferences: typed key/value pairs kept in memory and written as RBJSONPrefs
/// JSON to a file under the persistent data path by Save. The file is read on first use (and again
/// when the persistent data path has moved).
/// </summary>
public static class RBPrefs
{
	private const string FileName = "RBPrefs.json";

	private static Dictionary<string, PrefValue> s_values;

	private static string s_loadedPath;

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FileName); }
	}

	private static Dictionary<string, PrefValue> Values
	{
		get
		{
			// The values belong to the file they were read from; a moved data folder reads its own.
			if (s_values == null || s_loadedPath != FilePath)
			{
				Load();
			}
			return s_values;
		}
	}

	/// <summary>
	/// Reads the saved file, replacing what is in memory; no file gives no preferences.
	/// </summary>
	public static void Load()
	{
		s_values = new Dictionary<string, PrefValue>();
		s_loadedPath = FilePath;
		if (!File.Exists(FilePath))
		{
			return;
		}
		RBJSONPrefs prefs = JsonUtility.FromJson<RBJSONPrefs>(File.ReadAllText(FilePath));
		if (prefs == null || prefs.values == null)
		{
			return;
		}
		foreach (PrefValue value in prefs.values)
		{
			s_values[value.key] = value;
		}
	}

	public static void Save()
	{
		RBJSONPrefs prefs = new RBJSONPrefs();
		prefs.values.AddRange(Values.Values);
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		File.WriteAllText(FilePath, JsonUtility.ToJson(prefs));
	}

	public static bool HasKey(string key)
	{
		return Values.ContainsKey(key);
	}

	public static void DeleteKey(string key)
	{
		Values.Remove(key);
	}

	public static string GetString(string key, string defaultValue)
	{
		PrefValue value;
		if (Values.TryGetValue(key, out value) && value.GetPrefType() == PrefType.String)
		{
			return value.val;
		}
		return defaultValue;
	}

	public static void SetString(string key, string value)
	{
		Values[key] = new PrefValue(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		PrefValue value;
		if (Values.TryGetValue(key, out value) && value.GetPrefType() == PrefType.Int)
		{
			return value.GetIntValue();
		}
		return defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		Values[key] = new PrefValue(key, value);
	}
}
