/*
 * Renders a set of game objects into one grid image and saves it as a PNG. Existing lights are
 * switched off, and a temporary directional light and a preview camera are created. Each target's
 * meshes are drawn at a fixed far-off point into that target's own grid cell, rendered, and copied
 * from the camera's render texture into one texture. Afterwards the lights are restored and the
 * temporary objects are destroyed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class PummelTargetRenderer
{
    private static int minimumGridSize = 1;
    
    /// <summary>
    /// Meshes are drawn here with no rotation and unit scale, so each target's own transform is
    /// ignored.
    /// </summary>
    private static Vector3 renderPosition = new Vector3(1000, 1000, 1000);

    /// <summary>
    /// This margin reaches Focus as a factor of 1.05.
    /// </summary>
    private static float paddingPercent = 0.05f;

    public static void Render(string filePath, int width, int height, GameObject[] targets)
    {
        // Each light's enabled state is saved so that it can be restored after the file is
        // written.
        var lights = GameObject.FindObjectsOfType<Light>();
        bool[] lightEnabledStates = new bool[lights.Length];
        for (int i = 0; i < lights.Length; i++)
        {
            lightEnabledStates[i] = lights[i].enabled;
            lights[i].enabled = false;
        }

        GameObject lightGaffer = new GameObject("TempDirectionalLight", new Type[] {typeof(Light)});
        
        lightGaffer.transform.rotation = Quaternion.Euler(45, -45, 6.748f);

        Light lightGafferLight = lightGaffer.GetComponent<Light>();

        lightGafferLight.type = LightType.Directional;
        lightGafferLight.intensity = 0.75f;
        
        lightGafferLight.color = new Color32(255, 244, 214, 255);
        lightGafferLight.shadowResolution = UnityEngine.Rendering.LightShadowResolution.VeryHigh;
        lightGafferLight.shadows = LightShadows.Hard;

        lightGafferLight.shadowStrength = 1f;
        lightGafferLight.shadowBias = 0.01f;
        lightGafferLight.shadowNormalBias = 0f;
        lightGafferLight.shadowNearPlane = 0.2f;
        
        
        // WaitForCompletion blocks until the addressable camera prefab has loaded.
        GameObject cameraGO = GameObject.Instantiate(Addressables.LoadAssetAsync<GameObject>("PreviewRenderCamera").WaitForCompletion());
        PreviewRendererCam camScript = cameraGO.GetComponent<PreviewRendererCam>();
        camScript.Setup(width, height);
        camScript.cam.backgroundColor = new Color(0.2f, 0.2f, 0.2f, 0f);

        // This is the smallest square grid that fits all targets: 5 targets give ceil(sqrt(5)) =
        // 3, which means a 3x3 grid with cells a third wide, and zero targets still give 1.
        int gridSize = Mathf.Max(minimumGridSize, (int)Mathf.Ceil(Mathf.Sqrt((float)targets.Length)));
        Vector2 uvScale = Vector2.one / gridSize;

        Vector2 screenResolution = new Vector2((float)width, (float)height);
        
        var prevActive = RenderTexture.active;
        // ReadPixels reads from the active render texture, so the camera's target is made active
        // here, and the previous one is restored afterwards.
        RenderTexture.active = camScript.cam.targetTexture;

        Rect viewportRect = new Rect();
        
        Texture2D targetTexture = new Texture2D(width, height);
        targetTexture.name = "TargetRenderer";

        for (int t = 0; t < targets.Length; t++)
        {
            Renderer[] renderers = targets[t].GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < renderers.Length; i++)
            {
                var mf = renderers[i].gameObject.GetComponentInChildren<MeshFilter>(true);

                if (mf != null)
                {
                    camScript.Focus(renderPosition, mf.mesh, 1f + paddingPercent);

                    // Target t uses column t % gridSize and row t / gridSize; for example, t = 4
                    // in a 3x3 grid gives the rect (1/3, 1/3, 1/3, 1/3).
                    viewportRect.Set(uvScale.x * (t % gridSize), uvScale.y * (t / gridSize), uvScale.x, uvScale.y);

                    camScript.cam.rect = viewportRect;

                    Matrix4x4 mat = Matrix4x4.TRS(renderPosition, Quaternion.identity, Vector3.one);

                    for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                    {
                        // Each submesh j is queued with its matching material on layer 31 for this
                        // camera only, and the Render call below draws it.
                        Graphics.DrawMesh(mf.sharedMesh, mat, renderers[i].sharedMaterials[j], 31, camScript.cam, j, null, true, true);
                    }
                }
            }
            
            camScript.cam.Render();

            // The destination y in the texture uses the unflipped cell position, so row 1 of a 3x3
            // grid at 300 px lands at y = 100.
            int rectY = (int)(viewportRect.y * screenResolution.y);

            // The source rect's y is flipped: the read starts at (1 - cellHeight - v) * height.
            // For a 3x3 grid at 300 px, row 0 is read from y = 200.
            viewportRect.Set(viewportRect.x * screenResolution.x, (1f - uvScale.y - viewportRect.y) * screenResolution.y, viewportRect.width * screenResolution.x, viewportRect.height * screenResolution.y);
            
            targetTexture.ReadPixels(viewportRect, (int)viewportRect.x, rectY);
        }

        targetTexture.Apply();
        
        RenderTexture.active = prevActive;

        try
        {
            File.WriteAllBytes(filePath, targetTexture.EncodeToPNG());
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to write png {e.Message}");
        }

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = lightEnabledStates[i];
        }
        
        UnityEngine.Object.Destroy(targetTexture);
        
        UnityEngine.Object.Destroy(cameraGO);
        UnityEngine.Object.Destroy(lightGaffer);
    }
}
