/*
 * Loads visual script files in two passes. First, PreLoad registers each script's generated
 * datatype, nodes and variants with GraphDefinitionSystem. Then each file goes through the
 * single-file Load, which loads, generates and tags the graph. The array overload replaces the
 * base one, so files run in order on the calling thread, with no MustRunOnMainThread dispatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VisualScripting;

public class PummelVisualScriptImporter : PummelAssetImporter
{
    /// <summary>
    /// If the meta asset is missing or fails to load, PreLoad does nothing.
    /// </summary>
    public void PreLoad(FileInfo file)
    {
        PummelVisualScript visualScript = TryCreateOrLoadMetaAsset<PummelVisualScript>(file);

        if (visualScript != null)
        {
            if (visualScript.ScriptGeneratedType != null)
            {
                // Generated types are given Component as their system type before registration.
                visualScript.ScriptGeneratedType.systemType = typeof(Component);

                // load the script datatypes

                BaseDataType existingDatatype = GraphDefinitionSystem.instance.GetDataTypeFromGUID(visualScript.ScriptGeneratedType.guid);

                // A datatype already registered with the same guid is updated in place and then
                // shared with the script. Otherwise the script's own datatype is registered.
                if (existingDatatype != null)
                {
                    existingDatatype.iconCol = visualScript.ScriptGeneratedType.iconCol;
                    existingDatatype.icon = visualScript.ScriptGeneratedType.icon;
                    existingDatatype.folder = visualScript.ScriptGeneratedType.folder;
                    existingDatatype.typeNamespace = visualScript.ScriptGeneratedType.typeNamespace;
                    existingDatatype.typeName = visualScript.ScriptGeneratedType.typeName;
                    existingDatatype.simpleTypeName = visualScript.ScriptGeneratedType.simpleTypeName;
                    existingDatatype.guid = visualScript.ScriptGeneratedType.guid;
                    existingDatatype.typeClass = visualScript.ScriptGeneratedType.typeClass;

                    visualScript.ScriptGeneratedType = existingDatatype;
                }
                else
                {
                    GraphDefinitionSystem.instance.AddDataType(visualScript.ScriptGeneratedType);
                }
            }

            if (visualScript.ScriptGeneratedNodes != null && visualScript.ScriptGeneratedNodes.Count > 0)
            {
                foreach (NodeDetails node in visualScript.ScriptGeneratedNodes)
                {
                    GraphDefinitionSystem.instance.AddNode(node);
                }
            }

            if (visualScript.ScriptGeneratedVariants != null && visualScript.ScriptGeneratedVariants.Count > 0)
            {
                foreach (NodeVariantDetails variant in visualScript.ScriptGeneratedVariants)
                {
                    // baseNode is resolved by guid, so it can only find nodes already registered.
                    // RemoveVariant followed by AddVariant replaces any earlier registration
                    // instead of adding a second one.
                    variant.baseNode = GraphDefinitionSystem.instance.GetNodeFromGUID(variant.baseNodeGuid);
                    GraphDefinitionSystem.instance.RemoveVariant(variant);
                    GraphDefinitionSystem.instance.AddVariant(variant);
                }
            }
        }
    }

    /// <summary>
    /// Every file is preloaded before any file is loaded, so all types, nodes and variants are
    /// registered before the first Load runs.
    /// </summary>
    public override List<ModAssetExternal> Load(FileInfo[] files, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        List<ModAssetExternal> ret = new List<ModAssetExternal>();
        for (int i = 0; i < files.Length; i++)
        {
            PreLoad(files[i]);
        }
        for (int i = 0; i < files.Length; i++)
        {
            List<ModAssetExternal> loaded = Load(files[i], runTime, loadingInBackground, forceNewGuid);
            if (loaded != null)
            {
                ret.AddRange(loaded);
            }
        }
        return ret;
    }

    public override List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        string fileName = file.Name;
        string filePath = file.FullName;

        // Reads the meta a second time, now honouring forceNewGuid.
        PummelVisualScript visualScript = TryCreateOrLoadMetaAsset<PummelVisualScript>(file, false, forceNewGuid);
        // Check if the script has an existing datatype
        if (visualScript != null && visualScript.ScriptGeneratedType != null)
        {
            // Swapped for the registered datatype, so the script and GraphDefinitionSystem share
            // one object.
            BaseDataType existingDatatype = GraphDefinitionSystem.instance.GetDataTypeFromGUID(visualScript.ScriptGeneratedType.guid);
            if (existingDatatype != null)
            {
                visualScript.ScriptGeneratedType = existingDatatype;
            }
        }

        if (visualScript != null)
        {
            //We *need* to make sure that the atlas is reset as that is altered with material loads
            visualScript.atlasPtr = IntPtr.Zero;
            visualScript.atlasPtrIndex = 0;
            visualScript.SetAtlasIndex(0);
            // Success returns a one-item list. A failed graph load returns an empty list, while a
            // null meta returns null, which the array Load skips.
            if (visualScript.Load(filePath))
            {
                visualScript.Generate();
                visualScript.AddTag("Visual Scripts");
                return new List<ModAssetExternal>() { visualScript };
            }
            else
            {
                Debug.LogError($"Failed loading visual script : {fileName}");
                return new List<ModAssetExternal>();
            }
        }
        else
        {
            Debug.LogError($"cannot load visual script, file in use{filePath}");
            return null;
        }
    }
}
