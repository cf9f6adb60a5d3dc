/*
 * Provides the base asset for all cosmetic kinds, plus the identifier struct that keys them by
 * type and id.
 */
using System;

using UnityEngine;


public class CharacterCosmetic : ScriptableObject
{
    public string NameLocalizationTerm; // Term used to translate cosmetic name
    public CosmeticIdentifier CosmeticUniqueIdentifier;
    public UnlockableCost Cost;
    /// <summary>
    /// The byte is unique only within one type, since different types may reuse it.
    /// </summary>
    public byte Id => CosmeticUniqueIdentifier.Id;
}

[Serializable]
public struct CosmeticIdentifier
{
    public CosmeticType Type;
    public byte Id;

    public CosmeticIdentifier(CosmeticType type, byte id)
    {
        Type = type;
        Id = id;
    }

    /// <summary>
    /// Equal only when both type and id match; anything that is not a CosmeticIdentifier is never
    /// equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if(obj is CosmeticIdentifier)
        {
            CosmeticIdentifier cid = (CosmeticIdentifier)obj;
            if(Type == cid.Type)
            {
                return Id == cid.Id;
            }
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the same two fields Equals compares, so identifiers work as dictionary keys.
        return HashCode.Combine(Type, Id);
    }
}
