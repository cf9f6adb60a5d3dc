/*
 * Keeps the player's currency balances and unlocked cosmetics. Awake loads them once into
 * m_currentUnlockData, and after each change the whole record is written back to Unlocks.pps.
 * Loading picks a single source in a fixed order: old preference keys, then the old binary
 * Save.pps, then the JSON file, and each upgrade writes the new file at once. Per-type lists of
 * unlocked and locked cosmetic ids are cached in two dictionaries and sorted by localized name,
 * with one hat kept first; any change to unlocks must drop or rebuild those entries. Other code
 * reaches it through the static Instance that Awake sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using UnityEngine;

public class UnlocksManager : MonoBehaviour
{
    [SerializeField]
    private List<CharacterCosmetic> m_alwaysUnlockedCosmetics;
    
    /// <summary>
    /// These stay empty until Awake fills them from Application.persistentDataPath, so file methods
    /// called before Awake get empty paths.
    /// </summary>
    private static string oldUnlocksFilePath = "";
    private static string oldUnlocksBackupFilePath = "";
    private static string newUnlocksFilePath = "";

    /// <summary>
    /// Upgrades grant hats 0 to 37 for free, and CompareByLocalizedName uses this same value as the
    /// id of the hat pinned to the top of sorted lists.
    /// </summary>
    private const int UnlockedHatCountBeforeNewUnlockSystem = 38;
    /// <summary>
    /// LoadUnlocks stamps this onto whatever record it loads, so the record in memory and the next
    /// save carry this version.
    /// </summary>
    private const byte CurrentUnlockSaveDataVersion = 0;
    
    /// <summary>
    /// Both caches are keyed by cosmetic type. An entry stays until UnlockCosmetic or
    /// DebugResetUnlocks removes it, so it does not reflect changes made to the saved ids by any
    /// other path.
    /// </summary>
    private Dictionary<CosmeticType, List<CosmeticIdentifier>> m_unlockedCosmeticsOfTypeCache = new Dictionary<CosmeticType, List<CosmeticIdentifier>>();
    private Dictionary<CosmeticType, List<CosmeticIdentifier>> m_lockedCosmeticsOfTypeCache = new Dictionary<CosmeticType, List<CosmeticIdentifier>>();
        
    /// <summary>
    /// The single in-memory record: every Add, Unlock and Debug method edits it and then saves it
    /// whole.
    /// </summary>
    private UnlockSaveData m_currentUnlockData;

    public static UnlocksManager Instance { get; private set; }

    public int TrophyBalance
    {
        get
        {
            // Guards against reads made before Awake has loaded; the getter then loads on the spot
            // and falls back to 0 instead of throwing.
            if (m_currentUnlockData == null)
            {
                Debug.LogError("<color=red>Current unlock data was null when reading TrophyBalance. It should not be null at this point. Trying to load unlocks now.</color>");
                
                LoadUnlocks();
            }

            return m_currentUnlockData != null ? m_currentUnlockData.TrophyBalance : 0;
        }
    }

    public int MinigameWinsBalance
    {
        get
        {
            // Uses the same load-on-demand fallback as TrophyBalance.
            if (m_currentUnlockData == null)
            {
                Debug.LogError("<color=red>Current unlock data was null when reading MinigameWinsBalance. It should not be null at this point. Trying to load unlocks now.</color>");
                
                LoadUnlocks();
            }

            return m_currentUnlockData != null ? m_currentUnlockData.MinigameWinsBalance : 0;
        }
    }

    private void Awake()
    {
        // Awake runs last here, so a second UnlocksManager replaces the first as Instance.
        Instance = this;

        // The paths must be set before LoadUnlocks below, because every file check reads these
        // statics.
        oldUnlocksFilePath = Path.Join(Application.persistentDataPath, "Save.pps");
        oldUnlocksBackupFilePath = Path.Join(Application.persistentDataPath, "OldUnlocksBackup.pps");
        newUnlocksFilePath = Path.Join(Application.persistentDataPath, "Unlocks.pps");

        LoadUnlocks();
    }

    public void DebugAddTrophy()
    {
        // This test helper, like DebugAddCrown, adds 10 and saves at once.
        m_currentUnlockData.TrophyBalance += 10;
        SaveUnlocks();
    }
    
    public void DebugAddCrown()
    {
        m_currentUnlockData.MinigameWinsBalance += 10;
        SaveUnlocks();
    }

    public void DebugResetUnlocks()
    {
        m_currentUnlockData.TrophyBalance = 0;
        m_currentUnlockData.MinigameWinsBalance = 0;
        // Only saved ids are cleared; always-unlocked cosmetics stay owned.
        m_currentUnlockData.UnlockedCosmeticUIDs.Clear();
        SaveUnlocks();

        // New dictionaries drop every cached list, so the next query rebuilds from the cleared
        // data.
        m_unlockedCosmeticsOfTypeCache = new Dictionary<CosmeticType, List<CosmeticIdentifier>>();
        m_lockedCosmeticsOfTypeCache = new Dictionary<CosmeticType, List<CosmeticIdentifier>>();
    }

    public void UnlockCosmetic(CosmeticIdentifier uid, UnlockableCost cost)
    {
        // Ids that are already owned, including always-unlocked ones, are skipped, so nothing is
        // charged twice.
        if (!IsCosmeticUnlocked(uid))
        {
            m_currentUnlockData.UnlockedCosmeticUIDs.Add(uid);
            
            // Only the named currency is charged; any other currency leaves both balances
            // unchanged.
            if (cost.Currency == UnlockableCurrency.Trophy)
            {
                m_currentUnlockData.TrophyBalance -= cost.Amount;
            }
            else if (cost.Currency == UnlockableCurrency.MinigameWins)
            {
                m_currentUnlockData.MinigameWinsBalance -= cost.Amount;
            }

            // The save comes before the cache rebuild, so the unlock is already on disk even if a
            // rebuild throws.
            SaveUnlocks();

            // Removing an entry and then calling its getter rebuilds both lists for this type now;
            // other types keep their cached lists.
            m_unlockedCosmeticsOfTypeCache.Remove(uid.Type);
            GetCachedUnlockedCosmeticsOfType(uid.Type);

            m_lockedCosmeticsOfTypeCache.Remove(uid.Type);
            GetCachedLockedCosmeticsOfType(uid.Type);
        }
    }

    public bool IsCosmeticUnlocked(CosmeticIdentifier uid)
    {
        // Saved ids are checked first; the always-unlocked list is scanned only on a miss and is
        // matched with Equals on the identifier.
        if (m_currentUnlockData.UnlockedCosmeticUIDs.Contains(uid))
        {
            return true;
        }

        foreach (var c in m_alwaysUnlockedCosmetics)
        {
            if (c.CosmeticUniqueIdentifier.Equals(uid))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns the cached list itself, so a caller that edits the returned list also edits the
    /// cache.
    /// </summary>
    public List<CosmeticIdentifier> GetCachedUnlockedCosmeticsOfType(CosmeticType type)
    {
        if (m_unlockedCosmeticsOfTypeCache.ContainsKey(type))
        {
            return m_unlockedCosmeticsOfTypeCache[type];
        }

        // Collects always-unlocked ids of this type first, then saved ids not already present; the
        // sort below then sets the final order.
        List<CosmeticIdentifier> allUnlockedCosmeticUIDs = new List<CosmeticIdentifier>();

        foreach (var c in m_alwaysUnlockedCosmetics)
        {
            if (c.CosmeticUniqueIdentifier.Type == type)
            {
                allUnlockedCosmeticUIDs.Add(c.CosmeticUniqueIdentifier);
            }
        }
        
        foreach (var uid in m_currentUnlockData.UnlockedCosmeticUIDs)
        {
            if (uid.Type == type && !allUnlockedCosmeticUIDs.Contains(uid))
            {
                allUnlockedCosmeticUIDs.Add(uid);
            }
        }

        // sort by name
        List<CharacterCosmetic> allUnlockedCosmetics = new List<CharacterCosmetic>();
        foreach (var uid in allUnlockedCosmeticUIDs)
        {
            // Each id is resolved through CosmeticsDatabase so the sort can read its name term;
            // the id list is then rebuilt from the sorted objects.
            allUnlockedCosmetics.Add(CosmeticsDatabase.Instance.GetCosmeticWithId(uid));
        }

        allUnlockedCosmetics.Sort(CompareByLocalizedName);
        
        allUnlockedCosmeticUIDs.Clear();
        foreach (var c in allUnlockedCosmetics)
        {
            allUnlockedCosmeticUIDs.Add(c.CosmeticUniqueIdentifier);
        }

        m_unlockedCosmeticsOfTypeCache[type] = allUnlockedCosmeticUIDs;

        return allUnlockedCosmeticUIDs;
    }
    
    /// <summary>
    /// Returns the count from the cache, building the list on a miss.
    /// </summary>
    public int GetUnlockedCosmeticsOfTypeCount(CosmeticType type)
    {
        if (m_unlockedCosmeticsOfTypeCache.ContainsKey(type))
        {
            return m_unlockedCosmeticsOfTypeCache[type].Count;
        }
        
        return GetCachedUnlockedCosmeticsOfType(type).Count;
    }
    
    public List<CosmeticIdentifier> GetCachedLockedCosmeticsOfType(CosmeticType type)
    {
        // Unlike the unlocked version, this method never reads its cache: it rebuilds the list and
        // overwrites the entry on every call.
        List<CosmeticIdentifier> allLockedCosmeticUIDs = new List<CosmeticIdentifier>();

        List<CharacterCosmetic> allCosmetics = new List<CharacterCosmetic>();

        // Walks ids from 0 to one less than the database count for the type, fetching each by type
        // and byte id.
        for (int i = 0; i < CosmeticsDatabase.Instance.GetCosmeticCount(type, false); i++)
        {
            allCosmetics.Add(CosmeticsDatabase.Instance.GetCosmeticWithId(type, (byte) i));
        }

        foreach (var cosmetic in allCosmetics)
        {
            // Always-unlocked cosmetics are matched here as objects, while saved ones are matched
            // by identifier.
            if (!m_alwaysUnlockedCosmetics.Contains(cosmetic) && !m_currentUnlockData.UnlockedCosmeticUIDs.Contains(cosmetic.CosmeticUniqueIdentifier))
            {
                allLockedCosmeticUIDs.Add(cosmetic.CosmeticUniqueIdentifier);
            }
        }

        List<CharacterCosmetic> allLockedCosmetics = new List<CharacterCosmetic>();
        foreach (var uid in allLockedCosmeticUIDs)
        {
            allLockedCosmetics.Add(CosmeticsDatabase.Instance.GetCosmeticWithId(uid));
        }
        
        allLockedCosmetics.Sort(CompareByLocalizedName);

        allLockedCosmeticUIDs.Clear();
        foreach (var c in allLockedCosmetics)
        {
            allLockedCosmeticUIDs.Add(c.CosmeticUniqueIdentifier);
        }

        m_lockedCosmeticsOfTypeCache[type] = allLockedCosmeticUIDs;

        return allLockedCosmeticUIDs;
    }

    /// <summary>
    /// This is the comparison that List.Sort uses for both lists. A missing translation becomes an
    /// empty string, which sorts before any named cosmetic.
    /// </summary>
    public int CompareByLocalizedName(CharacterCosmetic a, CharacterCosmetic b)
    {
        LocalizationManager.TryGetTranslation(a.NameLocalizationTerm, out string aLocalizedName, true, 0, true);
        LocalizationManager.TryGetTranslation(b.NameLocalizationTerm, out string bLocalizedName, true, 0, true);

        if (aLocalizedName == null)
        {
            aLocalizedName = "";
        }
        
        if (bLocalizedName == null)
        {
            bLocalizedName = "";
        }
        
        // Special case - always show at top of list
        if (a.CosmeticUniqueIdentifier.Type == CosmeticType.Hat && a.CosmeticUniqueIdentifier.Id == UnlockedHatCountBeforeNewUnlockSystem
            && !(b.CosmeticUniqueIdentifier.Type == CosmeticType.Hat && b.CosmeticUniqueIdentifier.Id == UnlockedHatCountBeforeNewUnlockSystem))
        {
            // A hat whose Id equals UnlockedHatCountBeforeNewUnlockSystem, the first hat that
            // upgrades do not grant, sorts before everything else; if both sides are that hat, the
            // name comparison decides.
            return -1;
        }
        
        // Special case - always show at top of list
        if (b.CosmeticUniqueIdentifier.Type == CosmeticType.Hat && b.CosmeticUniqueIdentifier.Id == UnlockedHatCountBeforeNewUnlockSystem
            && !(a.CosmeticUniqueIdentifier.Type == CosmeticType.Hat && a.CosmeticUniqueIdentifier.Id == UnlockedHatCountBeforeNewUnlockSystem))
        {
            return 1;
        }

        // string.CompareTo is culture-sensitive; for example, "Beret" sorts before "Cowboy".
        return aLocalizedName.CompareTo(bLocalizedName);
    }

    public void AddTrophy(int amount = 1)
    {
        // Each award is saved at once, so the new balance is kept even if the game stops right
        // after.
        m_currentUnlockData.TrophyBalance += amount;
        SaveUnlocks();
    }
    
    public void AddMinigameWin()
    {
        m_currentUnlockData.MinigameWinsBalance += 1;
        SaveUnlocks();
    }

    public int GetCurrencyBalance(UnlockableCurrency currency)
    {
        // Reads go through the properties, so a read before loading triggers the same load
        // fallback; other currencies report 0.
        if (currency == UnlockableCurrency.Trophy)
        {
            return TrophyBalance;
        }
        else if (currency == UnlockableCurrency.MinigameWins)
        {
            return MinigameWinsBalance;
        }

        return 0;
    }

    public void SaveUnlocks(UnlockSaveData data = null)
    {
        // With no argument the current record is written; the upgrade paths pass their own record
        // before it becomes current.
        UnlockSaveData saveData = data;
        
        if (data == null)
        {
            saveData = m_currentUnlockData;
        }

        // The record is stored as JSON text inside a binary file.
        string jsonString = JsonUtility.ToJson(saveData);
        
        try
        {
            // Any existing file is deleted first, and then a fresh file is created.
            if (File.Exists(newUnlocksFilePath))
            {
                File.Delete(newUnlocksFilePath);
            }
            using (BinaryWriter writer = new BinaryWriter(File.Open(newUnlocksFilePath, FileMode.Create)))
            {
                // BinaryWriter.Write(string) prefixes the UTF-8 bytes with their length, which is
                // the format BinaryReader.ReadString in LoadUnlocksFromFile expects.
                writer.Write(jsonString);
	                
                Debug.Log($"<color=orange>Wrote string: {jsonString}</color>");
            }
        }
        catch (Exception e)
        {
            // Failures are only logged, so the in-memory record keeps the change even when the
            // file does not.
            Debug.LogError(string.Format("Saving unlocks failed: {0}", e));
        }
    }

    public void LoadUnlocks()
    {
        UnlockSaveData resultSaveData = LoadUnlocksFromFile();

        // Each loaded record is marked with the current version before use; no fields are
        // converted here.
        resultSaveData.Version = CurrentUnlockSaveDataVersion;

        m_currentUnlockData = resultSaveData;
    }
    
    public UnlockSaveData LoadUnlocksFromFile()
    {
        // Preference keys are tried first, even when files exist, then the old binary file, then
        // the JSON file.
        if (NeedToUpgradeFromInitialUnlockData())
        {
            Debug.Log("<color=cyan>Very old save file exists, loading and upgrading to 1.14.</color>");

            var prePlaygroundData = UpgradeUnlockDataFromInitialVersion();
            // Upgraded data is written to the new file at once, so the next launch reads that file
            // instead of upgrading again.
            SaveUnlocks(prePlaygroundData);

            return prePlaygroundData;
        }
        else if (OldSavesFileExists())
        {
            // With no new file yet, the old file is converted, and LoadOldSavesFile moves it to
            // the backup name.
            if (!NewUnlocksFileExists())
            {
                Debug.Log("<color=cyan>Old save file exists, loading and upgrading to 1.14.</color>");

                var prePlaygroundData = LoadOldSavesFile();
                SaveUnlocks(prePlaygroundData);

                return prePlaygroundData;
            }
            else
            {
                /**
                 * Called when you have both old unlocks file, and a new unlocks file.
                 * We should have never written to the old unlocks path, so we can be sure that the new unlocks file is the correct one to load.
                 */
                Debug.LogWarning("<color=cyan>Old save file exists, but new unlocks file also exists. Renaming old save file to backup file and loading new unlocks file.</color>");

                // Once the old file is moved aside, loading falls through to the new file below.
                ConvertOldSaveFileToBackupFile();
            }
        }

        try
        {
            // A missing new file, for example on first launch, yields a fresh empty record rather
            // than an error.
            UnlockSaveData unlockSaveData = new UnlockSaveData();

            if (!NewUnlocksFileExists())
            {
                return unlockSaveData;
            }
            
            using (BinaryReader reader = new BinaryReader(File.Open(newUnlocksFilePath, FileMode.Open)))
            {
                string jsonString = reader.ReadString();

                var resultSaveData = JsonUtility.FromJson<UnlockSaveData>(jsonString);
                // When parsing yields null, the record already in memory is kept if there is one,
                // so a bad file does not wipe a running session.
                if (resultSaveData == null)
                {
                    Debug.Log($"<color=red>Error: Got null data from json string ({jsonString}). Returning blank unlock save data.</color>");

                    if (m_currentUnlockData != null)
                    {
                        resultSaveData = m_currentUnlockData;
                    }
                    else
                    {
                        resultSaveData = new UnlockSaveData();
                    }
                }

                return resultSaveData;
            }
        }
        catch (Exception e)
        {
            // Any read or parse error falls back the same way: the current record if one is
            // loaded, otherwise an empty one, and the file is left as it is.
            Debug.LogError("Loading unlocks failed: " + e);

            if (m_currentUnlockData != null)
            {
                return m_currentUnlockData;
            }
            else
            {
                return new UnlockSaveData();
            }
        }
    }

    private bool NewUnlocksFileExists()
    {
        return File.Exists(newUnlocksFilePath);
    }

    private void ConvertOldSaveFileToBackupFile()
    {
        try
        {
            // Delete the old backup file if it already exists, in case something weird happened.
            if (File.Exists(oldUnlocksBackupFilePath))
            {
                File.Delete(oldUnlocksBackupFilePath);
            }
				
            // File.Move throws when the target exists, which is why the backup is deleted first;
            // if the move fails, the old file stays and the next load takes this branch again.
            File.Move(oldUnlocksFilePath, oldUnlocksBackupFilePath);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to rename old unlocks file to the backup name. \n" + e.Message + "\n" + e.StackTrace + ".");
        }
    }

    private bool OldSavesFileExists()
    {
        return File.Exists(oldUnlocksFilePath);
    }
    
    /// <summary>
    /// Old binary layout is one Int32 trophy count followed by 64 booleans. Boolean i unlocks cape
    /// i + 1, so index 0 is cape 1 and index 63 is cape 64. A file that ends early keeps what was
    /// read. Any other read failure returns empty data and leaves the file in place.
    /// </summary>
    private UnlockSaveData LoadOldSavesFile()
    {
        int trophyCount = 0;
        // There are exactly 64 flags, and each read fills the next slot, so slots never reached
        // stay false.
        bool[] unlocks = new bool[64];

        try
        {
            if (!File.Exists(oldUnlocksFilePath))
            {
                return new UnlockSaveData();
            }

            using (BinaryReader reader = new BinaryReader(File.Open(oldUnlocksFilePath, FileMode.Open)))
            {
                trophyCount = reader.ReadInt32();
                for (int i = 0; i < unlocks.Length; ++i)
                {
                    unlocks[i] = reader.ReadBoolean();
                }
            }
            
        }
        catch (EndOfStreamException e)
        {
            // A shorter file keeps the values read before its end.
            Debug.LogWarning("Old unlocks file ended early: " + e);
        }
        catch (Exception e)
        {
            Debug.LogError("Loading unlocks failed: " + e);

            return new UnlockSaveData();
        }

        // Renaming only after the read ends means a file that could not be read is never moved away.
        ConvertOldSaveFileToBackupFile();

        UnlockSaveData prePlaygroundSaveData = new UnlockSaveData();
            
        prePlaygroundSaveData.TrophyBalance = trophyCount;
        for (int i = 0; i < unlocks.Length; ++i)
        {
            if (unlocks[i])
            {
                // Flag index i maps to cape id i + 1; for example, index 3 gives cape 4.
                prePlaygroundSaveData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Cape, (byte) (i + 1)));
            }
        }
        
        // Every upgraded save gets hats 0 to 37, whatever the file contains.
        for (byte hatId = 0; hatId < UnlockedHatCountBeforeNewUnlockSystem; ++hatId)
        {
            prePlaygroundSaveData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Hat, hatId));
        }
        

        // Every upgraded save also gets cape 9.
        prePlaygroundSaveData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Cape, 9));

        return prePlaygroundSaveData;
    }
    
    /// <summary>
    /// NOTE: This is a pre-1.14 function that should only be called when the player needs to upgrade to 1.14.
    /// Determines if the player should be upgraded to the new save file.
    /// </summary>
    private bool NeedToUpgradeFromInitialUnlockData()
    {
        // True when any of the four old unlock keys exists or a positive trophy count is stored,
        // and only while the upgrade flag is still 0.
        return (RBPrefs.HasKey("Unlock0") || RBPrefs.HasKey("Unlock1") ||
                RBPrefs.HasKey("Unlock2") || RBPrefs.HasKey("Unlock3") ||
                RBPrefs.GetInt("TrophyCount", 0) > 0) && RBPrefs.GetInt("HasReloadedUnlocks", 0) == 0;
    }

    /// <summary>
    /// NOTE: This is a pre-1.14 function that should only be called when the player needs to upgrade to 1.14.
    /// Loads (pre-1.14) unlocks from RBPrefs, and returns the updated (1.14) format save data.
    /// </summary>
    private UnlockSaveData UpgradeUnlockDataFromInitialVersion()
    {
        UnlockSaveData prePlaygroundData = new UnlockSaveData();

        prePlaygroundData.TrophyBalance = RBPrefs.GetInt("TrophyCount", 0);

        // Only the keys Unlock0 to Unlock3 are read, mapping to capes 1 to 4, and a key counts as
        // unlocked only when its value is exactly 1.
        int numCapesBeforePlayground = 4;
        for (int i = 0; i < numCapesBeforePlayground; ++i)
        {
            string unlockName = "Unlock" + i;

            bool isUnlocked = RBPrefs.GetInt(unlockName, 0) == 1;

            if (isUnlocked)
            {
                prePlaygroundData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Cape, (byte)(i + 1)));
            }
        }

        for (byte hatId = 0; hatId < UnlockedHatCountBeforeNewUnlockSystem; ++hatId)
        {
            prePlaygroundData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Hat, hatId));
        }
        
        prePlaygroundData.UnlockedCosmeticUIDs.Add(new CosmeticIdentifier(CosmeticType.Cape, (byte) (9)));

        // Setting the flag makes NeedToUpgradeFromInitialUnlockData return false next time, so
        // this upgrade runs once even though the old keys remain.
        RBPrefs.SetInt("HasReloadedUnlocks", 1);

        SaveUnlocks();

        // The caller in LoadUnlocksFromFile saves this returned record to the new file.
        return prePlaygroundData;
    }
}
