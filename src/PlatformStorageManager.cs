using UnityEngine;

/// <summary>
/// Lazy singleton for platform save storage. Its hooks are empty virtual methods that each
/// platform overrides.
/// </summary>
public class PlatformStorageManager {
    private static PlatformStorageManager instance = null;

    public static PlatformStorageManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformStorageManager();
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
