/*
 * Keeps the editor's list of mods found on disk, with one entry per mod folder whose
 * Data/Meta.json loads. ReadListOfAvailableMods rebuilds that list from scratch. AddAvailableMod
 * and UpdateLoadedModLastModifiedTime change it in place, and only AddAvailableMod re-sorts it by
 * name and folder. GetRecentMods copies the list into a reused buffer, sorted newest first and
 * trimmed to eight entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorAvailableModManager 
{
    private readonly List<EditorAvailableMod> m_availableMods = new List<EditorAvailableMod>();
    private readonly List<EditorAvailableMod> m_recentMods = new List<EditorAvailableMod>();
    /// <summary>
    /// Both GetRecentMods and GetRecentModsCount use this cap, so the count matches the trimmed
    /// list length.
    /// </summary>
    private readonly int m_maxRecentModsToDisplay = 8;

    // Functions (Public) 
    public void ReadListOfAvailableMods(string modFolder)
    {
        m_availableMods.Clear();
        // Each subfolder is a candidate mod, and folders without a loadable Meta.json are skipped
        // silently.
        string[] filePaths = System.IO.Directory.GetDirectories(modFolder);
        for (int i = 0; i < filePaths.Length; ++i)
        {
            ModMetaData modMetaData;
            if (System.IO.File.Exists(System.IO.Path.Combine(filePaths[i], "Data", "Meta.json"))
                && ModDataReaderWriter.LoadObjectFromJson(System.IO.Path.Combine(filePaths[i], "Data", "Meta.json"), out modMetaData) == ModLoadResult.Success)
            {
                // A missing or unparseable date leaves time at DateTime.MinValue, so that mod
                // sorts last among recent mods.
                System.DateTime.TryParse(modMetaData.LastModified, out var time);
                m_availableMods.Add(new EditorAvailableMod(modMetaData.Name, filePaths[i], (PummelModType)modMetaData.ModType, time));
            }
        }
    }

    public void UpdateLoadedModLastModifiedTime(PummelMod mod)
    {
        // A mod not in the list yet (a new mod is saved before it is added) has nothing to update;
        // Find then returns a default struct with a null name.
        var modInList = m_availableMods.Find(t => t.ModName == mod.GetModName());
        if (modInList.ModName == null)
            return;
        // Entries are readonly structs, so the entry is replaced: an updated copy is appended at
        // the end and the old one is removed by value equality.
        m_availableMods.Add(new EditorAvailableMod(modInList.ModName, modInList.ModFolderName, modInList.ModType, mod.GetDateTimeLastModified()));
        m_availableMods.Remove(modInList);
    }

    public List<EditorAvailableMod> GetAvailableMods()
    {
        return m_availableMods;
    }

    public int GetRecentModsCount()
    {
        return Mathf.Min(m_availableMods.Count, m_maxRecentModsToDisplay); 
    }

    public List<EditorAvailableMod> GetRecentMods()
    {
        // The same buffer is refilled on every call, so a list returned earlier changes on the
        // next call.
        m_recentMods.Clear();
        m_recentMods.AddRange(m_availableMods);
        m_recentMods.Sort(new LastEditedModSorter()); // descending since Comapre flipped
        if(m_recentMods.Count > m_maxRecentModsToDisplay)
        {
            m_recentMods.RemoveRange(m_maxRecentModsToDisplay, m_recentMods.Count - m_maxRecentModsToDisplay);
        }
        return m_recentMods;
    }

    public int GetAvailableModCount()
    {
        return m_availableMods.Count;
    }

    public void AddAvailableMod(EditorAvailableMod newMod)
    {
        m_availableMods.Add(newMod);
        m_availableMods.Sort();
    }

    public bool DoesModWithNameAlreadyExist(string name)
    {
        foreach (var availableMod in m_availableMods)
        {
            // The match ignores case under the current culture, so "MyMod" and "mymod" count as
            // the same name.
            if (availableMod.ModName.Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                return true;
        }
        return false;
    }
}

public readonly struct EditorAvailableMod : System.IComparable<EditorAvailableMod>
{
    public readonly string ModName;
    public readonly PummelModType ModType;
    public readonly string ModFolderName;
    public readonly System.DateTime ModLastModified;

    public EditorAvailableMod(string name, string folderName, PummelModType type, System.DateTime lastModified)
    {
        ModName = name;
        ModType = type;
        ModFolderName = folderName;
        ModLastModified = lastModified;
    }

    /// <summary>
    /// Orders by name, then by folder, so two mods with equal names still sort consistently.
    /// </summary>
    public int CompareTo(EditorAvailableMod other)
    {
        if (ModName.CompareTo(other.ModName) == 0)
            return ModFolderName.CompareTo(other.ModFolderName);

        return ModName.CompareTo(other.ModName);
    }
}

public class LastEditedModSorter : System.Collections.Generic.IComparer<EditorAvailableMod>
{
    public int Compare(EditorAvailableMod mod1, EditorAvailableMod mod2)
    {
        // The arguments are swapped to sort newest first, so a mod edited later compares as
        // smaller.
        return mod2.ModLastModified.CompareTo(mod1.ModLastModified);
    }
}
