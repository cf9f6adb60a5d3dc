/*
 * Runs a networked minigame in which pallets drop onto random spots and players fling them into
 * coloured bins for points. InitializeMinigame finds drop spots and bins, places and colours one
 * bin per player or team, and loads the pallet prefabs. The server's Update then spawns pallets on
 * a shrinking timer and mirrors each spawn to clients by RPC. FlingObject, called locally or
 * through RPCFlingObject, either flings a player or scores a pallet for the bin of the flinging
 * player or team. Pallet ids, the drop-spot occupancy array and the pallet dictionary together
 * track which pallets are live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using WELLAVIO.Net;

public class ForkliftFlingController : MinigameController
{
    /// <summary>
    /// Kept so ReleaseMinigame can free each loaded prefab.
    /// </summary>
    private readonly List<AsyncOperationHandle<GameObject>> m_palletPrefabHandles = new List<AsyncOperationHandle<GameObject>>();

    /// <summary>
    /// Parallel to m_palletScores by index: index 3 is the gold pallet worth 4, and the first three
    /// are worth 1.
    /// </summary>
    private readonly string[] m_prefabPaths = new string[]
    {
        "ForkliftFling/BasicPallet.prefab",
        "ForkliftFling/BasicPallet2.prefab",
        "ForkliftFling/MoneyPallet.prefab",
        "ForkliftFling/GoldPallet.prefab"
    };

    private readonly byte[] m_palletScores = new byte[]
    {
        1,
        1,
        1,
        4
    };

    /// <summary>
    /// A percentage: Random.Range(0, 100) &lt; 15 holds for 15 of its 100 possible values.
    /// </summary>
    private readonly int m_goldPalletSpawnChance = 15;

    private readonly List<GameObject> m_prefabs = new List<GameObject>();

    private Transform[] m_boxDropLocations;

    private Transform[] m_binLocations;

    /// <summary>
    /// Next pallet id. FlingObject treats ids below 8 as player indices, and 0 marks a free drop
    /// spot, so pallet ids start at 16.
    /// </summary>
    private byte m_currentNetworkId = 16;

    private readonly Dictionary<byte, ForkliftFlingPallet> m_allPallets = new Dictionary<byte, ForkliftFlingPallet>();

    /// <summary>
    /// Per drop spot, the id of the pallet sitting there, or 0 when free; only the server's
    /// spawning writes ids into it.
    /// </summary>
    private byte[] m_isBoxDropLocationOccupied;

    private float m_timeToNextSpawn;

    private float leftmostBinX = -12.6f;

    private float rightmostBinX = 12.6f;

    private float m_minTimeBetweenPalletSpawns = 0.5f;

    private float m_maxTimeBetweenPalletSpawns = 1.5f;

    /// <summary>
    /// Scales the next spawn interval; it starts at 2, so early gaps are the longest.
    /// </summary>
    private float m_spawnTimeRangeMultiplier = 2f;

    public override void InitializeMinigame()
    {
        base.InitializeMinigame();
        if (NetSystem.IsServer)
        {
            SpawnPlayers("ForkliftFlingPlayer", null);
        }

        // Drop spots are the children of BoxDropLocations in child order, and that index is the
        // spawn point byte sent over the network.
        Transform boxDropRoot = Root.transform.Find("BoxDropLocations");
        m_boxDropLocations = new Transform[boxDropRoot.childCount];
        m_isBoxDropLocationOccupied = new byte[boxDropRoot.childCount];
        for (int i = 0; i < m_boxDropLocations.Length; i++)
        {
            m_boxDropLocations[i] = boxDropRoot.GetChild(i);
        }

        Transform binsRoot = Root.transform.Find("World/Bins");
        int childCount = binsRoot.childCount;
        m_binLocations = new Transform[childCount];
        for (int j = 0; j < m_binLocations.Length; j++)
        {
            m_binLocations[j] = binsRoot.GetChild(j);
            // Solo mode keeps one bin per player and team mode one per active team; any further
            // bins are hidden.
            if (GameManager.PlayingSoloMode)
            {
                if (j < GameManager.PlayerList.Count)
                {
                    SetupBin(j, GameManager.PlayerList.Count, GameManager.PlayerList[j].Color.uiColor);
                }
                else
                {
                    m_binLocations[j].gameObject.SetActive(value: false);
                }
            }
            else if (j < GameManager.GetActiveGameTeamCount())
            {
                GameTeam gameTeam = GameManager.GetActiveTeams()[j];
                SetupBin(j, GameManager.GetActiveGameTeamCount(), gameTeam.TeamColor.uiColor);
            }
            else
            {
                m_binLocations[j].gameObject.SetActive(value: false);
            }
        }

        for (int k = 0; k < m_prefabPaths.Length; k++)
        {
            // WaitForCompletion blocks until each prefab loads, so m_prefabs is complete and in
            // path order when this method returns.
            AsyncOperationHandle<GameObject> asyncOperationHandle = Addressables.LoadAssetAsync<GameObject>(m_prefabPaths[k]);
            m_palletPrefabHandles.Add(asyncOperationHandle);
            asyncOperationHandle.WaitForCompletion();
            m_prefabs.Add(asyncOperationHandle.Result);
        }
    }

    private void SetupBin(int index, int numberOfBins, Color color)
    {
        MeshRenderer binRenderer = m_binLocations[index].GetComponent<MeshRenderer>();
        // The material is copied so recolouring this bin leaves the material shared by the other
        // bins untouched.
        Material material = new Material(binRenderer.sharedMaterial);
        material.SetColor("_Color", color);
        binRenderer.sharedMaterial = material;
        m_binLocations[index].GetComponentInChildren<Light>().color = color;
        // Bins are spread evenly between the two x limits: with 3 bins, t is 0, 0.5 and 1, giving
        // x of -12.6, 0 and 12.6.
        float x = Mathf.Lerp(leftmostBinX, rightmostBinX, (float)index / (numberOfBins - 1));
        m_binLocations[index].position = new Vector3(x, m_binLocations[index].position.y, m_binLocations[index].position.z);
    }

    public override void StartMinigame()
    {
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145f, 45f), 68f, true, false);
        CreateTimer(UIAnchorType.TopRight, new Vector2(75f, 75f), roundLength);
        base.StartMinigame();
    }

    private void Update()
    {
        // Only the server spawns pallets and ends the round; clients receive spawns through
        // RPCSpawnPallet.
        if (State != MinigameControllerState.Playing || !NetSystem.IsServer)
        {
            return;
        }

        m_timeToNextSpawn -= Time.deltaTime;
        if (m_timeToNextSpawn <= 0f)
        {
            // The interval uses the multiplier from the previous spawn, and the multiplier is then
            // refreshed from the remaining timer. With half the round left it becomes 1.5, making
            // the next gap 0.75 to 2.25 seconds; near the end it nears 1, giving 0.5 to 1.5.
            m_timeToNextSpawn = UnityEngine.Random.Range(m_minTimeBetweenPalletSpawns, m_maxTimeBetweenPalletSpawns) * m_spawnTimeRangeMultiplier;
            m_spawnTimeRangeMultiplier = 1f + ui_timer.time_test / roundLength;
            // The int overload excludes the upper bound, so each spawn produces one or two
            // pallets.
            int palletCount = UnityEngine.Random.Range(1, 3);
            for (int i = 0; i < palletCount; i++)
            {
                SpawnNewPallet();
            }
        }

        if (ui_timer.time_test <= 0f)
        {
            EndRound(1f, 1f, false);
        }
    }

    private void SpawnNewPallet()
    {
        // Tries random drop spots up to 1000 times; if every attempt hits a taken spot, no pallet
        // spawns and the id is not consumed.
        int maxAttempts = 1000;
        int attempts = 0;
        byte locationIndex = 0;
        bool foundFreeLocation = false;
        while (attempts < maxAttempts && !foundFreeLocation)
        {
            locationIndex = (byte)UnityEngine.Random.Range(0, m_boxDropLocations.Length);
            if (m_isBoxDropLocationOccupied[locationIndex] == 0)
            {
                // The spot is claimed with the new id before spawning, so FlingObject can later
                // free it by that id.
                m_isBoxDropLocationOccupied[locationIndex] = m_currentNetworkId;
                foundFreeLocation = true;
            }
            attempts++;
        }

        if (foundFreeLocation)
        {
            bool spawnGold = UnityEngine.Random.Range(0, 100) < m_goldPalletSpawnChance;
            // Gold (index 3) is chosen 15% of the time; otherwise one of the first three prefabs
            // is picked evenly.
            SpawnPallet(spawnGold ? (byte)3 : (byte)UnityEngine.Random.Range(0, 3), locationIndex, m_currentNetworkId);
            m_currentNetworkId++;
        }
    }

    private void SpawnPallet(byte palletPrefabIndex, byte spawnPointIndex, byte netId)
    {
        if (NetSystem.IsServer)
        {
            // The server broadcasts first so clients spawn the same prefab at the same spot with
            // the same id. On clients IsServer is false, so the RPC handler spawns without
            // resending.
            SendRPC("RPCSpawnPallet", NetRPCDelivery.RELIABLE_ORDERED, palletPrefabIndex, spawnPointIndex, netId);
        }

        GameObject obj = Spawn(m_prefabs[palletPrefabIndex], m_boxDropLocations[spawnPointIndex].position, Quaternion.identity);
        ForkliftFlingPallet component = obj.GetComponent<ForkliftFlingPallet>();
        component.Setup(netId, m_palletScores[palletPrefabIndex]);
        // Indexer assignment replaces any earlier pallet under the same id instead of throwing.
        m_allPallets[netId] = component;
    }

    [NetRPC(true, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    private void RPCSpawnPallet(NetPlayer sender, byte palletPrefabIndex, byte spawnPointIndex, byte netId)
    {
        SpawnPallet(palletPrefabIndex, spawnPointIndex, netId);
    }

    public void FlingObject(byte originPlayerId, byte targetObjectId, bool relay)
    {
        // Rejects an origin outside the player list and a target below 8 that is not a valid
        // player index; ids 8 to 15 pass these checks but match no pallet below.
        int playerCount = players.Count();
        if (originPlayerId >= playerCount)
        {
            return;
        }

        if (targetObjectId < 8 && targetObjectId >= playerCount)
        {
            return;
        }

        // relay is false when called from RPCFlingObject, so a received fling is not broadcast
        // again.
        if (relay)
        {
            SendRPC("RPCFlingObject", NetRPCDelivery.RELIABLE_ORDERED, originPlayerId, targetObjectId);
        }

        if (targetObjectId < 8)
        {
            ForkliftFlingPlayer forkliftFlingPlayer = (ForkliftFlingPlayer)players[targetObjectId];
            // A player already in flight is not restarted.
            if (!forkliftFlingPlayer.IsBeingFlung)
            {
                forkliftFlingPlayer.StartBeingFlung();
            }
        }
        else if (m_allPallets.ContainsKey(targetObjectId))
        {
            // The bin index is the player index in solo mode or the team's index among active
            // teams, matching how InitializeMinigame set up the bins.
            int i = originPlayerId;
            if (GameManager.PlayingTeamMode)
            {
                GamePlayer originPlayer = GameManager.GetPlayerAt(originPlayerId);
                if (originPlayer == null)
                {
                    return;
                }

                GameTeam gameTeam = originPlayer.GameTeam;
                i = GameManager.GetActiveTeams().IndexOf(gameTeam);
            }

            if (i < 0 || i >= m_binLocations.Length)
            {
                return;
            }

            // Frees the pallet's drop spot. On clients the occupancy array is never filled, so the
            // lookup there returns -1.
            int locationIndex = Array.IndexOf(m_isBoxDropLocationOccupied, targetObjectId);
            if (locationIndex != -1)
            {
                m_isBoxDropLocationOccupied[locationIndex] = 0;
            }

            ForkliftFlingPallet forkliftFlingPallet = m_allPallets[targetObjectId];
            // The score goes to the flinging player even in team mode. Removing the id afterwards
            // makes a repeated fling of the same pallet a no-op.
            players[originPlayerId].Score += forkliftFlingPallet.Score;
            forkliftFlingPallet.AnimateTowardsBin(m_binLocations[i]);
            m_allPallets.Remove(targetObjectId);
        }
    }

    [NetRPC(true, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
    private void RPCFlingObject(NetPlayer sender, byte originPlayerId, byte targetNetId)
    {
        FlingObject(originPlayerId, targetNetId, relay: false);
    }

    private void DestroyPallet(ForkliftFlingPallet pallet)
    {
        UnityEngine.Object.Destroy(pallet.gameObject);
    }

    public override void ReleaseMinigame()
    {
        base.ReleaseMinigame();
        for (int i = 0; i < m_palletPrefabHandles.Count; i++)
        {
            Addressables.Release(m_palletPrefabHandles[i]);
        }

        // Cleared after release, so a second call releases nothing.
        m_palletPrefabHandles.Clear();
    }
}
