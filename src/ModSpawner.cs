/*
 * Spawns prefabs during play on the server, either at the spawner itself or at target transforms.
 * Update calls DoSpawn, which runs one timer slot per SpawnCount. When a slot is due, Spawn picks
 * a prefab and a location and relays a SpawnerSpawnPrefabEvent through the board. OnExecuteTrigger
 * then creates the object and, on the server, records it in that slot. OnFinishedLoad must run
 * first, because it builds the active lists and sizes every per-slot array.
 */
using System;
using System.Collections.Generic;
using ModSystem.Logic;
using UnityEngine;
using WELLAVIO.Net;

[ModSerialized(typeof(ModSpawner), "Spawner", "\uF1BB", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Purple, "Gameplay", PummelModTypeFlags.Minigame, true)]
[ModWikiPageURL("https://wiki.example/wiki/Spawner_Component")]
[ModCustomGizmo(typeof(ModSpawnerGizmo), true, false)]
[ModCustomInspector(typeof(ModSpawnerInspector))]
[ModQuadGizmo(GizmoIndex.Spawn)]
[DisallowMultipleComponent]
public class ModSpawner : ModBehaviour, INetID, IEventReceiver
{
    /// <summary>
    /// Component holds the spawner itself, since SetupComponents assigns this rather than a
    /// separate Unity component.
    /// </summary>
    private ModSpawner m_spawner { get { return (ModSpawner)Component; } set { Component = value; } }

#region Variables Exposed In Editor

    // Editor variables
    [SerializeField]
    private ModSpawnerType m_spawnerType;          // How prefabs will be spawned

    // Actual variables
    private NetworkID m_netID;

#endregion  // Variables Exposed In Editor

//    -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -

#region Variables Exposed To Editor

    // Internal prefab references
    private PummelPrefab[] m_prefabs = new PummelPrefab[0];
    /// <summary>
    /// Serialized form of the prefab list; the Prefabs getter resolves these GUIDs into m_prefabs.
    /// </summary>
    [SerializeField]
    private SerializableGuid[] m_prefabGUIDs = new SerializableGuid[0];

    [SerializeField]
    private ModSpawnerLocationType m_locationType = ModSpawnerLocationType.OnSpawner;
    [SerializeField]
    private Transform[] m_targets = new Transform[0];                           // Additional locations to spawn from, if any

    [SerializeField]
    private ModComplexFloat m_spawnInterval = 
        new ModComplexFloat()
        { minClamp = 0.5f, maxClamp = 7200f, min = 0.5f, max = 0.5f, valueType = ComplexValueType.Constant };
    [SerializeField]
    private ModComplexFloat m_spawnDelay =
        new ModComplexFloat()
        { minClamp = 0.5f, maxClamp = 7200f, min = 0.5f, max = 0.5f, valueType = ComplexValueType.Constant };

    [SerializeField]
    private int m_spawnCount = 1;                                               // Max number of objects spawned at a given time.

#endregion  //  Variables Exposed To Editor

//    -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -

#region Internal Variables

    private List<PummelPrefab> m_activePrefabs = new List<PummelPrefab>();
    /// <summary>
    /// Filled in OnFinishedLoad; the location indices used by Spawn and carried in events point
    /// into this list.
    /// </summary>
    private List<Transform> m_activeSpawnpoints = new List<Transform>();

    private SimpleModController Controller => GameManager.Minigame as SimpleModController;

    // Spawn data variables
    private List<int> m_availableSpawnIndices = new List<int>();

    /// <summary>
    /// Per-slot arrays, each m_spawnCount long and allocated in OnFinishedLoad; slot i's reserved
    /// point, last object, timers and alive flag live at index i.
    /// </summary>
    private int[] m_spawnIndices;
    private GameObject[] m_lastSpawnedObjects;
    private ModTransform[] m_lastSpawnedObjectModTransforms;
    private float[] m_lastSpawnTimes;
    private float[] m_curSpawnIntervals;

    private bool[] m_lastSpawnAlives;
    private float[] m_lastAliveTimes;
    private float[] m_curSpawnDelays;
#endregion  // Internal Variables

//    -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -

#region Network Functions

    public int GetNetID()
    {
        return m_netID.ID;
    }
#endregion  // Network Functions

//    -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -   -
    
    public override void SetupComponents()
    {
        m_spawner = this;
        if (IsPlayMode)
            m_netID = gameObject.GetOrAddNetworkID(this, !enabled);

        SetState(enabled);
        base.SetupComponents(ModClickableColliderType.Sphere);
    }

    public override void OnFinishedLoad()
    {
        if (!IsPlayMode) return;

        foreach (PummelPrefab activePrefab in Prefabs)
        {
            if (activePrefab != null)
                m_activePrefabs.Add(activePrefab);
        }

        // Location type is flag-based, so with both flags the spawner's own transform is index 0,
        // followed by each non-null target.
        if (m_locationType.HasFlag(ModSpawnerLocationType.OnSpawner))
            m_activeSpawnpoints.Add(transform);
        if (m_locationType.HasFlag(ModSpawnerLocationType.OnTargets))
            foreach (Transform target in m_targets)
            {
                if (target != null)
                    m_activeSpawnpoints.Add(target);
            }

        for (int i = 0; i < m_activeSpawnpoints.Count; i++)
        {
            m_availableSpawnIndices.Add(i);
        }

        m_spawnIndices = new int[m_spawnCount];
        m_lastSpawnedObjects = new GameObject[m_spawnCount];
        m_lastSpawnedObjectModTransforms = new ModTransform[m_spawnCount];
        m_lastSpawnTimes = new float[m_spawnCount];
        m_curSpawnIntervals = new float[m_spawnCount];
        m_lastSpawnAlives = new bool[m_spawnCount];
        m_lastAliveTimes = new float[m_spawnCount];
        m_curSpawnDelays = new float[m_spawnCount];
        // Starting alive times at float.MinValue makes Time.time minus them exceed any delay, so a
        // SpawnOnDestruction slot spawns on its first check.
        for (int i = 0; i < m_spawnCount; i++)
        {
            m_lastAliveTimes[i] = float.MinValue;
        }
    }


    public void Update()
    {
        DoSpawn();
    }

    public void DoSpawn()
    {
        // Only the server spawns, and only in play mode once the minigame controller is a playable
        // SimpleModController and this spawner's network ID is registered.
        if (!NetSystem.IsServer || !IsPlayMode || Controller == null || !m_netID.IsRegistered || !Controller.Playable) return;


        for (int i = 0; i < m_spawnCount; i++)
        {
            switch (m_spawnerType)
            {
                case ModSpawnerType.AlwaysSpawn:
                    // AlwaysSpawn fires a slot when the time since its last spawn exceeds its
                    // current delay, then rolls the next delay from the interval. Every slot
                    // starts at zero, so each spawns on the first frame; with a constant 0.5
                    // interval, a slot then spawns about every 0.5 seconds.
                    if (Time.time - m_lastSpawnTimes[i] > m_curSpawnDelays[i])
                    {
                        m_lastSpawnTimes[i] = Time.time;
                        m_curSpawnDelays[i] = m_spawnInterval.GetValue(GameManager.rand);
                        Spawn(i);
                    }
                    break;
                case ModSpawnerType.SpawnOnDestruction:
                    // A slot counts as alive while its last object exists and its ModTransform is
                    // not destroyed, and each alive frame refreshes the alive time.
                    if (m_lastSpawnedObjects[i] != null && !m_lastSpawnedObjectModTransforms[i].IsDestroyed())
                    {
                        //Still alive
                        m_lastAliveTimes[i] = Time.time;
                    }
                    else
                    {
                        // The first dead frame only records the time, rolls a delay from
                        // m_spawnDelay and returns the slot's reserved point to the pool. Later
                        // frames spawn once that delay has passed.
                        if (m_lastSpawnAlives[i])
                        {
                            m_lastSpawnAlives[i] = false;
                            m_lastAliveTimes[i] = Time.time;
                            m_curSpawnDelays[i] = m_spawnDelay.GetValue(GameManager.rand);
                            if (m_spawnIndices[i] != -1)
                            {
                                m_availableSpawnIndices.Add(m_spawnIndices[i]);
                                m_spawnIndices[i] = -1;
                            }
                            
                        }
                        else 
                        if (!m_lastSpawnAlives[i] && Time.time - m_lastAliveTimes[i] > m_curSpawnDelays[i])
                        {
                            Spawn(i);
                        }
                        //Is Dead
                    }
                    break;
                default:
                    break;
            }
        }
        
        
    }

    public void Spawn(int index)
    {
        // Nothing spawns without prefabs or spawn points, though in AlwaysSpawn mode DoSpawn has
        // already reset the slot's timer.
        if (m_activePrefabs.Count == 0 || m_activeSpawnpoints.Count == 0) return;
        byte selectedPrefabIndex = (byte)GameManager.rand.Next(0, m_activePrefabs.Count);
        byte selectedLocationIndex = 0;

        // When every point is reserved, the slot picks any point at random and reserves nothing
        // (-1), so its death returns nothing to the pool.
        if (m_availableSpawnIndices.Count == 0)
        {
            //Reset
            selectedLocationIndex = (byte)GameManager.rand.Next(0, m_activeSpawnpoints.Count);
            m_spawnIndices[index] = -1;
        }
        else
        {
            //Pick Available Location
            var destroyedIndex = GameManager.rand.Next(0, m_availableSpawnIndices.Count);
            selectedLocationIndex = (byte)m_availableSpawnIndices[destroyedIndex];
            // Only SpawnOnDestruction reserves the chosen point. With three points and two slots,
            // slot 0 takes point 2, leaving {0, 1}; slot 1 takes 0, leaving {1}; point 2 returns
            // when slot 0's object is gone. In AlwaysSpawn the pool never shrinks.
            if (m_spawnerType == ModSpawnerType.SpawnOnDestruction)
            {
                m_spawnIndices[index] = selectedLocationIndex;
                m_availableSpawnIndices.RemoveAt(destroyedIndex);
            }
            
        }

        // The event carries indices rather than objects, plus the board's current network ID index
        // as the starting ID for the spawned object.
        var modEvent = new SpawnerSpawnPrefabEvent()
        {
            //ModBehaviour and Controller stuff
            Source = this,
            Receiver = this,

            StartingNetID = GameManager.Board.CurNetworkIDIndex,
            PrefabIndex = selectedPrefabIndex,
            TransformIndex = selectedLocationIndex,
            SpawnIndex = (byte)index
        };

        // OnExecuteTrigger handles this event type by spawning the prefab at the chosen point.
        GameManager.Board.ExecuteTriggerAndRelayEvent(0, modEvent);

    }

    public void OnEvent(ModEvent modEvent)
    {
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
        if (modEvent is SpawnerSpawnPrefabEvent e)
        {

            // Indices are resolved against this instance's active lists, so they must match the
            // lists the sending side built in OnFinishedLoad.
            Transform spawnpoint = m_activeSpawnpoints[e.TransformIndex];
            Vector3 position = spawnpoint.position;
            Quaternion rotation = spawnpoint.rotation;

            var spawnedObject = GameManager.Board.SpawnPummelPrefab(m_activePrefabs[e.PrefabIndex], position, rotation, e.StartingNetID);
            // Only the server tracks the spawned object and marks its slot alive, and DoSpawn's
            // SpawnOnDestruction check reads exactly these values.
            if (NetSystem.IsServer)
            {
                m_lastSpawnedObjects[e.SpawnIndex] = spawnedObject;
                m_lastSpawnedObjectModTransforms[e.SpawnIndex] = spawnedObject.GetComponent<ModTransform>();
                m_lastSpawnAlives[e.SpawnIndex] = true;
                m_lastAliveTimes[e.SpawnIndex] = Time.time;
            }
        }
        else
        {
            Debug.LogError("ModSpawner:OnExecuteTrigger() Got a mod event that was not a SpawnPrefabEvent. This should never happen.");
        }
    }
    
    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
    }
    
    public PummelPrefab[] Prefabs
    {
        get
        {
            // Keeps m_prefabs the same length as the GUID array and resolves each entry through
            // GetWrappedAsset, passing the current asset along with its GUID.
            if (m_prefabGUIDs != null)
            {
                if (m_prefabs.Length != m_prefabGUIDs.Length)
                    Array.Resize(ref m_prefabs, m_prefabGUIDs.Length);

                for (int i = 0; i < m_prefabGUIDs.Length; i++)
                {
                    m_prefabs[i] = WorkshopController.Instance.GetWrappedAsset<PummelPrefab>(m_prefabs[i], m_prefabGUIDs[i]);
                }
            }

            return m_prefabs;
        }
        set
        {
            m_prefabs = value;

            // During loading only the assets are stored; otherwise the GUID array is rebuilt to
            // match, with Empty for null entries.
            if (!SettingPropertyFromLoad)
            {
                if (m_prefabGUIDs.Length != m_prefabs.Length)
                    m_prefabGUIDs = new SerializableGuid[m_prefabs.Length];

                for (int i = 0; i < m_prefabs.Length; i++)
                    m_prefabGUIDs[i] = m_prefabs[i] == null ? SerializableGuid.Empty : m_prefabs[i].guid;

            }
        }
    }

    public SerializableGuid[] PrefabGUIDs
    {
        get
        {
            // Reading regenerates the GUIDs from the current prefab assets through
            // SetWrappedAsset, so a value given to the setter is replaced on the next read.
            if (m_prefabGUIDs.Length != m_prefabs.Length)
                m_prefabGUIDs = new SerializableGuid[m_prefabs.Length];

            for (int i = 0; i < m_prefabs.Length; i++)
                m_prefabGUIDs[i] = WorkshopController.Instance.SetWrappedAsset(m_prefabs[i]);

            return m_prefabGUIDs;
        }
        set
        {
            m_prefabGUIDs = value;
        }
    }

    /// <summary>
    /// Interval1 times AlwaysSpawn slots and Delay times SpawnOnDestruction respawns; both default
    /// to a constant 0.5 clamped between 0.5 and 7200.
    /// </summary>
    public ModComplexFloat Interval1 { get => m_spawnInterval; set => m_spawnInterval = value; }

    public ModComplexFloat Delay { get => m_spawnDelay; set => m_spawnDelay = value; }

    public ModSpawnerType Type { get => m_spawnerType; set => m_spawnerType = value; }

    public ModSpawnerLocationType LocationType { get => m_locationType; set => m_locationType = value; }

    public Transform[] SpawnPoints { get => m_targets; set => m_targets = value; }

    public int SpawnCount { get => m_spawnCount; set => m_spawnCount = value; }

}
