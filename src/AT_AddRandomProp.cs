/*
 * Builds one to nine prop objects directly, without going through the editor's add command. Each
 * prop gets a ModTransform parented under a random editor transform and a ModProp bound to a
 * random Prop asset from the workshop, then a random local position and rotation. It runs only
 * while the editor is in the Editing state with a mod loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AT_AddRandomProp : IAutomatedTest
{
    public IEnumerator Run()
    {
        int numObjects = UnityEngine.Random.Range(1, 10);
        float timeBetween = UnityEngine.Random.Range(0.05f, 0.5f);
        for (int i = 0; i < numObjects; i++)
        {
            Transform curTransform = AutomatedTestSystem.GetRandomEditorTransform();

            // The object is created with ModTransform already attached, so GetComponent below
            // finds it and parenting can go through the mod transform.
            GameObject obj = new GameObject("GameObject", new Type[]
			{
				typeof(ModTransform)
			});
            ModTransform modTransform = obj.GetComponent<ModTransform>();
			// Passing false keeps local values, so the position set later is relative to the
			// chosen parent.
			modTransform.SetParent(curTransform, false);

            ModAsset[] allProps = WorkshopController.Instance.Assets.GetAllAssetsOfType<Prop>(null);
            // The asset list must contain at least one Prop, because Range(0, 0) returns 0 and
            // indexing an empty array throws.
            ModAsset newProp = allProps[UnityEngine.Random.Range(0, allProps.Length)];
            ModProp modProp = obj.AddComponent<ModProp>();
            modProp.prop = (Prop)newProp.unityObjectAddressable;
            obj.name = modProp.prop.name;

            // insideUnitSphere scaled by 10 puts the prop anywhere within 10 units of its parent's
            // origin.
            modTransform.position = UnityEngine.Random.insideUnitSphere * 10f;
            modTransform.rotation = UnityEngine.Random.rotation.eulerAngles;
            yield return new WaitForSeconds(timeBetween);
        }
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
        return "Add Random Prop";
    }
}
