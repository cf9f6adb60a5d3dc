using UnityEngine;

/// <summary>
/// Drives a player character's Animator from its movement state (speed, vertical speed, ground,
/// movement direction, spine bend, stun) and fires its one-shot animations. The movement
/// direction travels over the network as one byte: an index into eight directions plus none.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
    public Animator Animator;
    public SkinnedMeshRenderer skinnedRenderer;
    public GameObject capeControllerPrefab;
    public GameObject playerRagdoll;
    public bool spawnCape = true;
    public bool ignoreHat;
    public bool usePlayerRotation = true;
    public float playerRotationSpeed = 720f;
    public float movementLerpSpeed = 10f;
    public float impactVelocity = -10f;
    public float spineYOffset;
    public float spineZOffset;

    [Header("Effects")]
    public bool doFootStepEffects = true;
    public GameObject[] footStepEffects;
    public GameObject[] landEffects;
    public float footStepVolume = 0.5f;
    public bool pointSound;
    public AudioClip[] landSounds;
    public AudioClip[] footStepSounds;

    [SerializeField]
    private Transform[] m_bones = new Transform[0];

    /// <summary>Listeners told of the animation's events (footsteps, landings).</summary>
    public event AnimationEventListener OnAnimationEvent;

    /// <summary>The eight movement directions; index 0 stands for no movement.</summary>
    private static readonly Vector2[] s_movementAxes = new Vector2[]
    {
        Vector2.zero,
        new Vector2(0f, 1f),
        new Vector2(0.7071068f, 0.7071068f),
        new Vector2(1f, 0f),
        new Vector2(0.7071068f, -0.7071068f),
        new Vector2(0f, -1f),
        new Vector2(-0.7071068f, -0.7071068f),
        new Vector2(-1f, 0f),
        new Vector2(-0.7071068f, 0.7071068f)
    };

    private float m_playerRotation;
    private float m_targetRotation;
    private bool m_wasGrounded = true;
    private bool m_idleAnimations = true;

    public float Velocity { get; set; }
    public float VelocityY { get; set; }
    public bool Grounded { get; set; } = true;
    public float SpineRotation { get; set; }
    public bool Stunned { get; set; }
    public Vector2 MovementAxis { get; set; }

    /// <summary>The movement axis as its direction index (see GetMovementAxis).</summary>
    public byte MovementAxisByte
    {
        get { return GetMovementAxis(); }
        // Setting the byte snaps the axis to a unit direction or zero, so any magnitude in the
        // source vector is lost.
        set { MovementAxis = GetMovementAxisFromIndex(value); }
    }

    /// <summary>
    /// The index of the direction nearest to MovementAxis: 0 when it is (nearly) zero.
    /// </summary>
    public byte GetMovementAxis()
    {
        // A sqrMagnitude under 0.01 means a length under 0.1. For example, (0.05, 0.05) gives
        // 0.005, so it reads as index 0 (no movement).
        if (MovementAxis.sqrMagnitude < 0.01f)
        {
            return 0;
        }
        byte best = 1;
        float bestDot = float.MinValue;
        Vector2 axis = MovementAxis.normalized;
        // The loop starts at 1 so the zero entry is never chosen for a real input. Against unit
        // vectors, the largest dot product is the nearest direction. For (0.9, 0.4) normalised to
        // about (0.914, 0.406), index 2 scores about 0.933 and index 3 about 0.914, so 2 wins. The
        // strict > keeps the lower index on a tie.
        for (byte i = 1; i < s_movementAxes.Length; i++)
        {
            float dot = Vector2.Dot(axis, s_movementAxes[i]);
            if (dot > bestDot)
            {
                bestDot = dot;
                best = i;
            }
        }
        return best;
    }

    public Vector2 GetMovementAxisFromIndex(byte index)
    {
        // An index of 9 or more reads as no movement instead of throwing.
        return index < s_movementAxes.Length ? s_movementAxes[index] : Vector2.zero;
    }

    public Transform GetBone(PlayerBone bone)
    {
        // A bone with no entry in m_bones falls back to this object's own transform.
        return (int)bone < m_bones.Length ? m_bones[(int)bone] : transform;
    }

    public void SetPlayerRotation(float rotation)
    {
        m_targetRotation = rotation;
    }

    /// <summary>
    /// Setting the current angle as well stops LateUpdate from turning towards the new angle over
    /// several frames.
    /// </summary>
    public void SetPlayerRotationImmediate(float rotation)
    {
        m_targetRotation = rotation;
        m_playerRotation = rotation;
    }

    public void SetPlayerColor(PlayerColor color)
    {
        if (skinnedRenderer != null)
        {
            // Renderer.material gives this renderer its own copy, so other renderers sharing the
            // material keep their colour.
            skinnedRenderer.material.color = color.skinColor1;
        }
    }

    /// <summary>Colours the skin with the colour, whatever the player's own colour is.</summary>
    public void ForcePlayerColor(Color color)
    {
        if (skinnedRenderer != null)
        {
            skinnedRenderer.material.color = color;
        }
    }

    public void DisableIdleAnimations()
    {
        m_idleAnimations = false;
        if (Animator != null)
        {
            Animator.SetBool("IdleAnimations", false);
        }
    }

    public void FireJumpTrigger() => SetTrigger("Jump");
    public void FirePunchTrigger(bool rightHand) => SetTrigger(rightHand ? "PunchRight" : "PunchLeft");
    public void FireMeleeSwingTrigger() => SetTrigger("MeleeSwing");
    public void FireMeleeStabTrigger() => SetTrigger("MeleeStab");
    public void FireShootTrigger() => SetTrigger("Shoot");
    public void FireDeathTrigger() => SetTrigger("Death");
    public void FireReviveTrigger() => SetTrigger("Revive");

    /// <summary>
    /// Hides the character and puts its ragdoll in its place, flung in the direction. Returns the
    /// ragdoll.
    /// </summary>
    public GameObject SpawnRagdoll(Vector3 direction)
    {
        GameObject ragdoll = Instantiate(playerRagdoll, transform.position, transform.rotation);
        foreach (Rigidbody body in ragdoll.GetComponentsInChildren<Rigidbody>())
        {
            // Every body gets the same velocity, so the direction's length is the launch speed.
            body.velocity = direction;
        }
        if (skinnedRenderer != null)
        {
            SkinnedMeshRenderer ragdollRenderer = ragdoll.GetComponentInChildren<SkinnedMeshRenderer>();
            if (ragdollRenderer != null)
            {
                // The ragdoll reuses this renderer's material, so any colour set on it carries
                // over.
                ragdollRenderer.sharedMaterial = skinnedRenderer.sharedMaterial;
            }
        }
        return ragdoll;
    }

    private void SetTrigger(string name)
    {
        if (Animator != null)
        {
            Animator.SetTrigger(name);
        }
    }

    private void LateUpdate()
    {
        if (usePlayerRotation)
        {
            // MoveTowardsAngle takes the shorter way round. At 720 degrees per second and 1/60 s
            // per frame, it turns at most 12 degrees per frame.
            m_playerRotation = Mathf.MoveTowardsAngle(m_playerRotation, m_targetRotation, playerRotationSpeed * Time.deltaTime);
        }

        // Land fires once, on the frame Grounded turns true. m_wasGrounded starts true, so a fresh
        // character does not land on its first frame.
        if (Grounded && !m_wasGrounded)
        {
            OnAnimationEvent?.Invoke(PlayerAnimationEvent.Land);
        }
        m_wasGrounded = Grounded;

        if (Animator != null)
        {
            Animator.SetFloat("Velocity", Velocity);
            Animator.SetFloat("VelocityY", VelocityY);
            Animator.SetBool("Grounded", Grounded);
            Animator.SetBool("Stunned", Stunned);
            Animator.SetFloat("MovementX", MovementAxis.x);
            Animator.SetFloat("MovementY", MovementAxis.y);
            Animator.SetFloat("SpineRotation", SpineRotation);
            // This is written every frame, so a false from DisableIdleAnimations is not
            // overwritten by the Animator's own default.
            Animator.SetBool("IdleAnimations", m_idleAnimations);
        }
    }
}
