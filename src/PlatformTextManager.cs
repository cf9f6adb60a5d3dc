/*
 * Holds one lazily created shared instance whose virtual hooks all do nothing, leaving subclasses
 * to supply real behaviour.
 */
using UnityEngine;
using Rewired;
using Steamworks;

/// <summary>
/// Base class for sanitizing text on each platform
/// </summary>
public class PlatformTextManager
{
    private static PlatformTextManager instance = null;

    public static PlatformTextManager Instance
    {
        get
        {
            // The getter always builds a plain PlatformTextManager on first access, never a
            // subclass.
            if (instance == null)
            {
                instance = new PlatformTextManager();
            }
            return instance;
        }
    }

    public virtual void Initialize() { }
    public virtual void PreInitialize() { }
    public virtual void Update() { }

    /// <summary>
    /// The base version returns without ever invoking the callback.
    /// </summary>
    public virtual void GetSanitizedText(string defaultText, string keyboardTitle, string keyboardDescription, SanitizeTextResult callback) { }
}
