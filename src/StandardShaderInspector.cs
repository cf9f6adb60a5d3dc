/*
 * Draws an inspector for a material that uses Standard-style properties and keeps its shader
 * keywords and blend state in line with the choices made. DrawInspector reads the rendering mode,
 * shows the widgets and turns feature keywords on or off depending on which textures are assigned.
 * It then calls UpdateKeywords, which sets the alpha keywords, blend factors, depth write,
 * RenderType tag and render queue from parallel tables indexed by the _Mode value.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class StandardShaderInspector
{
    public static void DrawInspector(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        // The mode is read before the enum widget writes _Mode, so the cutoff slider below follows
        // the mode as it was at the start of this draw.
        var renderMode = (MaterialRenderingMode)material.GetFloat("_Mode");
        var useClipping = material.IsKeywordEnabled("_ALPHATEST_ON");
        var transparent = material.IsKeywordEnabled("_ALPHABLEND_ON");
        var smoothTransparency = material.IsKeywordEnabled("_ALPHAPREMULTIPLY_ON");
        var useEmission = material.IsKeywordEnabled("_EMISSION");

        var metallicRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Metallic"));
        var glossinessRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Glossiness"));
        var depthRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Parallax"));

        // The enum's integer value is stored as a float in _Mode.
        material.SetFloat("_Mode", (float)ModEditorGui.InputEnum("Rendering Mode", typeof(MaterialRenderingMode), (int)renderMode, true));
        if (renderMode == MaterialRenderingMode.Cutout)
        {
            material.SetFloat("_Cutoff",
                ModEditorGui.InputSliderFloat("Alpha Cutoff", material.GetFloat("_Cutoff"), 0f, 1f, "%.3f"));
        }

        // A null choice clears _MainTex, and every texture field below follows the same pattern.
        ModEditorGui.InputObject("Albedo", "AlbedoTex", typeof(Texture2D), material.GetTexture("_MainTex"),
            (ad, type, index) => { material.SetTexture("_MainTex",  ad==null?null:(Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);
        material.SetColor("_Color", ModEditorGui.InputColorPicker4("Color", material.GetColor("_Color")));

        ModEditorGui.InputObject("Metallic", "MetallicTex", typeof(Texture2D), material.GetTexture("_MetallicGlossMap"),
            (ad, type, index) => { material.SetTexture("_MetallicGlossMap", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);
        
        // The keyword follows whether a metallic texture is assigned at this point.
        if (material.GetTexture("_MetallicGlossMap") != null)
        {
            material.EnableKeyword("_METALLICGLOSSMAP");
        }
        else
        {
            material.DisableKeyword("_METALLICGLOSSMAP");
        }
        
        
        material.SetFloat("_Metallic",
            ModEditorGui.InputSliderFloat("Metallic", material.GetFloat("_Metallic"), metallicRange.x,
                metallicRange.y, "%.3f"));
        material.SetFloat("_Glossiness",
            ModEditorGui.InputSliderFloat("Smoothness", material.GetFloat("_Glossiness"), glossinessRange.x,
                glossinessRange.y, "%.3f"));
        
        ModEditorGui.InputObject("Normal Map", "NormalTex", typeof(Texture2D), material.GetTexture("_BumpMap"),
            (ad, type, index) => { material.SetTexture("_BumpMap", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);

        if (material.GetTexture("_BumpMap") != null)
        {
            material.EnableKeyword("_NORMALMAP");
            // _BumpScale is reset to 1 on every draw while a normal map is assigned.
            material.SetFloat("_BumpScale", 1f);
        }
        else
        {
            material.DisableKeyword("_NORMALMAP");
        }
        
        ModEditorGui.InputObject("Height Map", "HeightTex", typeof(Texture2D), material.GetTexture("_ParallaxMap"),
            (ad, type, index) => { material.SetTexture("_ParallaxMap",  ad==null?null:(Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);
        
        // The height slider is shown only while a height map is assigned.
        if (material.GetTexture("_ParallaxMap") != null)
        {
            material.EnableKeyword("_PARALLAXMAP");
            material.SetFloat("_Parallax", ModEditorGui.InputSliderFloat("Height", material.GetFloat("_Parallax"), depthRange.x, depthRange.y, "%.3f"));
        }
        else
        {
            material.DisableKeyword("_PARALLAXMAP");
        }
        
        
        // No keyword is toggled for occlusion here.
        ModEditorGui.InputObject("Occlusion", "Occlusion Tex", typeof(Texture2D), material.GetTexture("_OcclusionMap"),
            (ad, type, index) => { material.SetTexture("_OcclusionMap", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);
        
        // The toggle's result is stored in useEmission, which also gates the emission color and
        // texture widgets below.
        if (useEmission = ModEditorGui.InputBool("Emission", useEmission))
        {
            material.EnableKeyword("_EMISSION");
        }
        else
        {
            material.DisableKeyword("_EMISSION");
        }
        if (useEmission)
        {
            // The emission color picker allows HDR float values.
            material.SetColor("_EmissionColor", ModEditorGui.InputColorPicker4("Emission Color", material.GetColor("_EmissionColor"), ImGuiColorEditFlags.HDR | ImGuiColorEditFlags.Float));
            
            ModEditorGui.InputObject("Emission", "EmissionTex", typeof(Texture2D), material.GetTexture("_EmissionMap"),
                (ad, type, index) => { material.SetTexture("_EmissionMap", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);
		}

        DefaultShaderInspector.DrawTilingAndOffsetFields(material);

        // This runs last so that the blend state matches the _Mode just written by the enum
        // widget.
        UpdateKeywords(pmat);
    }

    /// <summary>
    /// These are parallel tables of four entries each, indexed by the integer _Mode value, so _Mode
    /// must be 0 to 3.
    /// </summary>
    private static readonly int[] queue = {-1, 2450, 3000, 3000,};
    private static readonly string[] tags = { "Opaque", "TransparentCutout", "Transparent", "Transparent", };
    private static readonly float[] srcBlend = { 1, 1, 5, 1 };
    private static readonly float[] dstBlend = { 0, 0, 10, 10 };
    private static readonly float[] zWrite= { 1, 1, 0, 0};
    
    public static void UpdateKeywords(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        // The float is cast to the enum, and its integer value drives the table lookups below.
        var currentRenderMode = (MaterialRenderingMode)material.GetFloat("_Mode");
        // Cutout turns on alpha test and Fade turns on alpha blend.
        if (currentRenderMode == MaterialRenderingMode.Cutout)
        {
            material.EnableKeyword("_ALPHATEST_ON");
        }
        else
        {
            material.DisableKeyword("_ALPHATEST_ON");
        }

        if (currentRenderMode == MaterialRenderingMode.Fade)
        {
            material.EnableKeyword("_ALPHABLEND_ON");
        }
        else
        {
            material.DisableKeyword("_ALPHABLEND_ON");
        }

        // Transparent turns on premultiplied alpha, and any mode other than these three leaves all
        // three keywords off.
        if (currentRenderMode == MaterialRenderingMode.Transparent)
        {
            material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
        }
        else
        {
            material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        }

        // For example, _Mode 2 gives source blend 5, destination blend 10, ZWrite 0, RenderType
        // Transparent and queue 3000.
        material.SetFloat("_SrcBlend", srcBlend[(int)currentRenderMode]);
        material.SetFloat("_DstBlend", dstBlend[(int)currentRenderMode]);
        material.SetFloat("_ZWrite", zWrite[(int)currentRenderMode]);
        material.SetOverrideTag("RenderType", tags[(int)currentRenderMode]);
        material.renderQueue = queue[(int)currentRenderMode];
    }
}
