using System.Collections;
using UnityEngine;

/// <summary>
/// Saves the currently loaded mod through the editor and waits one second; it runs only while
/// editing with a mod loaded.
/// </summary>
public class AT_SaveMod : IAutomatedTest
{
    public IEnumerator Run()
    {
        EditorSystem.Instance.SaveCurrentMod(false);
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
        return "Save Mod";
    }
}
