using System;
using UnityEngine;

/// <summary>
/// Moves a character through its CharacterController: accelerates towards the input direction
/// (relative to the forward vector), decelerates without input, applies gravity and jumps, and
/// tilts the model along the ground slope.
/// </summary>
public class CharacterMover : MonoBehaviour
{
    [Header("Movement")]
    public float maxSpeed = 8f;
    public float acceleration = 60f;
    public float deceleration = 60f;
    public float airAcceleration = 30f;
    public float airDeceleration = 10f;
    public bool allowFastMove;
    public float fastMoveMaxSpeed = 12f;

    [Header("Gravity and jumping")]
    public bool useGravity = true;
    public float gravity = -20f;
    public int maxJumps = 1;
    public float jumpVelocity = 8f;
    /// <summary>Seconds after leaving the ground in which a jump still counts as from the ground.</summary>
    public float jumpLeewayTime = 0.15f;
    public AudioClip jumpSound;
    public float jumpVolume = 0.5f;

    [Header("Slope")]
    public float slopeAdjustMax = 30f;
    public float slopeAdjustMin = 5f;
    public LayerMask slopeAdjustLayerMask;
    public float playerScale = 1f;

    /// <summary>Adds the caller's own forces to the velocity each step.</summary>
    public ActionRef<Vector3> ApplyCustomForces;
    /// <summary>Fired when the character jumps.</summary>
    public event Action OnJump;

    private CharacterController m_controller;
    private Vector3 m_velocity;
    private Vector3 m_forward = Vector3.forward;
    private Vector2 m_inputAxis;
    private Vector2 m_movementAxis;
    private bool m_grounded = true;
    private float m_lastGroundedTime;
    private int m_jumpsUsed;
    private bool m_bufferedJump;

    public Vector3 Velocity
    {
        get { return m_velocity; }
        set { m_velocity = value; }
    }
    public bool Grounded => m_grounded;
    public float LastGroundedTime => m_lastGroundedTime;
    /// <summary>The input axis of the last step.</summary>
    public Vector2 InputAxis => m_inputAxis;
    /// <summary>The horizontal direction moved in during the last step, in world x and z.</summary>
    public Vector2 MovementAxis => m_movementAxis;

    private CharacterController Controller
    {
        get
        {
            if (m_controller == null)
            {
                m_controller = GetComponent<CharacterController>();
            }
            return m_controller;
        }
    }

    public void SetForwardVector(Vector3 forward)
    {
        m_forward = forward;
    }

    public void SetVelocity(Vector3 velocity)
    {
        m_velocity = velocity;
    }

    public void ClearBufferedJump()
    {
        m_bufferedJump = false;
    }

    public void ResetMover()
    {
        m_velocity = Vector3.zero;
        m_inputAxis = Vector2.zero;
        m_movementAxis = Vector2.zero;
        m_jumpsUsed = 0;
        m_bufferedJump = false;
    }

    /// <summary>
    /// Works out the new velocity from the input over dt seconds.
    /// </summary>
    public void CalculateVelocity(CharacterMoverInput input, float dt)
    {
        m_inputAxis = Vector2.ClampMagnitude(input.axis, 1f);

        Vector3 right = Vector3.Cross(Vector3.up, m_forward).normalized;
        Vector3 forward = new Vector3(m_forward.x, 0f, m_forward.z).normalized;
        Vector3 wish = (right * m_inputAxis.x + forward * m_inputAxis.y) * maxSpeed;
        Vector3 horizontal = new Vector3(m_velocity.x, 0f, m_velocity.z);

        float rate;
        if (wish.sqrMagnitude > 0f)
        {
            rate = m_grounded ? acceleration : airAcceleration;
        }
        else
        {
            rate = m_grounded ? deceleration : airDeceleration;
        }
        horizontal = Vector3.MoveTowards(horizontal, wish, rate * dt);
        m_movementAxis = horizontal.sqrMagnitude > 0.0001f ? new Vector2(horizontal.x, horizontal.z).normalized : Vector2.zero;

        float vertical = m_velocity.y;
        if (useGravity)
        {
            vertical += gravity * dt;
        }

        if (input.jump)
        {
            m_bufferedJump = true;
        }
        if (m_bufferedJump)
        {
            bool fromGround = m_grounded || Time.time - m_lastGroundedTime <= jumpLeewayTime;
            if (!fromGround && m_jumpsUsed == 0)
            {
                // Walked off an edge: the jump from the ground is gone.
                m_jumpsUsed = 1;
            }
            if ((fromGround && maxJumps > 0) || m_jumpsUsed < maxJumps)
            {
                if (fromGround)
                {
                    m_jumpsUsed = 0;
                }
                m_jumpsUsed++;
                vertical = jumpVelocity;
                m_grounded = false;
                OnJump?.Invoke();
            }
            m_bufferedJump = false;
        }

        m_velocity = new Vector3(horizontal.x, vertical, horizontal.z);
        ApplyCustomForces?.Invoke(ref m_velocity);
    }

    /// <summary>
    /// Moves the character by the velocity over dt seconds and finds whether it stands on ground.
    /// </summary>
    public void DoMovement(float dt)
    {
        Vector3 start = transform.position;
        if (Controller != null && Controller.enabled)
        {
            CollisionFlags flags = Controller.Move(m_velocity * dt);
            m_grounded = (flags & CollisionFlags.Below) != 0 || Controller.isGrounded;
        }
        else
        {
            transform.position = start + m_velocity * dt;
            m_grounded = false;
        }

        if (m_grounded)
        {
            m_lastGroundedTime = Time.time;
            m_jumpsUsed = 0;
            if (m_velocity.y < 0f)
            {
                m_velocity.y = 0f;
            }
        }
    }

    /// <summary>
    /// CalculateVelocity and DoMovement in one step.
    /// </summary>
    public void Move(CharacterMoverInput input, float dt)
    {
        CalculateVelocity(input, dt);
        DoMovement(dt);
    }

    /// <summary>
    /// Tilts the character towards the slope of the ground below it, within slopeAdjustMin and
    /// slopeAdjustMax degrees.
    /// </summary>
    public void SmoothSlope()
    {
        RaycastHit hit;
        if (m_grounded && Physics.Raycast(transform.position + Vector3.up * 0.1f * playerScale, Vector3.down, out hit, 1f * playerScale, slopeAdjustLayerMask))
        {
            float angle = Vector3.Angle(hit.normal, Vector3.up);
            if (angle >= slopeAdjustMin && angle <= slopeAdjustMax)
            {
                Quaternion tilt = Quaternion.FromToRotation(Vector3.up, hit.normal);
                transform.rotation = Quaternion.Slerp(transform.rotation, tilt * Quaternion.Euler(0f, transform.eulerAngles.y, 0f), 10f * Time.deltaTime);
            }
        }
    }
}
