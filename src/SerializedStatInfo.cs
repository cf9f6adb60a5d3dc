using System;

/// <summary>
/// One player's statistic as a saved game stores it: the player, the statistic's name and its value.
/// </summary>
[Serializable]
public class SerializedStatInfo
{
    public byte PlayerID;
    public string StatName;
    public int Value;
}
