using System;

namespace ModSystem.Logic
{
    /// <summary>
    /// The items a Give Item action may choose from, one flag per item. Each flag is named after
    /// its Items value, since the action matches them by name.
    /// </summary>
    [Flags]
    public enum ModGiveItemMask
    {
        BoxingGlove = 1 << 0,
        Shotgun = 1 << 1,
        HealthKit = 1 << 2,
        BeeHive = 1 << 3,
        Magnet = 1 << 4,
        Eggplant = 1 << 5,
        SwapItem = 1 << 6,
        WreckingBall = 1 << 7,
        RocketSkewer = 1 << 8,
        TacticalCactus = 1 << 9,
        Present = 1 << 10,
        SummoningStaff = 1 << 11,
        GigaLaser = 1 << 12,
        NukeBarrel = 1 << 13,
        Challenge = 1 << 14
    }
}
