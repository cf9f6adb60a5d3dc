using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// A collection of post process effects to apply to scenes while using a Mod.
/// </summary>
[ModWikiPageURL("https://modkit.example/wiki/Screen_Effects")]
public class ModPostProcessSettings
{
    public static readonly ushort VERSION = 0;

    /// <summary>
    /// The name of the post process preset.
    /// Useful for debugging.
    /// </summary>
    public string PresetName { get; set; }
    /// <summary>
    /// Each instance starts with its own profile; SetPostProcessProfile replaces it without
    /// destroying the old one.
    /// </summary>
    private PostProcessProfile m_postProcessProfile = ScriptableObject.CreateInstance<PostProcessProfile>();

    public ModPostProcessSettings(string preset = "Custom")
    {
        PresetName = preset;
    }

    public void SetPostProcessProfile(PostProcessProfile profile)
    {
        m_postProcessProfile = profile;
    }

    public PostProcessProfile GetPostProcessProfile()
    {
        return m_postProcessProfile;
    }

    /// <summary>
    /// Releases assets after Mod Object destruction.
    /// </summary>
    public void Release()
    {
        // Destroys whichever profile is current, including one handed in through
        // SetPostProcessProfile.
        UnityEngine.Object.Destroy(m_postProcessProfile);
    }
}
