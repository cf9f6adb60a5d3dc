/*
 * Renders asset previews into cells of one shared runtime atlas texture, one cell per asset slot.
 * GetPreviewRenderer caches one renderer per asset type. Each subclass Render fetches the atlas
 * through GetAtlas, which builds it lazily in play mode, gives a slot through TakeSlot to any
 * asset that lacks one, and fills that slot's cell. Audio clips are painted as waveforms pixel by
 * pixel. Materials, meshes, prefabs and props are drawn by a PreviewRendererCam placed by Focus,
 * rendered into a temporary RenderTexture and copied into the cell with ReadPixels, and one Apply
 * after each loop uploads the atlas.
 */
using System;
using System.Collections.Generic;
using ImGuiNET;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// Camera script for rendering previews of assets. Uses a render texture and performs a focus operation on objects being rendered to ensure entire region of mesh is in view.
/// </summary>
public class PreviewRendererCam : MonoBehaviour
{
    public Camera cam;
    /// <summary>
    /// Supplies every texture setting except size to Setup.
    /// </summary>
    public RenderTexture textureTemplate;
    /// <summary>
    /// Texture made by the latest Setup, kept so OnDestroy can destroy it.
    /// </summary>
    RenderTexture renderTex;
    /// <summary>
    /// Direction from the focused center to the camera; only its direction counts because Focus
    /// normalizes it and takes the distance from the bounds. The material renderer switches it per
    /// asset.
    /// </summary>
    public Vector3 offset = new Vector3(-0.5f, 0.6f, 1f);

    /// <summary>
    /// Create a new render texture based on a widthxheight matrix
    /// </summary>
    /// <param name="width">Width of the render texture</param>
    /// <param name="height">Height of the render texture</param>
    public void Setup(int width, int height)
    {
        // Frees the GPU memory of any texture the camera already renders to before a new one takes
        // its place.
        if (cam.targetTexture != null)
        {
            cam.targetTexture.Release();
        }
        // Recreate targetTexture
        RenderTextureDescriptor descriptor = textureTemplate.descriptor;
        // Copying the template's descriptor keeps its format and depth settings while only the
        // size changes.
        descriptor.width = width;
        descriptor.height = height;
        renderTex = new RenderTexture(descriptor);
        renderTex.name = "PreviewRenderCamera";
        cam.targetTexture = renderTex;
    }

    /// <summary>
    /// Move camera to focus on an asset with a provided world position
    /// </summary>
    public void Focus(Vector3 position, Mesh mesh, float marginPercentage)
    {
        // With no mesh, Focus uses a unit cube centered at the origin, half diagonal about 0.87,
        // so the camera is still placed.
        if (mesh == null)
        {
            Debug.LogError("Focus Mesh was NULL");
            Focus(position, new Bounds(Vector3.zero, Vector3.one), marginPercentage);
            return;
        }

        Focus(position, mesh.bounds, marginPercentage);
    }

    /// <summary>
    /// Move camera to focus on an asset with a provided world position
    /// </summary>
    public void Focus(Vector3 worldPos, Bounds bounds, float marginPercentage)
    {
        // Bounds are relative to worldPos, so the target center is their sum.
        Vector3 boundsCenter = worldPos + bounds.center;

        float halfFOV = cam.fieldOfView / 2 * Mathf.Deg2Rad;
        // Half the box diagonal is the radius of the smallest sphere around the box center that
        // holds all its corners.
        float circumradius = bounds.size.magnitude / 2;
        // A sphere of radius r just touches the edges of a view cone of half angle a at distance r
        // / sin(a), so the whole bounds fit the vertical field of view. Example: a 60 degree field
        // of view gives sin 30 = 0.5; bounds of size (2, 2, 1) have magnitude 3, so radius 1.5,
        // and margin 1.05 gives 1.5 * 1.05 / 0.5 = 3.15.
        float distance = ((circumradius * marginPercentage) / Mathf.Sin(halfFOV));

        // Move Camera
        cam.transform.position = boundsCenter + (offset.normalized * distance);
        // The direction is zero when the distance is zero, for example with zero-sized bounds, and
        // a zero direction has no look rotation, so the previous rotation is kept.
        if (boundsCenter - cam.transform.position != Vector3.zero)
        {
            cam.transform.rotation = Quaternion.LookRotation((boundsCenter - cam.transform.position).normalized);
        }
    }

    /// <summary>
    /// Detaches the texture from the camera before destroying it so the camera is not left
    /// targeting a destroyed texture.
    /// </summary>
    public void OnDestroy()
    {
        if (renderTex != null)
        {
            cam.targetTexture = null;
            Destroy(renderTex);
        }
    }
}

/// <summary>
/// Attribute listing the asset types a renderer class handles; GetPreviewRenderer picks renderers
/// by its own type checks rather than by reading it.
/// </summary>
public class PreviewRenderer : Attribute
{
    Type[] m_types;
    public PreviewRenderer(Type[] types)
    {
        this.m_types = types;
    }

    public Type[] Types => m_types;

    /// <summary>
    /// Matches by exact Type equality, so a subclass of a listed type does not count.
    /// </summary>
    public bool HasType(Type type)
    {
        foreach (Type t in m_types)
        {
            if (t.Equals(type))
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Render previews for ModAssets in the editor
/// </summary>
public class PummelPreviewRenderer
{
    /// <summary>
    /// Dictionary of preview renderer singletons by type
    /// </summary>
    static readonly Dictionary<Type, PummelPreviewRenderer> m_renderers = new Dictionary<Type, PummelPreviewRenderer>();
    /// <summary>
    /// Smallest grid side GetGridSize returns.
    /// </summary>
    static readonly int MinimumGridSize = 4;
    /// <summary>
    /// Tracks whether the atlas was built since the last ClearPreviewRendererData, so GetAtlas
    /// builds it at most once until then.
    /// </summary>
    static bool createdAtlas = false;

    /// <summary>
    /// Static, so every renderer instance draws into this one atlas.
    /// </summary>
    static RuntimeAtlas runtimeAtlas;
    /// <summary>
    /// Side length in pixels of the square atlas GetAtlas creates; the prop renderer also passes it
    /// to Setup.
    /// </summary>
    protected static int TexWidth = 4096;
    public virtual string RenderingTextPrompt => "Rendering Asset Previews";

    /// <summary>
    /// Render previews with assets
    /// </summary>
    public virtual void Render(List<ModAsset> assets)
    {

    }

    /// <summary>
    /// Resets and destroys the atlas texture, then clears the flag and renderer cache so the next
    /// GetAtlas and GetPreviewRenderer calls build fresh ones.
    /// </summary>
    public static void ClearPreviewRendererData()
    {
        if (runtimeAtlas != null)
        {
            ResetAtlas();
            GameObject.Destroy(runtimeAtlas.texture);
            runtimeAtlas = null;
        }
        createdAtlas = false;
        m_renderers.Clear();
    }

    public static void ResetAtlas()
    {
        if (runtimeAtlas != null)
        {
            runtimeAtlas.Reset();
        }
    }

    /// <summary>
    /// Get runtime atlas for caching, or if no slots are available create a new atlas
    /// </summary>
    protected static RuntimeAtlas GetAtlas()
    {

        // Outside play mode this returns null, while every renderer reads atlas.texture right
        // after calling it, so rendering needs play mode.
        if (Application.isPlaying)
        {
            if (!createdAtlas)
            {
                // Built once at 4096 by 4096 with 32 grid elements; no free-slot check happens
                // here, so later calls return the same atlas until ClearPreviewRendererData.
                CreateAtlas(TexWidth, TexWidth, 32);
            }
            return runtimeAtlas;
        }
        return null;
    }

    static void CreateAtlas(int width, int height, int gridElements)
    {
        Texture2D atlas = new Texture2D(width, height, TextureFormat.RGBA32, false);
        atlas.name = "RuntimeAtlas";
        // Every pixel starts opaque dark grey, so cells not yet drawn show a plain background.
        Color32 bgColor = new Color32(61, 61, 61, 255);
        Color32[] colors = new Color32[(width * height)];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = bgColor;
        }
        // SetPixels32 only changes the CPU copy; the renderers upload it with Apply after drawing.
        atlas.SetPixels32(colors);
        // The native texture pointer is turned into an ImGui handle that RuntimeAtlas keeps
        // alongside the texture.
        IntPtr atlasPtr = ImGui.GetTextureShaderResourceView(atlas.GetNativeTexturePtr(), true);
        runtimeAtlas = new RuntimeAtlas(atlas, atlasPtr, gridElements, int.MaxValue);

        createdAtlas = true;
        EditorSystem.Instance.MREF = atlas;
    }

    /// <summary>
    /// Returns one cached renderer per requested type, creating it on first request. Prop maps to
    /// PummelPropRenderer and PummelPrefab to PummelPrefabRenderer.
    /// </summary>
    public static PummelPreviewRenderer GetPreviewRenderer(Type renderType)
    {

        if (m_renderers.ContainsKey(renderType))
        {
            return m_renderers[renderType];
        }

        PummelPreviewRenderer renderer = null;
        if (renderType == typeof(Prop))
        {
            renderer = new PummelPropRenderer();
        }
        else if (renderType == typeof(PummelPrefab))
        {
            renderer = new PummelPrefabRenderer();
        }
        else if (renderType == typeof(AudioClip))
        {
            renderer = new PummelAudioPreviewRenderer();
        }
        else if (renderType == typeof(Mesh))
        {
            renderer = new PummelMeshRenderer();
        }
        else if (renderType == typeof(Material))
        {
            renderer = new PummelMaterialRenderer();
        }
        // Added after the checks, so an unmatched type is cached as null and later calls return
        // null without checking again.
        m_renderers.Add(renderType, renderer);
        return renderer;
    }

    /// <summary>
    /// Gets a grid size for an atlas that will contain the provided asset count
    /// </summary>
    protected int GetGridSize(int assetCount)
    {
        // Side of a square grid large enough for the assets: 10 assets give CeilToInt(Sqrt(10)) =
        // 4, which goes through CeilPower2, and the result is never below MinimumGridSize of 4.
        return Mathf.Max(MinimumGridSize, WELLAVIO.Utility.ZPMath.CeilPower2(Mathf.CeilToInt(Mathf.Sqrt(assetCount))));
    }
}

/// <summary>
/// PreviewRenderer subclass for rendering audio clips
/// </summary>
[PreviewRenderer(new Type[] { typeof(AudioClip) })]
public class PummelAudioPreviewRenderer : PummelPreviewRenderer
{
    public override string RenderingTextPrompt => "Rendering Audio Previews";

    public override void Render(List<ModAsset> assets)
    {
        RuntimeAtlas atlas = GetAtlas();

        for (int i = 0; i < assets.Count; i++)
        {
            ModAsset m = assets[i];
            // Re-read each pass so the asset goes into whatever atlas GetAtlas currently returns.
            RuntimeAtlas newAtlas = GetAtlas();
            if (newAtlas != atlas)
            {
                atlas = newAtlas;
            }

            // int.MaxValue marks an asset with no slot yet; an asset that already has a slot is
            // redrawn in place.
            if (m.atlasIndex == int.MaxValue)
            {
                m.SetAtlasIndex(atlas.TakeSlot());
            }
            CreateAudioClipPreview(atlas, m);
        }

        // One Apply after the loop uploads every SetPixel write at once.
        atlas.texture.Apply();

        for (int i = 0; i < assets.Count; i++)
        {
            // Only ModAssetExternal assets get the atlas reference, and their atlasPtrIndex, set
            // to the atlas index while drawing, becomes int.MaxValue.
            if (assets[i] is ModAssetExternal externalAsset)
            {
                externalAsset.atlasPtrIndex = int.MaxValue;
                externalAsset.runtimeAtlas = atlas;
            }
        }
    }

    // Reduces the clip to 64 average loudness values and paints them as a waveform mirrored about
    // the cell's middle row.
    void CreateAudioClipPreview(RuntimeAtlas atlas, ModAsset asset)
    {
        int index = asset.atlasIndex;
        asset.atlasPtrIndex = atlas.atlasIndex;

        // Requires the asset to be a PummelAudioClip wrapping an AudioClip; the casts throw
        // otherwise.
        AudioClip clip = (AudioClip)((PummelAudioClip)asset).unityObject;
        // GetData returns channels interleaved, so the buffer holds samples times channels values
        // and the buckets below mix all channels.
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        float[] drawSamples = new float[64];
        float resolution = 64f;
        // Values per bucket: 640 values give 10 per bucket; values left after the 64th bucket are
        // ignored.
        int ratio = Mathf.FloorToInt(samples.Length / resolution);
        int k = 0;
        int sum = 0;
        float total = 0;
        for (int i = 0; i < samples.Length; i++)
        {
            total += Mathf.Abs(samples[i]);

            // A bucket closes when sum reaches ratio; with ratio 10 the first closes at i = 10
            // holding 11 values and later ones hold 10, each divided by ratio.
            if (sum >= ratio && k < drawSamples.Length)
            {
                drawSamples[k] = total / ratio;
                k++;
                total = 0;
                sum = 0;
            }
            sum++;
        }

        Rect rect = new Rect();
        Vector2 uvSize = Vector2.one / atlas.GridElementSize;
        Vector2 texSize = new Vector2(atlas.texture.width, atlas.texture.height);

        // Get the Rect for the destination texture
        rect.Set(atlas.RectSize.x * (index % atlas.gridElements),                       // x
                atlas.RectSize.y * (index / atlas.gridElements),                       // y
                atlas.RectSize.x,                                                      // width
                atlas.RectSize.y);                                                     // height

        // Normalize and transform the rect to needed UVs
        int yRectNormalize = (int)(rect.y * atlas.texture.height);

        // Converts the rect to pixels; the loops take xMin, width and height from it, while the
        // row offset comes from yRectNormalize computed before this conversion.
        rect.Set(rect.x * texSize.x,
                (1 - uvSize.y + rect.y) * texSize.y,
                 rect.width * texSize.x,
                 rect.height * texSize.y);

        // Colors blend from bright on the middle row to full at the band's outer rows; mid fills
        // the rest of the cell.
        Color bright = new Color(0.9f, 1, .55f, 1);
        Color full = new Color(.3f, 1, .35f, 1);
        Color mid = new Color(.3f, .3f, .3f, 1);

        // The size of a pixel that needs to fit in the Rect
        int pixelFactor = (int)rect.height;
        for (int x = 0; x < rect.width; x++)
        {
            for (int y = 0; y < rect.height; y++)
            {
                int xPos = (int)(rect.xMin + x);
                int yPos = yRectNormalize + y;

                float xd = x / rect.width;                              // Divide our pixel factor to normalize the pixel
                // Maps the row to -1 at the bottom through nearly 1 at the top; y never reaches
                // pixelFactor, so the modulo leaves it unchanged.
                float yd = ((float)(y % pixelFactor) / pixelFactor) * 2 - 1;


                // Columns map onto the 64 buckets, so in a 128-pixel cell columns 0 and 1 share
                // bucket 0.
                int arrayPos = (int)(xd * resolution);                 // Transform the normalized pixel into the scale needed for the drawSamples array
                float volume = drawSamples[arrayPos];                   // Get volume from the samples array
                Color col = mid;
                // Doubling the volume sets the colored band's half height: a volume of 0.25 colors
                // rows with |yd| below 0.5, the middle half of the cell.
                if (volume * 2 > Math.Abs(yd))          // Scale the volume up, get the sample size for how many pixels to take up with color 
                {
                    col = Color.Lerp(bright, full, Math.Abs(yd));
                }
                atlas.texture.SetPixel(xPos, yPos, col);
            }
        }
    }
}

/// <summary>
/// PreviewRenderer subclass for rendering material file objects
/// </summary>
[PreviewRenderer(new Type[] { typeof(Material) })]
public class PummelMaterialRenderer : PummelPreviewRenderer
{
    public static GameObject renderCamObject;
    // Point at which each mesh is drawn and on which the camera is focused.
    readonly Vector3 renderPosition = new Vector3(1000, 1000, 1000);
    // Added to the base framing factor passed to Focus.
    readonly float paddingPercent = 0.05f;

    public override string RenderingTextPrompt => "Rendering Material Previews";

    // Renders each material on a built-in sphere, or on a quad for the listed particle shaders,
    // through one temporary camera, copying each frame into the material's atlas cell.
    public override void Render(List<ModAsset> assets)
    {
        RuntimeAtlas atlas = GetAtlas();
        // WaitForCompletion blocks until the camera prefab loads, so the whole method runs in one
        // call.
        GameObject renderCamPrefab = Addressables.LoadAssetAsync<GameObject>("PreviewRenderCamera").WaitForCompletion();
        Mesh sphereMesh = Resources.GetBuiltinResource(typeof(Mesh), "Sphere.fbx") as Mesh;
        Mesh quadMesh = Resources.GetBuiltinResource(typeof(Mesh), "Quad.fbx") as Mesh;

        GameObject go = MonoBehaviour.Instantiate(renderCamPrefab);
        PreviewRendererCam cam = go.GetComponent<PreviewRendererCam>();
        // Setup sizes a target to the full atlas, but the camera's target is replaced just below
        // by a texture the size of one cell.
        cam.Setup(atlas.texture.width, atlas.texture.height);

        Vector2 uvSize = Vector2.one / atlas.gridElements;
        // Pixel size of one cell; for the atlas GetAtlas creates, 4096 / 32 = 128 pixels square.
        Vector2 texSize = new Vector2(atlas.texture.width / atlas.gridElements, atlas.texture.height / atlas.gridElements);

        // ReadPixels reads from RenderTexture.active, so the cell-sized target is made active here
        // and the previous one is restored after the loop.
        RenderTexture previousTarget = RenderTexture.active;
        cam.cam.targetTexture = new RenderTexture((int)texSize.x, (int)texSize.y, 24, RenderTextureFormat.ARGB32);
        RenderTexture.active = cam.cam.targetTexture;
        Rect rect = new Rect();
        // A full viewport makes the camera fill the whole cell-sized target.
        cam.cam.rect = new Rect(Vector2.zero, Vector2.one);

        for (int i = 0; i < assets.Count; i++)
        {
            RuntimeAtlas newAtlas = GetAtlas();
            if (newAtlas != atlas)
            {
                atlas = newAtlas;
            }
            if (assets[i].atlasIndex == int.MaxValue)
            {
                assets[i].SetAtlasIndex(atlas.TakeSlot());
            }

            int index = assets[i].atlasIndex;
            assets[i].atlasPtrIndex = atlas.atlasIndex;

            Material mat = (Material)assets[i].unityObjectAddressable;

            Mesh drawMesh = sphereMesh;
            // Exact shader-name matches pick the quad; any other shader gets the sphere.
            bool isParticleShader = mat.shader.name.Equals("Legacy Shaders/Particles/Alpha Blended Premultiply") ||
                                    mat.shader.name.Equals("Legacy Shaders/Particles/Alpha Blended") ||
                                    mat.shader.name.Equals("Particles/Additive Intensify") ||
                                    mat.shader.name.Equals("Legacy Shaders/Particles/Additive (Soft)") ||
                                    mat.shader.name.Equals("Hovl/Particles/Blend_CenterGlow");
            if (isParticleShader)
            {
                drawMesh = quadMesh;
            }

            // Muzzle flash and others have texture in top right of quad
            if (isParticleShader)
            {
                // Particle materials are viewed straight along the Z axis; others from the angled
                // default offset.
                cam.offset = new Vector3(0, 0, 1);
            }
            else
            {
                cam.offset = new Vector3(-.5f, .6f, 1);
            }
            // Margin 0.75 frames the object tighter than the 1.05 used for meshes and props.
            cam.Focus(renderPosition, drawMesh, .7f + paddingPercent);
            // Cell position in UV units: with 32 elements, index 70 is column 6, row 2, so x =
            // 6/32 and y = 2/32.
            rect.Set(uvSize.x * (index % atlas.gridElements),                       // x
                    uvSize.y * (index / atlas.gridElements),                        // y
                    uvSize.x,                                                      // width
                    uvSize.y);                                                     // height
            Matrix4x4 trs = Matrix4x4.TRS(renderPosition, Quaternion.identity, Vector3.one);
            for (int j = 0; j < drawMesh.subMeshCount; j++)
            {
                // Passing the camera draws each submesh only in this camera's next render, on
                // layer 31, one call per submesh.
                Graphics.DrawMesh(drawMesh, trs, mat, 31, cam.cam, j);
            }
            // Rendering now puts the queued draws into the target before ReadPixels copies it.
            cam.cam.Render();
            // Copies the whole cell-sized frame to the cell's pixel corner; index 70 in a 4096
            // atlas with 32 elements lands at (768, 256).
            atlas.texture.ReadPixels(new Rect(Vector2.zero, texSize), (int)(rect.x * atlas.texture.width), (int)(rect.y * atlas.texture.height));
        }

        // Uploads all copied cells in one step.
        atlas.texture.Apply();

        RenderTexture.active = previousTarget;

        for (int i = 0; i < assets.Count; i++)
        {
            if (assets[i] is ModAssetExternal)
            {
                assets[i].atlasPtrIndex = int.MaxValue;
                ((ModAssetExternal)assets[i]).runtimeAtlas = atlas;
            }
        }

        // The cell-sized texture was created in this method, so it is destroyed together with the
        // camera object.
        GameObject.DestroyImmediate(cam.cam.targetTexture);
        GameObject.DestroyImmediate(go);
    }
}

/// <summary>
/// PreviewRenderer subclass for rendering mesh file objects
/// </summary>
[PreviewRenderer(new Type[] { typeof(Mesh) })]
public class PummelMeshRenderer : PummelPreviewRenderer
{
    public static GameObject renderCamObject;
    readonly Vector3 renderPosition = new Vector3(1000, 1000, 1000);
    readonly float paddingPercent = 0.05f;

    public override string RenderingTextPrompt => "Rendering Mesh Previews";
    // Same flow as the material renderer, but every mesh is drawn with the wireframe material,
    // framed with margin 1.05, into the atlas read once before the loop.
    public override void Render(List<ModAsset> assets)
    {
        RuntimeAtlas atlas = GetAtlas();
        GameObject renderCamPrefab = Addressables.LoadAssetAsync<GameObject>("PreviewRenderCamera").WaitForCompletion();
        Material wireframeMaterial = Addressables.LoadAssetAsync<Material>("Materials/MeshPreviewWireframe").WaitForCompletion();

        GameObject go = MonoBehaviour.Instantiate(renderCamPrefab);
        PreviewRendererCam cam = go.GetComponent<PreviewRendererCam>();
        cam.Setup(atlas.texture.width, atlas.texture.height);

        Vector2 uvSize = Vector2.one / atlas.gridElements;
        Vector2 texSize = new Vector2(atlas.texture.width / atlas.gridElements, atlas.texture.height / atlas.gridElements);

        RenderTexture previousTarget = RenderTexture.active;
        cam.cam.targetTexture = new RenderTexture((int)texSize.x, (int)texSize.y, 24, RenderTextureFormat.ARGB32);
        RenderTexture.active = cam.cam.targetTexture;
        Rect rect = new Rect();
        cam.cam.rect = new Rect(Vector2.zero, Vector2.one);

        for (int i = 0; i < assets.Count; i++)
        {
            if (assets[i].atlasIndex == int.MaxValue)
            {
                assets[i].SetAtlasIndex(atlas.TakeSlot());
            }

            int index = assets[i].atlasIndex;

            Mesh drawMesh = (Mesh)assets[i].unityObjectAddressable;
            cam.Focus(renderPosition, drawMesh, 1f + paddingPercent);
            rect.Set(uvSize.x * (index % atlas.gridElements),                       // x
                    uvSize.y * (index / atlas.gridElements),                        // y
                    uvSize.x,                                                      // width
                    uvSize.y);                                                     // height
            Matrix4x4 trs = Matrix4x4.TRS(renderPosition, Quaternion.identity, Vector3.one);
            for (int j = 0; j < drawMesh.subMeshCount; j++)
            {
                Graphics.DrawMesh(drawMesh, trs, wireframeMaterial, 31, cam.cam, j);
            }
            cam.cam.Render();
            atlas.texture.ReadPixels(new Rect(Vector2.zero, texSize), (int)(rect.x * atlas.texture.width), (int)(rect.y * atlas.texture.height));
        }

        atlas.texture.Apply();

        RenderTexture.active = previousTarget;

        // Casts every asset, so all of them must be ModAssetExternal here.
        for (int i = 0; i < assets.Count; i++)
        {
            ((ModAssetExternal)assets[i]).runtimeAtlas = atlas;
        }

        GameObject.DestroyImmediate(cam.cam.targetTexture);
        // Unlike DestroyImmediate in the other renderers, Destroy removes the camera object later
        // in the frame.
        GameObject.Destroy(go);
    }
}

/// <summary>
/// PreviewRenderer subclass for rendering prefab file objects
/// </summary>
[PreviewRenderer(new Type[] { typeof(Prop) })]
public class PummelPrefabRenderer : PummelPreviewRenderer
{
    // Prefabs are drawn around this point, offset by each part's own world position.
    Vector3 m_renderPosition = new Vector3(1000, 2000, 1000);
    // Wider margin than the other renderers: prefabs are framed at 1.15 times their bounding
    // radius.
    readonly float m_paddingPercent = 0.15f;

    // Draws each prefab's MeshRenderers from their world transforms, framed on the union of its
    // renderer bounds; prefabs without any MeshRenderer get no image and give up their slot.
    public override void Render(List<ModAsset> assets)
    {
        RuntimeAtlas atlas = GetAtlas();
        // InstantiateAsync loads and instantiates the camera in one step, and WaitForCompletion
        // blocks until it is done.
        GameObject go = Addressables.InstantiateAsync("PreviewRenderCamera").WaitForCompletion();
        PreviewRendererCam cam = go.GetComponent<PreviewRendererCam>();
        cam.Setup(atlas.texture.width, atlas.texture.height);

        Vector2 uvSize = Vector2.one / atlas.gridElements;
        Vector2 texSize = new Vector2(atlas.texture.width / atlas.gridElements, atlas.texture.height / atlas.gridElements);

        RenderTexture previousTarget = RenderTexture.active;
        cam.cam.targetTexture = new RenderTexture((int)texSize.x, (int)texSize.y, 24, RenderTextureFormat.ARGB32);
        RenderTexture.active = cam.cam.targetTexture;
        Rect rect = new Rect();
        cam.cam.rect = new Rect(Vector2.zero, Vector2.one);

        // Marks prefabs with no MeshRenderer for the cleanup pass after rendering.
        bool[] removedAssets = new bool[assets.Count];

        for (int i = 0; i < assets.Count; i++)
        {
            RuntimeAtlas newAtlas = GetAtlas();
            if (newAtlas != atlas)
            {
                atlas = newAtlas;
            }

            GameObject prefabGameObject = ((PummelPrefab)assets[i]).PrefabObject;
            // Renderer.bounds are in world space, so their union matches the world positions used
            // for drawing below.
            Renderer[] prefabRenderers = prefabGameObject.transform.GetComponentsInChildren<Renderer>();
            Bounds encapsulatedBounds = new Bounds();
            if (prefabRenderers.Length > 0)
            {
                // The first renderer is taken as is, particle or not; only later particle
                // renderers are skipped. With no renderers the bounds stay zero-sized at the
                // origin.
                encapsulatedBounds = prefabRenderers[0].bounds;
                for (int j = 1; j < prefabRenderers.Length; j++)
                {
                    // Don't encapsulate particle system into preview renderer bounds because they just mess everything up lol
                    if (prefabRenderers[j] is ParticleSystemRenderer)
                    {
                        continue;
                    }
                    encapsulatedBounds.Encapsulate(prefabRenderers[j].bounds);
                }
            }

            MeshRenderer[] meshRenderers = prefabGameObject.transform.GetComponentsInChildren<MeshRenderer>();

            if (meshRenderers.Length > 0)
            {
                // A fresh slot is also taken when atlasPtrIndex is 0, the mark the cleanup pass
                // leaves on prefabs that had no MeshRenderer, so such a prefab gets a new cell
                // once it has meshes.
                if ((assets[i].atlasIndex == int.MaxValue) || (assets[i].atlasPtrIndex == 0))
                {
                    assets[i].SetAtlasIndex(atlas.TakeSlot());
                }

                int index = assets[i].atlasIndex;

                // Focus adds the bounds center to m_renderPosition, matching the m_renderPosition
                // offset in each draw below.
                cam.Focus(m_renderPosition, encapsulatedBounds, 1f + m_paddingPercent);
                rect.Set(uvSize.x * (index % atlas.gridElements),                       // x
                        uvSize.y * (index / atlas.gridElements),                        // y
                        uvSize.x,                                                      // width
                        uvSize.y);                                                     // height

                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    // Each part keeps its world rotation and scale, and its world position is
                    // shifted by the render point.
                    Matrix4x4 trs = Matrix4x4.TRS(m_renderPosition + meshRenderer.transform.position, meshRenderer.transform.rotation, meshRenderer.transform.lossyScale);
                    for (int j = 0; j < meshRenderer.materials.Length; j++)
                    {
                        // Parts without a MeshFilter draw nothing; material j is drawn with
                        // submesh j.
                        MeshFilter mf = meshRenderer.GetComponent<MeshFilter>();
                        if (mf != null)
                        {
                            Graphics.DrawMesh(mf.mesh, trs, meshRenderer.materials[j], 31, cam.cam, j);
                        }

                    }
                }
                cam.cam.Render();

                atlas.texture.ReadPixels(new Rect(Vector2.zero, texSize), (int)(rect.x * atlas.texture.width), (int)(rect.y * atlas.texture.height));
                assets[i].SetAtlasIndex(index);

                removedAssets[i] = false;
            }
            else
            {
                removedAssets[i] = true;
            }
        }

        atlas.texture.Apply();


        // Restore previous RenderTexture target
        RenderTexture.active = previousTarget;

        // Remove all assets that are missing any mesh renderers, they will fail to render (i.e. only has particle system renderer)
        for (int i = 0; i < assets.Count; i++)
        {
            // Skipped prefabs free their slot only if they held one, then get atlasPtrIndex 0 and
            // atlasIndex 1, so a later Render takes a new slot for them.
            if (removedAssets[i])
            {
                if (assets[i].atlasPtrIndex != 0 && assets[i].atlasIndex != int.MaxValue)
                {
                    atlas.FreeSlot(assets[i].atlasIndex);
                }
                assets[i].atlasPtrIndex = 0;
                assets[i].SetAtlasIndex(1);
            }
            else
            {
                // Rendered prefabs must be ModAssetExternal for the cast that follows.
                assets[i].atlasPtrIndex = int.MaxValue;
                ((ModAssetExternal)assets[i]).runtimeAtlas = atlas;
            }
        }

        GameObject.DestroyImmediate(cam.cam.targetTexture);
        GameObject.DestroyImmediate(go);
    }
}

/// <summary>
/// PreviewRenderer subclass for rendering prop file objects
/// </summary>
[PreviewRenderer(new Type[] { typeof(Prop) })]
public class PummelPropRenderer : PummelPreviewRenderer
{
    public static GameObject renderCamObject;
    readonly Vector3 renderPosition = new Vector3(1000, 1000, 1000);
    readonly float paddingPercent = 0.05f;

    public override string RenderingTextPrompt => "Rendering Prop Previews";

    // Draws each prop's mesh with its own materials at the render point and copies the frame into
    // the prop's cell.
    public override void Render(List<ModAsset> assets)
    {
        GameObject renderCamPrefab = Addressables.LoadAssetAsync<GameObject>("PreviewRenderCamera").WaitForCompletion();
        RuntimeAtlas atlas = GetAtlas();

        GameObject go = MonoBehaviour.Instantiate(renderCamPrefab);
        PreviewRendererCam cam = go.GetComponent<PreviewRendererCam>();
        // The full-size target from Setup is replaced below with one sized to atlas.TexSize.
        cam.Setup(TexWidth, TexWidth);


        RenderTexture previousTarget = RenderTexture.active;
        cam.cam.targetTexture = new RenderTexture((int)atlas.TexSize.x, (int)atlas.TexSize.y, 24, RenderTextureFormat.ARGB32);
        RenderTexture.active = cam.cam.targetTexture;
        Rect rect = new Rect();
        cam.cam.rect = new Rect(Vector2.zero, Vector2.one);

        for (int i = 0; i < assets.Count; i++)
        {
            RuntimeAtlas newAtlas = GetAtlas();
            if (newAtlas != atlas)
            {
                atlas = newAtlas;
            }
            if (assets[i].atlasIndex == int.MaxValue)
            {
                assets[i].SetAtlasIndex(atlas.TakeSlot());
            }

            int index = assets[i].atlasIndex;
            assets[i].atlasPtrIndex = atlas.atlasIndex;

            Prop prop = (Prop)assets[i].unityObjectAddressable;

            rect.Set(atlas.RectSize.x * (index % atlas.gridElements),                       // x
                    atlas.RectSize.y * (index / atlas.gridElements),                        // y
                    atlas.RectSize.x,                                                      // width
                    atlas.RectSize.y);                                                     // height

            // Pixel corner of the cell: with 32 elements and a TexSize of 128, index 70 gives x =
            // 6 * 128 = 768 and y = 2 * 128 = 256; both axes scale by TexSize.x.
            int x = (int)(index % atlas.gridElements * atlas.TexSize.x);
            int y = (int)(index / atlas.gridElements * atlas.TexSize.x);

            if (prop.mesh != null)
            {
                cam.Focus(renderPosition, prop.mesh, 1f + paddingPercent);

                Matrix4x4 trs = Matrix4x4.TRS(renderPosition, Quaternion.identity, Vector3.one);
                // Only index pairs that have both a material and a submesh are drawn, so extra
                // materials or submeshes are skipped.
                int count = Mathf.Min(prop.mats.Length, prop.mesh.subMeshCount);
                for (int j = 0; j < count; j++)
                {
                    Graphics.DrawMesh(prop.mesh, trs, prop.mats[j], 31, cam.cam, j);
                }
            }
            else
            {
                // The camera still renders and the frame is still copied into the cell, without
                // the prop.
                Debug.LogError(string.Format("Mesh was NULL: {0} - {1}", prop.name, assets[i].guid));
            }

            cam.cam.Render();
            atlas.texture.ReadPixels(new Rect(Vector2.zero, atlas.TexSize), x, y);
        }

        atlas.texture.Apply();

        RenderTexture.active = previousTarget;

        for (int i = 0; i < assets.Count; i++)
        {
            if (assets[i] is ModAssetExternal)
            {
                assets[i].atlasPtrIndex = int.MaxValue;
                ((ModAssetExternal)assets[i]).runtimeAtlas = atlas;
            }
        }

        GameObject.DestroyImmediate(cam.cam.targetTexture);
        GameObject.DestroyImmediate(go);
    }
}
