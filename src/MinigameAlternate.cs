/*
 * Serializable data for one variant of a minigame: whether it is enabled, its scene name, a
 * preview video and a screenshot.
 */
using UnityEngine;
using UnityEngine.Video;

[System.Serializable]
public class MinigameAlternate
{
    public bool enabled = false;
    public string name = "DefaultAlternate";
    public string sceneName = "DefaultMinigame_Scene";
    public VideoClip videoClip;
    public string videoClipPath;
    public Sprite screenshot;
    [HideInInspector] public bool isFolded = false;

    /// <summary>
    /// Returns the stored path as is; it is not derived from videoClip.
    /// </summary>
    public string GetVideoClipPath()
    {
        return videoClipPath;
    }
}
