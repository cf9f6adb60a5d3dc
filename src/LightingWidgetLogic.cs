/*
 * Manages world lighting presets in an editor UI. LoadLightingPresets reads built-in presets from
 * a StreamingAssets folder, appends a "Custom" entry, and lists saved custom profiles from the
 * persistent data folder. The preset selector then points the mod's active lighting either at a
 * matching built-in preset or at the mod's own CustomLighting. The custom inspector edits
 * CustomLighting fields in place and reapplies them every frame, and the profile manager loads,
 * saves and deletes those settings as JSON files. LoadLightingPresets and SetMod must run before
 * the draw methods, and the selector must run before the custom inspector, because it sets the
 * option the inspector checks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LightingWidgetLogic
{
    /// <summary>
    /// Holds the preset name returned by the selector combo; it is null until
    /// DrawLightingPresetSelector runs, and the custom inspector draws only when it equals
    /// "Custom".
    /// </summary>
    string m_selectedLightingOption;

    PummelMod m_mod;

    /// <summary>
    /// The built-in preset names, with "Custom" appended as the last entry.
    /// </summary>
    string[] m_presetNames;
    List<ModLightingSettings> m_lightingPresets;
    int m_selectedBuiltinProfileIndexToLoad = 0;

    /// <summary>
    /// The load and delete combos keep separate indices; after a delete both are pulled back inside
    /// the shortened list.
    /// </summary>
    int m_selectedCustomProfileIndexToLoad = 0;
    int m_selectedCustomProfileIndexToDelete = 0;
    string m_customProfileFileName = "";
    string[] m_customLightingProfileNames;

    string m_builtinLightingProfileFolderPath;
    string m_customLightingProfileFolderPath;

    /// <summary>
    /// Seconds left before the next apply that passes true; when it reaches zero it restarts at
    /// m_timeBetweenGIUpdates.
    /// </summary>
    float m_giUpdateTimer = 0;
    readonly float m_timeBetweenGIUpdates = 3;

    public bool HasLoadedLightingPresets()
    {
        // True only after LoadLightingPresets has filled both name arrays.
        return (m_presetNames != null && m_customLightingProfileNames != null);
    }    

    public void LoadLightingPresets()
    {
        m_builtinLightingProfileFolderPath = System.IO.Path.Combine(Application.streamingAssetsPath, "LightingPresets");
        // Built-in names come from the json files in StreamingAssets/LightingPresets; "Custom" is
        // appended after them and has no file of its own.
        List<string> builtinLightingProfileNames = new List<string>(ModDataReaderWriter.GetFileNamesOfSpecificType(m_builtinLightingProfileFolderPath, "json"));
        builtinLightingProfileNames.Add("Custom");

        m_presetNames = builtinLightingProfileNames.ToArray();
        m_lightingPresets = ModDataReaderWriter.LoadLightingPresets(m_builtinLightingProfileFolderPath, m_presetNames);

        m_customLightingProfileFolderPath = System.IO.Path.Combine(Application.persistentDataPath, "ModEditorCustomLightingProfiles");
        // Custom profiles live under the persistent data path; if that folder does not exist yet,
        // the list is empty.
        m_customLightingProfileNames = GetCustomLightingProfileNames();
    }

    public void SetMod(PummelMod mod)
    {
        // Must be called before any draw method, since all of them dereference m_mod.
        m_mod = mod;
    }

    public void DrawLightingPresetSelector()
    {
        ModEditorGui.HelpMarker("Choose a lighting preset to adjust the look and feel of the world.");
        // The combo opens on the mod's current preset and returns the picked name; a different
        // name is stored on the mod and swaps the active lighting.
        m_selectedLightingOption = ModEditorGui.InputCombo("Lighting Preset", m_presetNames, m_mod.GetSelectedLightingPreset());
        if (m_selectedLightingOption != m_mod.GetSelectedLightingPreset())
        {
            m_mod.SetSelectedLightingPreset(m_selectedLightingOption);

            // "Custom" uses the mod's own CustomLighting object; any other name is looked up by
            // PresetName among the loaded built-in presets.
            var s = m_selectedLightingOption == "Custom" ? m_mod.CustomLighting : m_lightingPresets.Find(t => { return t.PresetName == m_mod.GetSelectedLightingPreset(); });

            // With no match, an error is logged and default-constructed settings are used, so the
            // mod's lighting never ends up null here.
            if (s == null)
            {
                Debug.LogError("Could not find lighting settings for preset " + m_selectedLightingOption);
                s = new ModLightingSettings();
            }

            m_mod.lighting = s;
            m_mod.lighting.ApplyLightingChangesToRenderSettings(true);
        }
    }

    public void DrawCustomLightingInspector()
    {
        // Edits go straight into the fields of the mod's CustomLighting object; no copy is made.
        ModLightingSettings t = m_mod.CustomLighting;

        if (m_selectedLightingOption == "Custom")
        {
            ImGui.Indent(16.0f);
            if (ImGui.CollapsingHeader("Skybox"))
            {
                ImGui.Indent(16.0f);
                t.Stars = ModEditorGui.InputBool("Stars", t.Stars);
                t.TopColor = ModEditorGui.InputColorPicker4("Top Color", t.TopColor);
                t.HorizonColor = ModEditorGui.InputColorPicker4("Horizon Color", t.HorizonColor);
                t.GroundColor = ModEditorGui.InputColorPicker4("Ground Color", t.GroundColor);
                t.HaloColor = ModEditorGui.InputColorPicker4("Halo Color", t.HaloColor);
                t.HaloExponent = ModEditorGui.InputSliderFloat("Halo Exponent", t.HaloExponent, 0, 32);
                t.HaloStrength = ModEditorGui.InputSliderFloat("Halo Strength", t.HaloStrength, 0.1f, 4f);
                ImGui.Unindent(16.0f);
            }

            if (ImGui.CollapsingHeader("Global Light"))
            {
                ImGui.Indent(16.0f);
                t.globalLightEnabled = ModEditorGui.InputBool("Use Global Light", t.globalLightEnabled);
                if (t.globalLightEnabled)
                {
                    ImGui.Indent(16.0f);
                    // The rotation is edited through a local copy and then written back.
                    Vector3 temp = t.GlobalLightRotation;
                    ModEditorGui.InputVec3("Sunlight Direction", ref temp);
                    t.GlobalLightRotation = temp;
                    t.GlobalLightColor = ModEditorGui.InputColorPicker4("Sunlight Color", t.GlobalLightColor);
                    t.GlobalLightIntensity = ModEditorGui.InputFloat("Sun Intensity", t.GlobalLightIntensity);
                    t.GlobalShadowIntensity = ModEditorGui.InputSliderFloat("Shadow Strength", t.GlobalShadowIntensity, 0f, 1f);
                    t.GlobalLightShadows = (LightShadows)ModEditorGui.InputEnum("Sun Shadow Mode", typeof(LightShadows), (int)t.GlobalLightShadows);
                    ImGui.Unindent(16.0f);
                }
                ImGui.Unindent(16.0f);
            }

            if (ImGui.CollapsingHeader("Ambient Light"))
            {
                ImGui.Indent(16.0f);
                t.AmbientMode = (PummelAmbientMode)ModEditorGui.InputEnum("Ambient Source", typeof(PummelAmbientMode), (int)t.AmbientMode, true);
                // Only the fields used by the chosen ambient source are shown; Color mode reuses
                // AmbientSkyColor as its single colour.
                switch (t.AmbientMode)
                {
                    case (PummelAmbientMode.Skybox):
                        t.AmbientIntensity = ModEditorGui.InputFloat("Ambient Intensity", t.AmbientIntensity);
                        break;
                    case (PummelAmbientMode.Gradient):
                        t.AmbientSkyColor = ModEditorGui.InputColorPicker4("Ambient Sky Color", t.AmbientSkyColor);
                        t.AmbientEquatorColor = ModEditorGui.InputColorPicker4("Ambient Equator Color", t.AmbientEquatorColor);
                        t.AmbientGroundColor = ModEditorGui.InputColorPicker4("Ambient Ground Color", t.AmbientGroundColor);
                        break;
                    case (PummelAmbientMode.Color):
                        t.AmbientSkyColor = ModEditorGui.InputColorPicker4("Ambient Color", t.AmbientSkyColor);
                        break;
                }
                ImGui.Unindent(16.0f);
            }

            if (ImGui.CollapsingHeader("Cloud Shadows"))
            {
                ImGui.Indent(16.0f);
                // The cloud controls are hidden whenever the sun's shadow mode is None.
                if (t.GlobalLightShadows != LightShadows.None)
                {
                    t.CloudShadows = ModEditorGui.InputBool("Use Cloud Shadows", t.CloudShadows);
                    if (t.CloudShadows)
                    {
                        t.CloudSpeed1 = ModEditorGui.InputFloat("Primary Cloud Speed", t.CloudSpeed1);
                        t.CloudSpeed2 = ModEditorGui.InputFloat("Secondary Cloud Speed", t.CloudSpeed2);
                        t.CloudIntensity = ModEditorGui.InputSliderFloat("Cloud Intensity", t.CloudIntensity, 0f, 1f);
                        t.CloudStrength = ModEditorGui.InputSliderFloat("Cloud Sparseness", t.CloudStrength, 0f, 5f);
                        t.CloudScale = ModEditorGui.InputFloat("Cloud Size", t.CloudScale);
                    }
                }
                else
                {
                    ImGui.TextWrapped("The global light must have shadows enabled to use cloud shadows.");
                }
                ImGui.Unindent(16.0f);
            }

            if (ImGui.CollapsingHeader("Fog"))
            {
                ImGui.Indent(16.0f);
                t.Fog = ModEditorGui.InputBool("Use Fog", t.Fog);
                if (t.Fog)
                {
                    t.FogColor = ModEditorGui.InputColorPicker4("Fog Color", t.FogColor);
                    t.FogMode = (FogMode)ModEditorGui.InputEnum("Fog Mode", typeof(FogMode), (int)t.FogMode);
                    // Linear fog is set by start and end distances; Unity's exponential fog modes
                    // use density instead.
                    if (t.FogMode == FogMode.Linear)
                    {
                        t.FogEndDistance = ModEditorGui.InputFloat("Fog End Distance", t.FogEndDistance);
                        t.FogStartDistance = ModEditorGui.InputFloat("Fog Start Distance", t.FogStartDistance);
                    }
                    else
                    {
                        t.FogDensity = ModEditorGui.InputFloat("Fog Density", t.FogDensity);
                    }
                }
                ImGui.Unindent(16.0f);
            }

            if (ImGui.CollapsingHeader("Shadow Settings"))
            {
                ImGui.Indent(16.0f);
                // Typed values are clamped to 5–250; e.g. 1000 becomes 250 and 2 becomes 5.
                t.ShadowDistance = Mathf.Clamp(ModEditorGui.InputFloat("Shadow Distance", t.ShadowDistance), 5f, 250f);
                t.ShadowCascades = ModEditorGui.InputEnum("Shadow Cascades", typeof(ShadowCascades), t.ShadowCascades);
                ImGui.Unindent(16.0f);
            }

            // At 60 fps, about 180 frames apply with false and then one applies with true; the
            // timer only counts down while this inspector is being drawn.
            m_giUpdateTimer -= Time.deltaTime;
            // Edits reach the render settings through m_mod.lighting, which the selector and the
            // load buttons point at CustomLighting.
            m_mod.lighting.ApplyLightingChangesToRenderSettings(m_giUpdateTimer <= 0);
            if (m_giUpdateTimer <= 0)
            {
                m_giUpdateTimer = m_timeBetweenGIUpdates;
            }

            ImGui.NewLine();
            ImGui.Separator();
            DrawCustomLightingProfileManager();
            ImGui.Separator();

            ImGui.Unindent(16.0f);
        }
    }

    /// <summary>
    /// Draws up to four foldouts for CustomLighting: load a built-in preset into it, export it as a
    /// named profile, and, when saved profiles exist, import or delete one. Every load replaces the
    /// CustomLighting object, makes it the active lighting and applies it at once. Every save or
    /// delete re-reads the profile folder so the combos stay current.
    /// </summary>
    public void DrawCustomLightingProfileManager()
    {
        ModLightingSettings t = m_mod.CustomLighting;

        string exportProfileTooltip = "Save the current custom lighting settings out as a lighting profile that can be loaded later. \n" +
                                            "Saving the same name as an existing profile will update it.";
        string hotImportBuiltinLightingTooltip = "Load one of the built-in lighting presets as custom lighting, allowing it to be modified. \n" +
                                                    "This will overwrite any custom lighting values above with those from the built-in profile. Making changes after loading will not alter the built-in profile.";
        string hotImportCustomLightingTooltip = "Load one of your previously saved lighting profiles. \n"
                                                    + "This will overwrite any lighting values above with those from the profile.";
        string hotDeleteLightingTooltip = "Remove profiles that you no longer want. \n"
                                                    + "If a mod is using the settings from a profile, deleting the profile will not affect the mod. \n"
                                                    + "You can always re-create that profile by exporting that mods custom lighting settings again.";

        //create a foldable section that shows a list of built in lighting profiles that have been loaded
        bool importBuiltinLightingFoldoutIsSelected = ImGui.CollapsingHeader("Import Built-in Lighting Profile");
        // Places the help marker on the header's line at the content width minus 16, near the
        // right edge.
        ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 16); //create a space to nicely fit a ? button to the right
        ImGui.HelpMarker(hotImportBuiltinLightingTooltip);
        if (importBuiltinLightingFoldoutIsSelected)
        {
            ImGui.Indent(16.0f);

            m_selectedBuiltinProfileIndexToLoad = ModEditorGui.InputCombo("Built-in profile to load", m_presetNames, m_selectedBuiltinProfileIndexToLoad);
            // Index 0 is used until a pick is made. If "Custom" is chosen, the button does
            // nothing, since no built-in file was listed for it.
            if (ImGui.Button("Load " + m_presetNames[m_selectedBuiltinProfileIndexToLoad] + " lighting profile") && m_presetNames[m_selectedBuiltinProfileIndexToLoad] != "Custom")
            {
                // The file name is rebuilt from the combo entry plus ".json" inside the built-in
                // folder.
                string fileToLoad = m_presetNames[m_selectedBuiltinProfileIndexToLoad] + ".json";
                string filePath = System.IO.Path.Combine(m_builtinLightingProfileFolderPath, fileToLoad);
                // The loaded settings replace the CustomLighting object, which then becomes the
                // active lighting and is applied with true right away.
                m_mod.CustomLighting = ModDataReaderWriter.LoadLightingSettings(filePath);

                m_mod.lighting = m_mod.CustomLighting;
                m_mod.lighting.ApplyLightingChangesToRenderSettings(true);
            }

            ImGui.Unindent(16.0f);
        }

        //create a foldable section that holds UI + button to export lighting profiles
        bool exportLightingFoldoutIsSelected = ImGui.CollapsingHeader("Export Custom Lighting Profile");
        ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 16); //create a space to nicely fit a ? button to the right
        ImGui.HelpMarker(exportProfileTooltip);
        if (exportLightingFoldoutIsSelected)
        {
            ImGui.Indent(16.0f);
            ModEditorGui.InputText("Profile name", ref m_customProfileFileName, "Name");

            bool exportNameIsValid = IsValidFileName(m_customProfileFileName);
            // StartButtonStatus and EndButtonStatus bracket the save button with the same validity
            // flag and must stay paired.
            ImGui.StartButtonStatus(exportNameIsValid);
            if (ImGui.Button("Save as custom lighting profile"))
            {
                // PresetName is set to "Custom" before writing, so a saved profile is stored as
                // custom lighting.
                t.PresetName = "Custom";
                ModDataReaderWriter.SaveLightingSettings(m_customLightingProfileFolderPath, m_customProfileFileName + ".json", t);
                // The folder is re-read so a new profile shows up in the import and delete combos
                // at once.
                m_customLightingProfileNames = GetCustomLightingProfileNames();
            }
            ImGui.EndButtonStatus(exportNameIsValid);
            ImGui.Unindent(16.0f);
        }

        //create a foldable section that can import previously exported profiles + a button to trigger loading them
        if (m_customLightingProfileNames != null && m_customLightingProfileNames.Length > 0)
        {
            bool importLightingFoldoutIsSelected = ImGui.CollapsingHeader("Import Custom Lighting Profile");
            ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 16); //create a space to nicely fit a ? button to the right
            ImGui.HelpMarker(hotImportCustomLightingTooltip);
            if (importLightingFoldoutIsSelected)
            {
                ImGui.Indent(16.0f);
                m_selectedCustomProfileIndexToLoad = ModEditorGui.InputCombo("Custom profile to load", m_customLightingProfileNames, m_selectedCustomProfileIndexToLoad);
                if (ImGui.Button("Load " + m_customLightingProfileNames[m_selectedCustomProfileIndexToLoad] + " lighting profile"))
                {
                    string fileToLoad = m_customLightingProfileNames[m_selectedCustomProfileIndexToLoad] + ".json";
                    string filePath = System.IO.Path.Combine(m_customLightingProfileFolderPath, fileToLoad);
                    // Loaded the same way as a built-in preset, but from the custom profile
                    // folder.
                    m_mod.CustomLighting = ModDataReaderWriter.LoadLightingSettings(filePath);

                    m_mod.lighting = m_mod.CustomLighting;
                    m_mod.lighting.ApplyLightingChangesToRenderSettings(true);
                }
                ImGui.Unindent(16.0f);
            }

            bool deleteProfileFoldoutIsSelected = ImGui.CollapsingHeader("Delete Custom Lighting Profile");
            ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 16); //create a space to nicely fit a ? button to the right
            ImGui.HelpMarker(hotDeleteLightingTooltip);
            if (deleteProfileFoldoutIsSelected)
            {
                ImGui.Indent(16.0f);
                m_selectedCustomProfileIndexToDelete = ModEditorGui.InputCombo("Profile to delete", m_customLightingProfileNames, m_selectedCustomProfileIndexToDelete);
                if (ImGui.Button("Permanently delete \"" + m_customLightingProfileNames[m_selectedCustomProfileIndexToDelete] + "\" lighting profile"))
                {
                    string fileToLoad = m_customLightingProfileNames[m_selectedCustomProfileIndexToDelete] + ".json";
                    string filePath = System.IO.Path.Combine(m_customLightingProfileFolderPath, fileToLoad);
                    // The file is deleted by its rebuilt path, and the name list is then read
                    // again from disk.
                    File.Delete(filePath);
                    m_customLightingProfileNames = GetCustomLightingProfileNames();

                    //clamp selected values if list has reduced in size
                    if (m_selectedCustomProfileIndexToDelete >= m_customLightingProfileNames.Length)
                    {
                        m_selectedCustomProfileIndexToDelete = Mathf.Max(0, m_selectedCustomProfileIndexToDelete - 1);
                    }
                    if (m_selectedCustomProfileIndexToLoad >= m_customLightingProfileNames.Length)
                    {
                        m_selectedCustomProfileIndexToLoad = Mathf.Max(0, m_selectedCustomProfileIndexToLoad - 1);
                    }
                }
                ImGui.Unindent(16.0f);
            }
        }
    }

    /// <summary>
    /// Returns the names of the json files in the custom profile folder, without the extension, or
    /// an empty array when the folder is missing, which hides the import and delete sections.
    /// </summary>
    private string[] GetCustomLightingProfileNames()
    {
        string path = m_customLightingProfileFolderPath;

        if (Directory.Exists(path))
        {
            //Find all json files in directory
            var info = new DirectoryInfo(path);
            var fileInfo = info.GetFiles("*.json");
            string[] fileNames = new string[fileInfo.Length];
            for (int i = 0; i < fileNames.Length; ++i)
            {
                // Every ".json" in the file name is removed; e.g. "Dusk.json" becomes "Dusk".
                fileNames[i] = fileInfo[i].Name.Replace(".json", "");
            }
            return fileNames;
        }
        return new string[0];
    }

    public bool IsValidFileName(string name)
    {
        // An empty name is rejected, and so is any name containing a character the platform
        // forbids in file names; e.g. "a/b" fails because '/' is never allowed.
        return name != "" && name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }
}
