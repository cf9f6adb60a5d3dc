/*
 * Saves, loads, lists and deletes ImGui window layouts stored as .ini files. Custom layouts live
 * in a folder under Unity's persistent data path, and built-in ones in a folder supplied by
 * EditorSystem. A layout name maps to its file by adding ".ini", and loading or deleting a missing
 * file does nothing.
 */
using System.IO;
using UnityEngine;

public class ModEditorCustomLayoutManager
{
    private readonly string m_customLayoutsPath;
    private readonly string m_customLayoutsFolderName = "CustomModEditorLayouts";

    public ModEditorCustomLayoutManager()
    {
        // The folder is created here, so the listing and save methods can expect it to exist.
        m_customLayoutsPath = Path.Combine(Application.persistentDataPath, m_customLayoutsFolderName);
        if (!Directory.Exists(m_customLayoutsPath))
            Directory.CreateDirectory(m_customLayoutsPath);
    }

    public void LoadCustomLayout(string layoutName)
    {
        string layoutPath = Path.Combine(m_customLayoutsPath, layoutName + ".ini");

        if (File.Exists(layoutPath))
            EditorSystem.Instance.LoadLayout(layoutPath);
    }

    public void LoadBuiltinLayout(string layoutName)
    {
        string layoutPath = Path.Combine(EditorSystem.Instance.BuiltinLayoutsPath, layoutName + ".ini");
        
        if (File.Exists(layoutPath))
            EditorSystem.Instance.LoadLayout(layoutPath);
    }

    public void DeleteCustomlayout(string layoutName)
    {
        string layoutPath = Path.Combine(m_customLayoutsPath, layoutName + ".ini");
        if (File.Exists(layoutPath))
            File.Delete(layoutPath);
    }

    public void SaveCustomLayout(string layoutName)
    {
        // Writes ImGui's current settings to the file for that name, with no existence check
        // beforehand.
        ImGui.SaveIniSettingsToDisk(Path.Combine(m_customLayoutsPath, layoutName + ".ini"));
    }

    public string[] GetCustomLayoutNames()
    {
        return GetLayoutNamesInFolder(m_customLayoutsPath);
    }

    public string[] GetLayoutNamesInFolder(string path)
    {
        if (Directory.Exists(path))
        {

            FileInfo[] files = new DirectoryInfo(path).GetFiles("*.ini");
            string[] names = new string[files.Length];

            // Replace strips every ".ini" in the file name, not only the suffix. "Wide.ini" gives
            // "Wide", while "a.ini.ini" gives "a".
            for (int i = 0; i < names.Length; ++i)
                names[i] = files[i].Name.Replace(".ini", "");

            return names;
        }
        else
        {
            Debug.LogError(path + " doesn't exist! It should have been created by the constructor.");
            return new string[0];
        }
    }
    
}
