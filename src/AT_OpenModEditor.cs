/*
 * Drives the main menu into the mod editor scene through the menu's own button event, then waits a
 * fixed five seconds for it to load.
 */
using System.Collections;
using UnityEngine;

public class AT_OpenModEditor : IAutomatedTest
{
    public IEnumerator Run()
    {
        GameManager.MainMenuUIController.DoButtonEvent(MainMenuButtonEventType.GoModEditorScene);
        yield return new WaitForSeconds(5f);
        yield break;
    }

    public void Reset()
    {
    }

    public bool CanRun()
    {
        // This is the only test that requires no editor to exist, so it runs only after another
        // test has closed the editor and returned to the main menu.
        return EditorSystem.Instance == null && GameManager.MainMenuUIController != null;
    }

    public string GetName()
    {
        return "Open Mod Editor";
    }

    private bool m_complete = false;
}
