/*
 * Picks a random external asset from the current mod, selects it in the editor, and opens the
 * custom asset browser at that asset's folder. When the mod has no external assets, it logs a
 * warning and ends without waiting.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AT_SelectAsset : IAutomatedTest
{
    public IEnumerator Run()
    {
        EditorSelectionManager selectionManager = EditorSystem.Instance.GetSelectionManager();
        List<ModAssetExternal> allExternalAssets = EditorSystem.Instance.CurrentMod.Assets.GetAllExternalAssets();
        if (allExternalAssets.Count <= 0)
        {
            Debug.LogWarning(string.Format("could not select asset, mod has {0} external assets", allExternalAssets.Count));
            yield break;
        }
        int validAssets = allExternalAssets.Count;
        int index = UnityEngine.Random.Range(0, validAssets);
        ModAssetExternal newProp = allExternalAssets[index];
        // This drops the first and last character of the folder string, for example "/Props/"
        // becomes "Props". The folder string must be at least two characters long or Substring
        // throws.
        string assetBrowserPath = newProp.assetFolder.Substring(1, newProp.assetFolder.Length - 2);
        Debug.Log("Selecting asset " + newProp.UIName + ", " + assetBrowserPath);
        selectionManager.SelectAsset(newProp);
        EditorSystem.Instance.ForceOpenCustomAssetBrowserFolder(assetBrowserPath);
        
        yield return new WaitForSeconds(0.5f);
        yield break;
    }

    public void Reset()
    {
    }

    public bool CanRun()
    {
        return EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null;
    }

    public string GetName()
    {
        return "Select Asset";
    }
}
