using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves what the camera on this GameObject sees as a PNG file in the Screenshots folder under
/// the persistent data path, named by the given label and the time.
/// </summary>
public class CameraRender_Jalrano : MonoBehaviour
{
    [SerializeField] private int m_width = 1920;
    [SerializeField] private int m_height = 1080;

    public void DoScreenshot(string label)
    {
        Camera camera = GetComponent<Camera>();

        RenderTexture lastRenderTexture = camera.targetTexture;
        RenderTexture lastActiveRenderTexture = RenderTexture.active;
        RenderTexture renderTexture = new RenderTexture(m_width, m_height, 24, RenderTextureFormat.ARGB32);
        camera.targetTexture = renderTexture;
        RenderTexture.active = renderTexture;
        camera.Render();

        Texture2D texture = new Texture2D(m_width, m_height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, m_width, m_height), 0, 0);
        texture.Apply();

        RenderTexture.active = lastActiveRenderTexture;
        camera.targetTexture = lastRenderTexture;
        renderTexture.Release();
        Destroy(renderTexture);

        string folder = Path.Combine(Application.persistentDataPath, "Screenshots");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, label + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png"), texture.EncodeToPNG());
        Destroy(texture);
    }
}
