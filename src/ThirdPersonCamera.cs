using UnityEngine;

/// <summary>
/// Third-person camera of a minigame player: the player's look input turns it around the player
/// (yaw) and tilts it up and down (pitch); the camera sits behind the target at a distance and
/// looks past it. The pitch also tells the animation how far to bend the spine. With aim assist
/// on (a player holding a gun) a joystick's look input is pulled towards the nearest target.
/// </summary>
public class ThirdPersonCamera : MonoBehaviour
{
    public float lookSensitivity = 180f;
    public float minPitch = -60f;
    public float maxPitch = 70f;
    public float distance = 5f;
    public Vector3 targetOffset = new Vector3(0f, 1.5f, 0f);

    private Camera m_camera;
    private CharacterBase m_character;
    private float m_pitch;
    private bool m_useAimAssist;
    private readonly ControllerAimAssist m_aimAssist = new ControllerAimAssist();

    /// <summary>What the camera follows; the player itself unless it spectates another.</summary>
    public Transform PositionalTargetTransform { get; set; }

    /// <summary>The camera's turn around the up axis, in degrees.</summary>
    public float YRotation { get; set; }

    /// <summary>0 looking fully down, 1 looking fully up.</summary>
    public float SpineRotationLerp => Mathf.InverseLerp(minPitch, maxPitch, -m_pitch);

    public bool UseAimAssist => m_useAimAssist;

    /// <summary>
    /// Takes the camera under this player and starts facing the player's way.
    /// </summary>
    public void Setup()
    {
        SetTargetCamera(GetComponentInChildren<Camera>(), transform.eulerAngles.y, distance);
    }

    public void SetTargetCamera(Camera camera)
    {
        m_camera = camera;
        if (PositionalTargetTransform == null)
        {
            PositionalTargetTransform = transform;
        }
    }

    public void SetTargetCamera(Camera camera, float yRotation, float cameraDistance)
    {
        SetTargetCamera(camera);
        YRotation = yRotation;
        distance = cameraDistance;
    }

    public void SetUseAimAssist(bool useAimAssist)
    {
        m_useAimAssist = useAimAssist;
    }

    /// <summary>The direction the camera looks in.</summary>
    public Vector3 GetLookPos()
    {
        return Quaternion.Euler(m_pitch, YRotation, 0f) * Vector3.forward;
    }

    /// <summary>The ray through the middle of the camera's view.</summary>
    public Ray GetScreenPointRay()
    {
        if (m_camera != null)
        {
            return new Ray(m_camera.transform.position, m_camera.transform.forward);
        }
        return new Ray(transform.position + targetOffset, GetLookPos());
    }

    /// <summary>Turns the camera by this frame's look input (with aim assist on a joystick).</summary>
    public void RotateCamera()
    {
        if (m_character == null)
        {
            m_character = GetComponent<CharacterBase>();
        }
        if (m_character == null || m_character.player == null || m_character.player.RewiredPlayer == null)
        {
            return;
        }
        Rewired.Player input = m_character.player.RewiredPlayer;
        Vector2 look = new Vector2(input.GetAxis(InputActions.ThirdPersonLookHorizontal), input.GetAxis(InputActions.ThirdPersonLookVertical));
        float degreesThisFrame = lookSensitivity * Time.deltaTime;

        Rewired.Controller controller = input.controllers.GetLastActiveController();
        if (m_useAimAssist && m_camera != null && controller != null && controller.type == Rewired.ControllerType.Joystick)
        {
            m_aimAssist.Camera = m_camera;
            m_aimAssist.FindAimAssistTarget(m_character);
            look = m_aimAssist.ApplyAimAssistToInput(look, degreesThisFrame, degreesThisFrame);
        }

        YRotation += look.x * degreesThisFrame;
        m_pitch = Mathf.Clamp(m_pitch - look.y * degreesThisFrame, minPitch, maxPitch);
    }

    /// <summary>Places the camera behind its target.</summary>
    public void UpdateCamera()
    {
        if (m_camera == null)
        {
            return;
        }
        Transform target = PositionalTargetTransform != null ? PositionalTargetTransform : transform;
        Quaternion look = Quaternion.Euler(m_pitch, YRotation, 0f);
        Vector3 pivot = target.position + targetOffset;
        m_camera.transform.SetPositionAndRotation(pivot - look * Vector3.forward * distance, look);
    }
}
