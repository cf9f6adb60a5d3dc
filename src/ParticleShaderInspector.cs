/*
 * Draws editor widgets for a particle material: tint color, particle texture, tiling and offset,
 * then soft-particle factor and intensity sliders. Each widget reads the material's current value
 * and writes its result back.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class ParticleShaderInspector
{
    public static void DrawInspector(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        // Both slider ranges come from the shader's declared range limits, so changing the limits
        // in the shader moves the slider bounds here.
        var glowRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Glow"));
        var invFadeRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_InvFade"));
        
        material.SetColor("_TintColor", ModEditorGui.InputColorPicker4("Tint Color", material.GetColor("_TintColor")));
        
        // Picking nothing clears _MainTex.
        ModEditorGui.InputObject("Particle Texture", "AlbedoTex", typeof(Texture2D), material.GetTexture("_MainTex"),
            (ad, type, index) => { material.SetTexture("_MainTex", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);

        DefaultShaderInspector.DrawTilingAndOffsetFields(material);

        
        material.SetFloat("_InvFade",
            ModEditorGui.InputSliderFloat("Soft Particles Factor", material.GetFloat("_InvFade"), invFadeRange.x,
                invFadeRange.y, "%.3f"));
        
        material.SetFloat("_Glow",
            ModEditorGui.InputSliderFloat("Intensity", material.GetFloat("_Glow"), glowRange.x,
                glowRange.y, "%.3f"));
    }
    
}
