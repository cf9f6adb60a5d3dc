/// <summary>
/// The built-in board items. Every name also exists in ModSystem.Logic.ModGiveItemMask, which the
/// Give Item action matches by name.
/// </summary>
public enum Items
{
    BoxingGlove = 0,
    Shotgun = 1,
    HealthKit = 2,
    BeeHive = 3,
    Magnet = 4,
    Eggplant = 5,
    SwapItem = 6,
    WreckingBall = 7,
    RocketSkewer = 8,
    TacticalCactus = 9,
    Present = 10,
    SummoningStaff = 11,
    GigaLaser = 12,
    NukeBarrel = 13,
    Challenge = 14,
}
