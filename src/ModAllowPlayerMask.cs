using System;

/// <summary>
/// The players (by index, one bit each) that may use a spawn.
/// </summary>
[Flags]
public enum ModAllowPlayerMask
{
    PlayerOne = 1 << 0,
    PlayerTwo = 1 << 1,
    PlayerThree = 1 << 2,
    PlayerFour = 1 << 3,
    PlayerFive = 1 << 4,
    PlayerSix = 1 << 5,
    PlayerSeven = 1 << 6,
    PlayerEight = 1 << 7,
    All = PlayerOne | PlayerTwo | PlayerThree | PlayerFour | PlayerFive | PlayerSix | PlayerSeven | PlayerEight,
}
