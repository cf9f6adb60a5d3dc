using UnityEngine;

/// <summary>
/// The loot beacon over an item lying on the ground: it colours each of its beams.
/// </summary>
public class LootSignal : MonoBehaviour
{
    /// <summary>
    /// Gives every beam under the beacon the colour, which its pulsing then fades.
    /// </summary>
    public void SetColor(Color color)
    {
        foreach (LootSignalInstanced beam in GetComponentsInChildren<LootSignalInstanced>(true))
        {
            beam.SetBaseColor(color);
        }
    }
}
