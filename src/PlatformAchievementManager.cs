/*
 * Lazily created singleton that sets and reads achievements through Steam user stats while Steam
 * is initialized. Otherwise it does nothing, and reads report false. It also loads achievement
 * assets synchronously through Addressables.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class PlatformAchievementManager {
    private static PlatformAchievementManager instance = null;

    public static PlatformAchievementManager Instance {
        get {
            if (instance == null) {
                instance = new PlatformAchievementManager();
            }

            return instance;
        }
    }

    public virtual void Initialize () {
    }

    public virtual void PreInitialize () {
    }

    public virtual void TriggerAchievement (string achievementID, GamePlayer gamePlayer = null) {
        if (SteamManager.Initialized) {
            SteamUserStats.SetAchievement(achievementID);
            // StoreStats sends the change set just above; the gamePlayer argument is not used
            // here.
            SteamUserStats.StoreStats();
        }
    }

    public virtual bool HasUnlockedAchievement (string achievementID, GamePlayer gamePlayer = null) {
        if (SteamManager.Initialized) {
            bool achievement;
            SteamUserStats.GetAchievement(achievementID, out achievement);
            return achievement;
        } else {
			return false;
        }
    }

	public static AchievementData GetAchievementData(string Id) {
		// The address is built from the id: for example, "win" gives
		// Assets/Achievements/win.asset. WaitForCompletion blocks the caller until the load ends.
		AsyncOperationHandle<AchievementData> handle = Addressables.LoadAssetAsync<AchievementData>("Assets/Achievements/" + Id + ".asset");
		return handle.WaitForCompletion();
	}
}
