using UnityEngine;

public class ParticleEmissionController : MonoBehaviour
{
    ParticleSystemRenderer m_particleSystemRenderer;
    Material m_noEmissionMaterial;
    Material m_originalMaterial;

    public void Awake()
    {
        m_particleSystemRenderer = GetComponent<ParticleSystemRenderer>();
        m_originalMaterial = m_particleSystemRenderer.sharedMaterial;
        // The copy has tint and colour zeroed to transparent black, which removes the glow.
        m_noEmissionMaterial = new Material(m_particleSystemRenderer.sharedMaterial);
        m_noEmissionMaterial.CopyPropertiesFromMaterial(m_particleSystemRenderer.sharedMaterial);
        m_noEmissionMaterial.SetColor("_TintColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        m_noEmissionMaterial.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        GameManager.OnGlobalPlayerEmissionChanged.AddListener(OnGlobalPlayerEmissionChanged);
    }

    /// <summary>
    /// Unsubscribe so the static event never calls into a destroyed object, and put the original
    /// material back.
    /// </summary>
    public void OnDestroy()
    {
        GameManager.OnGlobalPlayerEmissionChanged.RemoveListener(OnGlobalPlayerEmissionChanged);
        m_particleSystemRenderer.sharedMaterial = m_originalMaterial;
    }

    /// <summary>
    /// Starts at 1 to match the original material set in Awake, so an initial 1 changes nothing.
    /// </summary>
    private float m_lastEmissionValue = 1.0f;
    private void OnGlobalPlayerEmissionChanged(float value)
    {
        if (value != m_lastEmissionValue)
        {
            m_lastEmissionValue = value;
            // Any value below 0.5 counts as off; 0.5 and above count as on.
            if (value < 0.5f)
            {
                m_particleSystemRenderer.sharedMaterial = m_noEmissionMaterial;
            }
            else
            {
                m_particleSystemRenderer.sharedMaterial = m_originalMaterial;
            }
        }
    }
}
