/*
 * Collects every cosmetic asset into one lookup keyed by type and id when the component is
 * enabled, and exposes it as a static instance. Queries by unlocked index go through
 * UnlocksManager's cached list of unlocked identifiers, whose order defines the index, and then
 * resolve each identifier through the same lookup.
 */
using System.Collections.Generic;

using UnityEngine;


public class CosmeticsDatabase : MonoBehaviour
{
    [SerializeField] private List<CharacterColorCosmetic> m_colors;
    [SerializeField] private List<CharacterSkinCosmetic> m_skins;
    [SerializeField] private List<CharacterHatCosmetic> m_hats;
    [SerializeField] private List<CharacterCapeCosmetic> m_capes;
    [SerializeField] private List<CharacterBodyExtraCosmetic> m_bodyExtras;


    /// <summary>
    /// Set in OnEnable to the most recently enabled database.
    /// </summary>
    public static CosmeticsDatabase Instance { get; private set; }

    /// <summary>
    /// One map across all five kinds, possible because the key includes the type.
    /// </summary>
    private readonly Dictionary<CosmeticIdentifier, CharacterCosmetic> m_cosmeticsById = new Dictionary<CosmeticIdentifier, CharacterCosmetic>();

    private void OnEnable()
    {
        Instance = this;
        // Register each cosmetic in the database by its unique identifier
        for(int i = 0; i < m_skins.Count; i++)
        {
            var skin = m_skins[i];
            // Dictionary.Add throws on a key already present, so identifiers must be distinct
            // across all five lists.
            m_cosmeticsById.Add(skin.CosmeticUniqueIdentifier, skin);
        }
        for(int i = 0; i < m_hats.Count; i++)
        {
            var hat = m_hats[i];
            m_cosmeticsById.Add(hat.CosmeticUniqueIdentifier, hat);
        }
        for(int i = 0; i < m_capes.Count; i++)
        {
            var cape = m_capes[i];
            m_cosmeticsById.Add(cape.CosmeticUniqueIdentifier, cape);
        }
        for(int i = 0; i < m_colors.Count; i++)
        {
            var color = m_colors[i];
            m_cosmeticsById.Add(color.CosmeticUniqueIdentifier, color);
        }
        for(int i = 0; i < m_bodyExtras.Count; i++)
        {
            var bodyExtra = m_bodyExtras[i];
            m_cosmeticsById.Add(bodyExtra.CosmeticUniqueIdentifier, bodyExtra);
        }
    }

    /// <summary>
    /// Gets a cosmetic from the unlocks manager and cosmetics list, rather than just an index
    /// </summary>
    public CharacterCosmetic GetCosmeticWithId(CosmeticType type, byte id)
    {
        var identifier = new CosmeticIdentifier(type, id);
        return GetCosmeticWithId(identifier);
    }

    public CharacterCosmetic GetCosmeticWithId(CosmeticIdentifier uid)
    {
        // A missing identifier logs a warning and yields null instead of throwing.
        if(m_cosmeticsById.ContainsKey(uid))
        {
            return m_cosmeticsById[uid];
        }

        // Show warning and return null if not found
        Debug.LogWarning($"<color=red>Failed to find cosmetic ({uid.Type}:{uid.Id}).</color>");
        return null;
    }

    /// <summary>
    /// Gets an unlocked cosmetic at the given index, without requiring awareness of the cosmetic's ID byte value
    /// </summary>
    public CharacterCosmetic GetUnlockedCosmeticAtIndex(CosmeticType type, int index)
    {
        var cachedUnlocked = UnlocksManager.Instance.GetCachedUnlockedCosmeticsOfType(type);
        // An index outside the unlocked list yields null, and so does an unlocked identifier that
        // has no registered asset.
        if(index < 0 || index >= cachedUnlocked.Count) return null;
        CosmeticIdentifier targetId = cachedUnlocked[index];

        // Return proper cosmetic from dictionary
        if(m_cosmeticsById.ContainsKey(targetId))
        {
            return m_cosmeticsById[targetId];
        }

        // Return null if not found
        return null;
    }

    public int GetIndexOfCosmetic(CosmeticType type, byte id)
    {
        var cachedUnlocked = UnlocksManager.Instance.GetCachedUnlockedCosmeticsOfType(type);
        CosmeticIdentifier targetId = new CosmeticIdentifier(type, id);
        // Returns -1 when the cosmetic is not in the unlocked list; matching uses
        // CosmeticIdentifier.Equals.
        return cachedUnlocked.IndexOf(targetId);
    }

    public Mesh GetMeshForHatAtIndex(int i)
    {
        // Returns null for every index.
        return null;
    }

    public int GetCosmeticCount(CosmeticType type, bool unlockedCosmeticsOnly)
    {
        if(unlockedCosmeticsOnly)
        {
            // Counts the unlocked cosmetics through UnlocksManager rather than from the lists held
            // here.
            return UnlocksManager.Instance.GetUnlockedCosmeticsOfTypeCount(type);
        }
        else
        {
            switch(type)
            {
                case CosmeticType.Cape:
                    return m_capes.Count;
                case CosmeticType.Hat:
                    return m_hats.Count;
                case CosmeticType.Skin:
                    return m_skins.Count;
                case CosmeticType.Color:
                    return m_colors.Count;
                case CosmeticType.BodyExtra:
                    return m_bodyExtras.Count;
                default:
                    break;
            }
        }

        // Reached only for types not listed in the switch, which get -1.
        return -1;
    }

    public byte GetRandomCosmeticId(CosmeticType type, System.Random rand = null)
    {
        int val = GetCosmeticCount(type, true);
        // Both generators exclude the upper bound, so 3 unlocked gives 0 to 2. With none unlocked
        // the index is 0, the lookup returns null, and reading Id throws.
        int randNum = rand == null ? Random.Range(0, val) : rand.Next(0, val);
        return GetUnlockedCosmeticAtIndex(type, randNum).Id;
    }

    public CharacterSkinCosmetic GetRandomSkin()
    {
        // Picks from all skins, unlocked or not; an empty list makes the index 0, and indexing it
        // throws.
        int val = Random.Range(0, m_skins.Count);
        return m_skins[val];
    }
}
