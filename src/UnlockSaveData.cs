/*
 * Holds unlock progress as plain data: a version byte, two currency balances and a list of
 * unlocked cosmetic identifiers. The list starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnlockSaveData
{
    public byte Version;
    public int TrophyBalance;
    public int MinigameWinsBalance;
    public List<CosmeticIdentifier> UnlockedCosmeticUIDs = new List<CosmeticIdentifier>();
}
