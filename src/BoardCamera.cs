using UnityEngine;

/// <summary>
/// The board's camera: it follows the tracked object (the player whose turn it is) from the angle
/// and distance of the board's camera settings, easing toward it.
/// </summary>
public class BoardCamera : MonoBehaviour
{
    /// <summary>
    /// Not re-read when changed directly: the offset only changes in Awake and SetupCameraSettings.
    /// </summary>
    public float cameraDistance = 13f;
    public Vector3 moveDampener = Vector3.one;
    public float speed = 5f;
    public float lookAheadDistance = 1f;
    public Vector3 moveMinimum = Vector3.zero;
    public float maxSpeed = 20f;
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private float m_viewAngle = 37.5f;
    private Transform m_trackedObject;
    private Vector3 m_trackOffset;
    private Camera m_cam;

    public Transform TrackedObject
    {
        get { return m_trackedObject; }
    }

    public Vector3 TrackOffset
    {
        get { return m_trackOffset; }
    }

    public Camera Cam
    {
        get
        {
            if (m_cam == null)
            {
                m_cam = GetComponentInChildren<Camera>();
            }
            return m_cam;
        }
    }

    /// <summary>
    /// Takes the board mod's camera settings: perspective or orthographic, angle, field of view,
    /// distance and size.
    /// </summary>
    public void SetupCameraSettings(BoardModCameraSettings settings)
    {
        m_viewAngle = settings.CameraViewAngle;
        cameraDistance = settings.CameraDistance;
        if (Cam != null)
        {
            Cam.orthographic = settings.CameraMode == 1;
            Cam.fieldOfView = settings.CameraFov;
            Cam.orthographicSize = settings.CameraSize;
        }
        // Angle and distance are set first, because the offset is built from them.
        UpdateOffset();
    }

    public void SetTrackedObject(Transform target)
    {
        m_trackedObject = target;
    }

    private void UpdateOffset()
    {
        // Sits behind and above the target on the view angle. With 37.5° and 13, y = sin 37.5° ×
        // 13 ≈ 7.91 and z = −cos 37.5° × 13 ≈ −10.31.
        m_trackOffset = new Vector3(0f, Mathf.Sin(Mathf.Deg2Rad * m_viewAngle) * cameraDistance, -Mathf.Cos(Mathf.Deg2Rad * m_viewAngle) * cameraDistance);
    }

    private void Awake()
    {
        UpdateOffset();
    }

    private void LateUpdate()
    {
        if (m_trackedObject == null)
        {
            return;
        }
        Vector3 target = m_trackedObject.position + m_trackOffset;
        Vector3 delta = target - transform.position;
        // Stays put only while all three axes are under their minimum. One axis over it moves the
        // camera on every axis.
        if (Mathf.Abs(delta.x) < moveMinimum.x && Mathf.Abs(delta.y) < moveMinimum.y && Mathf.Abs(delta.z) < moveMinimum.z)
        {
            return;
        }
        // Clamped to 0..1 so a long frame never steps past the target.
        float t = curve.Evaluate(Mathf.Clamp01(speed * Time.deltaTime));
        Vector3 step = Vector3.Scale(delta * t, moveDampener);
        // At most maxSpeed × deltaTime per frame, whatever the curve gives.
        step = Vector3.ClampMagnitude(step, maxSpeed * Time.deltaTime);
        transform.position += step;
        // Only set on frames the camera moves.
        transform.rotation = Quaternion.Euler(m_viewAngle, 0f, 0f);
    }
}
