/*
 * Runs a settings-driven minigame on top of MinigameController. InitializeMinigame loads settings
 * from the published workshop mod, or defaults when none is found, clamps them into the round
 * fields, sets up cameras and spawns players on the server. StartMinigame builds the score, health
 * and timer UI. Update, on the server and only while playing, ends the round when an enabled end
 * condition is met. ModResetRound then either shows results or respawns everyone, while RoundEnded
 * and BuildResults apply the placement rule. Item pickups and drops are applied locally and
 * mirrored to peers through paired RPC methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;
public class SimpleModController : MinigameController
{
    // Public vars
    public int pointsToWin;
    /// <summary>
    /// The round ends once alive players in solo mode, or alive teams in team mode, drop to this
    /// count or below. InitializeMinigame clamps it.
    /// </summary>
    public int minPlayersAlive;
    public GameObject m_healthBarPrefab;

    [Header("Camera Settings")]
    [SerializeField]
    private GameObject m_topDownCameraPrefab;




    #region Private Variables
    // Private Variables
    MinigameMod m_mod;                              // Holds the mod for this minigame, if it has been uploaded to the workshop
    MinigameModSettings m_modSettings;              // Holds all the mods settings

    private SimpleModControllerSettings m_controllerSettings; // Holds settings specific to this controller
    private SimpleModPlayerSettings m_playerSettings;       // Holds settings specific to the player
    /// <summary>
    /// Holds the Time.time at which each player was first seen dead, indexed like players. A value
    /// of -1 means no death has been recorded yet.
    /// </summary>
    private List<float> m_timePlayerDied = new List<float>();

    GameObject m_camObject;
    Camera m_cam;
    ReflectionProbe m_reflectionProbe;

    /// <summary>
    /// These delays are passed to EndRound for point, elimination and finish endings, while the
    /// timer ending passes 1 and 1 directly.
    /// </summary>
    private float m_roundResetDelay = 1f;
    private float m_roundStartDelay = 2.0f;
    #endregion
    #region Properties

    public SimpleModControllerSettings ControllerSettings => m_controllerSettings;
    public SimpleModPlayerSettings PlayerSettings => m_playerSettings;
    /// <summary>
    /// These read m_controllerSettings, which is set in InitializeMinigame; OnDestroy and
    /// ReleaseMinigame null-check it before reading IsThirdPerson.
    /// </summary>
    public bool IsTopDownNonTwinStick => this.m_controllerSettings.ChosenPlayerType == SimpleModPlayerType.TopDown;
    public bool IsThirdPerson => this.m_controllerSettings.ChosenPlayerType == SimpleModPlayerType.ThirdPerson;
    public bool IsTopDownTwinStick => this.m_controllerSettings.ChosenPlayerType == SimpleModPlayerType.TwinStick;
    public bool IsUsingFollowCamera => m_playerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.Follow;
    public bool IsUsingFollowAllCamera => m_playerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.FollowAll;

    public bool IsStaticCamera => m_playerSettings.topDownCameraMode == SimpleModPlayerTopDownCameraMode.Static;
    /// <summary>
    /// EndConditions is tested with HasFlag, so several conditions can be active at once, and
    /// Update checks each one on its own.
    /// </summary>
    public bool EndOnRemainingPlayers => m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.RemainingPlayersAlive);

    /// <summary>
    /// Both counters are reset in ModResetRound. DeadPlayers is also cleared in StartNewRound and
    /// sets the LastManStanding bonus in RoundEnded.
    /// </summary>
    public int FinishedPlayers { get; set; }
    public int DeadPlayers { get; set; }
    public Camera StaticCamera => m_cam;
    public ReflectionProbe ReflectionProbe
    {
        get
        {
            // The probe is looked up lazily under Root and cached. It stays null while Root is
            // null, so the next read retries the lookup.
            if (m_reflectionProbe == null && Root != null) m_reflectionProbe = Root.GetComponentInChildren<ReflectionProbe>();
            return m_reflectionProbe;
        }
    }
    #endregion
    #region Life Cycle Events
    public override void InitializeMinigame()
    {
        // Sets standard downward gravity; OnDestroy sets the same value again when the controller
        // goes away.
        Physics.gravity = new Vector3(0f, -9.81f, 0f);

        // Find mod, if any.  This would mean that we are playing a minigame that
        // has been successfully uploaded to the workshop and has been published.
        m_mod = WorkshopController.Instance.GetModWithWorkshopID(GameManager.CurrentMinigameDef.publishedFileId) as MinigameMod;
        // A mod is found only for a published workshop minigame; otherwise fresh default settings
        // are used.
        if (m_mod != null)
        {
            m_modSettings = m_mod.GetModSettings() as MinigameModSettings;
        }
        else
        {
            m_modSettings = new MinigameModSettings();
        }

        m_controllerSettings = m_modSettings.SimpleMinigameSettings;
        m_playerSettings = m_modSettings.SimpleModPlayerSettings;

        // Grab our Settings from m_modSettings
        if (m_modSettings != null)
        {
            this.roundLength = m_modSettings.SimpleMinigameSettings.RoundDuration;
            // Clamps out-of-range settings rather than rejecting them, so a duration of 2000
            // becomes 1200 and 2 becomes 5.
            this.roundLength = Mathf.Clamp(this.roundLength, 5f, 1200f);

            this.rounds = m_modSettings.SimpleMinigameSettings.NumberOfRounds;
            // Rounds are kept between 1 and 20, and ModResetRound compares the round counter
            // against this value.
            this.rounds = Mathf.Clamp(this.rounds, 1, 20);

            this.pointsToWin = m_controllerSettings.PointsToWin;
            this.pointsToWin = Mathf.Clamp(this.pointsToWin, 0, 1000000);

            this.minPlayersAlive = m_modSettings.SimpleMinigameSettings.MinPlayersAlive;

            // The spawn type is fixed to PortalAbove whatever the settings say.
            this.spawnType = PlayerSpawnType.PortalAbove;
            this.music = m_modSettings.SimpleMinigameSettings.Music;
            this.musicVolume = m_modSettings.SimpleMinigameSettings.MusicVolume;
            this.ambience = m_modSettings.SimpleMinigameSettings.Ambience;
            this.ambienceVolume = m_modSettings.SimpleMinigameSettings.AmbienceVolume;
            GameManager.CurrentMinigameDef.pointsVisibleInUI = m_modSettings.SimpleMinigameSettings.ShowPlayerScore;
            GameManager.CurrentMinigameDef.hidePlayerPointsInTeamMode = m_modSettings.SimpleMinigameSettings.OnlyShowCombinedTeamScoreInTeams;
        }

        // Find and disable all cameras
        FindAllCameras();

        // The conflict is only logged, and setup continues with both modes applied.
        if (IsThirdPerson && IsUsingFollowCamera) {
            Debug.LogError("ThirdPersonCamera and FollowCamera are both active. This is not supposed to happen.");
        }

        // These modes supply their own view, so every camera FindAllCameras collected is switched
        // off.
        if (IsThirdPerson || IsUsingFollowCamera) {
            // If our camera mode is third person, we dont want to use the map cameras, so deactivate all of them.
            foreach(Camera cam in minigameCameras) {
                cam.gameObject.SetActive(false);
            }
        }

        if (IsTopDownNonTwinStick || IsTopDownTwinStick) {
            if (!IsUsingFollowCamera) {
                // Top-down modes without a follow camera get a camera from the prefab, parented to
                // this controller. Its offset and pitch come from the player settings, and it is
                // added to minigameCameras.
                m_camObject = GameObject.Instantiate(m_topDownCameraPrefab, Vector3.zero, Quaternion.identity);
                m_camObject.transform.SetParent(this.transform, true);
                m_cam = m_camObject.GetComponentInChildren<Camera>();
                m_cam.transform.localPosition = m_playerSettings.GetCameraPositionOffset();
                m_cam.transform.localRotation = Quaternion.Euler(PlayerSettings.topDownCameraViewAngle, 0f, 0f);
                minigameCameras.Add(m_cam);
            }
        }

        if (EditorSystem.Instance != null) {
            // The editor's audio listener is turned off so it does not run alongside the minigame;
            // OnDestroy turns it back on.
            EditorSystem.Instance.m_audioListener.gameObject.SetActive(false);
        }

        if(IsUsingFollowAllCamera) {
            // The move distances are doubled when passed to CameraFollow, so a maxXMoveDist of 10
            // gives 20.
            this.transform.gameObject.GetComponent<CameraFollow>().SetArea(PlayerSettings.topDownCamerafollowAllAreaRect, PlayerSettings.maxXMoveDist * 2, PlayerSettings.maxZMoveDist * 2);
        }

        // Spawn players
        if (NetSystem.IsServer)
        {
            // Only the server spawns players, and clients receive them through the networked
            // spawn.
            SpawnPlayers("SimpleModPlayer", null);
        }

        // The upper bound is the player count minus one, so with 4 players the value stays within
        // 1 to 3. A setting of 0 becomes 1, and the round ends with one survivor.
        this.minPlayersAlive = Mathf.Clamp(this.minPlayersAlive, 1, this.players.Count-1);

        for (int i = 0; i < players.Count; i++)
        {
            // Adds one -1 entry per player so Update can index this list the same way as players.
            m_timePlayerDied.Add(-1);
        }

        FindSpawnPoints();
    }
    public override void StartMinigame()
    {
        //Sets up the score display
        //If you want to change the anchor/offset/size the score display uses modify the parameters below
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145, 45), 68f, true, false);
        SetScoreTextUpdateSettings(30, 1);
        if (m_playerSettings.useHealth)
        {
            foreach (var player in players)
            {
                // The cast assumes every spawned player is a SimpleModPlayer, as spawned under
                // that name above.
                SimpleModPlayer modplayer = (SimpleModPlayer)player;
                SetPlayerHealthUI((int)player.GamePlayer.GlobalID, (int)modplayer.CurHealth, (int)modplayer.MaxHealth);
            }
            for (int i = 0; i < GameManager.GetPlayerCount(); i++)
            {
                // Health bars start hidden in the score UI, so they are found with includeInactive
                // set to true and switched on for each player slot.
                uiScore[i].GetComponentInChildren<MinigameUIHealthBar>(true).gameObject.SetActive(true);
            }
            if (GameManager.PlayingTeamMode)
            {
                for (int i = 0; i < GameManager.GetActiveGameTeamCount(); i++)
                {
                    if (uiScoreTeam[i] != null)
                    {
                        uiScoreTeam[i].ForceEnableHealthBarHeight();
                    }
                }
            }
        }

        // ui_timer exists only when the Timer condition is set, and StartNewRound touches it under
        // the same check.
        if (m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.Timer)) {
            //Sets up a timer for the round, if the time runs out the round is ended
            //If you want to modify the position of the timer modify the parameters below
            this.CreateTimer(UIAnchorType.TopRight, new Vector2(75, 75), this.RoundLength);
        }

        // Add any other initialization to be done when the minigame starts up
        base.StartMinigame();
    }
    // Start is called before the first frame update
    public void Start()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {
        // End conditions are judged only by the server and only during play, so clients never end
        // rounds themselves.
        if (this.State == MinigameControllerState.Playing && NetSystem.IsServer)
        {
            if (m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.Timer) && this.TimeRemaining <= 0.0f) {
                // The timer ending waits 1 second both before reset and before the next start,
                // unlike the other endings.
                EndRound(1f, 1f, false);
            }
            
            if (m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.ObtainPoints))
            {
                foreach (var player in this.players)
                {
                    // Any single player reaching the target ends the round; with pointsToWin at
                    // 50, a player on 50 points triggers it.
                    if (player.Score >= pointsToWin)
                    {
                        EndRound(m_roundResetDelay, m_roundStartDelay, false);
                    }
                }
            }

            if (EndOnRemainingPlayers)
            {
                if (GameManager.PlayingSoloMode)
                {
                    // Eliminations count only when respawning is off, since with respawn on nobody
                    // stays dead.
                    if (!m_playerSettings.respawnEnabled)
                    {
                        int alivePlayers = 0;
                        for (int i = 0; i < players.Count; i++)
                        {
                            if (players[i].IsDead)
                            {
                                // Only the first check after a death stores the time, so later
                                // frames keep the original value.
                                if (m_timePlayerDied[i] < 0)
                                {
                                    m_timePlayerDied[i] = Time.time;
                                }
                            }
                            else
                            {
                                alivePlayers++;
                            }
                        }
                        // For example, with 4 players and minPlayersAlive 1, the round ends when a
                        // single player is left.
                        if (alivePlayers <= minPlayersAlive)
                        {
                            EndRound(m_roundResetDelay, m_roundStartDelay, false);
                        }
                    }
                    
                }
                if (GameManager.PlayingTeamMode)
                {
                    // Collects each distinct team that still has at least one living member.
                    List<GameTeam> aliveTeams = new List<GameTeam>();
                    if (!m_playerSettings.respawnEnabled)
                    {
                        for (int i = 0; i < players.Count; i++)
                        {
                            if (players[i].IsDead)
                            {
                                if (m_timePlayerDied[i] < 0)
                                {
                                    m_timePlayerDied[i] = Time.time;
                                }
                            }
                            else
                            {
                                GameTeam team = players[i].GamePlayer.GameTeam;
                                if (!aliveTeams.Contains(team)) {
                                    aliveTeams.Add(team);
                                }
                            }
                        }
                        // With minPlayersAlive 1, two surviving teams keep the round going, and a
                        // single surviving team ends it.
                        if (aliveTeams.Count <= minPlayersAlive)
                        {
                            EndRound(m_roundResetDelay, m_roundStartDelay, false);
                        }
                    }
                    
                }
            }

            // The round ends only when every player has finished.
            if (m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.FinishMinigame) && FinishedPlayers >= players.Count) {
                EndRound(m_roundResetDelay, m_roundStartDelay, false);
            }
        }
    }
    #endregion
    #region RoundLifeCycleEvents
    public override void ResetRound()
    {
        ModResetRound();
    }

    /// <summary>
    /// Runs after each round. It advances the counter and either moves to the score screen or
    /// respawns everyone for the next round.
    /// </summary>
    public void ModResetRound() {
        //If we have a timer, hide it because the round is over
        if (this.ui_timer != null)
        {
            this.ui_timer.Hide();
        }

        DeadPlayers = 0;
        FinishedPlayers = 0;

        this.round++;
        // The counter is raised first, so with rounds at 3 the third reset brings it to 3 and the
        // results are shown.
        if (this.round >= this.rounds)
        {
            if (NetSystem.IsServer)
            {
                // Only the server opens the result screen, but every peer switches to the
                // score-screen state.
                GameManager.ShowResultScreen();
            }

            this.controllerState = MinigameControllerState.ShowScoreScreen;
        }
        else
        {
            Vector3[] spawnPositions = null;
            Quaternion[] spawnRotations = null;

            // Fills both arrays by ref with one position and rotation per player, and the loop
            // below indexes them by player.
            ModPlayerSpawn.DetermineInitialSpawnPoints(GameManager.GetPlayerCount(), ref spawnPositions, ref spawnRotations, m_modSpawnPoints);

            for (int i = 0; i < GameManager.GetPlayerCount(); ++i)
            {
                SimpleModPlayer player = (SimpleModPlayer)this.players[i];
                //Teleports the clients back to spawn
                if (player.IsOwner) {
                    // Only the owning peer drops and destroys carried items, so each item is
                    // handled once.
                    player.DropAndDestroyAllItems();
                }
                player.TeleportPlayer(spawnPositions[i], spawnRotations[i]);
                player.ResetPlayer();
                player.ResetFinished();

            }
            this.controllerState = MinigameControllerState.RoundStartWait;
        }

        // Disable all gameplay while we are on the score screen
        for (int i = 0; i < this.players.Count; i++)
        {
            // Players are deactivated in both branches, on the score screen and while waiting for
            // the next round to start.
            this.players[i].Deactivate();
        }
    }
    public override void OnPlayersReady()
    {
        base.OnPlayersReady();

        // The reflection probe is rendered once players are ready, into a texture obtained from
        // EditorSystem.
        if (ReflectionProbe != null)
        {
            ReflectionProbe.RenderProbe(EditorSystem.GetOrCreateModSceneProbeTexture());
        }

        if (IsThirdPerson) {
            // Input capture is turned on for third person and turned off again in OnDestroy and
            // ReleaseMinigame.
            GameManager.CaptureInput = true;
        }
    }
    public void OnDestroy()
    {
        if (m_controllerSettings != null && IsThirdPerson)
        {
            GameManager.CaptureInput = false;
        }

        // Restores the global state that InitializeMinigame changed: gravity, input capture, the
        // created camera and the editor audio listener. It also hides the main directional light.
        Physics.gravity = new Vector3(0f, -9.81f, 0f);
        if(ModLightingSettings.MainDirectionalLight != null)
        {
            ModLightingSettings.MainDirectionalLight?.gameObject.SetActive(false);
        }

        if (m_camObject != null)
        {
            Destroy(m_camObject);
        }

        if (EditorSystem.Instance != null) {
            EditorSystem.Instance.m_audioListener.gameObject.SetActive(true);
        }
    }
    public void OnDisable()
    {
        if (m_camObject != null)
        {
            // The created top-down camera follows this component's enabled state, and OnEnable
            // turns it back on.
            m_camObject.SetActive(false);
        }
    }
    public void OnEnable()
    {
        if(m_camObject != null)
        {
            m_camObject.SetActive(true);
        }
    }
    public override void RoundEnded()
    {
        // Every player is marked as between rounds and deactivated before scoring, and
        // StartNewRound clears the mark.
        for (int i = 0; i < players.Count; i++) {
            ((SimpleModPlayer)players[i]).SetBetweenRounds(true);
            players[i].Deactivate();
        }


        if(NetSystem.IsServer && m_controllerSettings.PlacementCondition == SimpleMinigamePlacementCondition.LastManStanding)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (!players[i].IsDead)
                {
                    // Survivors earn 10 points per dead player plus 10, so with 3 dead each
                    // survivor gets 40.
                    int score = 10 * (DeadPlayers + 1);
                    // The score is capped at short.MaxValue (32767) so the short field cannot
                    // overflow.
                    if ((players[i].Score + score) >= short.MaxValue) {
                        players[i].Score = (short)short.MaxValue;
                    } else {
                        players[i].Score += (short)score;
                    }
                }
            }
        }

        base.RoundEnded();
    }

    public override void RoundStarting()
    {
        base.RoundStarting();
    }
    //This is called when a new round starts, modify it here
    public override void StartNewRound()
    {
        //Show the timer again
        DeadPlayers = 0;

        if (m_controllerSettings.EndConditions.HasFlag(SimpleMinigameEndCondition.Timer)) {
            // The timer is shown again and refilled to the full round length each round.
            this.ui_timer.Show();
            this.TimeRemaining = this.RoundLength;
        }

        for (int i = 0; i < players.Count; i++) {
            ((SimpleModPlayer)players[i]).SetBetweenRounds(false);
        }
        base.StartNewRound();
    }
    public override void BuildResults()
    {
        var endCondition = m_controllerSettings.PlacementCondition;

        switch (endCondition)
        {
            case SimpleMinigamePlacementCondition.MostPoints:
                break;
            case SimpleMinigamePlacementCondition.LeastPoints:
                for (int i = 0; i < players.Count; i++)
                {
                    // Negating scores reverses the ranking, so scores of 5 and 12 become -5 and
                    // -12 and the lower original score places higher. This case returns without
                    // calling base.BuildResults.
                    players[i].GamePlayer.MinigameScore = -players[i].Score;
                }
            return;
            case SimpleMinigamePlacementCondition.LastManStanding:
                break;
            case SimpleMinigamePlacementCondition.FinishOrder:
                break;
        }


        base.BuildResults();
    }
    
    public override void ReleaseMinigame()
    {
        if (m_controllerSettings != null && IsThirdPerson)
        {
            GameManager.CaptureInput = false;
        }

        base.ReleaseMinigame();
    }

    public override bool HasLoadedLocally()
    {
        return base.HasLoadedLocally();
    }

    public override void UpdateBase()
    {
        base.UpdateBase();
    }

    public override void OnSpawnPlayers()
    {
        base.OnSpawnPlayers();
    }

    /// <summary>
    /// Passes the mod's respawn points and the caller's seed to ModPlayerSpawn, which writes the
    /// result into position and rotation.
    /// </summary>
    public void DetermineRespawnPoint(ref Vector3 position, ref Quaternion rotation, int playerIndex, int seed) {
        ModPlayerSpawn.DetermineRespawnPoint(ref position, ref rotation, playerIndex, m_modRespawnPoints, seed);
    }
    #endregion

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    public void RPCGiveItem(NetPlayer sender, short playerID, int itemNetID)
    {
        // The item and player are resolved from their network ids; if either lookup fails, nothing
        // happens.
        NetworkID itemObj = GameManager.Board.GetNetworkObject(itemNetID);

        if(itemObj == null || itemObj.TargetBehaviour == null)
        {
            return;
        }

        ModItem item = itemObj.TargetBehaviour as ModItem;
        SimpleModPlayer player = GetPlayerInSlot(playerID) as SimpleModPlayer;

        if(item != null && player != null)
        {
            // Passing relay false applies the change without sending the RPC again, so peers do
            // not echo it back.
            GiveItem(player, item, false);
        }
    }

    public void GiveItem(SimpleModPlayer player, ModItem item, bool relay = true)
    {
        // The change is applied locally first, and when relay is true the same change is sent to
        // the other peers.
        player.GiveItem(item);

        if (relay)
        {
            // Sends the player's slot as a short and the item's network id, the form RPCGiveItem
            // resolves on arrival.
            this.SendRPC(nameof(this.RPCGiveItem), NetRPCDelivery.RELIABLE_ORDERED, new object[]{
            (short)player.OwnerSlot,
            item.GetNetID()
            });
        }
    }



    [NetRPC(true, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
    public void RPCDropItem(NetPlayer sender, short playerID, int itemNetID, Vector3 startPos, Vector3 velocity, bool destroy)
    {
        NetworkID itemObj = GameManager.Board.GetNetworkObject(itemNetID);

        if (itemObj == null || itemObj.TargetBehaviour == null)
        {
            // A missing item is logged and skipped rather than treated as an error.
            Debug.LogWarning($"Could not drop item, item with id {itemNetID} does not exist");
            return;
        }

        ModItem item = itemObj.TargetBehaviour as ModItem;
        SimpleModPlayer player = GetPlayerInSlot(playerID) as SimpleModPlayer;

        if (item != null && player != null)
        {
            // Passing relay false applies the drop locally without sending it on again.
            DropItem(player, item, startPos, velocity, destroy, false);
        }
    }

    public void DropItem(SimpleModPlayer player, ModItem item, Vector3 startPos, Vector3 velocity, bool destroy, bool relay = true)
    {
        // The drop is applied locally, then sent to peers with the same start position, velocity
        // and destroy flag so every copy ends up in the same state.
        player.DropItem(item, startPos, velocity, destroy);

        if (relay)
        {
            this.SendRPC(nameof(RPCDropItem), NetRPCDelivery.RELIABLE_ORDERED, new object[] {
                (short)player.OwnerSlot,
                item.GetNetID(),
                startPos,
                velocity,
                destroy
            });
        }
    }
}
