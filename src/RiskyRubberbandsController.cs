/*
 * Sets up the arena at round start by showing the four- or eight-player stage and matching camera
 * position and field of view. On the server, it draws a random byte seed, sends it to clients by
 * RPC and spawns the players. Each peer fills the same 32-entry band sequence from that seed.
 * While the round is playing, the server ends it once a player's score reaches the target or the
 * timer runs out.
 */
using System;
using UnityEngine;
using WELLAVIO.Net;

public class RiskyRubberbandsController : MinigameController
{
    readonly short m_pointsToWin = 120;

    /// <summary>
    /// Filled by SetBandOrder with values from 0 to 5, one per slot.
    /// </summary>
    readonly int[] m_rubberBandOrder = new int[32];

    byte m_orderSeed;

    readonly float m_fourPlayerCameraFov = 40f;
    readonly float m_eightPlayerCameraFov = 20f;

    Transform m_cameraParent;

    Transform m_fourPlayerCameraPosition;
    Transform m_eightPlayerCameraPosition;

    GameObject m_eightPlayerStage;
    public short PointsToWin => m_pointsToWin;

    public override void InitializeMinigame()
    {
        base.InitializeMinigame();

        m_cameraParent = minigame_root.transform.Find("CameraParent");

        m_fourPlayerCameraPosition = minigame_root.transform.Find("FourPlayerCameraPosition");
        m_eightPlayerCameraPosition = minigame_root.transform.Find("EightPlayerCameraPosition");

        m_eightPlayerStage = minigame_root.transform.Find("EightPlayerStage").gameObject;

        // Five or more players get the extra stage and the narrower 20-degree view.
        if (GameManager.GetPlayerCount() > 4)
        {
            m_eightPlayerStage.SetActive(true);
            m_cameraParent.position = m_eightPlayerCameraPosition.position;

            m_cameraParent.GetComponentInChildren<Camera>().fieldOfView = m_eightPlayerCameraFov;

        } else
        {
            m_eightPlayerStage.SetActive(false);
            m_cameraParent.position = m_fourPlayerCameraPosition.position;

            m_cameraParent.GetComponentInChildren<Camera>().fieldOfView = m_fourPlayerCameraFov;
        }

        if (NetSystem.IsServer)
        {
            // The int overload of Random.Range excludes its maximum, so the seed is 0 to 255 and
            // fits a byte.
            SetBandOrder((byte)UnityEngine.Random.Range(0, 256));

            SpawnPlayers("RiskyRubberbandsPlayer");
        }

    }

    void SetBandOrder(byte seed)
    {
        // Only the server broadcasts, so clients that arrive here through the RPC do not resend
        // it.
        if (NetSystem.IsServer)
            SendRPC("RPCSetBandOrder", NetRPCDelivery.RELIABLE_ORDERED, seed);

        m_orderSeed = seed;

        // Seeding System.Random with the shared byte lets every peer produce the same sequence
        // without sending all 32 values.
        System.Random rand = new System.Random(seed);

        for (int i=0; i<m_rubberBandOrder.Length; i++)
        {
            m_rubberBandOrder[i] = rand.Next(6);
        }
    }

    public int GetBandAtIndex(int i)
    {
        // Non-negative indices wrap around the array, so index 33 reads slot 1.
        return m_rubberBandOrder[i % m_rubberBandOrder.Length];
    }

    [NetRPC(true, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    void RPCSetBandOrder(NetPlayer sender, byte seed)
    {
        SetBandOrder(seed);
    }

    public override void StartMinigame()
    {
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145, 45), 68f, true, false);
        CreateTimer(UIAnchorType.TopRight, new Vector2(75, 75), roundLength);//Timer

        base.StartMinigame();
    }

    void Update()
    {
        if (State == MinigameControllerState.Playing)
        {
            if (NetSystem.IsServer)
            {
                for (int i=0; i<players.Count; ++i)
                {
                    if (players[i].Score >= m_pointsToWin)
                    {
                        EndRound(1f, 1f, false);
                    }
                }

                // Checked every frame after the score loop, so the round also ends when time
                // expires.
                if (ui_timer.time_test <= 0.0f)
                {
                    EndRound(1f, 1f, false);
                }
            }
        }
    }
}
