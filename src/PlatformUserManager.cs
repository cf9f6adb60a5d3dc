using UnityEngine;

/// <summary>
/// Lazy singleton for the platform's signed-in users. Its hooks are empty virtual methods that each
/// platform overrides.
/// </summary>
public class PlatformUserManager {
    private static PlatformUserManager instance = null;

    public static PlatformUserManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformUserManager();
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

    /// <summary>
    /// The platform user signed in on a local slot. The base has no users and returns null.
    /// </summary>
    public virtual IPlatformUser GetUserInSlot (int slot) {
        return null;
    }
}
