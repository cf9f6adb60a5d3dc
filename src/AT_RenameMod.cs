/*
 * Renames the currently loaded mod to a random name, passing its current path, when the name
 * passes mod-name validation; otherwise it only logs. It waits one second in both cases.
 */
using System.Collections;
using UnityEngine;

public class AT_RenameMod : IAutomatedTest
{
    public IEnumerator Run()
    {
        string newModName = AutomatedTestSystem.GetRandomName();
        if (EditorPopup.IsValidModnameInput(newModName))
        {
            Debug.Log("renaming mod : " + newModName);
            EditorSystem.Instance.RenameMod(EditorSystem.Instance.CurrentMod.GetModPath(), newModName);
        }
        else
        {
            Debug.Log("rename mod : name is invalid " + newModName);
        }
        yield return new WaitForSeconds(1f);
        yield break;
    }
    
    public void Reset()
    {

    }

    public bool CanRun()
    {
        return EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.State == EditorState.Editing;
    }

    public string GetName()
    {
        return "Rename Mod";
    }
}
