using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Opens a random mod from the editor's available-mod list and waits for loading to finish. It uses
/// the same one-second settle, one-second IsLoading polling and final one-second wait as new-mod
/// creation. It does nothing when the list is missing or empty.
/// </summary>
public class AT_OpenMod : IAutomatedTest
{
    public IEnumerator Run()
    {
        EditorAvailableModManager availableMods = EditorSystem.Instance.GetAvailableModManager();
        if(availableMods == null || availableMods.GetAvailableModCount() <= 0)
        {
            yield break;
        }

        // The count is read again here, so the index range matches the list that is indexed on the
        // next line.
        int index = UnityEngine.Random.Range(0, availableMods.GetAvailableModCount());
        string destinationPath = Path.Combine(EditorSystem.ModFolder, availableMods.GetAvailableMods()[index].ModFolderName);
        Debug.Log("Opening mod at : " + destinationPath);
        EditorSystem.Instance.OpenMod(destinationPath);
        yield return new WaitForSeconds(1f);
        while (EditorSystem.Instance != null && EditorSystem.Instance.IsLoading)
        {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(1f);
        yield break;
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
        return "Open Mod";
    }
}
