using System;
using UnityEngine;

/// <summary>
/// The camera that previews in the editor what the mod's game camera will see. It renders into
/// its own texture, shown by the settings panel, and only while that panel wakes it each frame.
/// </summary>
public class ModPreviewCamera : MonoBehaviour
{
    private static readonly Vector2Int RenderTextureSize = new Vector2Int(384, 216);

    private Camera m_camera;
    private RenderTexture m_renderTexture;
    private IntPtr m_renderTexturePointer = IntPtr.Zero;
    private int m_lastWakeFrame = -1;

    private void Awake()
    {
        m_renderTexture = new RenderTexture(RenderTextureSize.x, RenderTextureSize.y, 24);
        m_camera = gameObject.AddComponent<Camera>();
        m_camera.targetTexture = m_renderTexture;
        m_camera.enabled = false;
    }

    /// <summary>
    /// Keeps the camera rendering this frame and the next; it sleeps once nobody wakes it.
    /// </summary>
    public void WakeUpCamera()
    {
        m_lastWakeFrame = Time.frameCount;
        m_camera.enabled = true;
    }

    private void Update()
    {
        if (Time.frameCount - m_lastWakeFrame > 1)
        {
            m_camera.enabled = false;
        }
    }

    public Vector2Int GetRenderTextureSize()
    {
        return new Vector2Int(m_renderTexture.width, m_renderTexture.height);
    }

    /// <summary>
    /// The texture handle the editor GUI draws the preview with.
    /// </summary>
    public IntPtr GetRenderTexturePointer()
    {
        if (m_renderTexturePointer == IntPtr.Zero)
        {
            m_renderTexturePointer = ImGui.GetTextureShaderResourceView(m_renderTexture.GetNativeTexturePtr(), true);
        }
        return m_renderTexturePointer;
    }

    /// <summary>
    /// Mode 1 is orthographic, any other perspective.
    /// </summary>
    public void SetPerspectiveMode(int mode)
    {
        m_camera.orthographic = mode == 1;
    }

    public void SetSize(float size)
    {
        m_camera.orthographicSize = size;
    }

    public void SetFov(float fov)
    {
        m_camera.fieldOfView = fov;
    }

    public void DrawFrustumGizmo()
    {
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_cameraColor);
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one));
        DebugDraw.Instance.DrawFrustrum(m_camera);
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }

    /// <summary>
    /// The area on the ground plane, its x along world X and its y along world Z.
    /// </summary>
    public void DrawAreaGizmo(Rect area)
    {
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_cameraColor);
        DebugDraw.Instance.DrawWireCube(new Vector3(area.center.x, 0f, area.center.y), new Vector3(area.width, 0f, area.height), Matrix4x4.identity);
    }

    /// <summary>
    /// The circle inside the area on the ground plane, its diameter the area's width.
    /// </summary>
    public void DrawCircleGizmo(Rect area)
    {
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_cameraColor);
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
        DebugDraw.Instance.DrawWireCircle(new Vector3(area.center.x, 0f, area.center.y), area.width * 0.5f, Vector3.up, 64, 0f, 360f);
    }

    private void OnDestroy()
    {
        if (m_renderTexture != null)
        {
            Destroy(m_renderTexture);
        }
    }
}
