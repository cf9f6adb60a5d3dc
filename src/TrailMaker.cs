using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class TrailMaker : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer m_skinnedRenderer;
    [SerializeField]
    private GameObject m_trailPrefab;
    [SerializeField]
    private float m_distanceInterval = 0.5f;
    [SerializeField]
    private SpeedDemonPlayer m_player;
    [SerializeField]
    private Material m_speedTrailMaterial;

    private Vector3 m_lastPosition;
    private float m_distanceTraveled;
    private int m_maxTrailObjects = 10;
    private List<SpeedTrail> m_trails = new List<SpeedTrail>();
    private Material m_trailMaterial;
    private int m_currentTrail;

    // Start is called before the first frame update
    void Start()
    {
        m_lastPosition = transform.position;

        // A copy is made so the tint does not change the shared material asset.
        m_trailMaterial = new Material(m_speedTrailMaterial);

        Color col = m_player.GamePlayer.Color.skinColor1;
        col = new Color(col.r, col.g, col.b, 0.5f);

        Color.RGBToHSV(col, out float h, out float s, out float v);

        // Lowers the saturation of the player's colour for the trail.
        s -= 0.175f;

        col = Color.HSVToRGB(h, s, v);
        // HSVToRGB returns a colour with alpha 1, so the half transparency is set again here.
        col.a = 0.5f;

        m_trailMaterial.color = col;
    }

    private void OnDestroy()
    {
        //destroy all trails if there are any
        foreach (SpeedTrail trail in m_trails)
        {
            if (trail != null && trail.gameObject != null)
                Destroy(trail.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Minigame == null || !GameManager.Minigame.Playable)
            return;

        if (transform.position != m_lastPosition)
        {
            m_distanceTraveled += Vector3.Distance(transform.position, m_lastPosition);
            m_lastPosition = transform.position;
        }

        if (m_distanceTraveled >= m_distanceInterval)
        {
            // Subtracting instead of zeroing carries the leftover distance forward. For example,
            // 0.7 travelled with a 0.5 interval leaves 0.2. At most one trail spawns per frame.
            m_distanceTraveled -= m_distanceInterval;
            SpeedTrail t = GetOrCreateTrailObject();
            t.InitializeFromSkinnedMeshRenderer(m_skinnedRenderer, m_trailMaterial.color);
        }
    }

    //reuses the oldest trail once the max is reached, otherwise creates a new trail object
    private SpeedTrail GetOrCreateTrailObject()
    {
        //if there are too many active trails, take the oldest one and use it
        if (m_trails.Count >= m_maxTrailObjects)
        {
            // Once the pool is full it works as a ring: m_currentTrail points at the oldest trail,
            // which is released and handed back to be reinitialised.
            SpeedTrail trail = m_trails[m_currentTrail];
            trail.Release();
            m_currentTrail = (m_currentTrail + 1) % m_maxTrailObjects;
            return trail;
        }

        //create a new trail if we are below the max
        GameObject o = Instantiate(m_trailPrefab, transform.position, transform.rotation);
        SpeedTrail t = o.GetComponent<SpeedTrail>();
        m_trails.Add(t);
        return t;
    }
}
