using UnityEngine;

/// <summary>
/// Shakes the object it sits on (a camera) by trauma that AddShake raises and that fades by
/// dampner each second. The shake offsets the rotation (up to maxYaw, maxPitch and maxRoll
/// degrees) and/or the position (up to maxOffset) by Perlin noise.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public CameraShakeType shakeType = CameraShakeType.Rotational;
    /// <summary>How much trauma fades per second.</summary>
    public float dampner = 1f;
    /// <summary>How fast the noise moves.</summary>
    public float noiseScale = 20f;
    public float maxYaw = 5f;
    public float maxPitch = 5f;
    public float maxRoll = 5f;
    public float maxOffset = 0.5f;

    private float m_trauma;
    private Vector3 m_appliedOffset;
    private Quaternion m_appliedRotation = Quaternion.identity;

    public float Trauma => m_trauma;

    /// <summary>Adds trauma (0 to 1 in all).</summary>
    public void AddShake(float amount)
    {
        m_trauma = Mathf.Clamp01(m_trauma + amount);
    }

    private void LateUpdate()
    {
        // Take back last frame's shake so the shake never adds up.
        transform.localPosition -= m_appliedOffset;
        transform.localRotation = transform.localRotation * Quaternion.Inverse(m_appliedRotation);
        m_appliedOffset = Vector3.zero;
        m_appliedRotation = Quaternion.identity;

        if (m_trauma <= 0f)
        {
            return;
        }

        float shake = m_trauma * m_trauma;
        float t = Time.time * noiseScale;
        if (shakeType == CameraShakeType.Rotational || shakeType == CameraShakeType.Both)
        {
            m_appliedRotation = Quaternion.Euler(
                maxPitch * shake * Noise(t, 0f),
                maxYaw * shake * Noise(t, 1f),
                maxRoll * shake * Noise(t, 2f));
        }
        if (shakeType == CameraShakeType.Translational || shakeType == CameraShakeType.Both)
        {
            m_appliedOffset = new Vector3(Noise(t, 3f), Noise(t, 4f), Noise(t, 5f)) * maxOffset * shake;
        }
        transform.localPosition += m_appliedOffset;
        transform.localRotation = transform.localRotation * m_appliedRotation;

        m_trauma = Mathf.Max(0f, m_trauma - dampner * Time.deltaTime);
    }

    private static float Noise(float t, float seed)
    {
        return Mathf.PerlinNoise(t, seed) * 2f - 1f;
    }
}
