/*
 * Gets or creates the PummelMaterial meta asset for a file, reuses the Unity material of an
 * already registered asset if there is one, then calls Load on it and files it under
 * "/Materials/".
 */
using System.Collections.Generic;
using System.IO;

public class PummelMaterialImporter : PummelAssetImporter
{
    public override List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground,
        bool forceNewGuid = false)
    {
        string name = file.Name;
        string fullName = file.FullName;

        PummelMaterial pummelMaterial = TryCreateOrLoadMetaAsset<PummelMaterial>(file, false, forceNewGuid);
        ModAsset exisitingModAsset = GetModAsset(pummelMaterial);

        if (pummelMaterial != null)
        {
            // This is set only when the file already has a registered mod asset; otherwise
            // UnityMaterial stays as the meta asset holds it before Load runs.
            if (exisitingModAsset != null)
            {
                pummelMaterial.UnityMaterial = (UnityEngine.Material)exisitingModAsset.unityObjectAddressable;
            }

            pummelMaterial.Load();

            pummelMaterial.assetFolder = "/Materials/";
            pummelMaterial.AddTag("Materials");
            return new List<ModAssetExternal>() { (ModAssetExternal)pummelMaterial };
        }
        else
        {
            UnityEngine.Debug.LogError("cannot load material, file in use" + fullName);
            return null;
        }
    }
}
