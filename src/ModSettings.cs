using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The base class for settings a single mod "base layer".
/// Ex : Mod that loads new translations for a map and changes the lighting colors.
/// </summary>
[Serializable]
public class ModSettings
{
    public byte Version;

    protected ModPreviewCamera m_modPreviewCamera;
    private PummelMod m_mod;

    // Cache the widget classes so renamed presets don't lose their custom settings.
    protected LightingWidgetLogic m_lightingWidgetLogic;
    protected PostProcessWidgetLogic m_postProcessWidgetLogic;

    public ModSettings()
    {

    }

    public ModSettings(PummelMod mod)
    {
        m_mod = mod;
    }

    public void SetMod(PummelMod mod)
    {
        m_mod = mod;
    }

    /// <summary>
    /// Creates the camera only once; calling again while it exists does nothing.
    /// </summary>
    protected void CreatePreviewCamera()
    {
        if (m_modPreviewCamera == null)
        { // Create the preview camera that is always active
            m_modPreviewCamera = new GameObject("Mod Preview Camera", new Type[] {
                                            typeof(ModPreviewCamera)
                                  }).GetComponent<ModPreviewCamera>();
        }
    }

    protected void DestroyPreviewCamera()
    {
        if (m_modPreviewCamera != null)
        {
            UnityEngine.Object.Destroy(m_modPreviewCamera.gameObject);
            // Cleared so CreatePreviewCamera can build a fresh camera later.
            m_modPreviewCamera = null;
        }
    }

    /// <summary>
    /// Draw the camera preview UI.
    /// </summary>
    /// <param name="numberOfIndents">number of indents used so the image can be clamped to the window bounds.</param>
    protected void DrawCameraPreviewUI(int numberOfIndents = 0)
    {
        if (m_modPreviewCamera != null)
        { // Draw preview image
            // Woken on every draw so the preview texture stays current while the panel is shown.
            m_modPreviewCamera.WakeUpCamera();

            ImGui.TextCentered("Camera Preview");

            // Calculates the dynamic scale of the preview image to clamp inside of the window.
            float scale = (ImGui.GetWindowContentRegionWidth() - (numberOfIndents * ImGui.GetStyleFloat(ImGuiStyleVar.IndentSpacing))) / m_modPreviewCamera.GetRenderTextureSize().x;

            ImGui.Image(m_modPreviewCamera.GetRenderTexturePointer(), (Vector2)m_modPreviewCamera.GetRenderTextureSize() * scale);
        }
    }

    public void SetupLightingWidget()
    {
        if (m_lightingWidgetLogic == null)
        {
            m_lightingWidgetLogic = new LightingWidgetLogic();
            m_lightingWidgetLogic.SetMod(m_mod);
        }

        // Loads presets only once per widget, even when setup is called again.
        if (!m_lightingWidgetLogic.HasLoadedLightingPresets())
            m_lightingWidgetLogic.LoadLightingPresets();
    }

    public void SetupPostProcessingWidget()
    {
        if (m_postProcessWidgetLogic == null)
        {
            m_postProcessWidgetLogic = new PostProcessWidgetLogic();
            m_postProcessWidgetLogic.SetMod(m_mod);
        }

        if (!m_postProcessWidgetLogic.HasLoadedPostProcessPresets())
            m_postProcessWidgetLogic.LoadPostProcessPresets();
    }

    public virtual void DrawInspectorUI()
    {
        // Draws nothing until a mod is set and loaded.
        if (m_mod != null && m_mod.IsLoaded)
        { // Mod must be loaded to do anything
          // Draw Mod settings UI
            ImGui.SetWindowFontScale(1.5f);
            ImGui.Text("\uF013 Settings for " + m_mod.GetModName());
            ImGui.SetWindowFontScale(1f);

            ImGui.Separator();
        }
    }

    protected void DrawLightingAndScreenEffectsUI()
    {
        string lightingGroupDescription = "Adjust the lighting of the world. Choose from presets or create your own custom lighting.";
        // Position is taken before the group so the wiki button sits on the group header.
        Vector2 pos = ImGui.GetCursorPos();
        if (ModEditorGui.StartGroup("Lighting", lightingGroupDescription))
        {
            DrawLightingUI();
        }
        // EndGroup is called whether the group opened or not, so each StartGroup is always paired
        // with it.
        ModEditorGui.EndGroup();
        ModEditorGui.DrawWikiURLButton(typeof(ModLightingSettings), pos, "##Lighting", 52f);

        string postProcessingGroupDescription = "Adjust the look and feel of the mod through screen effects. Choose from presets or combine effects manually.";
        pos = ImGui.GetCursorPos();
        if (ModEditorGui.StartGroup("Screen Effects", postProcessingGroupDescription))
        {
            DrawPostProcessUI();
        }
        ModEditorGui.EndGroup();
        ModEditorGui.DrawWikiURLButton(typeof(ModPostProcessSettings), pos, "##ScreenEffects", 52f);
    }

    protected void DrawLightingUI()
    {
        // Check to see if lighting settings is valid
        if (m_mod?.lighting != null)
        {
            // This class should't be instantiated when a Mod becomes inspectable
            // It creashes on the first frame because of a Unity bug with scriptable objects creating associated assets.
            if(m_lightingWidgetLogic == null)
                SetupLightingWidget();

            m_lightingWidgetLogic?.DrawLightingPresetSelector(); // user's pre-designed presets
            m_lightingWidgetLogic?.DrawCustomLightingInspector(); // makes it incredibly simple for newbies to change lighting settings
        }
    }

    protected void DrawPostProcessUI()
    {
        // Check to see if post process settings is valid
        if (m_mod?.postProcess != null)
        {
            // This class should't be instantiated when a Mod becomes inspectable
            // It creashes on the first frame because of a Unity bug with scriptable objects creating associated assets.
            if (m_postProcessWidgetLogic == null)
                SetupPostProcessingWidget();

            m_postProcessWidgetLogic?.DrawPostProcessPresetSelector();
            m_postProcessWidgetLogic?.DrawCustomPostProcessingUI();
        }
    }
}
