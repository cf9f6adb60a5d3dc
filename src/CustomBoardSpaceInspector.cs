/*
 * Draws editor widgets for a material with edge, inside and icon colors, along with its albedo
 * texture, tiling and offset, and metallic, smoothness and icon scale sliders. Each widget is fed
 * the material's current value, and its result is written straight back, so every call both shows
 * and reapplies the values.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class CustomBoardSpaceInspector
{
    public static void DrawInspector(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        // The range limits are fetched from the shader on each draw; x bounds the slider below and
        // y bounds it above.
        var metallicRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Metallic"));
        var glossinessRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_Glossiness"));
        var iconScaleRange = material.shader.GetPropertyRangeLimits(material.shader.FindPropertyIndex("_IconScale"));

        // The callback runs when an asset is chosen: a null choice clears _MainTex, and otherwise
        // the asset's object is cast to Texture2D.
        ModEditorGui.InputObject("Albedo", "AlbedoTex", typeof(Texture2D), material.GetTexture("_MainTex"),
            (ad, type, index) => { material.SetTexture("_MainTex", ad == null ? null : (Texture2D)ad.unityObjectAddressable); }, AssetLocation.All, 0);

        DefaultShaderInspector.DrawTilingAndOffsetFields(material);

        material.SetColor("_EdgeColor", ModEditorGui.InputColorPicker4("Edge Color", material.GetColor("_EdgeColor")));
        material.SetColor("_InsideColor", ModEditorGui.InputColorPicker4("Inside Color", material.GetColor("_InsideColor")));
        material.SetColor("_IconColor", ModEditorGui.InputColorPicker4("Icon Color", material.GetColor("_IconColor")));

        material.SetFloat("_Metallic",
            ModEditorGui.InputSliderFloat("Metallic", material.GetFloat("_Metallic"), metallicRange.x,
                metallicRange.y, "%.3f"));
        material.SetFloat("_Glossiness",
            ModEditorGui.InputSliderFloat("Smoothness", material.GetFloat("_Glossiness"), glossinessRange.x,
                glossinessRange.y, "%.3f"));
        
        material.SetFloat("_IconScale",
            ModEditorGui.InputSliderFloat("Icon Scale", material.GetFloat("_IconScale"), iconScaleRange.x,
                iconScaleRange.y, "%.3f"));
    }
}
