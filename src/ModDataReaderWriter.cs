/*
 * Reads and writes mod content on disk. Lighting settings, map details, item details and minigame
 * definitions are stored as JSON, while post-processing profiles and scene hierarchies use a
 * binary format written by hand. JSON saving goes through SaveObjectToJson. JSON loading goes
 * through LoadObjectFromJson, which turns read or parse errors into a ModLoadResult and a fresh
 * default object instead of throwing. Binary data is built in a MemoryStream and then written in
 * one go by WriteByteDataToFile, which creates the target directory if needed. The post-process
 * writer and its V0 reader must visit the same effects and fields in the same order, because the
 * stream carries no field names.
 */
using System.IO;
using System;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

public static class ModDataReaderWriter
{
    /// <summary>
    /// Serializes with pretty printing and overwrites any existing file. The parent directory must
    /// already exist, since File.WriteAllText does not create it.
    /// </summary>
    public static void SaveObjectToJson<T>(string path, T data)
    {
        string objectJson = JsonUtility.ToJson(data, true);
        File.WriteAllText(path, objectJson);
    }

    /// <summary>
    /// Treats a missing file the same as a corrupt one and returns Failed. Use the three-argument
    /// overload to give a missing file its own result.
    /// </summary>
    public static ModLoadResult LoadObjectFromJson<T>(string path, out T val) where T : new()
    {
        return LoadObjectFromJson(path, ModLoadResult.Failed, out val);
    }
    /// <summary>
    /// There are three outcomes. A readable, parsable file gives Success and the parsed object. A
    /// file that exists but can't be read or parsed logs the exception and gives Failed with new
    /// T(). A missing file gives missingFileResult with new T(). val is always assigned, so callers
    /// may use it even on failure.
    /// </summary>
    public static ModLoadResult LoadObjectFromJson<T>(string path, ModLoadResult missingFileResult, out T val) where T : new()
    {
        if (File.Exists(path))
        {
            WaitForFile(path);
            // The outer catch covers I/O errors from ReadAllText and the inner one covers
            // JsonUtility parse errors. Both fall through to the default object below.
            try
            {
                string fileData = File.ReadAllText(path);

                try
                {
                    val = JsonUtility.FromJson<T>(fileData);
                    return ModLoadResult.Success;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error reading json file: \n" + e.Message + "\n" + e.StackTrace);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error loading json file: \n" + e.Message + "\n" + e.StackTrace);
            }
            val = new T();
            return ModLoadResult.Failed;
        }
        val = new T();
        return missingFileResult;
    }
    public static void WaitForFile(string path)
    {
    }

    /// <summary>
    /// Save lighting settings, the file is only written if the file name includes the .json extension.
    /// </summary>
    /// <param name="path">The directory we want to save at.</param>
    /// <param name="fileName">The file name.</param>
    /// <param name="settings">The Lighting Settings to save at that file.</param>
    public static void SaveLightingSettings(string path, string fileName, ModLightingSettings settings)
    {
        //if for whatever reason our directory doesn't exist, just create it instead
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        // This is a substring test, not an extension check: "day.json" and "day.json.bak" are both
        // written, while "day" is skipped with no log.
        if (fileName.Contains(".json"))
            SaveObjectToJson(Path.Combine(path, fileName), settings);
    }
    /// <summary>
    /// Load a single Lighting Settings file at the path provided.
    /// </summary>
    /// <param name="filePath">The path to the Lighting Settings file.</param>
    /// <returns>The Lighting Settings at that file or an empty inicialized struct Lighting Settings object if there's a problem loading the file.</returns>
    public static ModLightingSettings LoadLightingSettings(string filePath)
    {
        // A missing file returns a default object without logging, and only a file that exists but
        // fails to load logs an error. Either way the caller gets a usable object rather than
        // null.
        if (File.Exists(filePath))
        {
            if (LoadObjectFromJson<ModLightingSettings>(filePath, out ModLightingSettings lightingSettings) == ModLoadResult.Success)
            {
                return lightingSettings;
            }
            else
            {
                Debug.LogError("Failed loading Lighting Settings");
            }
        }
        return new ModLightingSettings();
    }

    /// <summary>
    /// Save Post Processing Settings, extension isn't added automatically here!
    /// </summary>
    /// <param name="path">The directory here we want to save the Post Process Settings to.</param>
    /// <param name="fileName">The file name, extension has to be included manually.</param>
    /// <param name="settings">The Post Process Settings to save at that file.</param>
    public static void SavePostProcessSettings(string path, string fileName, ModPostProcessSettings settings)
    {
        // The profile is written to memory first and copied to disk only after the writer is
        // disposed, so every byte is flushed. MemoryStream.ToArray still works after the stream is
        // closed.
        MemoryStream ms = new MemoryStream();

        using (BinaryWriter bw = new BinaryWriter(ms))
        {
            var postProfile = settings.GetPostProcessProfile();

            // The header is the version followed by the preset name as a length-prefixed string.
            // LoadPostProcessSettings reads the version with ReadUInt16 and parses only 0, so the
            // written size and value of VERSION must match that.
            bw.Write(ModPostProcessSettings.VERSION);
            bw.Write(settings.PresetName);

            // Each effect is written as a presence flag and then, if present, its enabled flag and
            // parameters. Enum values are cast to byte, so they must fit in 0–255. Each WriteParam
            // here has a matching Read...Parameter in LoadPostProcessingSettingsV0 at the same
            // position.
            if (postProfile.TryGetSettings(out AmbientOcclusion ambientOcclusion))
            {
                bw.Write(true);
                bw.Write(ambientOcclusion.enabled.value);
                bw.Write(ambientOcclusion.mode.overrideState);

                bw.Write((byte)ambientOcclusion.mode.value);
                bw.WriteParam(ambientOcclusion.intensity);
                bw.WriteParam(ambientOcclusion.thicknessModifier);
                bw.WriteParam(ambientOcclusion.radius);
                bw.WriteParam(ambientOcclusion.color);
                bw.WriteParam(ambientOcclusion.ambientOnly);
            }
            else
            {
                bw.Write(false);
            }

            // The reader mirrors bloom's field list in this exact order. Changing one side without
            // the other shifts every byte that follows.
            if (postProfile.TryGetSettings(out Bloom bloom))
            {
                bw.Write(true);
                bw.Write(bloom.enabled.value);

                bw.WriteParam(bloom.intensity);
                bw.WriteParam(bloom.threshold);
                bw.WriteParam(bloom.softKnee);
                bw.WriteParam(bloom.clamp);
                bw.WriteParam(bloom.diffusion);
                bw.WriteParam(bloom.anamorphicRatio);
                bw.WriteParam(bloom.threshold);
                bw.WriteParam(bloom.color);
            }
            else
            {
                bw.Write(false);
            }

            if (postProfile.TryGetSettings(out ChromaticAberration chromaticAberration))
            {
                bw.Write(true);
                bw.Write(chromaticAberration.enabled.value);

                bw.WriteParam(chromaticAberration.intensity);
            }
            else
            {
                bw.Write(false);
            }

            // gradingMode is not stored here; the reader forces LowDefinitionRange on load.
            if (postProfile.TryGetSettings(out ColorGrading colorGrading))
            {
                bw.Write(true);
                bw.Write(colorGrading.enabled.value);

                bw.WriteParam(colorGrading.temperature);
                bw.WriteParam(colorGrading.tint);
                bw.WriteParam(colorGrading.colorFilter);
                bw.WriteParam(colorGrading.hueShift);
                bw.WriteParam(colorGrading.saturation);
                bw.WriteParam(colorGrading.brightness);
                bw.WriteParam(colorGrading.contrast);
                bw.WriteParam(colorGrading.mixerRedOutRedIn);
                bw.WriteParam(colorGrading.mixerRedOutGreenIn);
                bw.WriteParam(colorGrading.mixerRedOutBlueIn);
                bw.WriteParam(colorGrading.mixerGreenOutRedIn);
                bw.WriteParam(colorGrading.mixerGreenOutGreenIn);
                bw.WriteParam(colorGrading.mixerGreenOutBlueIn);
                bw.WriteParam(colorGrading.mixerBlueOutRedIn);
                bw.WriteParam(colorGrading.mixerBlueOutGreenIn);
                bw.WriteParam(colorGrading.mixerBlueOutBlueIn);
            }
            else
            {
                bw.Write(false);
            }


            if (postProfile.TryGetSettings(out DepthOfField depthOfField))
            {
                bw.Write(true);
                bw.Write(depthOfField.enabled.value);

                bw.WriteParam(depthOfField.focusDistance);
                bw.WriteParam(depthOfField.aperture);
                bw.WriteParam(depthOfField.focalLength);
                // kernelSize is written as an override flag plus a byte value rather than through
                // WriteParam, which matches the two raw reads on load.
                bw.Write(depthOfField.kernelSize.overrideState);
                bw.Write((byte)depthOfField.kernelSize.value);
            }
            else
            {
                bw.Write(false);
            }

            if (postProfile.TryGetSettings(out Grain grain))
            {
                bw.Write(true);
                bw.Write(grain.enabled.value);

                bw.WriteParam(grain.colored);
                bw.WriteParam(grain.intensity);
                bw.WriteParam(grain.size);
                bw.WriteParam(grain.lumContrib);
            }
            else
            {
                bw.Write(false);
            }


            if (postProfile.TryGetSettings(out LensDistortion lensDistortion))
            {
                bw.Write(true);
                bw.Write(lensDistortion.enabled.value);

                bw.WriteParam(lensDistortion.intensity);
                bw.WriteParam(lensDistortion.intensityX);
                bw.WriteParam(lensDistortion.intensityY);
                bw.WriteParam(lensDistortion.centerX);
                bw.WriteParam(lensDistortion.centerY);
                bw.WriteParam(lensDistortion.scale);
            }
            else
            {
                bw.Write(false);
            }

            // Like ambient occlusion, vignette stores its mode as an override flag and a byte
            // ahead of the regular parameters.
            if (postProfile.TryGetSettings(out Vignette vignette))
            {
                bw.Write(true);
                bw.Write(vignette.enabled.value);

                bw.Write(vignette.mode.overrideState);
                bw.Write((byte)vignette.mode.value);
                bw.WriteParam(vignette.color);
                bw.WriteParam(vignette.center);
                bw.WriteParam(vignette.intensity);
                bw.WriteParam(vignette.smoothness);
                bw.WriteParam(vignette.roundness);
                bw.WriteParam(vignette.rounded);
            }
            else
            {
                bw.Write(false);
            }
        }

        // The file name is used as given, and no extension is added.
        WriteByteDataToFile(path, fileName, ms.ToArray());
    }

    /// <summary>
    /// Rebuilds the profile from a version-0 stream positioned just after the version field. For
    /// each effect it first removes any existing settings, so an effect absent from the file ends
    /// up absent from the profile instead of keeping stale values, and AddSettings starts from
    /// fresh defaults. Reads must stay in lockstep with SavePostProcessSettings.
    /// </summary>
    private static ModPostProcessSettings LoadPostProcessingSettingsV0(BinaryReader br, ModPostProcessSettings postProcessSettings, PostProcessProfile profile)
    {
        postProcessSettings.PresetName = br.ReadString();

        if (profile.HasSettings<AmbientOcclusion>())
        {
            profile.RemoveSettings<AmbientOcclusion>();
        }
        if (br.ReadBoolean())
        {
            var ao = profile.AddSettings<AmbientOcclusion>();
            ao.enabled.value = br.ReadBoolean();
            ao.mode.overrideState = br.ReadBoolean();
            ao.mode.value = (AmbientOcclusionMode)br.ReadByte();
            br.ReadFloatParameter(ao.intensity);
            br.ReadFloatParameter(ao.thicknessModifier);
            br.ReadFloatParameter(ao.radius);
            br.ReadColorParameter(ao.color);
            br.ReadBoolParameter(ao.ambientOnly);
        }

        if (profile.HasSettings<Bloom>())
        {
            profile.RemoveSettings<Bloom>();
        }
        if (br.ReadBoolean())
        {
            var bloom = profile.AddSettings<Bloom>();
            bloom.enabled.value = br.ReadBoolean();
            br.ReadFloatParameter(bloom.intensity);
            br.ReadFloatParameter(bloom.threshold);
            br.ReadFloatParameter(bloom.softKnee);
            br.ReadFloatParameter(bloom.clamp);
            br.ReadFloatParameter(bloom.diffusion);
            br.ReadFloatParameter(bloom.anamorphicRatio);
            br.ReadFloatParameter(bloom.threshold);
            br.ReadColorParameter(bloom.color);
        }

        if (profile.HasSettings<ChromaticAberration>())
        {
            profile.RemoveSettings<ChromaticAberration>();
        }
        if (br.ReadBoolean())
        {
            var chromaticAberration = profile.AddSettings<ChromaticAberration>();
            chromaticAberration.enabled.value = br.ReadBoolean();
            br.ReadFloatParameter(chromaticAberration.intensity);
        }

        if (profile.HasSettings<ColorGrading>())
        {
            profile.RemoveSettings<ColorGrading>();
        }
        if (br.ReadBoolean())
        {
            var colorGrading = profile.AddSettings<ColorGrading>();
            colorGrading.enabled.value = br.ReadBoolean();
            // The grading mode isn't in the file, so it is pinned here with its override switched
            // on so that the value takes effect.
            colorGrading.gradingMode.overrideState = true;
            colorGrading.gradingMode.value = GradingMode.LowDefinitionRange;
            br.ReadFloatParameter(colorGrading.temperature);
            br.ReadFloatParameter(colorGrading.tint);
            br.ReadColorParameter(colorGrading.colorFilter);
            br.ReadFloatParameter(colorGrading.hueShift);
            br.ReadFloatParameter(colorGrading.saturation);
            br.ReadFloatParameter(colorGrading.brightness);
            br.ReadFloatParameter(colorGrading.contrast);
            br.ReadFloatParameter(colorGrading.mixerRedOutRedIn);
            br.ReadFloatParameter(colorGrading.mixerRedOutGreenIn);
            br.ReadFloatParameter(colorGrading.mixerRedOutBlueIn);
            br.ReadFloatParameter(colorGrading.mixerGreenOutRedIn);
            br.ReadFloatParameter(colorGrading.mixerGreenOutGreenIn);
            br.ReadFloatParameter(colorGrading.mixerGreenOutBlueIn);
            br.ReadFloatParameter(colorGrading.mixerBlueOutRedIn);
            br.ReadFloatParameter(colorGrading.mixerBlueOutGreenIn);
            br.ReadFloatParameter(colorGrading.mixerBlueOutBlueIn);
        }

        if (profile.HasSettings<DepthOfField>())
        {
            profile.RemoveSettings<DepthOfField>();
        }
        if (br.ReadBoolean())
        {
            var depthOfField = profile.AddSettings<DepthOfField>();
            depthOfField.enabled.value = br.ReadBoolean();
            br.ReadFloatParameter(depthOfField.focusDistance);
            br.ReadFloatParameter(depthOfField.aperture);
            br.ReadFloatParameter(depthOfField.focalLength);
            depthOfField.kernelSize.overrideState = br.ReadBoolean();
            depthOfField.kernelSize.value = (KernelSize)br.ReadByte();
        }

        if (profile.HasSettings<Grain>())
        {
            profile.RemoveSettings<Grain>();
        }
        if (br.ReadBoolean())
        {
            var grain = profile.AddSettings<Grain>();
            grain.enabled.value = br.ReadBoolean();
            br.ReadBoolParameter(grain.colored);
            br.ReadFloatParameter(grain.intensity);
            br.ReadFloatParameter(grain.size);
            br.ReadFloatParameter(grain.lumContrib);
        }

        if (profile.HasSettings<LensDistortion>())
        {
            profile.RemoveSettings<LensDistortion>();
        }
        if (br.ReadBoolean())
        {
            var lensDistortion = profile.AddSettings<LensDistortion>();
            lensDistortion.enabled.value = br.ReadBoolean();
            br.ReadFloatParameter(lensDistortion.intensity);
            br.ReadFloatParameter(lensDistortion.intensityX);
            br.ReadFloatParameter(lensDistortion.intensityY);
            br.ReadFloatParameter(lensDistortion.centerX);
            br.ReadFloatParameter(lensDistortion.centerY);
            br.ReadFloatParameter(lensDistortion.scale);
        }

        if (profile.HasSettings<Vignette>())
        {
            profile.RemoveSettings<Vignette>();
        }
        if (br.ReadBoolean())
        {
            var vignette = profile.AddSettings<Vignette>();
            vignette.enabled.value = br.ReadBoolean();
            vignette.mode.overrideState = br.ReadBoolean();
            vignette.mode.value = (VignetteMode)br.ReadByte();
            br.ReadColorParameter(vignette.color);
            br.ReadVector2Parameter(vignette.center);
            br.ReadFloatParameter(vignette.intensity);
            br.ReadFloatParameter(vignette.smoothness);
            br.ReadFloatParameter(vignette.roundness);
            br.ReadBoolParameter(vignette.rounded);
        }

        // Hands the modified profile back to the settings object before returning it.
        postProcessSettings.SetPostProcessProfile(profile);

        return postProcessSettings;
    }
    public static ModPostProcessSettings LoadPostProcessSettings(string path)
    {
        // These are the defaults returned when the file is missing or has an unknown version: a
        // settings object named "Custom" with whatever profile it starts with.
        ModPostProcessSettings ppSettings = new ModPostProcessSettings("Custom");
        PostProcessProfile profile = ppSettings.GetPostProcessProfile();

        if (File.Exists(path))
        {
            WaitForFile(path);
            var fileStream = File.OpenRead(path);
            // Disposing the reader also closes fileStream. Exceptions from a short or malformed
            // file are not caught here and reach the caller.
            using (var BinReader = new BinaryReader(fileStream))
            {
                ushort version = BinReader.ReadUInt16();
                // Only version 0 is parsed. Any other version leaves ppSettings at its defaults
                // and the rest of the file unread.
                if (version == 0)
                {
                    ppSettings = LoadPostProcessingSettingsV0(BinReader, ppSettings, profile);
                }
            }
        }

        return ppSettings;
    }

    #region Maps
    /// <summary>
    /// Converts the live MapDetails into its serializable counterpart and writes it as
    /// MapDetails.json inside the given folder. Unlike the lighting and binary savers, this method
    /// does not create the folder.
    /// </summary>
    public static void SaveMapDetails(string path, MapDetails data)
    {
        SerializableMapDetails details = new SerializableMapDetails();
        details.ExtractMapDetailsData(data);

        SaveObjectToJson(Path.Combine(path, "MapDetails.json"), details);
    }

    public static void LoadMapDetails(string path, MapDetails mapDetails, bool onlyBasicData = false)
    {
        string mapDetailsPath = Path.Combine(path, "MapDetails.json");
        // File.Exists is checked first and short-circuits, so a missing file goes straight to the
        // placeholder branch.
        if (File.Exists(mapDetailsPath) && LoadObjectFromJson(mapDetailsPath, out SerializableMapDetails loadedMapDetails) == ModLoadResult.Success)
        {
            loadedMapDetails.PopulateMapDetailsData(mapDetails, onlyBasicData);
        }
        else
        {
            // In the placeholder branch only the name, scene name and description are set, and
            // every other field of mapDetails keeps its previous value.
            Debug.Log($"Couldn't find or open <color=orange>{mapDetailsPath}</color> to load map details. Creating dummy data.");

            mapDetails.mapName = "MapName";
            mapDetails.sceneName = "SceneName";
            mapDetails.description = "Description";
        }
    }
    #endregion

    #region Items
    /// <summary>
    /// Follows the same pattern as SaveMapDetails and writes ItemDetails.json; the folder must
    /// already exist.
    /// </summary>
    public static void SaveItemDetails(string path, ItemDetails data)
    {
        SerializableItemDetails details = new SerializableItemDetails();
        details.ExtractItemDetailsData(data);

        SaveObjectToJson(Path.Combine(path, "ItemDetails.json"), details);
    }

    public static void LoadItemDetails(string path, ItemDetails itemDetails)
    {
        string itemDetailsPath = Path.Combine(path, "ItemDetails.json");
        if (File.Exists(itemDetailsPath) && LoadObjectFromJson(itemDetailsPath, out SerializableItemDetails loadedItemDetails) == ModLoadResult.Success)
        {
            loadedItemDetails.PopulateItemDetailsData(itemDetails);
        }
        else
        {
            Debug.Log($"Couldn't find or open ItemDetails.data. Creating dummy data.");

            // The placeholders set the name and description tokens and reset the held transform to
            // identity: zero position and rotation, unit scale.
            itemDetails.itemNameToken = "Item";
            itemDetails.descriptionToken = "Item Description";
            itemDetails.heldPosition = Vector3.zero;
            itemDetails.heldRotation = Vector3.zero;
            itemDetails.heldScale = Vector3.one;
        }
    }
    #endregion

    #region Minigame Defintions
    public static void SaveMinigameDefinition(string path, MinigameDefinition data)
    {
        SerializableMinigameDefinition details = new SerializableMinigameDefinition();
        details.ExtractData(data);

        SaveObjectToJson(Path.Combine(path, "MinigameDefinitionData.json"), details);
    }
    /// <summary>
    /// Unlike the map and item loaders, this leaves minigameDefinition untouched when the file is
    /// missing (no log) or unreadable (error logged). It sets no placeholder values.
    /// </summary>
    public static void LoadMinigameDefinition(string path, MinigameDefinition minigameDefinition)
    {
        string mapDetailsPath = Path.Combine(path, "MinigameDefinitionData.json");
        if (File.Exists(mapDetailsPath))
        {
            if (LoadObjectFromJson(mapDetailsPath, out SerializableMinigameDefinition definition) == ModLoadResult.Success)
            {
                definition.PopulateData(minigameDefinition);
            }
            else
            {
                Debug.LogError("Failed loading Minigame Definition");
            }
        }
    }
    #endregion

    /// <summary>
    /// Serializes the hierarchy under root into memory through ModHierarchySerializer, then writes
    /// the bytes to path/fileName.
    /// </summary>
    public static void SaveScene(string path, string fileName, Transform root)
    {
        MemoryStream ms = new MemoryStream();

        using (BinaryWriter bw = new BinaryWriter(ms))
        {
            ModHierarchySerializer.SaveTransform(bw, root, true, false);
        }

        WriteByteDataToFile(path, fileName, ms.ToArray());
    }

    /// <summary>
    /// Creates the directory if needed, then FileMode.Create overwrites or truncates any existing
    /// file. Write(byte[]) emits the raw bytes with no length prefix, so the file holds exactly the
    /// contents of data.
    /// </summary>
    private static void WriteByteDataToFile(string path, string fileName, byte[] data)
    {
        //if for whatever reason our directory doesn't exist, just create it instead
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        using (var writer = new BinaryWriter(File.Open(Path.Combine(path, fileName), FileMode.Create)))
        {
            writer.Write(data);
        }
    }

    /// <summary>
    /// Appends ".json" to each name and loads that file. A missing or failed file still adds a
    /// default entry, so the result has one element per name, in the same order.
    /// </summary>
    public static List<ModLightingSettings> LoadLightingPresets(string path, string[] presetNames)
    {
        var reorderableList = new List<ModLightingSettings>();
        foreach (string file in presetNames)
        {
            reorderableList.Add(LoadLightingSettings(Path.Combine(path, file + ".json")));
        }
        return reorderableList;
    }

    /// <summary>
    /// Same as LoadLightingPresets but with the ".data" extension and the binary loader. A missing
    /// file or an unknown version yields the "Custom" default entry.
    /// </summary>
    public static List<ModPostProcessSettings> LoadPostProcessPresets(string path, string[] presetNames)
    {
        var reorderableList = new List<ModPostProcessSettings>();
        foreach (string file in presetNames)
        {
            reorderableList.Add(LoadPostProcessSettings(Path.Combine(path, file + ".data")));
        }
        return reorderableList;
    }

    public static string[] GetFileNamesOfSpecificType(string path, string extension)
    {
        if (Directory.Exists(path))
        {
            DirectoryInfo info = new DirectoryInfo(path);
            // For example, extension "json" lists files like "sunset.json" and returns "sunset",
            // ready for LoadLightingPresets, which adds the extension back. Replace strips every
            // occurrence of the dotted extension, not just a trailing one.
            FileInfo[] fileInfo = info.GetFiles("*." + extension);
            string[] fileNames = new string[fileInfo.Length];
            for (int i = 0; i < fileNames.Length; i++)
            {
                fileNames[i] = fileInfo[i].Name.Replace("." + extension, "");
            }
            return fileNames;
        }
        // A missing folder logs an error and yields an empty array rather than null.
        Debug.LogError(path + " doesn't exist!");
        return new string[] { };
    }

    /// <summary>
    /// Looks up the asset by GUID and returns a GameObject only when the resolved object is exactly
    /// a Transform. An asset that isn't found gives null.
    /// </summary>
    public static GameObject LoadGameObjectFromGUID(SerializableGuid guid)
    {
        ModAsset asset = WorkshopController.Instance.GetAssetWithGuid(guid);

        object assetObj = null;
        if (asset != null)
        {
            // A non-Unity asset resolves to the ModAsset itself, while a Unity asset resolves to
            // its unityObjectAddressable. Both go through the same Transform test below.
            if (asset.IsUnityObject == false)
            {
                assetObj = asset;
            }
            else
            {
                assetObj = asset.unityObjectAddressable;
            }
        }

        // The check compares exact types, so a subclass such as RectTransform does not match and
        // the method returns null.
        if (assetObj != null && assetObj.GetType() == typeof(Transform))
        {
            return ((Transform)assetObj).gameObject;
        }

        return null;
    }
}
