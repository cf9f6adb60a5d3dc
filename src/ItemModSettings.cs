using System.IO;
using UnityEngine;
using ImGuiNET;
using WELLAVIO.Utility;

/// <summary>
/// Settings class for Item Mods, which hold references to the item's prefabs.
/// </summary>
public class ItemModSettings : ModSettings
{        
    #region Variables

    /// <summary>
    /// Shared with the owning ItemMod; the inspector writes straight into this object.
    /// </summary>
    private ItemDetails m_itemDetails;

    /// <summary>
    /// Prefab slots accept only external assets, while the icon slot below also accepts internal
    /// ones.
    /// </summary>
    private readonly AssetLocation m_locations = AssetLocation.External;

    #endregion

    #region Methods

    /// <summary>
    /// Constructs an empty item mod.
    /// </summary>
    public ItemModSettings()
    {
    }

    /// <summary>
    /// Constructs an ItemModSettings object.
    /// </summary>
    /// <param name="mod">The ItemMod this data is serialized by.</param>
    /// <param name="itemDetails">The item details that describe this item mod.</param>
    public ItemModSettings(PummelMod mod, ItemDetails itemDetails) : base(mod)
    {
        m_itemDetails = itemDetails;
    }

    /// <summary>
    /// Sets the ItemDetails for this object to work with.
    /// As this is serialized separately, this method can be used to change the details being modified
    /// by this object.
    /// </summary>
    /// <param name="itemDetails">The item details to override the details currently contained by this object.</param>
    public void SetItemDetails(ItemDetails itemDetails)
    {
        m_itemDetails = itemDetails;
    }
    
    /// <summary>
    /// Draws the contents of this class onto the inspector panel.
    /// </summary>
    public override void DrawInspectorUI()
    {
        // Base inspector content is drawn first, above the item fields.
        base.DrawInspectorUI();

        ImGui.TextWrapped("To create a custom item, you must build three prefabs. " +
                          "These prefabs represent the item when being used, when being obtained by the player and when being held.");
        ImGui.TextWrapped("These can be set below.");
    
        // Scale is raised for the heading only and reset to 1 straight after so the fields below
        // use normal size.
        ImGui.SetWindowFontScale(1.5f);
        ImGui.Text("Item Details");
        
        ImGui.SetWindowFontScale(1f);

        // Sets a shared label width that stays in effect for later ModEditorGui calls, not just
        // this panel.
        ModEditorGui.minTextSize = 120;

        ModEditorGui.InputText("Name", ref m_itemDetails.itemNameToken, "");
        // The box is three lines of font height plus 8 pixels tall; at a 16 pixel font that is 56
        // pixels.
        ModEditorGui.InputTextMultiline("Description", ref m_itemDetails.descriptionToken, "", new Vector2(0f, ImGui.GetFontSize() * 3 + 8), true);
        
        ImGui.Separator();

        // The field name strings must match the ItemDetails member names, since the editor writes
        // the chosen asset into that member on the details object.
        ModEditorGui.InputObject("Item Use Prefab", "PummelPrefab", typeof(ItemDetails), m_itemDetails.PummelPrefab, m_itemDetails, 
                                                m_locations);

        ModEditorGui.InputObject("Obtain Prefab", "PummelRecievePrefab", typeof(ItemDetails), m_itemDetails.PummelRecievePrefab, m_itemDetails, 
                                                           m_locations);
        
        ImGui.Separator();

        ModEditorGui.InputObject("Held Prefab", "PummelHeldPrefab", typeof(ItemDetails), m_itemDetails.PummelHeldPrefab, m_itemDetails, m_locations); 
        ModEditorGui.InputVec3("Held Position", ref m_itemDetails.heldPosition);
        ModEditorGui.InputVec3("Held Rotation", ref m_itemDetails.heldRotation);
        ModEditorGui.InputVec3("Held Scale", ref m_itemDetails.heldScale);
        m_itemDetails.heldBone = (PlayerBone)ModEditorGui.InputEnum("Held Bone", typeof(PlayerBone), (int)m_itemDetails.heldBone);

        ImGui.Separator();

        ModEditorGui.InputObject("Icon", "iconTexture", typeof(ItemDetails), m_itemDetails.iconTexture, m_itemDetails, 
                                                                                AssetLocation.Internal | AssetLocation.External);
        ModEditorGui.InputVec2("Icon Offset", ref m_itemDetails.iconOffset, false);    
        ModEditorGui.InputVec2("Icon Size", ref m_itemDetails.iconSize, false);    

        ImGui.Separator();

        // The icon is rendered from the receive prefab object, which is set only after a runtime
        // load, so the button stays disabled until then.
        bool disableGenerateIcon = m_itemDetails.recievePrefab == null;

        // BeginDisabled and EndDisabled take the same flag so the disabled state is opened and
        // closed as a pair.
        ModEditorGui.BeginDisabled(disableGenerateIcon);

        if (ImGui.Button("Generate Icon", new Vector2(-1, 0)))
        {
            // NOTE: Render to texture and import it.
            
            string outputPath = EditorSystem.Instance.CurrentMod.FullTexturesFolder + "ItemPreview.png";

            // Renders a 512 by 512 image of the receive prefab into the current mod's textures
            // folder, then imports that file as an asset.
            PummelTargetRenderer.Render(EditorSystem.Instance.CurrentMod.FullTexturesFolder + "ItemPreview.png", 512, 512, new GameObject[] { m_itemDetails.recievePrefab });

            EditorSystem.Instance.CurrentMod.ImportFile(new FileInfo(outputPath));
        }

        ModEditorGui.EndDisabled(disableGenerateIcon);
    }

    #endregion
}
