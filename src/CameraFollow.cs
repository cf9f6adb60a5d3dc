/*
 * Moves the camera rig toward a point worked out from the average position of tracked characters
 * and transforms, staying close to where it started. FixedUpdate smooths each character's
 * position. CalculateTarget averages the live targets and turns that average into an offset from
 * the start position, using either a circle rule or a rectangle rule. Update eases the rig toward
 * that result, and adding a target snaps the rig straight to it. Awake must run first, because
 * later calculations read the start position and the child camera it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class CameraFollow : MonoBehaviour
{
    //Private vars for moving the camera to target transform
    private readonly List<CharacterBase> m_targetCharacters = new List<CharacterBase>();
    private readonly List<Transform> m_targetTransforms = new List<Transform>();
    private readonly List<Vector3> m_targetCharacterLerpPos = new List<Vector3>();
    private Vector3 m_lastTarget = Vector3.zero;

    [FormerlySerializedAs("sphere_radius")][SerializeField] private float m_sphereRadius = 35;

    [FormerlySerializedAs("sphere_max_move_dist")] [SerializeField]
    private float m_sphereMaxMoveDist = 3;

    [FormerlySerializedAs("follow_type")] [SerializeField] private CameraFollowType m_followType = CameraFollowType.Square;

    [FormerlySerializedAs("x_max_move_dist")] [SerializeField]
    private float m_maxXMoveDist = 3;

    [FormerlySerializedAs("z_max_move_dist")] [SerializeField]
    private float m_maxZMoveDist = 3;

    [FormerlySerializedAs("min_x")] [SerializeField]
    private float m_minX = -10;

    [FormerlySerializedAs("max_x")] [SerializeField]
    private float m_maxX = 10;

    [FormerlySerializedAs("min_z")] [SerializeField]
    private float m_minZ = -10;

    [FormerlySerializedAs("max_z")] [SerializeField]
    private float m_maxZ = 10;

    private void Awake()
    {
        // The starting position is the anchor for every result, so the camera only ever moves
        // within a bounded offset of it.
        m_startPosition = transform.position;
        m_camera = GetComponentInChildren<Camera>();
    }

    private void Update()
    {
        m_lastTarget = CalculateTarget();
        // A zero target is treated as having no target, and the rig stays where it is.
        if (transform.position != m_lastTarget && m_lastTarget != Vector3.zero)
        {
            const float base_lerp = 0.6f;
            // Easing is frame-rate independent: after T seconds, 0.6^T of the gap remains, so
            // about 40% of the gap is closed in one second.
            transform.position = Vector3.Lerp(transform.position, m_lastTarget, 1 - Mathf.Pow(base_lerp, Time.deltaTime));
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < m_targetCharacters.Count; i++)
        {
            if (m_targetCharacters[i] != null && (!m_targetCharacters[i].IsDead || m_followDeadPlayers))
            {
                // Each fixed step covers 40% of the remaining distance to the character.
                m_targetCharacterLerpPos[i] = Vector3.Lerp(m_targetCharacterLerpPos[i], m_targetCharacters[i].transform.position, 0.4f);
            }
        }
    }

    /// <summary>
    /// The rect's y range is applied to world Z.
    /// </summary>
    public void SetArea(Rect area, float maxXMoveDist, float maxZMoveDist)
    {
        m_maxXMoveDist = maxXMoveDist;
        m_maxZMoveDist = maxZMoveDist;
        m_minX = area.xMin;
        m_maxX = area.xMax;
        m_minZ = area.yMin;
        m_maxZ = area.yMax;
    }

    private Vector3 CalculateTarget()
    {
        int count = m_targetCharacters.Count + m_targetTransforms.Count;
        Vector3 target = Vector3.zero;
        if (count != 0)
        {
            for (int i = 0; i < m_targetCharacters.Count; i++)
            {
                // ignore despawned/dead players
                if (m_targetCharacters[i] != null && (!m_targetCharacters[i].IsDead || m_followDeadPlayers))
                {
                    target += m_targetCharacterLerpPos[i];
                }
                else
                {
                    // Skipped targets are left out of the divisor so they don't pull the average
                    // toward the origin.
                    count--;
                }
            }

            for (int i = 0; i < m_targetTransforms.Count; i++)
            {
                // ignore despawned targets
                if (m_targetTransforms[i] != null)
                {
                    target += m_targetTransforms[i].position;
                }
                else
                {
                    count--;
                }
            }

            // If every target was skipped, the previous target is kept.
            if (count == 0) return m_lastTarget;
            target /= count;
        }

        var result = m_startPosition;

        if (m_followType == CameraFollowType.Circle)
        {
            //Calculate where the camera ray hits the map
            Ray cameraCenterRay = m_camera.ScreenPointToRay(new Vector3(m_camera.pixelWidth / 2f, m_camera.pixelHeight / 2f, 0f));
            // This solves for the distance along the centre ray at which it reaches the target's
            // height.
            float t = (target.y - m_startPosition.y) / cameraCenterRay.direction.y;
            var cameraHitPos = m_startPosition+cameraCenterRay.direction * t;
            
            // Sphere lerp
            var dist = Vector3.Distance(cameraHitPos, target);
            
            // For example, a distance of 17.5 with radius 35 gives 0.5 × 3 = 1.5 units, and any
            // distance at or beyond the radius gives the full move distance.
            var possibleDist = Mathf.Clamp(dist / m_sphereRadius, 0f, 1f) * m_sphereMaxMoveDist;
            var dir = (target - cameraHitPos).normalized;
            dir.y = 0; //Don't let the dir have any Y value
            result = m_startPosition + dir* possibleDist;
        }
        else if (m_followType == CameraFollowType.Square)
        {
            //Square lerp
            target.y = m_startPosition.y;

            // For example, with bounds −10 to 10 and target x 5, (15/20) − 0.5 = 0.25. Offsets
            // stay between −0.5 and 0.5, so the camera moves at most half the maximum move
            // distance each way.
            var offsetX = m_maxX != m_minX ? Mathf.Clamp01((target.x - m_minX)/(m_maxX-m_minX))-0.5f : 0;
            var offsetZ = m_maxZ != m_minZ ? Mathf.Clamp01((target.z - m_minZ)/(m_maxZ-m_minZ))-0.5f : 0;

            result = new Vector3(offsetX*m_maxXMoveDist, 0, offsetZ*m_maxZMoveDist);
            result += m_startPosition;
        }

        // With any other follow type, the start position is returned unchanged.
        return result;
    }

    /// <summary>
    /// Adds a new character as a target
    /// </summary>
    public void AddTarget(CharacterBase c)
    {
        m_targetCharacters.Add(c);
        // This runs before any FixedUpdate, so the smoothed position starts at the character's
        // position. c must not be null.
        m_targetCharacterLerpPos.Add(c.transform.position);
        SnapToTarget();
    }

    /// <summary>
    /// Adds a new tranform as a target
    /// </summary>
    public void AddTarget(Transform t)
    {
        m_targetTransforms.Add(t);
        SnapToTarget();
    }

    /// <summary>
    /// Snap camera to current target
    /// </summary>
    private void SnapToTarget()
    {
        if (enabled)
        {
            var t = CalculateTarget();
            // The snap keeps the rig at its starting height.
            t.y = m_startPosition.y;
            transform.position = t;
        }
    }

    /// <summary>
    /// Returns the center of the camera square
    /// </summary>
    public Vector2 GetCenter()
    {
        // The Vector2's y holds world Z.
        return new Vector2((m_maxX+m_minX)/2f, (m_maxZ+m_minZ)/2f);
    }
    
    /// <summary>
    /// returns the size of the camera square
    /// </summary>
    public Vector2 GetSize()
    {
        return new Vector2(m_maxX-m_minX, m_maxZ-m_minZ);
    }
    
    public float GetSphereRadius()
    {
        return m_sphereRadius;
    }

    public CameraFollowType GetCameraFollowType()
    {
        return m_followType;
    }
    
    /// <summary>
    /// When true, dead characters still count toward the average.
    /// </summary>
    [FormerlySerializedAs("followDeadPlayers")] [SerializeField] private bool m_followDeadPlayers = false;
    private Vector3 m_startPosition;
    private Camera m_camera;
}
