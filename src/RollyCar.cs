using UnityEngine;

/// <summary>
/// A small car driven by a rolling rigidbody (this object): the stick pushes the ball along the
/// body's facing and turns the body (root), which follows the ball at RootPositionOffset.
/// </summary>
public class RollyCar : MonoBehaviour
{
    public Rigidbody rb;
    /// <summary>The visible body of the car.</summary>
    public Transform root;
    /// <summary>Pushing force of the drive.</summary>
    public float speed = 40f;
    /// <summary>Turning speed, in degrees per second.</summary>
    public float turnSpeed = 180f;
    public AudioSource engineSource;
    [SerializeField]
    private Vector3 m_rootPositionOffset = Vector3.zero;

    private bool m_engineOn;

    public Vector3 RootPositionOffset => m_rootPositionOffset;

    public bool EngineOn => m_engineOn;

    /// <summary>
    /// One physics step of driving. A joystick steers towards the stick's direction; keys turn
    /// with horizontal and drive with vertical. Nothing moves unless playable.
    /// </summary>
    public void DoUpdate(float vertical, float horizontal, bool isJoystick, bool playable)
    {
        if (playable)
        {
            Vector3 push;
            if (isJoystick)
            {
                Vector3 stick = new Vector3(horizontal, 0f, vertical);
                push = Vector3.ClampMagnitude(stick, 1f);
                if (stick.sqrMagnitude > 0.01f)
                {
                    Quaternion facing = Quaternion.LookRotation(stick.normalized, Vector3.up);
                    root.rotation = Quaternion.RotateTowards(root.rotation, facing, turnSpeed * Time.fixedDeltaTime);
                }
            }
            else
            {
                root.Rotate(0f, horizontal * turnSpeed * Time.fixedDeltaTime, 0f, Space.World);
                push = root.forward * vertical;
            }
            rb.AddForce(push * speed, ForceMode.Acceleration);
        }
        root.position = transform.position + m_rootPositionOffset;
    }

    /// <summary>Starts or stops the engine sound.</summary>
    public void SetEngine(bool on)
    {
        if (on == m_engineOn)
        {
            return;
        }
        m_engineOn = on;
        if (engineSource != null)
        {
            if (on)
            {
                engineSource.Play();
            }
            else
            {
                engineSource.Stop();
            }
        }
    }
}
