/*
 * Lazily created singleton with empty virtual hooks for pre-initialization, initialization,
 * per-frame update and GUI drawing; Instance always builds this base class itself.
 */
using UnityEngine;

public class PlatformEventManager {
    private static PlatformEventManager instance = null;

    public static PlatformEventManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformEventManager();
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

    public virtual void OnGui () {
    }
}
