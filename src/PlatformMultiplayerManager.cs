using System.Collections.Generic;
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

    /// <summary>
    /// The online users in the current lobby. The base has no lobby and returns null.
    /// </summary>
    public virtual List<IPlatformOnlineUser> GetUsersInLobby () {
        return null;
    }

    /// <summary>
    /// Shows the platform's profile card of an online user to a local user; the base has none.
    /// </summary>
    public virtual void ShowSystemProfileUI (IPlatformUser localUser, IPlatformOnlineUser onlineUser) {
    }
}
