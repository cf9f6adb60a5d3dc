using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// A Speed Demon player: runs around the arena (top-down, like TopDownMinigamePlayer) and scores
/// a point for every metre it runs while the round is played. AI players run to random points of
/// the arena's navigation mesh that the controller picks.
/// </summary>
public class SpeedDemonPlayer : Movement
{
    /// <summary>Metres run per point.</summary>
    public float metresPerPoint = 1f;

    private SpeedDemonController m_minigameController;
    private float m_distanceRun;
    private Vector3 m_lastPosition;
    private Vector3 m_aiTarget;
    private bool m_hasAITarget;

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();

        m_minigameController = (SpeedDemonController)GameManager.Minigame;
        m_minigameController.AddPlayer(this);
        // Starting from the spawn point keeps the first frame from counting the jump from wherever
        // the object was before.
        m_lastPosition = transform.position;
    }

    public void Awake()
    {
        InitializeController();
    }

    private void Update()
    {
        if (isDead) return;
        UpdateController();
    }

    protected override void DoMovement()
    {
        CharacterMoverInput input;
        if (!player.IsAI)
        {
            Vector2 axis = new Vector2(player.RewiredPlayer.GetAxis(InputActions.Horizontal), player.RewiredPlayer.GetAxis(InputActions.Vertical));
            input = new CharacterMoverInput(axis, false);
        }
        else
        {
            input = GetAIInput();
        }

        // Input is zeroed while the round is not playable or polling is off. Pausing stops humans
        // only, so AI players keep running.
        input.NullInput(!m_minigameController.Playable || (GameManager.IsGamePaused && !player.IsAI) || !GameManager.PollInput);
        m_characterMover.CalculateVelocity(input, Time.deltaTime);
        m_characterMover.DoMovement(Time.deltaTime);

        if (m_characterMover.MovementAxis != Vector2.zero)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(new Vector3(m_characterMover.MovementAxis.x, 0f, m_characterMover.MovementAxis.y), Vector3.up), 1500f * Time.deltaTime);
        }

        if (m_minigameController.Playable)
        {
            Vector3 moved = transform.position - m_lastPosition;
            // Only horizontal distance counts, so jumping and falling score nothing.
            moved.y = 0f;
            m_distanceRun += moved.magnitude;
            if (m_distanceRun >= metresPerPoint)
            {
                // Whole points are scored and the remainder carries over. 2.7 m at 1 m per point
                // gives 2 points and keeps 0.7 m.
                int points = (int)(m_distanceRun / metresPerPoint);
                m_distanceRun -= points * metresPerPoint;
                // Clamping stops the short score from wrapping round to a negative value.
                Score = (short)Mathf.Min(short.MaxValue, Score + points);
            }
        }
        // The position is tracked even outside play, so distance run between rounds is never
        // counted later.
        m_lastPosition = transform.position;

        velocity.Value = m_characterMover.Velocity;
        netIsGrounded.Value = m_characterMover.Grounded;

        base.DoMovement();
    }

    protected override void UpdateAnimationState(PlayerAnimation playerAnim)
    {
        Vector2 vel = new Vector2(velocity.Value.x, velocity.Value.z);
        playerAnim.Velocity = Mathf.Clamp01(vel.magnitude / m_characterMover.maxSpeed);
        playerAnim.VelocityY = velocity.Value.y;
        // Only the forward animation is used; the body itself is turned to face the movement.
        playerAnim.MovementAxis = playerAnim.Velocity > 0.01f ? Vector2.up : Vector2.zero;
        playerAnim.Grounded = netIsGrounded.Value;
        playerAnim.SetPlayerRotation(rotation.Value);
    }

    /// <summary>
    /// Runs to a random point of the arena; a new point is picked when it is reached.
    /// </summary>
    private CharacterMoverInput GetAIInput()
    {
        Vector3 toTarget = m_aiTarget - transform.position;
        toTarget.y = 0f;
        // A new target is picked on the first call and whenever the player is within 1 m of the
        // old one, measured horizontally.
        if (!m_hasAITarget || toTarget.magnitude < 1f)
        {
            m_aiTarget = m_minigameController.GetRandomNavMeshPoint();
            m_hasAITarget = true;
            toTarget = m_aiTarget - transform.position;
            toTarget.y = 0f;
        }
        // A target on the player's own spot normalises to zero, so the player stands still for
        // that frame.
        Vector2 direction = new Vector2(toTarget.x, toTarget.z).normalized;
        return new CharacterMoverInput(direction, false);
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        // Clearing the carried distance and the target lets a new round start from zero with a
        // fresh AI target.
        m_distanceRun = 0f;
        m_lastPosition = transform.position;
        m_hasAITarget = false;
    }
}
