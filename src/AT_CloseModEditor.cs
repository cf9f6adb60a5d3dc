using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AT_CloseModEditor : IAutomatedTest
{
    public IEnumerator Run()
    {
        // Starts the editor exit, then waits a second before checking whether the main menu has
        // loaded.
        EditorSystem.Instance.ExitModEditor(true);
        yield return new WaitForSeconds(1f);
        // Any popup left open is closed, one per second, until the active scene is named
        // "MainMenu"; the loop has no other exit.
        while (SceneManager.GetActiveScene().name != "MainMenu")
        {
            EditorPopupManager.CloseTopPopup();
            yield return new WaitForSeconds(1f);
        }

        yield break;
    }

    public void Reset()
    {
    }

    public bool CanRun()
    {
        return EditorSystem.Instance != null;
    }

    public string GetName()
    {
        return "Close Mod Editor";
    }
}
