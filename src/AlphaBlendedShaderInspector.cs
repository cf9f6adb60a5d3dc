/*
 * Draws editor widgets for a material's tint color, particle texture, tiling and offset, and
 * soft-particle factor. Each widget reads its current value from the material, and the widget's
 * result is written straight back.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class AlphaBlendedShaderInspector
{
    public static void DrawInspector(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        // These are the limits of the shader's _InvFade range, with x as the slider minimum and y
        // as its maximum.
        var invFadeRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_InvFade"));

        material.SetColor("_TintColor", ModEditorGui.InputColorPicker4("Tint Color", material.GetColor("_TintColor")));
        
        ModEditorGui.InputObject("Particle Texture", "AlbedoTex", typeof(Texture2D), material.GetTexture("_MainTex"),
            (ad, type, index) => { material.SetTexture("_MainTex", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);

        DefaultShaderInspector.DrawTilingAndOffsetFields(material);

        material.SetFloat("_InvFade",
            ModEditorGui.InputSliderFloat("Soft Particles Factor", material.GetFloat("_InvFade"), invFadeRange.x,
                invFadeRange.y, "%.3f"));
    }
    
}
