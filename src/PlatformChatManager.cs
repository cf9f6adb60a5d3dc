/*
 * Lazily created singleton whose hooks for initialization, per-frame update and joining or leaving
 * game chat are all virtual and empty here.
 */
using UnityEngine;

public class PlatformChatManager {
    private static PlatformChatManager instance = null;

    public static PlatformChatManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformChatManager();
            }

            return instance;
        }
    }

    public virtual void Initialize () {
    }

    public virtual void PreInitialize () {
    }

    public virtual void Update () {
    }

    public virtual void ConnectToGameChat () {
    }

    public virtual void DisconnectGameChat () {
    }
}
