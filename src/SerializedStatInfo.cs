using System;

/// <summary>
/// One player statistic as a saved game's turn stores it (TurnSave.PlayerStatistics).
/// </summary>
[Serializable]
public class SerializedStatInfo
{
}
