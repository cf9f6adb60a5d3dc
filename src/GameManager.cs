using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Game-wide state and services shared by every scene.
/// </summary>
public static partial class GameManager
{
    /// <summary>
    /// Game-wide setup that the bootstrap runs before the main menu loads. Progress is written
    /// into the loading text that the bootstrap shows.
    /// </summary>
    public static IEnumerator OnRuntimeMethodLoadAsync(Text loadingText)
    {
        loadingText.text = LocalizationManager.GetTranslation("Loading");
        yield return null;
    }
}
