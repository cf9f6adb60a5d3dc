using UnityEngine;

/// <summary>
/// Lazy singleton for the platform's multiplayer sessions. Its hooks are empty virtual methods that
/// each platform overrides.
/// </summary>
public class PlatformMultiplayerManager {
    private static PlatformMultiplayerManager instance = null;

    public static PlatformMultiplayerManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformMultiplayerManager();
            }

            return instance;
        }
    }

    public virtual void PreInitialize () {
    }

    public virtual void Initialize () {
    }

    public virtual void Update () {
    }
}
