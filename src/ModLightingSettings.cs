using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Lighting, shadow, ambient, fog and reflection settings to apply to scenes while using a mod.
/// </summary>
[Serializable, ModWikiPageURL("https://modkit.example/wiki/Lighting_Settings")]
public class ModLightingSettings
{
    /// <summary>
    /// Built once per instance in the constructor and destroyed in Release; it is what
    /// RenderSettings.skybox points at after an apply.
    /// </summary>
    private readonly Material m_skyboxMaterial;
    private CloudShadow m_cloudShadow; // Cloud shadow global light add-on component
    /// <summary>
    /// Static, so every instance drives the same light object; once created it is reused rather
    /// than rebuilt per preset.
    /// </summary>
    private static Light m_directionalLight = null;
    private AsyncOperationHandle<Texture2D> m_vFlipHandle; // Shader flip noise handle
    private AsyncOperationHandle<Texture2D> m_cloudNoiseTextureHandle; // Cloud shadow noise texture handle

    /// <summary>
    /// Mod version with the metadata
    /// </summary>
    public ushort version;

    /// <summary>
    /// Directly sets the data version of this instance.
    /// Use with caution.
    /// </summary>
    public ushort Version { get => version; set => version = value; }

    /// <summary>
    /// The name of the lighting preset.
    /// Useful for debugging.
    /// </summary>
    public string PresetName { get => presetName; set => presetName = value; }

    /// <summary>
    /// Usefull to retrieve the only globally used static directional light used to apply the preset settings
    /// </summary>
    public static Light MainDirectionalLight { get => m_directionalLight; }

    #region Lighting Settings

    /// <summary>
    /// Human-friendly name of the lighting preset.
    /// </summary>
    public string presetName = "Custom";

    /// <summary>
    /// Should stars be enabled on the skybox.
    /// </summary>
    public bool stars = false;

    /// <summary>
    /// Top color in the sky
    /// So when creating your skybox you want that color to be where your Y is at 1 or straight up
    /// </summary>
    public Color topColor = new Color32(97, 171, 255, 255);

    /// <summary>
    /// Horizon color in the sky
    /// So when creating your skybox you want that color to be where your Y is at 0
    /// </summary>
    public Color horizonColor = new Color32(92, 167, 225, 255);

    /// <summary>
    /// Where your Y is at -1 or straight down
    /// </summary>
    public Color groundColor = new Color32(41, 64, 82, 255);

    /// <summary>
    /// The color of the halo around the sun
    /// We can just use color picker to change the color based on sun
    /// </summary>
    public Color haloColor = new Color32(181, 171, 145, 255);

    /// <summary>
    /// The exponent determines how fast the halo falls off.
    /// </summary>
    public float haloExponent = 6.0f;

    /// <summary>
    /// Higher values will make the halo bigger/stronger.
    /// </summary>
    public float haloStrength = 1.0f;

    /// <summary>
    /// How far in world units Unity should draw shadows from the Camera. From 0 (no shadows) to 50,000.
    /// </summary>
    public float shadowDistance = 200f;

    /// <summary>
    /// Legacy equivalent to Directional Shadow Cascades.
    /// </summary>
    public int shadowCascades = 4;

    /// <summary>
    /// Four controlling splits for Cascade Shadow Map setup, normalized to [0;1] range represent distance from zero to shadow distance.
    /// </summary>
    public Vector3 shadowCascade4Split = new Vector3(0.067f, 0.2f, 0.467f);

    /// <summary>
    /// Defines how Unity generates a shadow projection matrix.
    /// In CloseFit mode Unity produces higher resolution shadows, but they are unstable when the camera rotates.
    /// StableFit adjusts the shadow resolution to make sure that quality is the same for every camera rotation.
    /// </summary>
    public ShadowProjection shadowProjection = ShadowProjection.StableFit;

    /// <summary>
    /// Controlling split for Cascade Shadow Map setup, normalized to [0;1] range represent distance from zero to shadow distance.
    /// </summary>
    public float shadowCascade2Split = 0.2f;

    /// <summary>
    /// Defines ambient lighting source.
    /// Static Lightmaps are used for applying precomputed lightmaps, if present.
    /// </summary>
    public PummelAmbientMode ambientMode = PummelAmbientMode.Spherical;

    /// <summary>
    /// Scales the final baked ambient light
    /// </summary>
    public float ambientIntensity = 0.7f;

    /// <summary>
    /// Ambient lighting sky color
    /// So also like the skybox this is where Y is at 1 aka straight up
    /// </summary>
    public Color ambientSkyColor = new Color32(54, 58, 66, 255);

    /// <summary>
    /// Where Y is at 0
    /// </summary>
    public Color ambientEquatorColor = new Color32(29, 32, 34, 255);

    /// <summary>
    /// Lighting color where the ambient lighting gets darker as Y approaches -1, into the ground
    /// </summary>
    public Color ambientGroundColor = new Color32(12, 11, 9, 255);

    public bool fog;

    /// <summary>
    /// Distance fog is based on radial distance from the camera.
    /// When fog is enabled in linear mode, the fogStartDistance and fogEndDistance control where the fog starts and ends.
    /// </summary>
    public float fogStartDistance = 0.0f;

    public Color fogColor = Color.gray;
    public FogMode fogMode = FogMode.Linear;
    public float fogDensity = 0.01f;
    public float fogEndDistance = 300.0f;

    public DefaultReflectionMode defaultReflectionMode = DefaultReflectionMode.Skybox;
    public float reflectionIntensity = 1.0f;
    
    public bool cloudShadows = false;
    public float cloudSpeed1 = 0.12f;
    public float cloudSpeed2 = 0.1375f;
    public float cloudStrength = 1.0f;
    public float cloudScale = 200.0f;
    public float cloudIntensity = 0.7f;

    public bool globalLightEnabled = true;
    public Vector3 globalLightRotation = new Vector3(130.0f, 25.0f, 0.0f);
    public Color globalLightColor = new Color(1f, 0.95686275f, 0.8392157f, 1f);
    public float globalLightIntensity = 0.6f;
    public float globalShadowItensity = 1.0f;
    public LightShadows globalLightShadows = LightShadows.Soft;

    #endregion Lighting Settings

    /// <summary>
    /// Loads textures with blocking calls, so build instances where a stall is acceptable, not
    /// every frame.
    /// </summary>
    public ModLightingSettings()
    {
        PresetName = presetName;

        // Shader.Find returns null when the shader is not in the build, and new Material then
        // fails, so "Procedural/Sky" must be included.
        m_skyboxMaterial = new Material(Shader.Find("Procedural/Sky"));

        // Set the vFlip noise texture overwriting the default grey.
        m_vFlipHandle = Addressables.LoadAssetAsync<Texture2D>("VFlip");
        // Blocks the calling thread until the texture loads, so constructing this class stalls the
        // frame on first load.
        Texture2D tex = m_vFlipHandle.WaitForCompletion();
        m_skyboxMaterial.SetTexture("_NoiseTex2", tex);
    }

    /// <summary>
    /// Function to apply the current lighting settings to the render settings globals and directional light (if found).
    /// </summary>
    /// <param name="updateGI">should it update global illumination (dynamicGI.updateEnvironment)</param>
    public void ApplyLightingChangesToRenderSettings(bool updateGI = true)
    {
        // Skybox stars keyword
        if (m_skyboxMaterial.IsKeywordEnabled("ENABLE_STARS") != stars)
        {
            if (stars)
            {
                m_skyboxMaterial.EnableKeyword("ENABLE_STARS");
                m_skyboxMaterial.SetFloat("_ENABLE_STARS", 1);
            }
            else
            {
                m_skyboxMaterial.DisableKeyword("ENABLE_STARS");
                m_skyboxMaterial.SetFloat("_ENABLE_STARS", 0);
            }
        }

        // Additional skybox colors
        if (m_skyboxMaterial.GetColor("_TopColor") != topColor)
        {
            m_skyboxMaterial.SetColor("_TopColor", topColor);
        }

        if (m_skyboxMaterial.GetColor("_HorizonColor") != horizonColor)
        {
            m_skyboxMaterial.SetColor("_HorizonColor", horizonColor);
        }

        if (m_skyboxMaterial.GetColor("_GroundColor") != groundColor)
        {
            m_skyboxMaterial.SetColor("_GroundColor", groundColor);
        }

        // Halo colors
        if (m_skyboxMaterial.GetColor("_HaloColor") != haloColor)
        {
            m_skyboxMaterial.SetColor("_HaloColor", haloColor);
        }

        if (m_skyboxMaterial.GetFloat("_HaloExponent") != haloExponent)
        {
            m_skyboxMaterial.SetFloat("_HaloExponent", haloExponent);
        }

        if (m_skyboxMaterial.GetFloat("_HaloStrength") != haloStrength)
        {
            m_skyboxMaterial.SetFloat("_HaloStrength", haloStrength);
        }

        // Shadow settings
        if (QualitySettings.shadowDistance != shadowDistance)
        {
            QualitySettings.shadowDistance = shadowDistance;
        }

        if (QualitySettings.shadowCascades != shadowCascades)
        {
            QualitySettings.shadowCascades = shadowCascades;
        }

        if (QualitySettings.shadowCascade4Split != shadowCascade4Split)
        {
            QualitySettings.shadowCascade4Split = shadowCascade4Split;
        }

        if (QualitySettings.shadowProjection != shadowProjection)
        {
            QualitySettings.shadowProjection = shadowProjection;
        }

        if (QualitySettings.shadowCascade2Split != shadowCascade2Split)
        {
            QualitySettings.shadowCascade2Split = shadowCascade2Split;
        }

        // Lighting Values
        if (RenderSettings.ambientMode != (AmbientMode)ambientMode)
        {
            RenderSettings.ambientMode = (AmbientMode)ambientMode;
        }

        if (RenderSettings.ambientIntensity != ambientIntensity)
        {
            RenderSettings.ambientIntensity = ambientIntensity;
        }

        if (RenderSettings.ambientSkyColor != ambientSkyColor)
        {
            RenderSettings.ambientSkyColor = ambientSkyColor;
        }

        if (RenderSettings.ambientEquatorColor != ambientEquatorColor)
        {
            RenderSettings.ambientEquatorColor = ambientEquatorColor;
        }

        if (RenderSettings.ambientGroundColor != ambientGroundColor)
        {
            RenderSettings.ambientGroundColor = ambientGroundColor;
        }

        if (RenderSettings.skybox != m_skyboxMaterial)
        {
            RenderSettings.skybox = m_skyboxMaterial;
        }

        if (RenderSettings.fog != fog)
        {
            RenderSettings.fog = fog;
        }

        if (RenderSettings.fogColor != fogColor)
        {
            RenderSettings.fogColor = fogColor;
        }

        if (RenderSettings.fogMode != fogMode)
        {
            RenderSettings.fogMode = fogMode;
        }

        if (RenderSettings.fogDensity != fogDensity)
        {
            RenderSettings.fogDensity = fogDensity;
        }

        if (RenderSettings.fogStartDistance != fogStartDistance)
        {
            RenderSettings.fogStartDistance = fogStartDistance;
        }

        if (RenderSettings.fogEndDistance != fogEndDistance)
        {
            RenderSettings.fogEndDistance = fogEndDistance;
        }

        if (RenderSettings.defaultReflectionMode != defaultReflectionMode)
        {
            RenderSettings.defaultReflectionMode = defaultReflectionMode;
        }

        if (RenderSettings.reflectionIntensity != reflectionIntensity)
        {
            RenderSettings.reflectionIntensity = reflectionIntensity;
        }

        // Global light values
        if (m_directionalLight == null)
            CreateDirectionalLight();

        // Checked again because CreateDirectionalLight runs only when the light is null and this
        // block must not run on a missing light.
        if (m_directionalLight != null)
        { // We have main lighting (directional)
            m_directionalLight.gameObject.SetActive(GlobalLightEnabled);
            // Rotation is given as Euler degrees; the default (130, 25, 0) pitches the light 130
            // degrees and yaws it 25.
            m_directionalLight.gameObject.transform.rotation = Quaternion.Euler(GlobalLightRotation);
            m_directionalLight.color = GlobalLightColor;
            m_directionalLight.intensity = GlobalLightIntensity;
            // Reads through the property, which maps to the field spelled globalShadowItensity;
            // renaming either breaks serialized data.
            m_directionalLight.shadowStrength = GlobalShadowIntensity;
            m_directionalLight.shadows = GlobalLightShadows;
        }

        // Additional "CloudShadow" component
        if (!m_cloudShadow && m_directionalLight != null)
            SetupCloudShadowComponent();

        if (m_cloudShadow)
        {
            if (AreCloudShadowsEnabled() && !m_cloudNoiseTextureHandle.IsValid())
            {
                m_cloudNoiseTextureHandle = Addressables.LoadAssetAsync<Texture2D>("CloudNoise");
                m_cloudShadow.noiseTex = m_cloudNoiseTextureHandle.WaitForCompletion();
            }

            // Cloud shadows stay off whenever the light casts no shadows, even with cloudShadows
            // set.
            if (m_cloudShadow.enabled != AreCloudShadowsEnabled())
            {
                m_cloudShadow.enabled = AreCloudShadowsEnabled();
            }

            if (m_cloudShadow.cloudSpeed1 != CloudSpeed1)
            {
                m_cloudShadow.cloudSpeed1 = CloudSpeed1;
            }

            if (m_cloudShadow.cloudSpeed2 != CloudSpeed2)
            {
                m_cloudShadow.cloudSpeed2 = CloudSpeed2;
            }

            if (m_cloudShadow.cloudStrength != CloudStrength)
            {
                m_cloudShadow.cloudStrength = CloudStrength;
            }

            // The shader takes the opposite of the editor value: an editor intensity of 0.7 is
            // stored as 0.3, and 1 is stored as 0.
            if (m_cloudShadow.cloudIntensity != 1f - CloudIntensity) // inverted for shader
            {
                m_cloudShadow.cloudIntensity = 1f - CloudIntensity;
            }

            if (m_cloudShadow.cloudScale != CloudScale)
            {
                m_cloudShadow.cloudScale = CloudScale;
            }
        }

        // If flagged to do so,
        // Updates the skybox, reflections and the ambient lighting throughout the scene without flicker or delays
        if (updateGI)
        {
            // Skipping this leaves ambient and reflections on the previous environment until
            // something else refreshes it.
            DynamicGI.UpdateEnvironment();
        }
    }

    /// <summary>
    /// Leaves m_cloudShadow null when the light has no CloudShadow, so the next apply tries again.
    /// </summary>
    private void SetupCloudShadowComponent()
    {
        if (m_directionalLight.TryGetComponent(out m_cloudShadow))
        {
            m_directionalLight = m_cloudShadow.GetComponent<Light>(); //update light reference so it's always accurate

            // The noise texture is loaded only for a shadow-casting light; with shadows off the
            // handle stays invalid until an apply enables cloud shadows.
            if (m_directionalLight.shadows != LightShadows.None)
            {
                // A second call with shadows on starts a new load and overwrites the handle, so
                // Release frees only the latest one.
                m_cloudNoiseTextureHandle = Addressables.LoadAssetAsync<Texture2D>("CloudNoise");
                m_cloudShadow.noiseTex = m_cloudNoiseTextureHandle.WaitForCompletion();

                m_cloudShadow.enabled = cloudShadows;
            }
        }
    }

    public bool AreCloudShadowsEnabled()
    {
        // Reads m_directionalLight without a null check, so it needs a light to exist first;
        // ApplyLightingChangesToRenderSettings calls it only then.
        return m_directionalLight.shadows != LightShadows.None && cloudShadows;
    }

    public void CreateDirectionalLight()
    {
        // Adds CloudShadow next to the Light so SetupCloudShadowComponent finds it on this object.
        m_directionalLight = new GameObject("Directional Light for use with ModLightingSettings", typeof(Light), typeof(CloudShadow)).GetComponent<Light>();
        m_directionalLight.type = LightType.Directional;
    }

    /// <summary>
    /// Releases assets after Mod Object destruction.
    /// </summary>
    public void Release()
    {
        UnityEngine.Object.Destroy(m_skyboxMaterial);
        // The component belongs to the shared static light, so it is dropped here and not
        // destroyed.
        m_cloudShadow = null; //no need to destroy it

        // IsValid guards handles that were never assigned, such as the cloud noise when shadows
        // were off.
        if (m_vFlipHandle.IsValid())
            Addressables.Release(m_vFlipHandle);

        if (m_cloudNoiseTextureHandle.IsValid())
            Addressables.Release(m_cloudNoiseTextureHandle);
    }

    public bool Stars { get => stars; set => stars = value; }
    public Color TopColor { get => topColor; set => topColor = value; }
    public Color HorizonColor { get => horizonColor; set => horizonColor = value; }
    public Color GroundColor { get => groundColor; set => groundColor = value; }
    public Color HaloColor { get => haloColor; set => haloColor = value; }
    public float HaloExponent { get => haloExponent; set => haloExponent = value; }
    public float HaloStrength { get => haloStrength; set => haloStrength = value; }
    public float ShadowDistance { get => shadowDistance; set => shadowDistance = value; }
    public int ShadowCascades { get => shadowCascades; set => shadowCascades = value; }
    public Vector3 ShadowCascade4Split
    {
        get => shadowCascade4Split;
        set
        {
            shadowCascade4Split = value;
            // Keeps y between x and 1: with x = 0.3 and y = 0.2, y becomes 0.3.
            shadowCascade4Split.y = Mathf.Clamp(shadowCascade4Split.y, shadowCascade4Split.x, 1f); //clamp y (greater than x)
            shadowCascade4Split.z = Mathf.Clamp(shadowCascade4Split.y, shadowCascade4Split.z, 1f); //clamp z (greater than y)
        }
    }
    public ShadowProjection ShadowProjection { get => shadowProjection; set => shadowProjection = value; }
    public float ShadowCascade2Split { get => shadowCascade2Split; set => shadowCascade2Split = value; }
    public PummelAmbientMode AmbientMode { get => ambientMode; set => ambientMode = value; }
    public float AmbientIntensity { get => ambientIntensity; set => ambientIntensity = value; }
    public Color AmbientSkyColor { get => ambientSkyColor; set => ambientSkyColor = value; }
    public Color AmbientEquatorColor { get => ambientEquatorColor; set => ambientEquatorColor = value; }
    public Color AmbientGroundColor { get => ambientGroundColor; set => ambientGroundColor = value; }
    public bool Fog { get => fog; set => fog = value; }
    public Color FogColor { get => fogColor; set => fogColor = value; }
    public FogMode FogMode { get => fogMode; set => fogMode = value; }
    public float FogDensity { get => fogDensity; set => fogDensity = value; }
    public float FogStartDistance { get => fogStartDistance; set => fogStartDistance = value; }
    public float FogEndDistance { get => fogEndDistance; set => fogEndDistance = value; }
    public DefaultReflectionMode DefaultRefMode { get => defaultReflectionMode; set => defaultReflectionMode = value; }
    public float ReflectionIntensity { get => reflectionIntensity; set => reflectionIntensity = value; }
    public bool CloudShadows { get => cloudShadows; set => cloudShadows = value; }
    public float CloudSpeed1 { get => cloudSpeed1; set => cloudSpeed1 = value; }
    public float CloudSpeed2 { get => cloudSpeed2; set => cloudSpeed2 = value; }
    public float CloudStrength { get => cloudStrength; set => cloudStrength = value; }
    public float CloudScale { get => cloudScale; set => cloudScale = value; }
    public float CloudIntensity { get => cloudIntensity; set => cloudIntensity = value; }
    public bool GlobalLightEnabled { get => globalLightEnabled; set => globalLightEnabled = value; }
    public Vector3 GlobalLightRotation { get => globalLightRotation; set => globalLightRotation = value; }
    public Color GlobalLightColor { get => globalLightColor; set => globalLightColor = value; }
    public float GlobalLightIntensity { get => globalLightIntensity; set => globalLightIntensity = value; }
    public float GlobalShadowIntensity { get => globalShadowItensity; set => globalShadowItensity = value; }
    public LightShadows GlobalLightShadows { get => globalLightShadows; set => globalLightShadows = value; }
}
