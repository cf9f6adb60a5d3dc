using UnityEngine;
using UnityEngine.StandIn;
using LlockhamIndustries.Decals;

/// <summary>
/// The board's prefabs: the projected line and arrow that draw a mod space's links, and the loot
/// beacon over an item pickup.
/// </summary>
public static partial class Prefabs
{
    public static void RegisterBoard()
    {
        foreach (string key in new[] { "Prefabs/ModBoardProjectionLine", "Prefabs/ModBoardProjectionArrow" })
        {
            GameObject projection = new GameObject(key.Substring(key.LastIndexOf('/') + 1));
            projection.AddComponent<ProjectionRenderer>();
            Runtime.RegisterAsset(key, projection);
        }

        GameObject lootSignal = new GameObject("MOD_FX_LootSignal");
        lootSignal.AddComponent<LootSignal>();
        GameObject particles = new GameObject("Particles");
        particles.transform.SetParent(lootSignal.transform, false);
        particles.AddComponent<ParticleSystem>();
        Runtime.RegisterAsset("Effects/MOD_FX_LootSignal", lootSignal);
    }
}
