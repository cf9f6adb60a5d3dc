/*
 * Creates a new mod with a random name from a randomly chosen workshop template, registers it with
 * the available-mod list, and waits for the editor to finish loading it. Templates are read from
 * StreamingAssets/WorkshopTemplates, which holds category folders. Each category folder holds
 * template folders, and each template folder carries its own Data/Meta.json. Names that fail the
 * editor's mod-name validation are logged and skipped. Template loading that throws, or finds no
 * templates, ends the test with no mod created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AT_NewMod : IAutomatedTest
{
    public IEnumerator Run()
    {
        string newModName = AutomatedTestSystem.GetRandomName();
        // GetRandomName can produce control or other invalid characters, so the name is checked
        // with the same rule the editor's popup uses.
        if (EditorPopup.IsValidModnameInput(newModName))
        {
            List<ModTemplate> loadedTemplates = null;
            try
            {
                // Directory errors, such as a missing templates folder, land in the catch block;
                // loadedTemplates then stays null and the test ends below.
                loadedTemplates = this.LoadTemplates();
            }
            catch (Exception ex)
            {
                Debug.Log("failed new mod " + ex.Message);
            }
            if (loadedTemplates == null || loadedTemplates.Count <= 0)
            {
                yield break;
            }
            int index = UnityEngine.Random.Range(0, loadedTemplates.Count);
            ModTemplate template = loadedTemplates[index];
            Debug.Log(string.Format("Creating new mod with name : {0}, {1}", newModName, template.type));
            // The folder name is the mod name itself, so the same string is passed as both name
            // fields when registering the mod.
            string destinationPath = Path.Combine(EditorSystem.ModFolder, newModName);
            EditorSystem.Instance.CreateNewMod(destinationPath, template.type, template.path);
            EditorSystem.Instance.GetAvailableModManager().AddAvailableMod(new EditorAvailableMod(newModName, newModName, template.type, System.DateTime.Now));
            // Creation may start an asynchronous load, so the test waits one second, polls
            // IsLoading every second, and then waits one more second. The loop also ends if the
            // editor instance goes away.
            yield return new WaitForSeconds(1f);
            while (EditorSystem.Instance != null && EditorSystem.Instance.IsLoading)
            {
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(1f);
        }
        else
        {
            Debug.Log("Skipped creating new mod, name was not valid " + newModName);
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// Walks one level of category folders and gathers the templates from each one.
    /// </summary>
    private List<ModTemplate> LoadTemplates()
    {
        List<ModTemplate> list = new List<ModTemplate>();

        string streamingAssetsPath = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates");
        var outerFolders = Directory.GetDirectories(streamingAssetsPath);

        foreach (var outerFolder in outerFolders)
        {
            List<ModTemplate> range = this.LoadModTemplatesInFolder(Path.Combine(streamingAssetsPath, outerFolder));
            list.AddRange(range);
        }
        return list;
    }

    /// <summary>
    /// Adds a template only when its Meta.json loads with Success and produces a non-null object;
    /// other folders are silently skipped.
    /// </summary>
    private List<ModTemplate> LoadModTemplatesInFolder(string folderPath)
    {
        List<ModTemplate> modTemplates = new List<ModTemplate>();

        var templateFolders = Directory.GetDirectories(folderPath);
        for(var templateFolderIndex = 0; templateFolderIndex < templateFolders.Length; templateFolderIndex++)
        {
            ModMetaData loadedData;
            if (ModDataReaderWriter.LoadObjectFromJson<ModMetaData>(Path.Combine(templateFolders[templateFolderIndex], "Data/Meta.json"), out loadedData) == ModLoadResult.Success)
            {
                if (loadedData != null)
                {
                    ModTemplate t = new ModTemplate();
                    t.path = templateFolders[templateFolderIndex];
                    // The stored numeric mod type is cast straight to PummelModType.
                    t.type = (PummelModType)loadedData.ModType;
                    modTemplates.Add(t);
                }
            }
        }
        return modTemplates;
    }

    public void Reset()
    {
    }

    public bool CanRun()
    {
        return EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing;
    }

    public string GetName()
    {
        return "New Mod";
    }

    private class ModTemplate
    {
        public string path;
        public PummelModType type;
    }
}
