/*
 * Drives one pooled two-point line for a weapon shot. Setup applies width, colours and endpoints
 * from the weapon info and activates the line for a quarter second. UpdateTrail moves the line and
 * resets its life to a tenth of a second from now. Update fades both ends toward transparent and
 * deactivates the line, marking it free, once the death time passes.
 */
using UnityEngine;

public class FX_WeaponTrail : MonoBehaviour
{
    [SerializeField]
    private LineRenderer m_lineRenderer;

    private ModWeaponInfo m_weaponInfo;
    private Vector3 m_start, m_end;

    /// <summary>
    /// Copies of the start and end colours with alpha zero, used as the fade targets.
    /// </summary>
    private Color[] m_endColors = new Color[2];
    private float m_deathTime;

    public bool InUse { get; set; }
    /// <summary>
    /// Goes negative once expired; the pool uses it to pick the trail closest to dying.
    /// </summary>
    public float RemainingLife { get { return m_deathTime - Time.time; } }

    public void Setup(ModWeaponInfo info, Material mat, Vector3 start, Vector3 end)
    {
        m_weaponInfo = info;
        m_lineRenderer.sharedMaterial = mat;
        m_lineRenderer.startWidth = m_weaponInfo.trailWidth;
        m_lineRenderer.endWidth = m_weaponInfo.trailWidth;

        m_lineRenderer.startColor = m_weaponInfo.trailStartColor;
        m_lineRenderer.endColor = m_weaponInfo.trailEndColor;

        if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
        {
            m_lineRenderer.textureMode = LineTextureMode.Tile;
        }
        m_start = start;
        m_end = end;

        m_deathTime = Time.time + 0.25f;
        m_endColors[0] = m_weaponInfo.trailStartColor;
        m_endColors[0].a = 0;
        m_endColors[1] = m_weaponInfo.trailEndColor;
        m_endColors[1].a = 0;

        m_lineRenderer.SetPosition(0, start);
        m_lineRenderer.SetPosition(1, end);

        InUse = true;
        gameObject.SetActive(true);
    }

    public void UpdateTrail(Vector3 start, Vector3 end)
    {
        m_start = start;
        m_end = end;
        m_deathTime = Time.time + 0.1f;
        m_lineRenderer.SetPosition(0, start);
        m_lineRenderer.SetPosition(1, end);
    }
    public void Update()
    {
        if (Time.time >= m_deathTime)
        {
            gameObject.SetActive(false);
            InUse = false;
            return;
        }

        // t is the fraction left of a 0.25 s window: 0.25 s left gives 1 (full colour) and 0.05 s
        // gives 0.2. After UpdateTrail at most 0.1 s remains, so the fade starts at 0.4.
        float t = Mathf.Clamp01((m_deathTime - Time.time) / 0.25f);
        Color start = Color.Lerp(m_endColors[0], m_weaponInfo.trailStartColor, t);
        Color end = Color.Lerp(m_endColors[1], m_weaponInfo.trailEndColor, t);
        m_lineRenderer.startColor = start;
        m_lineRenderer.endColor = end;
    }
}
