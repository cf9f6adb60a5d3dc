/*
 * Drives a transform procedurally from a list of layers, each mapping a time value through an
 * animation curve to a position offset or a rotation about an axis. SetupForUse, called from
 * Start, records the base pose and randomizes layer offsets. Then on each Update or LateUpdate,
 * chosen by a flag, the pose is reset to that base, every layer gets the same time, their results
 * are accumulated, and the pose is written back in local or world space. Time comes from the local
 * clock, or, on a connected client with server control on, from the board's smoothed server time.
 */
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;

[System.Serializable]
public class SimpleAnimationLayer
{
    [Header("General Settings")]
    public float AnimationSpeed = 1f;

    public Vector3 AnimationAxis = Vector3.up;

    public AnimationCurve AnimationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Range(0f, 1f)]
    public float AnimationOffset;

    public bool UseRandomAnimationOffset;

    [Header("Animation")]
    public SimpleAnimationType AnimationType;

    /// <summary>
    /// Scaled time set by SetTime and read by the normalized-time calculation.
    /// </summary>
    private float m_time;

    public void SetTime(float time)
    {
        m_time = time * AnimationSpeed;
    }

    /// <summary>
    /// Wraps scaled time plus offset into one cycle: for time 2.3, speed 1 and offset 0.5 the
    /// result is 2.8 % 1 = 0.8. A negative input gives a negative result, since C# % keeps the
    /// sign.
    /// </summary>
    public float GetNormalizedAnimationTime()
    {
        return (m_time + AnimationOffset) % 1f;
    }

    /// <summary>
    /// The curve value scales the axis, so a curve running from 0 to 1 moves the object up to one
    /// axis length.
    /// </summary>
    public Vector3 GetAnimatedPosition()
    {
        return AnimationCurve.Evaluate(GetNormalizedAnimationTime()) * AnimationAxis;
    }

    /// <summary>
    /// A curve value of 1 is a full 360-degree turn about the axis.
    /// </summary>
    public Quaternion GetAnimatedRotation()
    {
        return Quaternion.AngleAxis(AnimationCurve.Evaluate(GetNormalizedAnimationTime()) * 360f, AnimationAxis);
    }

    /// <summary>
    /// Draws between 0 and 1/AnimationSpeed, so with speed 2 the offset falls between 0 and 0.5;
    /// the drawn value overwrites the inspector offset.
    /// </summary>
    public void SetRandomAnimationOffset()
    {
        AnimationOffset = Random.Range(0f, 1f / AnimationSpeed);
    }

    public SimpleAnimationType GetAnimationType()
    {
        return AnimationType;
    }
}
/// <summary>
/// The large negative execution order runs this Update ahead of scripts with a higher order, so
/// they see the animated pose in the same frame.
/// </summary>
[DefaultExecutionOrder(-10000)]
public class SimpleAnimator : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private bool m_useLocalPosition = true;

    [SerializeField]
    private bool m_useLocalRotation = true;

    [Header("Animation")]
    [SerializeField]
    private List<SimpleAnimationLayer> m_animationLayers = new List<SimpleAnimationLayer>();

    [SerializeField]
    private bool m_useBaseRotation;

    [SerializeField]
    private bool m_useLateUpdate;

    [SerializeField]
    private float m_timeOffset;

    [SerializeField]
    private bool m_serverControlsTime;

    /// <summary>
    /// Base pose captured by SetupForUse; the rotation stays identity unless m_useBaseRotation is
    /// set.
    /// </summary>
    private Quaternion m_initialRotation;

    private Vector3 m_initialPosition;

    /// <summary>
    /// Per-frame working pose that the layers accumulate into.
    /// </summary>
    private Quaternion m_animatedRotation;

    private Vector3 m_animatedPosition;

    /// <summary>
    /// Changing this after SetupForUse writes the stored base position into the other space until
    /// SetupForUse runs again.
    /// </summary>
    public bool UseLocalPosition
    {
        get
        {
            return m_useLocalPosition;
        }
        set
        {
            m_useLocalPosition = value;
        }
    }

    public bool UseLocalRotation
    {
        get
        {
            return m_useLocalRotation;
        }
        set
        {
            m_useLocalRotation = value;
        }
    }

    public bool UseLateUpdate
    {
        get
        {
            return m_useLateUpdate;
        }
        set
        {
            m_useLateUpdate = value;
        }
    }

    public float TimeOffset
    {
        get
        {
            return m_timeOffset;
        }
        set
        {
            m_timeOffset = value;
        }
    }

    public void SetUseLocalRotation(bool useLocalRotation)
    {
        m_useLocalRotation = useLocalRotation;
    }

    public void SetUseBaseRotation(bool useBaseRotation)
    {
        m_useBaseRotation = useBaseRotation;
    }

    public void Start()
    {
        SetupForUse();
    }

    /// <summary>
    /// Call again after changing the local, world or base-rotation flags, or after adding layers
    /// that use random offsets, since those settings only take effect here.
    /// </summary>
    public void SetupForUse()
    {
        m_initialRotation = (m_useBaseRotation ? (m_useLocalRotation ? base.transform.localRotation : base.transform.rotation) : Quaternion.identity);
        m_initialPosition = (m_useLocalPosition ? base.transform.localPosition : base.transform.position);
        foreach (SimpleAnimationLayer animationLayer in m_animationLayers)
        {
            // Null entries are skipped here and in UpdateAnimation.
            if (animationLayer != null && animationLayer.UseRandomAnimationOffset)
            {
                animationLayer.SetRandomAnimationOffset();
            }
        }
    }

    public void Update()
    {
        if (!m_useLateUpdate)
        {
            UpdateAnimation();
        }
    }

    public void LateUpdate()
    {
        if (m_useLateUpdate)
        {
            UpdateAnimation();
        }
    }

    public void FixedUpdate()
    {
    }

    /// <summary>
    /// Only sets the base-rotation flag; m_initialRotation is not re-read until SetupForUse runs.
    /// </summary>
    public void SetServerControlState(bool state)
    {
        m_useBaseRotation = true;
        m_serverControlsTime = state;
    }

    private void UpdateAnimation()
    {
        // Starting from the base pose each frame keeps layer results from compounding across
        // frames.
        m_animatedPosition = m_initialPosition;
        m_animatedRotation = m_initialRotation;
        float time = Time.time;
        // Server time applies only on a connected non-server client with this option on and a
        // board present; otherwise local Time.time is used.
        if (NetSystem.IsConnected && !NetSystem.IsServer && m_serverControlsTime && GameManager.Board != null)
        {
            time = GameManager.Board.SmoothServerTime + 0.06666667f;
        }
        foreach (SimpleAnimationLayer animationLayer in m_animationLayers)
        {
            if (animationLayer != null)
            {
                // All layers share one time plus m_timeOffset, and each scales it by its own
                // speed.
                animationLayer.SetTime(time + m_timeOffset);
                ApplyAnimationLayer(animationLayer);
            }
        }
        if (m_useLocalPosition)
        {
            base.transform.localPosition = m_animatedPosition;
        }
        else
        {
            base.transform.position = m_animatedPosition;
        }
        if (m_useLocalRotation)
        {
            base.transform.localRotation = m_animatedRotation;
        }
        else
        {
            base.transform.rotation = m_animatedRotation;
        }
    }

    /// <summary>
    /// Positions add, while rotations multiply on the right, so each later rotation layer turns
    /// about axes already rotated by earlier ones and list order matters. Other animation types are
    /// ignored.
    /// </summary>
    public void ApplyAnimationLayer(SimpleAnimationLayer layer)
    {
        if (layer.GetAnimationType() == SimpleAnimationType.Position)
        {
            m_animatedPosition += layer.GetAnimatedPosition();
        }
        else if (layer.GetAnimationType() == SimpleAnimationType.Rotation)
        {
            m_animatedRotation *= layer.GetAnimatedRotation();
        }
    }

    public void AddAnimationLayers(List<SimpleAnimationLayer> layers)
    {
        foreach (SimpleAnimationLayer layer in layers)
        {
            AddAnimationLayer(layer);
        }
    }

    /// <summary>
    /// Duplicates and null are accepted; no random offset is drawn for the new layer until
    /// SetupForUse runs.
    /// </summary>
    public void AddAnimationLayer(SimpleAnimationLayer layer)
    {
        m_animationLayers.Add(layer);
    }

    public void RemoveAnimationLayers(List<SimpleAnimationLayer> layers)
    {
        foreach (SimpleAnimationLayer layer in layers)
        {
            RemoveAnimationLayer(layer);
        }
    }

    /// <summary>
    /// List.Remove drops only the first matching entry.
    /// </summary>
    public void RemoveAnimationLayer(SimpleAnimationLayer layer)
    {
        m_animationLayers.Remove(layer);
    }
}
