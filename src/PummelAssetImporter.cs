/*
 * Picks an importer by file extension and turns mod source files into lists of ModAssetExternal
 * objects. LoadFile and LoadFiles are the entry points. They map the extension to a fresh subclass
 * through GetImporter, hand it the current mod with SetCurrentMod, and call one of the virtual
 * Load overloads, which subclasses replace. The base array overload loads each file through the
 * single-file overload, routing it through GameManager.RunOnMainThread when MustRunOnMainThread is
 * true. Subclasses use TryCreateOrLoadMetaAsset to read or create the .pmeta sidecar next to a
 * source file, and GetModAsset to look assets up in the mod set by SetCurrentMod.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PummelAssetImporter
{
    /// <summary>
    /// Mod this importer works for. GetModAsset needs it set, and LoadFile and LoadFiles set it on
    /// each importer they create.
    /// </summary>
    protected PummelMod m_currentMod;

    public void SetCurrentMod(PummelMod mod)
    {
        m_currentMod = mod;
    }

    /// <summary>
    /// Defaults to true, so the base array Load sends each file through
    /// GameManager.RunOnMainThread. An override that returns false makes that Load run files
    /// directly on the calling thread.
    /// </summary>
    public virtual bool MustRunOnMainThread()
    {
        return true;
    }

    /// <summary>
    /// The base version loads nothing and returns null. The callers in this document treat null as
    /// no assets, so importers override it.
    /// </summary>
    public virtual List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        return null;
    }

    /// <summary>
    /// Gathers the assets from every file into one list and skips files whose load returned null.
    /// </summary>
    public virtual List<ModAssetExternal> Load(FileInfo[] files, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        List<ModAssetExternal> newAssets = new List<ModAssetExternal>();

        for (int i = 0; i < files.Length;)
        {
            if (MustRunOnMainThread())
            {
                GameManager.RunOnMainThread(() =>
                {
                    List<ModAssetExternal> loaded = Load(files[i], runTime, loadingInBackground, forceNewGuid);
                    if (loaded != null)
                    {
                        newAssets.AddRange(loaded);
                    }
                });
            }
            else
            {
                List<ModAssetExternal> loaded = Load(files[i], runTime, loadingInBackground, forceNewGuid);
                if (loaded != null)
                {
                    newAssets.AddRange(loaded);
                }
            }

            i++;
        }
        return newAssets;
    }

    public static List<ModAssetExternal> LoadFile(PummelMod currentMod, FileInfo file, bool isRuntime, bool loadingInBackground, bool forceNewGuid = false)
    {
        // GetImporter returns null for an unknown extension. LoadFile, like LoadFiles, checks
        // for that, and returns null as a failed load does.
        PummelAssetImporter importer = GetImporter(file.Extension);
        if (importer == null)
        {
            Debug.LogWarning("No asset importer for file type: " + file.Extension);
            return null;
        }
        importer.SetCurrentMod(currentMod);
        return importer.Load(file, isRuntime, loadingInBackground, forceNewGuid);
    }

    /// <summary>
    /// Every file is handed to the importer chosen by the first file's extension. For example,
    /// [a.png, b.obj] both go to the image importer. An empty array or an unknown extension gives
    /// an empty list, whereas LoadFile returns null.
    /// </summary>
    public static List<ModAssetExternal> LoadFiles(PummelMod currentMod, FileInfo[] files, bool isRuntime, bool loadingInBackground, bool forceNewGuid = false)
    {
        if (files.Length > 0)
        {
            PummelAssetImporter importer = GetImporter(files[0].Extension);
            if (importer != null)
            {
                importer.SetCurrentMod(currentMod);
                return importer.Load(files, isRuntime, loadingInBackground, forceNewGuid);
            }
            else
                Debug.LogWarning("No asset importer for file type: " + files[0].Extension);
        }
        return new List<ModAssetExternal>();
    }

    private static PummelAssetImporter GetImporter(string extension)
    {
        // Lower-cased so that matching ignores case. For example, "Tree.OBJ" maps to the OBJ
        // importer. The extension includes its leading dot, as the case labels expect.
        extension = extension.ToLower();
        PummelAssetImporter importer = null;
        // Each call returns a new instance. Extensions not listed leave importer null.
        switch (extension)
        {
            case ".obj":
                importer = new PummelOBJImporter();
                break;
            case ".wav":
            case ".mp3":
            case ".ogg":
                importer = new PummelAudioImporter();
                break;
            case ".png":
            case ".jpg":
            case ".jpeg":
                importer = new PummelImageImporter();
                break;
            case ".pgf":
                importer = new PummelVisualScriptImporter();
                break;
            case ".pmat":
                importer = new PummelMaterialImporter();
                break;
            case ".pfab":
                importer = new PummelPrefabImporter();
                break;
        }
        return importer;
    }

    /// <summary>
    /// Returns the meta asset stored in sourceFile's sidecar, whose path is the source path plus
    /// ".pmeta" (tree.obj gives tree.obj.pmeta). If there is no sidecar, or forceRecreate is set,
    /// it builds a new T, calls Init with the source file and saves its meta file. A failure there
    /// is logged and gives null.
    /// </summary>
    protected T TryCreateOrLoadMetaAsset<T>(FileInfo sourceFile, bool forceRecreate = false, bool forceNewGuid = false) where T : ModAssetExternal, new()
    {
        string metaFilePath = sourceFile.FullName + ".pmeta";

        T ret = default;

        if (!File.Exists(metaFilePath) || forceRecreate)
        {
            try
            {
                ret = new T();
                ret.Init(sourceFile);
                ret.SaveMetaFile();
            }
            catch (Exception e)
            {
                Debug.LogError($"Error creating meta file: {sourceFile.FullName} - {e.Message}");
                return default;
            }
        }
        else
        {
            try
            {
                ret = LoadMetaAsset<T>(sourceFile);

                // forceNewGuid only replaces the guid of a meta read from disk. The create branch
                // does not change the guid here.
                if (forceNewGuid)
                    ret.guid = SerializableGuid.NewGuid();
            }
            catch (Exception e)
            {
                Debug.LogError($"Error loading meta file: {sourceFile.FullName} - {e.Message + e.StackTrace}");
                // A meta that can't be read is logged and rebuilt by calling again with
                // forceRecreate set. That call takes the create branch, so the recursion goes at
                // most one level deep.
                return TryCreateOrLoadMetaAsset<T>(sourceFile, true, forceNewGuid);
            }
        }
        return ret;
    }

    /// <summary>
    /// Reads the sidecar as UTF-8 JSON through JsonUtility, then calls Init with the source file. A
    /// missing or malformed sidecar throws, and TryCreateOrLoadMetaAsset catches that.
    /// </summary>
    protected T LoadMetaAsset<T>(FileInfo sourceFile) where T : ModAssetExternal
    {
        byte[] bytes = File.ReadAllBytes(sourceFile.FullName + ".pmeta");
        T ret = JsonUtility.FromJson<T>(Encoding.UTF8.GetString(bytes));
        ret.Init(sourceFile);
        return ret;
    }

    /// <summary>
    /// Looks up the mod's registered asset by the external asset's guid. It logs and returns null
    /// when SetCurrentMod was never called.
    /// </summary>
    protected ModAsset GetModAsset(ModAssetExternal asset)
    {             
        if(m_currentMod == null)
        {
            Debug.LogError(String.Format("<color=red>Can't import asset. Current mod not set on the importer! ({0})</color>", GetType()));
            return null;
        }

        return m_currentMod.Assets.GetAssetWithGuid(asset.guid);
    }
}
