// Stand-in for the SteamManager MonoBehaviour that ships with Steamworks.NET: starts the stand-in
// client and pumps its callbacks once per frame.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public partial class SteamManager : MonoBehaviour
{
    protected static SteamManager s_instance;

    protected bool m_bInitialized;

    protected static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                SteamManager created = new GameObject("SteamManager").AddComponent<SteamManager>();
                // Awake normally does this; do it here too in case it has not run yet.
                created.Setup();
            }
            return s_instance;
        }
    }

    public static bool Initialized => Instance.m_bInitialized;

    /// <summary>Makes sure something pumps SteamAPI.RunCallbacks once a call result is waiting.</summary>
    internal static void EnsureRunning()
    {
        if (s_instance == null)
            _ = Instance;
    }

    private void Setup()
    {
        if (s_instance == this)
            return;

        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Setup();
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
            return;

        s_instance = null;

        if (!m_bInitialized)
            return;

        SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (!m_bInitialized)
            return;

        SteamAPI.RunCallbacks();
    }
}
