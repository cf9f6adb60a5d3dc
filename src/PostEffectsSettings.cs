using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Keeps the post-processing volume on this object in line with the player's effects setting:
/// at the lowest effects quality the screen effects are off.
/// </summary>
public class PostEffectsSettings : MonoBehaviour
{
    public void UpdateEffects()
    {
        PostProcessVolume volume = GetComponent<PostProcessVolume>();
        if (volume != null)
        {
            volume.enabled = Settings.EffectsQuality > EffectsSetting.Low;
        }
    }
}
