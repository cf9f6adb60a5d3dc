using UnityEngine;

/// <summary>
/// Moves a transform smoothly towards the positions received over the network: each new position
/// becomes the target, and every Update closes part of the distance to it.
/// </summary>
public class Interpolator
{
    /// <summary>What the interpolator moves.</summary>
    public enum InterpolationType
    {
        /// <summary>The transform's world position.</summary>
        PositionTransform,
        /// <summary>The transform's local position.</summary>
        LocalPositionTransform
    }

    /// <summary>Share of the remaining distance closed per second.</summary>
    public float smoothing = 15f;

    private readonly Transform m_target;
    private readonly InterpolationType m_type;
    private Vector3 m_targetPosition;
    private bool m_hasTarget;

    public Interpolator(Transform target, InterpolationType type)
    {
        m_target = target;
        m_type = type;
    }

    /// <summary>
    /// Takes a received position (a Vector3) as the new target.
    /// </summary>
    public void NewPosition(object position)
    {
        m_targetPosition = (Vector3)position;
        m_hasTarget = true;
    }

    public void Update()
    {
        if (!m_hasTarget)
        {
            return;
        }
        float t = Mathf.Clamp01(smoothing * Time.deltaTime);
        if (m_type == InterpolationType.PositionTransform)
        {
            m_target.position = Vector3.Lerp(m_target.position, m_targetPosition, t);
        }
        else
        {
            m_target.localPosition = Vector3.Lerp(m_target.localPosition, m_targetPosition, t);
        }
    }
}
