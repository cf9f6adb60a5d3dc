using System;

/// <summary>
/// The player counts (one bit each, bit 0 for one player) for which a spawn is used.
/// </summary>
[Flags]
public enum ModPlayerCountMask
{
    One = 1 << 0,
    Two = 1 << 1,
    Three = 1 << 2,
    Four = 1 << 3,
    Five = 1 << 4,
    Six = 1 << 5,
    Seven = 1 << 6,
    Eight = 1 << 7,
}
