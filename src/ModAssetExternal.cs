using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Text;
using ImGuiNET;
using UnityEngine;
using System.Linq;


/// <summary>
/// External ModAsset is identified by having a path to a asset/external file. 
/// Also has helper functions for saving/loading the metafile for the external asset.
/// </summary>
[Serializable]
public class ModAssetExternal : ModAsset, ISerializationCallbackReceiver
{
    /// <summary>
    /// The name that will appear in the editor before it is modified by the user.
    /// </summary>
    public override string UIName => name;

    /// <summary>
    /// Assets that should not be displayed in the editor and should never be saved to file.
    /// </summary>
    public virtual bool HideAndDontSave
    {
        get { return false; }
    }

    /// <summary>
    /// The file path connected to this ModAsset.
    /// </summary>
    [NonSerialized]
    public string filePath = "";

    /// <summary>
    /// The file name of the external asset associated with this ModAsset.
    /// </summary>
    [NonSerialized]
    public string fileName = "";

    public RuntimeAtlas runtimeAtlas;

    /// <summary>
    /// Base constructor.
    /// </summary>
    public ModAssetExternal() { }

    /// <summary>
    /// Construct from source file.
    /// </summary>
    /// <param name="sourceFile"></param>
    public ModAssetExternal(FileInfo sourceFile) { Init(sourceFile); }

    /// <summary>
    /// Initialize from source file.
    /// </summary>
    /// <param name="sourceFile">The external file to construct this asset from.</param>
    public virtual void Init(FileInfo sourceFile)
    {
        name = Path.GetFileNameWithoutExtension(sourceFile.Name);
        fileName = sourceFile.Name;
        filePath = sourceFile.FullName;
        assetLocation = AssetLocationGuid.External;
    }

    /// <summary>
    /// Serialize ModAssetExternal to JSON.
    /// 
    /// Nullifies the unityObject associated with the JSON to prevent JSON from saving the Actual
    /// object into the file. Not sure why JSON does that, but shit got weird until I put this here,
    /// so be sure to remove or modify this if you change the base serialization structure.
    /// </summary>
    /// <returns></returns>
    public virtual byte[] Serialize()
    {
        // Park the addressable object while serializing so JsonUtility writes only the metadata,
        // then restore it; the restore also runs after an empty object would have been written.
        UnityEngine.Object cache = unityObjectAddressable;
        unityObjectAddressable = null;

        string json = JsonUtility.ToJson(this);
        byte[] bytes = Encoding.UTF8.GetBytes(json);

        unityObjectAddressable = cache;
        return bytes;
    }

    /// <summary>
    /// Save the meta-file to the same directory as the external asset.
    /// </summary>
    public virtual void Save() { SaveMetaFile(); }

    /// <summary>
    /// Creates new metafile corresponding to this object, and saves it
    /// to the same directory as the file.
    /// </summary>
    public virtual void SaveMetaFile()
    {
        // Any I/O failure is logged and swallowed, so callers get no signal that the meta file was
        // not written.
        try
        {
            // The meta file sits beside the asset as its full path plus the meta extension, e.g.
            // "rock.png" gains the meta extension after ".png", so a rename must move both files.
            File.WriteAllBytes(filePath + GameManager.MetaFileExtension, Serialize());
        }
        catch (Exception ex)
        {
            Debug.LogError("Error creating meta file: " + filePath + " - " + ex.Message + " - " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Rename this asset from the editor.
    /// This will change the file path of the asset corresponding to this ModAsset.
    /// </summary>
    /// <param name="newName"></param>
    public void Rename(string newName)
    {
        if (newName == name)
            return;

        // Only the base name changes; the directory and original extension are kept, e.g.
        // "C:/m/rock.png" renamed to "stone" becomes "C:/m/stone.png".
        string newFilePath = Path.Combine(Path.GetDirectoryName(filePath), newName + Path.GetExtension(filePath));
        // A target that exists is accepted only when it equals the current path ignoring case, so
        // a case-only rename still proceeds on case-insensitive file systems.
        if (File.Exists(newFilePath) == false || string.Equals(filePath, newFilePath, StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                File.Move(filePath, newFilePath);
                // The meta file is moved second, when it exists; if this throws, the asset file is
                // moved back so it still matches name and filePath.
                try
                {
                    if (File.Exists(filePath + GameManager.MetaFileExtension))
                        File.Move(filePath + GameManager.MetaFileExtension, newFilePath + GameManager.MetaFileExtension);
                }
                catch
                {
                    File.Move(newFilePath, filePath);
                    throw;
                }

                name = newName;
                // Extension is read from filePath before it is reassigned below, so it is still
                // the original one.
                fileName = newName + Path.GetExtension(filePath);
                Debug.Log($"<color=orange>Old filepath  {filePath}</color>");
                this.filePath = newFilePath;
                Debug.Log($"<color=orange>New filepath  {filePath}</color>");
                // Clearing the cached short name forces it to be rebuilt from the new name.
                this.m_shortName = null;
                if (EditorSystem.Instance != null)
                    EditorSystem.Instance.GetSelectionManager().SerializeSelectedObject();

                OnNameChanged(name);
                return;
            }
            catch (Exception ex)
            {
                Debug.Log("Exception renaming Asset: " + ex.Message);
                EditorPopupManager.AddPopup(new YesNoPopup("Error renaming asset", "Unable to rename asset. \nMake sure no external programs are using the file, and that there isn't already an asset with that name and file extension (" + newName + Path.GetExtension(filePath) + ").", (int result) => { }, "Ok"));
            }
        }
        else
        {
            EditorPopupManager.AddPopup(new YesNoPopup("Error renaming asset", "Unable to rename asset. \nThere is already an asset with that name and file extension (" + newName + Path.GetExtension(filePath) + ").", (int result) => { }, "Ok"));
        }
    }

    /// <summary>
    /// Draws the header for the Editor (same for all external assets).
    /// Displays the name and the asset type. Should not be overriden.
    /// </summary>
    public virtual void DrawInspector()
    {
        // Display the asset type in the header
        var assetTypeName = GetType().ToString().Split('.').Last();
        // Once an addressable object is loaded, the header shows its base type instead of this
        // wrapper's class name.
        if (unityObjectAddressable != null)
        {
            assetTypeName = m_baseType.ToString().Split('.').Last();
        }

        // Display the name in enlarged text
        ImGui.SetWindowFontScale(1.25f);
        ImGui.Text($"{name} ({assetTypeName})");
        ImGui.SetWindowFontScale(1);

        // Seperate the Name info from the Item-Specific info
        ImGui.Separator();
    }

    /// <summary>
    /// Opens external file.
    /// </summary>
    public virtual void Open()
    {
        Process p = new Process();
        ProcessStartInfo info = new ProcessStartInfo();
        info.Arguments = "\"" + filePath + "\"";
        info.FileName = $"explorer.exe";
        p.StartInfo = info;
        p.Start();
    }

    public override void OnDestroy(bool isRunTime)
    {
        // int.MaxValue marks "no slot"; a slot is returned to the runtime atlas only when one was
        // taken and no atlas pointer index is set.
        if (runtimeAtlas != null && atlasIndex != int.MaxValue && atlasPtrIndex == int.MaxValue)
        {
            runtimeAtlas.FreeSlot(atlasIndex);
        }

        UnityEngine.Object.Destroy(unityObjectAddressable);

        base.OnDestroy(isRunTime);
    }

    /// <summary>
    /// This will get called when the name is changed.
    /// Override to add custom behavior. (For example propagating a name change to all assets that use this asset).
    /// </summary>
    protected virtual void OnNameChanged(string newName)
    {

    }

    // Can't call OnAfterDeserialize() right away because this callback happens on a background thread, and some methods expects
    // to be called from the main thread.
    public void OnBeforeSerialize() { }
    /// <summary>
    /// Runtime-only handles are reset after deserialization so stale pointers and slot indexes are
    /// never reused; int.MaxValue means unassigned.
    /// </summary>
    public void OnAfterDeserialize()
    {
        unityObjectAddressable = null;
        atlasPtr = IntPtr.Zero;
        SetAtlasIndex(int.MaxValue);
        atlasPtrIndex = int.MaxValue;
    }
}
