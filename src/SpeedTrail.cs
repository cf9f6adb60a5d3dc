using UnityEngine;

public class SpeedTrail : MonoBehaviour
{
    [SerializeField]
    private MeshFilter m_meshFilter;
    [SerializeField]
    private MeshRenderer m_meshRenderer;
    [SerializeField]
    private float m_fadeTime = 0.05f;
    [SerializeField]
    private float m_startScale = 1f;
    [SerializeField]
    private float m_endScale = 0.5f;

    private float m_startAlpha;
    private Material m_material;
    private float m_startTime;
    private Mesh m_mesh;

    void Awake()
    {
        // Reading .materials gives this renderer its own copy, so tinting one trail leaves the
        // others alone.
        m_material = m_meshRenderer.materials[0];
        m_mesh = new Mesh();
        // The same mesh is rebaked every time the trail is reused.
        m_mesh.MarkDynamic();
        m_meshFilter.sharedMesh = m_mesh;
    }

    private void Update()
    {
        //disable after the fade time has elapsed
        float t = Time.time - m_startTime;
        if (t > m_fadeTime)
        {
            Release();
            return;
        }

        //fade between start alpha and 0
        float lerp = 1f - (t / m_fadeTime);
        Color c = m_material.color;
        c.a = lerp * m_startAlpha;
        m_material.color = c;

        //shrink between start and end scale
        float scale = m_endScale + (m_startScale - m_endScale) * lerp;
        transform.localScale = Vector3.one * scale;
    }

    //initializes object and enables it, then can only be disabled by releasing it.
    public void InitializeFromSkinnedMeshRenderer(SkinnedMeshRenderer skinnedMeshRenderer, Color color)
    {
        gameObject.SetActive(true);

        //assign the color to this trail's own material instance
        m_material.color = color;
        m_startAlpha = m_material.color.a;
        // Resetting the start time restarts the fade when a released trail is reused.
        m_startTime = Time.time;

        m_mesh.Clear();
        skinnedMeshRenderer.BakeMesh(m_mesh);
        transform.position = skinnedMeshRenderer.transform.position;
        transform.rotation = skinnedMeshRenderer.transform.rotation;

        m_meshRenderer.sharedMaterial = m_material;
    }

    public void Release()
    {
        gameObject.SetActive(false);
    }
}
