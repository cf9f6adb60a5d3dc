using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class WireframeReplacement : MonoBehaviour
{
    [SerializeField] private Shader m_shader;
    private Camera m_camera;

    /// <summary>
    /// Expects a Camera on this same GameObject.
    /// </summary>
    private void Start()
    {
        m_camera = GetComponent<Camera>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(DoScreenshots());
        }
    }

    /// <summary>
    /// The two waits are ordered: the solid shot renders before any material changes, and the wire
    /// shot only after the swap has rendered.
    /// </summary>
    private IEnumerator DoScreenshots()
    {
        // Needs a CameraRender_Jalrano on this GameObject, or the first call throws.
        CameraRender_Jalrano scrn = GetComponent<CameraRender_Jalrano>();
        scrn.DoScreenshot("Solid");
        yield return new WaitForEndOfFrame();
        SetShader();

        yield return new WaitForEndOfFrame();
        scrn.DoScreenshot("Wire");
    }

    private void SetShader()
    {
        MeshRenderer[] meshRenderers = FindObjectsOfType<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            for (int i = 0; i < meshRenderer.sharedMaterials.Length; ++i)
            {
                meshRenderer.materials[i] = new Material(meshRenderer.sharedMaterials[i]);
                meshRenderer.materials[i].shader = m_shader;
                meshRenderer.materials[i].SetColor("_Color", Color.white);
            }
        }
        SkinnedMeshRenderer[] skinnedMeshes = FindObjectsOfType<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer meshRenderer in skinnedMeshes)
        {
            for (int i = 0; i < meshRenderer.sharedMaterials.Length; ++i)
            {
                meshRenderer.materials[i] = new Material(meshRenderer.sharedMaterials[i]);
                meshRenderer.materials[i].shader = m_shader;
                meshRenderer.materials[i].SetColor("_Color", Color.white);
            }
        }

        // Particles are hidden so only mesh wireframes show in the second shot.
        ParticleSystem[] systems = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem system in systems)
        {
            system.gameObject.SetActive(false);
        }

        // White background, no post-processing and no fog, so the wire shot is white lines on
        // white. Both post-processing components must exist on the camera.
        m_camera.clearFlags = CameraClearFlags.SolidColor;
        m_camera.GetComponent<PostProcessVolume>().enabled = false;
        m_camera.GetComponent<PostProcessLayer>().enabled = false;
        m_camera.backgroundColor = Color.white;

        RenderSettings.fog = false;
    }
}
