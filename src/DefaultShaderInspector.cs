/*
 * Draws a generic inspector by walking every property the shader declares and skipping those
 * marked HideInInspector. The widget for each property is chosen from its type, reads the
 * material's value by name ID and writes its result back. DrawTilingAndOffsetFields is also shared
 * with the other inspectors to edit the main texture's scale and offset.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class DefaultShaderInspector
{
    public static void DrawInspector(PummelMaterial pmat)
    {
        var material = pmat.UnityMaterial;

        for (int i = 0; i < material.shader.GetPropertyCount(); i++)
        {
			// Scopes widget IDs to this property index so that widgets with equal labels in
			// different properties do not clash; every path through the loop must pop it.
			ImGui.PushID("ShaderProperty_" + i);
            
            string propertyName = material.shader.GetPropertyName(i);
            int propertyNameId = material.shader.GetPropertyNameId(i);

            string description = material.shader.GetPropertyDescription(i);
            string[] attributes = material.shader.GetPropertyAttributes(i);
            bool hide = false;

            // A single HideInInspector attribute is enough to hide the property, and the search
            // stops at the first match.
            for (int j = 0; j < attributes.Length; j++)
            {
	            if (attributes[j] == "HideInInspector")
	            {
		            hide = true;
		            break;
	            }
            }
            
            if (hide)
            {
	            ImGui.PopID();
	            continue;
            }
            

            var propType = material.shader.GetPropertyType(i);

            switch (propType)
            {
                case ShaderPropertyType.Color:
                    material.SetColor(propertyNameId, ModEditorGui.InputColorPicker4(description, material.GetColor(propertyNameId)));
                    break;
                case ShaderPropertyType.Vector:
                    material.SetVector(propertyNameId, ModEditorGui.InputVec4(description, material.GetVector(propertyNameId)));
                    break;
                case ShaderPropertyType.Float:
                    material.SetFloat(propertyNameId, ModEditorGui.InputFloat(description, material.GetFloat(propertyNameId)));
                    break;
                // Range properties get a slider bounded by the shader's declared minimum (x) and
                // maximum (y).
                case ShaderPropertyType.Range:
                    var range = material.shader.GetPropertyRangeLimits(i);
                    material.SetFloat(propertyNameId,
	                    ModEditorGui.InputSliderFloat(description, material.GetFloat(propertyNameId), range.x, range.y));
                    break;
                case ShaderPropertyType.Texture:
                    // Choosing nothing clears the texture; any chosen asset is cast to Texture2D.
                    ChooseAssetCallback callback = (ad, type, index) =>
                    {
	                    material.SetTexture(propertyNameId, ad == null ? null : (Texture2D)ad.unityObjectAddressable);
                    };

                    ModEditorGui.InputObject(description, "tex", typeof(TextureDummy), material.GetTexture(propertyNameId), callback, 
                        AssetLocation.All);
                    break;
            }
            
            // This runs inside each visible property's ID scope, so the repeated tiling and offset
            // widgets get distinct IDs.
            DrawTilingAndOffsetFields(material);
            
            ImGui.PopID();
        }
    }

    public static void DrawTilingAndOffsetFields(Material mat)
    {
		// The Vector2 is copied out, edited by reference in the widget, then assigned back,
		// because a C# property cannot be passed as a ref argument.
		Vector2 temp = mat.mainTextureScale;
		ModEditorGui.InputVec2("Texture Tiling", ref temp, false);
		mat.mainTextureScale = temp;
		
		
		temp = mat.mainTextureOffset;
		ModEditorGui.InputVec2("Texture Offset", ref temp, false);
		mat.mainTextureOffset = temp;
    }

    public static void UpdateKeywords(PummelMaterial pmat)
    {
        
    }
}
