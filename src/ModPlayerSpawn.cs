/*
 * Picks where players appear in a minigame from a set of spawn components placed in the level.
 * Each spawn holds bit masks for which player indices and which player counts it serves. It also
 * holds a shape (point, line or circle) and a distribution (stepped or random), which
 * GetSpawnPoint turns into a position and rotation before snapping the position onto nearby
 * ground. The static DetermineInitialSpawnPoints filters the list by player count, then by player
 * index for each player, and drops non-shared spawns once taken. DetermineRespawnPoint picks one
 * allowed spawn with a seeded random, and both results are raised by half the player height.
 */
using System;
using System.Collections.Generic;
using Pummel;
using UnityEngine;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.gamewiki.example/wiki/Player_Spawn_Component")]
[ModSerialized(typeof(ModPlayerSpawn), "Player Spawn", "\uF601", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Gameplay", PummelModTypeFlags.Minigame, true)]
[ModCustomGizmo(typeof(ModPlayerSpawnGizmo), true, false)]
[ModCustomInspector(typeof(ModPlayerSpawnInspector))]
[ModAPI(null)]
[ModPreviouslySerializedAs("ModSpawnPoint")]
public class ModPlayerSpawn : ModBehaviour
{
    /// <summary>
    /// When false, a spawn chosen in DetermineInitialSpawnPoints is removed from the pool, so no
    /// later player in that round can start there.
    /// </summary>
    [SerializeField] private bool m_sharedSpawn = true;
    [SerializeField] private ModSpawnUsageType m_spawnUsageType = ModSpawnUsageType.InitialSpawn | ModSpawnUsageType.Respawn;
    /// <summary>
    /// Bit i allows player index i, as tested by AllowsPlayerIndex. The default sets all eight
    /// bits.
    /// </summary>
    [SerializeField] private ModAllowPlayerMask m_allowedPlayersMask = ModAllowPlayerMask.PlayerOne | ModAllowPlayerMask.PlayerTwo | ModAllowPlayerMask.PlayerThree | ModAllowPlayerMask.PlayerFour |
                                                                       ModAllowPlayerMask.PlayerFive | ModAllowPlayerMask.PlayerSix | ModAllowPlayerMask.PlayerSeven | ModAllowPlayerMask.PlayerEight;

    /// <summary>
    /// Bit i marks that the spawn serves a match of i + 1 players, the same mapping that
    /// FilterSpawnsForPlayerCount and CalculateMaxPlayersSupported use.
    /// </summary>
    [SerializeField] private ModPlayerCountMask m_countMask = ModPlayerCountMask.One | ModPlayerCountMask.Two | ModPlayerCountMask.Three | ModPlayerCountMask.Four |
                                                              ModPlayerCountMask.Five | ModPlayerCountMask.Six | ModPlayerCountMask.Seven | ModPlayerCountMask.Eight;

    [SerializeField] private ModPlayerSpawnShape m_spawnShape;
    [SerializeField] private ModSpawnDistribution m_spawnDistribution;
    /// <summary>
    /// Line length and circle radius are in world units and only matter for the Line and Circle
    /// shapes.
    /// </summary>
    [SerializeField] private float m_lineLength = 5f;
    [SerializeField] private float m_radius = 5f;
    [SerializeField] private bool m_advanced;

    /// <summary>
    /// Used only by the Random distribution. It starts unseeded, and SetRandomSeed replaces it when
    /// a repeatable sequence is needed.
    /// </summary>
    private System.Random m_rand = new System.Random();

    #region Properties

    public bool SharedSpawn
    {
        get => m_sharedSpawn;
        set => m_sharedSpawn = value;
    }

    public ModSpawnUsageType SpawnUsageType
    {
        get => m_spawnUsageType;
        set => m_spawnUsageType = value;
    }

    public ModAllowPlayerMask AllowedPlayers
    {
        get => m_allowedPlayersMask;
        set => m_allowedPlayersMask = value;
    }

    public ModPlayerSpawnShape SpawnShape
    {
        get => m_spawnShape;
        set => m_spawnShape = value;
    }

    public ModPlayerCountMask PlayerCountMask
    {
        get => m_countMask;
        set => m_countMask = value;
    }

    public ModSpawnDistribution SpawnDistribution
    {
        get => m_spawnDistribution;
        set => m_spawnDistribution = value;
    }

    public float LineLength
    {
        get => m_lineLength;
        set => m_lineLength = value;
    }

    public float Radius
    {
        get => m_radius;
        set => m_radius = value;
    }

    public bool Advanced
    {
        get => m_advanced;
        set => m_advanced = value;
    }

    #endregion

    /// <summary>
    /// Fills position and rotation from the current shape, then snaps the position to the ground. A
    /// shape value not listed leaves both refs as the caller passed them, though the position still
    /// goes through the snap.
    /// </summary>
    public void GetSpawnPoint(int playerIndex, int totalPlayers, ref Vector3 position, ref Quaternion rotation)
    {
        switch (m_spawnShape)
        {
            case ModPlayerSpawnShape.Point:
                GetSpawnShapePoint(ref position, ref rotation);
                break;
            case ModPlayerSpawnShape.Line:
                GetSpawnShapeLine(playerIndex, totalPlayers, ref position, ref rotation);
                break;
            case ModPlayerSpawnShape.Circle:
                GetSpawnShapeCircle(playerIndex, totalPlayers, ref position, ref rotation);
                break;
        }

        position = SnapSpawnPoint(position);
    }

    private Vector3 SnapSpawnPoint(Vector3 position)
    {
        // The ray starts 0.25 above the point and is 0.5 long, so only ground within 0.25 above or
        // below is found. For example, a point at y = 1 with ground at y = 0.9 hits at 0.9 and
        // moves to 0.95. With ground at y = 0.5 the ray misses and the point stays where it was.
        float topOffset = 0.25f;
        float rayLength = topOffset + 0.25f;
        float bottomOffset = 0.05f;
        Vector3 origin = position + Vector3.up * topOffset;

        if (Physics.Raycast(new Ray(origin, Vector3.down), out RaycastHit hitInfo, rayLength, EditorSystem.spawnRaycastLayers))
            position = hitInfo.point + Vector3.up * bottomOffset;

        return position;
    }

    #region Spawn Point Shapes

    private void GetSpawnShapePoint(ref Vector3 position, ref Quaternion rotation)
    {
        position = transform.position;
        rotation = transform.rotation;
    }

    /// <summary>
    /// Stepped players spread evenly from one end of the line to the other and keep the spawn's own
    /// rotation. With 4 players the step is 1/3, giving t = 0, 0.33, 0.67 and 1. With 2 players the
    /// step is 1, putting them at the two ends, and a single player stands in the middle.
    /// </summary>
    private void GetSpawnShapeLine(int index, int totalPlayers, ref Vector3 position, ref Quaternion rotation)
    {
        switch (m_spawnDistribution)
        {
            case ModSpawnDistribution.Step:
                if (totalPlayers == 1)
                {
                    position = GetPointOnLine(0.5f);
                }
                else
                {
                    float step = totalPlayers < 3 ? 1f : 1f / (totalPlayers - 1);
                    position = GetPointOnLine(step * index);
                }

                break;
            case ModSpawnDistribution.Random:
                position = GetPointOnLine((float)m_rand.NextDouble());
                break;
        }

        rotation = transform.rotation;
    }

    /// <summary>
    /// Stepped players sit at equal angles around a circle, each turned to face the centre. With 4
    /// players the step is 0.25, putting them at 0, 90, 180 and 270 degrees, and with 2 the step of
    /// 0.5 puts them opposite each other. A single player gets t = 0.5, the point at minus the
    /// radius on x.
    /// </summary>
    private void GetSpawnShapeCircle(int index, int totalPlayers, ref Vector3 position, ref Quaternion rotation)
    {
        switch (m_spawnDistribution)
        {
            case ModSpawnDistribution.Step:
                if (totalPlayers == 1)
                {
                    position = GetPointOnCircle(0.5f);
                }
                else
                {
                    float step = totalPlayers < 3 ? 0.5f : 1f / totalPlayers;
                    position = GetPointOnCircle(step * index);
                }

                break;
            case ModSpawnDistribution.Random:
                position = GetPointOnCircle((float)m_rand.NextDouble());
                break;
        }

        rotation = Quaternion.LookRotation((transform.position - position).normalized, Vector3.up);
    }

    /// <summary>
    /// t runs from 0 to 1 for one full turn. The offset is added along world X and Z, so the
    /// spawn's rotation does not turn the circle.
    /// </summary>
    private Vector3 GetPointOnCircle(float t)
    {
        float x = m_radius * Mathf.Cos(t * Mathf.PI * 2);
        float z = m_radius * Mathf.Sin(t * Mathf.PI * 2);
        return transform.position + new Vector3(x, 0, z);
    }

    /// <summary>
    /// The two ends sit half the length either side of the centre along the transform's right axis.
    /// Vector3.Lerp clamps t to 0..1, so every result lies between them.
    /// </summary>
    private Vector3 GetPointOnLine(float t)
    {
        float offset = m_lineLength * 0.5f;
        Vector3 a = transform.position - transform.right * offset;
        Vector3 b = transform.position + transform.right * offset;
        return Vector3.Lerp(a, b, t);
    }

    #endregion

    public void SetRandomSeed(int seed)
    {
        m_rand = new System.Random(seed);
    }

    /// <summary>
    /// Returns the highest player count whose bit is set, or 0 for an empty mask. For example, One
    /// | Three has bits 0 and 2 set and gives 3.
    /// </summary>
    private int CalculateMaxPlayersSupported()
    {
        int maxPlayersSupported = 0;
        for (int i = 0; i < 8; ++i)
        {
            if ((PlayerCountMask & (ModPlayerCountMask) (1 << i)) != 0)
                maxPlayersSupported = i + 1;
        }

        return maxPlayersSupported;
    }

    /// <summary>
    /// Picks one spawn for a single player. A null or empty list falls back to half the player
    /// height above the origin and returns None. If no spawn allows this index, it logs an error,
    /// falls back the same way and returns NoneForPlayer. The same seed and list always pick the
    /// same spawn.
    /// </summary>
    public static DetermineRespawnPointResult DetermineRespawnPoint(ref Vector3 position, ref Quaternion rotation, int playerIndex, List<ModPlayerSpawn> spawns, int seed)
    {
        if (spawns == null || spawns.Count == 0)
        {
            position = Vector3.up * (GameManager.PlayerHeight * 0.5f);
            rotation = Quaternion.identity;

            return DetermineRespawnPointResult.None;
        }

        List<ModPlayerSpawn> allowedSpawns = FilterSpawnPointsPlayerIndex(playerIndex, spawns);

        if (allowedSpawns.Count >= 1)
        {
            ModPlayerSpawn spawn;
            int spawnIndex = new System.Random(seed).Next(0, allowedSpawns.Count);
            spawn = allowedSpawns[spawnIndex];

            // Asks as player 0 of 1, so stepped lines give their midpoint and stepped circles give
            // t = 0.5. Random distributions still use the spawn's own generator.
            spawn.GetSpawnPoint(0, 1, ref position, ref rotation);
        }
        else
        {
            Debug.LogError($"Failed to get spawn point for player index {playerIndex}");
            position = Vector3.up * (GameManager.PlayerHeight * 0.5f);
            rotation = Quaternion.identity;

            return DetermineRespawnPointResult.NoneForPlayer;
        }

        // Raises the snapped point by half the player height, the same height the fallbacks use.
        position += Vector3.up * (GameManager.PlayerHeight * 0.5f);
        return DetermineRespawnPointResult.Success;
    }

    public static List<ModPlayerSpawn> FilterSpawnsForPlayerCount(int totalPlayers, List<ModPlayerSpawn> spawns)
    {
        // Works on a copy, so the caller's list is left unchanged.
        List<ModPlayerSpawn> filteredSpawns = new List<ModPlayerSpawn>(spawns);
        // Shift binds looser than subtraction, so this is 1 << (totalPlayers - 1). For 3 players
        // it tests bit 2.
        int shiftedAmount = 1 << totalPlayers - 1;
        // Walking backwards keeps RemoveAt from shifting entries that are still to be checked.
        for (int i = filteredSpawns.Count - 1; i >= 0; i--)
        {
            if ((filteredSpawns[i].PlayerCountMask & (ModPlayerCountMask) shiftedAmount) == 0)
                filteredSpawns.RemoveAt(i);
        }

        return filteredSpawns;
    }

    /// <summary>
    /// Both arrays are replaced with new ones sized to totalPlayers. The loop stops early once the
    /// pool is empty, and any player not given a spawn keeps a zero position and a default
    /// quaternion. Returns true only when every player got a spawn.
    /// </summary>
    public static bool DetermineInitialSpawnPoints(int totalPlayers, ref Vector3[] positions, ref Quaternion[] rotations, List<ModPlayerSpawn> spawns)
    {
        positions = new Vector3[totalPlayers];
        rotations = new Quaternion[totalPlayers];
        var validSpawns = FilterSpawnsForPlayerCount(totalPlayers, spawns);

        int i;
        int assigned = 0;
        for (i = 0; i < totalPlayers && validSpawns.Count > 0; ++i)
        {
            List<ModPlayerSpawn> allowedSpawns = FilterSpawnPointsPlayerIndex(i, validSpawns);

            if (allowedSpawns.Count >= 1)
            {
                // Uses Unity's shared random rather than a seed, so initial picks can differ
                // between calls.
                int spawnIndex = UnityEngine.Random.Range(0, allowedSpawns.Count);

                ModPlayerSpawn spawn;
                spawn = allowedSpawns[spawnIndex];

                spawn.GetSpawnPoint(i, totalPlayers, ref positions[i], ref rotations[i]);
                assigned++;

                if (!spawn.SharedSpawn)
                    validSpawns.Remove(spawn);
            }
            else
            {
                Debug.LogError($"There are no spawn points for player {i}");
            }
        }

        // Runs over every slot, so players without a spawn are also raised to half the player
        // height.
        for (i = 0; i < positions.Length; i++)
        {
            positions[i] += Vector3.up * (GameManager.PlayerHeight * 0.5f);
        }

        return assigned >= totalPlayers;
    }

    public static List<ModPlayerSpawn> FilterSpawnPointsPlayerIndex(int index, List<ModPlayerSpawn> spawns)
    {
        List<ModPlayerSpawn> filteredSpawns = new List<ModPlayerSpawn>();
        foreach (var spawn in spawns)
        {
            if (spawn.AllowsPlayerIndex(index))
                filteredSpawns.Add(spawn);
        }

        return filteredSpawns;
    }

    /// <summary>
    /// True when any flag in type is set, so a combined argument matches a spawn that has either
    /// usage.
    /// </summary>
    public bool HasSpawnUsage(ModSpawnUsageType type) => (SpawnUsageType & type) != 0;
    public bool AllowsPlayerIndex(int index) => (AllowedPlayers & (ModAllowPlayerMask) (1 << index)) != 0;
    public bool AllowsAllPlayers() => AllowedPlayers == ModAllowPlayerMask.All;
    public bool AllowsSingularPlayer()
    {
        int mask = (int) AllowedPlayers;
        // A power of two has exactly one bit set: 4 & 3 is 0, so the result is true, while 6 & 5
        // is 4, so the result is false. Zero is ruled out first.
        return mask != 0 && ((mask & (mask - 1)) == 0);
    }
    
    public int GetAllowedPlayerIndex()
    {
        var playerMask = AllowedPlayers;

        // mask & -mask keeps only the lowest set bit, and the base-2 logarithm gives its position.
        // For example, mask 0b0110 keeps 2 at position 1, and the method returns 2, a one-based
        // number rather than the zero-based index AllowsPlayerIndex takes.
        double lb = Math.Log10((int)playerMask & -(int)playerMask) / Math.Log10(2);

        return (int)lb+1;
    }
    
    /// <summary>
    /// Outcome of DetermineRespawnPoint: None for no spawns at all, NoneForPlayer when no spawn
    /// allows the index, and Success otherwise.
    /// </summary>
    public enum DetermineRespawnPointResult
    {
        None,
        NoneForPlayer,
        Success,
    }
}
