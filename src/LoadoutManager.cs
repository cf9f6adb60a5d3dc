/*
 * Stores the player's cosmetic loadouts as JSON under the "CosmeticLoadouts" preference key.
 * LoadoutSaveData builds twelve default loadouts, named A to L, each with its own hat and color
 * ids. LoadLoadouts must run before GetLoadout or UpdateLoadout, because it is the only place
 * m_loadoutData is assigned. It loads stored data or creates and saves the defaults. UpdateLoadout
 * changes memory only; SaveLoadouts writes to disk.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoadoutSaveData
{
	public byte Version;

	public List<CosmeticLoadout> Loadouts = new List<CosmeticLoadout>();

	public LoadoutSaveData()
	{
		string[] names = new string[12] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L" };
		// Entry i of each array belongs to loadout i, so names[4] "E" gets hat 7 and color 4.
		byte[] hatIds = new byte[12] { 0, 1, 2, 3, 7, 6, 17, 35, 0, 0, 0, 0 };
		byte[] colorIds = new byte[12] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0 };
		for (int i = 0; i < 12; i++)
		{
			CosmeticLoadout item = new CosmeticLoadout
			{
				Name = names[i],
				PreferredColorId = colorIds[i],
				HatId = hatIds[i]
			};
			Loadouts.Add(item);
		}
	}
}
public class LoadoutManager
{
	public const int LOADOUT_COUNT = 12;

	private LoadoutSaveData m_loadoutData;

	public void UpdateLoadout(int index, CosmeticLoadout newLoadoutData)
	{
		// Index must lie within the list or the List indexer throws; no save happens here.
		m_loadoutData.Loadouts[index] = newLoadoutData;
	}

	public CosmeticLoadout GetLoadout(int index)
	{
		return m_loadoutData.Loadouts[index];
	}

	public void LoadLoadouts()
	{
		string @string = RBPrefs.GetString("CosmeticLoadouts", "");
		// A missing or empty entry yields the defaults, which are saved at once so the next load
		// finds data.
		if (string.IsNullOrEmpty(@string))
		{
			Debug.LogWarning("No loadout data to load, creating new.");
			m_loadoutData = new LoadoutSaveData();
			SaveLoadouts();
		}
		else
		{
			m_loadoutData = JsonUtility.FromJson<LoadoutSaveData>(@string);
		}
	}

	public void SaveLoadouts()
	{
		string value = JsonUtility.ToJson(m_loadoutData);
		RBPrefs.SetString("CosmeticLoadouts", value);
		RBPrefs.Save();
	}
}
