/*
 * Drives one player's watermelon in a band-stacking minigame: each band moves up and down the
 * melon along a sine path, and the player or an AI releases it to score points based on how close
 * to the melon's middle it lands. Update spawns a band after a short wait and advances
 * m_bandPlacementProgress at the speed of the band's colour. It then positions and scales the band
 * through SetBandPosition and reads input only on the owning machine. ReleaseRubberBand runs on
 * every machine, either locally from input or remotely through RPCReleaseRubberBand with the
 * owner's progress. Only the server adds score, and once PointsToWin is reached it calls
 * ExplodeMelon locally and sends it to the others by RPC. Audio clips load asynchronously in Awake
 * and are released in OnDestroy.
 */
using System.Collections.Generic;
using WELLAVIO.Net;
using UnityEngine;
using I2.Loc;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;

public class RiskyRubberbandsPlayer : CharacterBase
{
    /// <summary>
    /// Holds every band released so far, so that ExplodeMelon can hide them together with the
    /// melon.
    /// </summary>
    readonly List<RiskyRubberbandsBand> m_allRubberBands = new List<RiskyRubberbandsBand>();

    [SerializeField] private GameObject m_rubberBandPrefab;
    [Header("Watermelon")]
    [SerializeField] private Transform m_watermelon;
    /// <summary>
    /// First child of m_watermelon, found in Awake. Spawned bands are parented to it and the shake
    /// tweens target it, so the bands shake along with the melon.
    /// </summary>
    private Transform m_watermelonSizeShake;
    /// <summary>
    /// SetBandPosition samples this curve with 0 at the top or bottom of the melon and 1 at its
    /// vertical middle.
    /// </summary>
    [SerializeField] private AnimationCurve m_watermelonWidth;

    /// <summary>
    /// The melon reaches this scale when Score is 100; SquishMelonAndBands lerps toward it.
    /// </summary>
    [SerializeField] private Vector3 m_squishedWatermelonScale;

    [SerializeField] private ParticleSystem m_explosionParticleSystem;
    [SerializeField] private GameObject m_juiceProjector;
    [SerializeField] private ParticleSystem m_excellentBandPlacementParticleSystem;

    private Vector3 m_originalWatermelonScale;

    /// <summary>
    /// Position within one sine cycle over [0,1). Each band starts at 0.25, the top of the melon,
    /// and 0.75 is the bottom.
    /// </summary>
    private float m_bandPlacementProgress = 0.25f;
    private RiskyRubberbandsBand m_currentRubberBand;
    private RiskyRubberbandsController m_minigameController;

    /// <summary>
    /// A band's height is sin(2π·progress) times this, so bands move between -0.24 and +0.24 in
    /// local space.
    /// </summary>
    private readonly float m_halfMelonHeight = 0.24f;
    private readonly float m_melonCenterWidth = 0.9f;
    private readonly float m_minPoints = 0;
    private readonly float m_maxPoints = 3;
    /// <summary>
    /// Added when a placement rounds to m_maxPoints, which makes a perfect placement worth 5
    /// instead of 3.
    /// </summary>
    private readonly short m_bonusPointsForPerfect = 2;
    private float m_bandMoveSpeed = 0.5f;
    /// <summary>
    /// Countdown before a newly spawned band appears and starts moving.
    /// </summary>
    private float m_scaledBandAddDelay = 0;

    private readonly float m_unscaledBandAddDelay = 0.3f;
    private readonly float m_maxWaitBeforeNextBand = 0.25f;
    /// <summary>
    /// Countdown after a release before the next band is spawned.
    /// </summary>
    private float m_waitBeforeNextBand;

    /// <summary>
    /// Position in the controller's band sequence; it picks each new band's colour and speed.
    /// </summary>
    private int m_bandIndex = 0;

    private bool m_hasMelonExploded = false;

    private bool m_isMelonShaking = false;
    private bool m_isMelonShakingViolently;
    /// <summary>
    /// Score thresholds at which Update starts the gentle shake and then the fast one.
    /// </summary>
    private readonly int m_pointsForShakingMelon = 50;
    private readonly int m_pointsForViolentlyShakingMelon = 100;

    //bad design? I don't care.
    readonly float[] m_bandSpeedsPerColor = new float[] { 0.4f, 0.8f, 1.0f, 1.2f, 1.5f, 2.0f };

    /// <summary>
    /// Every addressable load started in Awake is kept here so that OnDestroy can release each one.
    /// </summary>
    readonly List<AsyncOperationHandle<AudioClip>> m_audioHandles = new List<AsyncOperationHandle<AudioClip>>();

    readonly List<AudioClip> m_explosionSounds = new();
    readonly List<AudioClip> m_bandSnapSounds = new();

    void Awake()
    {
        // Two explosion clips and four snap clips (suffixes 1 to 4) load asynchronously, and the
        // callbacks fill the lists as each load completes.
        AsyncOperationHandle<AudioClip> handle = Addressables.LoadAssetAsync<AudioClip>("Sounds/rubber-band-explode");
        m_audioHandles.Add(handle);
        handle.Completed += AddExplosionSound;
        handle = Addressables.LoadAssetAsync<AudioClip>("Assets/Sound/SFX/GoreHeadExplode6_Soniss.wav");
        m_audioHandles.Add(handle);
        handle.Completed += AddExplosionSound;

        for (int i = 1; i < 5; i++)
        {
            handle = Addressables.LoadAssetAsync<AudioClip>("Sounds/rubber-band-snap" + i);
            m_audioHandles.Add(handle);
            handle.Completed += AddBandSound;
        }

        m_watermelonSizeShake = m_watermelon.GetChild(0);
        // The localized feedback strings are fetched once here and reused by ReleaseRubberBand.
        m_perfectText = LocalizationManager.GetTranslation("Perfect");
        m_goodText = LocalizationManager.GetTranslation("Good");
        m_okText = LocalizationManager.GetTranslation("OK");
    }

    void AddExplosionSound(AsyncOperationHandle<AudioClip> handle)
    {
        // Each callback unsubscribes itself and skips a null result, so the lists hold only loaded
        // clips.
        handle.Completed -= AddExplosionSound;
        if (handle.Result != null)
            m_explosionSounds.Add(handle.Result);
    }

    void AddBandSound(AsyncOperationHandle<AudioClip> handle)
    {
        handle.Completed -= AddBandSound;
        if (handle.Result != null)
            m_bandSnapSounds.Add(handle.Result);
    }

    void PlayBandReleaseSound()
    {
        // Random.Range with ints excludes the upper bound, so any loaded snap clip can be picked.
        // Only the local human owner hears it at full volume; other players' bands play at 0.2.
        AudioSystem.PlayOneShot(m_bandSnapSounds[Random.Range(0, m_bandSnapSounds.Count)], volume: (IsOwner && !GamePlayer.IsAI) ? 1f : 0.2f);
    }

    //We need to cache this since the player can quit the game while bands are spawned on screen
    float m_remainingAIWaitTime;
    /// <summary>
    /// Set once the current AI delay has run down, and reset by GetRandomAiPlacementRange after
    /// each AI release.
    /// </summary>
    bool m_hasWaitedForRandomWaitTime;

    string m_perfectText;
    string m_goodText;
    string m_okText;

    /// <summary>
    /// Odds of the AI aiming for each point value, in the order -1, 0, 1, 2, 3; each table sums to
    /// 1.
    /// </summary>
    readonly float[] m_easyPlacementOdds =
    {
        0.4f,  //-1
        0.1f,  //0
        0.25f, //1
        0.15f, //2
        0.1f,  //3
    };

    readonly float[] m_normalPlacementOdds =
    {
        0.30f, //-1
        0.1f,  //0
        0.2f,  //1
        0.3f, //2
        0.1f,  //3
    };

    readonly float[] m_hardPlacementOdds =
    {
        0.15f,  //-1
        0.05f,  //0
        0.15f, //1
        0.5f,  //2
        0.15f,  //3
    };

    /// <summary>
    /// Minimum and maximum of the AI's delay after it reaches its goal zone. Minimum equals
    /// maximum, so the delay is a fixed 0.05, 0.02 or 0.01 seconds.
    /// </summary>
    Vector2 m_easyAIplacementOffsetRange = new(0.05f, 0.05f);
    Vector2 m_normalAIplacementOffsetRange = new(0.02f, 0.02f);
    Vector2 m_hardAIplacementOffsetRange = new(0.01f, 0.01f);

    /// <summary>
    /// The score the AI waits for. -1 never equals a result of GetPointsFromPlacementProgress, so
    /// with that goal the AI lets the band cycle until the progress wraps and the goal is rerolled.
    /// </summary>
    float m_aiGoal = -1;
    /// <summary>
    /// True means the AI releases in the first half of the cycle (progress ≤ 0.5); false means the
    /// second half.
    /// </summary>
    bool m_aiPlaceOnWayDown = true;

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();
        // The cast requires the active minigame to be this controller; registering here lets the
        // controller track this player.
        m_minigameController = (RiskyRubberbandsController)GameManager.Minigame;

        m_minigameController.AddPlayer(this);

        // Cached as the starting point for SquishMelonAndBands.
        m_originalWatermelonScale = m_watermelon.localScale;
    }

    void Update()
    {
        if (m_hasMelonExploded)
            return;

        //Make the melon shake once it's dangerous
        if (Score >= m_pointsForShakingMelon && m_isMelonShaking == false)
        {
            // Checked every frame. The first branch fires once, when Score passes 50. The else-if
            // runs only on later frames, after shaking is set, so a jump past 100 starts the
            // gentle shake one frame before the violent one.
            m_isMelonShaking = true;

            m_watermelonSizeShake.LeanScaleX(1.02f, 0.3f).setEaseShake().setLoopCount(-1);
            m_watermelonSizeShake.LeanScaleZ(1.02f, 0.3f).setEaseShake().setLoopCount(-1);
        }
        else if (Score >= m_pointsForViolentlyShakingMelon && m_isMelonShakingViolently == false)
        {
            m_isMelonShakingViolently = true;

            // The gentle looping tweens must be cancelled before the faster, wider ones start on
            // the same object.
            LeanTween.cancel(m_watermelonSizeShake.gameObject);
            m_watermelonSizeShake.LeanScaleX(1.04f, 0.12f).setEaseShake().setLoopCount(-1);
            m_watermelonSizeShake.LeanScaleZ(1.04f, 0.12f).setEaseShake().setLoopCount(-1);
        }


        // The shaking above still updates while the game is not playable or the player is dead;
        // the band logic below does not.
        if (m_minigameController.Playable == false || IsDead)
            return;

        //if there is no rubber band yet, spawn one
        if (m_currentRubberBand == null)
        {
            // Only a release sets m_waitBeforeNextBand, so the first band spawns immediately.
            if (m_waitBeforeNextBand > 0)
            {
                m_waitBeforeNextBand -= Time.deltaTime;
                return;
            }

            SpawnNewRubberBand();

            // Each new band gets a fresh AI goal.
            if (player.IsAI)
                RollAIGoal();
        }

        // SpawnNewRubberBand returns early after the explosion, which leaves no band.
        if (m_currentRubberBand == null)
            return;

        //Wait for a small delay to make sure the client has the right time to add new bands
        if (m_scaledBandAddDelay > 0)
            m_scaledBandAddDelay -= Time.deltaTime;

        if (m_scaledBandAddDelay <= 0)
        {
            m_currentRubberBand.Show();

            // Example: a colour speed of 0.5 completes one full up-and-down cycle in 2 seconds.
            m_bandPlacementProgress += Time.deltaTime * m_bandMoveSpeed;

            // Captured after the step but before the wrap, so a lower value after the modulo means
            // the cycle restarted: 0.98 plus 0.04 gives 1.02, which wraps to 0.02.
            float previousBandPlacementProgress = m_bandPlacementProgress;
            m_bandPlacementProgress %= 1;

            if (player.IsAI && previousBandPlacementProgress > m_bandPlacementProgress)
                RollAIGoal();
            //We reset the progress value, which means that we are back at the bottom of the watermelon, aka. that is where AIs should roll

            SetBandPosition(m_bandPlacementProgress);

            // Only the owning machine reads input; other machines release through
            // RPCReleaseRubberBand.
            if (IsOwner)
                GetPlayerInput();
        }
    }

    void GetPlayerInput()
    {
        if (GamePlayer.IsAI)
            DoAI();
        else
            DoHumanPlayerInput();
    }

    void DoHumanPlayerInput()
    {
        // With no active controller, or a non-joystick controller, the release button is
        // UseItemShoot; joysticks use Accept.
        if (player.RewiredPlayer.controllers.GetLastActiveController() == null)
        {
            //Using UseItemShoot as accept? Doesn't really make sense, just doing this to avoid the softlock
            if (GamePlayer.RewiredPlayer.GetButtonDown(InputActions.UseItemShoot))
                ReleaseRubberBand(m_bandPlacementProgress);
        }
        else if (player.RewiredPlayer.controllers.GetLastActiveController().type == Rewired.ControllerType.Joystick)
        {
            if (GamePlayer.RewiredPlayer.GetButtonDown(InputActions.Accept))
                ReleaseRubberBand(m_bandPlacementProgress);
        }
        else
        {
            if (GamePlayer.RewiredPlayer.GetButtonDown(InputActions.UseItemShoot))
                ReleaseRubberBand(m_bandPlacementProgress);
        }
    }

    //Roll the points the AI aims for with its next band, based on its difficulty
    void RollAIGoal()
    {
        if (!player.IsAI)
            return; //don't be this useless

        float[] oddsToUse = null;
        if (player.Difficulty == BotDifficulty.Easy)
            oddsToUse = m_easyPlacementOdds;
        else if (player.Difficulty == BotDifficulty.Normal)
            oddsToUse = m_normalPlacementOdds;
        else if (player.Difficulty == BotDifficulty.Hard)
            oddsToUse = m_hardPlacementOdds;

        // Cumulative pick: with the easy table, a roll of 0.45 passes 0.4 (value -1) and falls
        // within 0.5, giving goal 0. Once a value matches, later entries also pass the test, but
        // value stops increasing, so the goal stays at the first match. A goal of 3 becomes 5 to
        // match the perfect score.
        float roll = Random.Range(0.0f, 1.0f);
        float offset = 0.0f;
        float value = -1;

        foreach (float odd in oddsToUse)
        {
            offset += odd;

            if (roll <= offset)
            {
                m_aiGoal = value;

                if (m_aiGoal == m_maxPoints)
                    m_aiGoal += m_bonusPointsForPerfect;
            }
            else
            {
                value++;
            }
        }

        // Coin flip deciding which half of the cycle the AI releases in.
        m_aiPlaceOnWayDown = Random.Range(0, 2) == 0;
    }

    void DoAI()
    {
        // Releases only when the current progress would score exactly the goal and lies in the
        // chosen half of the cycle.
        if (GetPointsFromPlacementProgress(m_bandPlacementProgress) != m_aiGoal || m_aiPlaceOnWayDown != m_bandPlacementProgress <= 0.5f)
            return;

        // The delay counts down only on frames spent in the goal zone and carries over between
        // bands. It starts at 0, so the first in-zone frame releases.
        if (!m_hasWaitedForRandomWaitTime)
        {
            m_remainingAIWaitTime -= Time.deltaTime;
            if (m_remainingAIWaitTime <= 0)
                m_hasWaitedForRandomWaitTime = true;
        }

        if (!m_hasWaitedForRandomWaitTime)
            return;

        ReleaseRubberBand(m_bandPlacementProgress);
        // Sets the delay for the next band.
        GetRandomAiPlacementRange();
    }

    void GetRandomAiPlacementRange()
    {
        if (player.Difficulty == BotDifficulty.Easy)
            m_remainingAIWaitTime = Random.Range(m_easyAIplacementOffsetRange.x, m_easyAIplacementOffsetRange.y);
        else if (player.Difficulty == BotDifficulty.Normal)
            m_remainingAIWaitTime = Random.Range(m_normalAIplacementOffsetRange.x, m_normalAIplacementOffsetRange.y);
        else if (player.Difficulty == BotDifficulty.Hard)
            m_remainingAIWaitTime = Random.Range(m_hardAIplacementOffsetRange.x, m_hardAIplacementOffsetRange.y);

        m_hasWaitedForRandomWaitTime = false;
    }

    [NetRPC(true, NetRPCSecurity.OWNER, NetRPCSecurity.ALL)]
    public void RPCReleaseRubberBand(NetPlayer sender, float placementProgress)
    {
        // Replays a remote owner's release using the owner's placement progress rather than this
        // machine's.
        ReleaseRubberBand(placementProgress);
    }

    private void SetBandPosition(float placementProgress)
    {
        // Example at progress 0.3: widthProgress is 0.05, section is 1 (odd), and widthProp is
        // 0.2. At 0.5, section 2 is even and widthProp is 1. So widthProp is 0 at the top and
        // bottom and 1 at mid-height.
        float widthProgress = placementProgress % 0.25f;

        int section = (int)(placementProgress / 0.25f);

        float widthProp = 4 * (section % 2 == 0 ? 0.25f - widthProgress : widthProgress);

        float width = m_watermelonWidth.Evaluate(widthProp);
        width *= m_melonCenterWidth;
        width += Mathf.Lerp(0, 0.1f, Score / (float)m_minigameController.PointsToWin); //make the band width protrude a lot more in the middle once score has progressed (makes it easier at higher placements)

        m_currentRubberBand.transform.localScale = new Vector3(width, 1, width);

        // This is the same sine that GetPointsFromPlacementProgress uses, so the score follows the
        // band's height.
        float y = Mathf.Sin(Mathf.PI * 2 * placementProgress);

        Vector3 pos = m_currentRubberBand.transform.localPosition;
        pos.y = y * m_halfMelonHeight;

        m_currentRubberBand.transform.localPosition = pos;
    }

    private void ReleaseRubberBand(float placementProgress)
    {
        Debug.Log("<color=lime>Player " + player.Name + " released band</color>");

        //This should not happen anymore, but safety net
        if (m_currentRubberBand == null)
        {
            Debug.Log("<color=red>Current band is null, client must have fallen behind slightly. Quickly spawn and place to catch up and stay in sync.</color>");
            // Spawning here gives the rest of the method a band that this machine had not yet
            // created.
            SpawnBandObject();
            PlaySpawnBandPlayerAnimation();
        }

        playerAnim.Animator.speed = 1;
        playerAnim.Animator.SetTrigger("ReleaseBand");

        PlayBandReleaseSound();

        // Called before the server adds pointsToAdd below, so the squish reflects the score before
        // this release.
        SquishMelonAndBands();

        // The possible results are 0, 1, 2 and 5.
        short pointsToAdd = GetPointsFromPlacementProgress(placementProgress);

        if (pointsToAdd == (m_maxPoints + m_bonusPointsForPerfect))
        {
            //Do some kind of cool effect for perfect placement
            m_excellentBandPlacementParticleSystem.Play();
        }

        // World position for the feedback text, 0.15 units to the left of the band.
        Vector3 size = m_currentRubberBand.transform.position + Vector3.left * 0.15f;

        // A score of 5 shows Perfect, 2 shows Good, and 0 or 1 shows OK.
        if (pointsToAdd == m_maxPoints + m_bonusPointsForPerfect)
            GameManager.UIController.SpawnWorldText(m_perfectText, size, 2f, WorldTextType.SwiftShootersExcellent, 0, m_minigameController.MinigameCamera);
        else if (pointsToAdd >= 2)
            GameManager.UIController.SpawnWorldText(m_goodText, size, 2f, WorldTextType.SwiftShootersGood, 0, m_minigameController.MinigameCamera);
        else if (pointsToAdd < 2)
            GameManager.UIController.SpawnWorldText(m_okText, size, 2f, WorldTextType.SwiftShootersBad, 0, m_minigameController.MinigameCamera);

        // Only the server changes Score and decides the explosion; clients receive the explosion
        // through RPCExplodeMelon.
        if (NetSystem.IsServer)
        {
            Score += pointsToAdd;

            if (Score >= m_minigameController.PointsToWin)
            {
                SendRPC(nameof(RPCExplodeMelon), NetRPCDelivery.RELIABLE_ORDERED);
                ExplodeMelon();
            }
        }

        //Only the player owner sends the RPC
        if (IsOwner)
            SendRPC(nameof(RPCReleaseRubberBand), NetRPCDelivery.RELIABLE_ORDERED, placementProgress);

        //We need to set the band position right away so that AIs and the client/host don't need to overshoot the last placement
        SetBandPosition(placementProgress);

        // The band is positioned at the release progress before it is stored and cleared. Progress
        // then resets to the top, and a 0.25 s pause runs before Update spawns the next band.
        m_allRubberBands.Add(m_currentRubberBand);
        m_currentRubberBand = null;
        m_bandIndex++;

        m_bandPlacementProgress = 0.25f;

        m_waitBeforeNextBand = m_maxWaitBeforeNextBand;
    }

    private void SquishMelonAndBands()
    {
        // Vector3.Lerp clamps its factor, so the melon is halfway squished at 50 points and fully
        // squished from 100 points on.
        m_watermelon.localScale = Vector3.Lerp(m_originalWatermelonScale, m_squishedWatermelonScale, Score / 100f);
    }

    void SpawnBandObject()
    {
        // The colour index from the controller's sequence also indexes m_bandSpeedsPerColor, so it
        // must be below 6.
        int colorIndex = m_minigameController.GetBandAtIndex(m_bandIndex);
        m_bandMoveSpeed = m_bandSpeedsPerColor[colorIndex];

        // Parented to the shaking child so the band follows the melon's shake and squish.
        m_currentRubberBand = Instantiate(m_rubberBandPrefab, m_watermelonSizeShake).GetComponent<RiskyRubberbandsBand>();
        m_currentRubberBand.SetColor(colorIndex);
    }

    void PlaySpawnBandPlayerAnimation()
    {
        // The spawn animation plays at twice the band speed, so faster bands are added faster.
        playerAnim.Animator.speed = m_bandMoveSpeed * 2;
        playerAnim.Animator.SetTrigger("AddBand");
    }

    private void SpawnNewRubberBand()
    {
        if (m_hasMelonExploded)
            return;

        SpawnBandObject();
        // The appear delay is 0.3 divided by the speed: a speed of 0.4 gives 0.75 s, and 2.0 gives
        // 0.15 s.
        PlaySpawnBandPlayerAnimation();

        //Slower bands need more time to add the first band
        m_scaledBandAddDelay = m_unscaledBandAddDelay * (1 / m_bandMoveSpeed);
    }

    [NetRPC(true, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    public void RPCExplodeMelon(NetPlayer sender)
    {
        // Runs on clients when the server's ReleaseRubberBand reaches the winning score.
        ExplodeMelon();
    }

    private void ExplodeMelon()
    {
        Debug.Log("<color=lime>Player " + GamePlayer.Name + " added enough bands and died of melon.</color>");

        // Plays the first two loaded explosion clips, the second at 0.3 volume.
        AudioSystem.PlayOneShot(m_explosionSounds[0]);
        AudioSystem.PlayOneShot(m_explosionSounds[1],0.3f);

        m_watermelon.gameObject.SetActive(false);

        foreach (RiskyRubberbandsBand band in m_allRubberBands)
            band.gameObject.SetActive(false);

        m_explosionParticleSystem.Play();

        m_juiceProjector.SetActive(true);

        // Stops Update and SpawnNewRubberBand from doing anything further for this player.
        m_hasMelonExploded = true;

        playerAnim.Animator.speed = 1;
        playerAnim.Animator.SetTrigger("Death");
    }

    short GetPointsFromPlacementProgress(float placementProgress)
    {
        // Example: progress 0.5 gives y 0 and pointProgress 1, so 3 points are raised to 5.
        // Progress 0.25 or 0.75 gives |y| of 1 and 0 points. A |y| of 0.5 gives 1.5, which
        // RoundToInt rounds to 2.
        float y = Mathf.Sin(Mathf.PI * 2 * placementProgress);
        float pointProgress = 1 - Mathf.Abs(y); //an arc from 0 to 1 to 0

        short score = (short)Mathf.RoundToInt(m_minPoints + pointProgress * (m_maxPoints - m_minPoints));

        if (score == m_maxPoints)
            score += m_bonusPointsForPerfect;

        return score;
    }

    void OnDestroy()
    {
        // Each handle started in Awake is released here once.
        foreach (AsyncOperationHandle<AudioClip> handle in m_audioHandles)
            Addressables.Release(handle);
    }

    /// <summary>
    /// Name tag settings: a screen-space tag with no UI offset and a fixed world offset.
    /// </summary>
    public override Vector3 GetPlayerNameTagUIOffset()
    {
        return Vector3.zero;
    }

    public override UIPlayerNameTagType GetPlayerNameTagType()
    {
        return UIPlayerNameTagType.ScreenSpace;
    }

    public override Vector3 GetPlayerNameTagWorldOffset()
    {
        return new Vector3(0, -0.58f, -1.1f);
    }
}
