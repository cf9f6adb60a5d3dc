using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// The prefabs that the game's code loads by Addressables key, built in code because the engine's
/// prefab files are not here. Effects and other art are blank objects.
/// </summary>
public static class Prefabs
{
    private static readonly string[] BlankPrefabKeys =
    {
        "Effects/MOD_FX_WoodExplosion",
        "Effects/MOD_FX_Blood",
        "Effects/MOD_FX_Explosion",
        "Effects/MOD_FX_Confetti",
        "Effects/MOD_FX_Sparkles",
        "Effects/MOD_FX_LootSignal",
        "Prefabs/ModBoardProjectionArrow",
        "Prefabs/ModBoardProjectionLine",
        "Weapon/FX_Hitscan_Impact_Generic",
        "Weapon/FX_Mod_BeamHit",
    };

    public static void Register()
    {
        foreach (string key in BlankPrefabKeys)
        {
            Runtime.RegisterAsset(key, new GameObject(key.Substring(key.LastIndexOf('/') + 1)));
        }
    }
}
