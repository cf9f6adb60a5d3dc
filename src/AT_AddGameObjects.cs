/*
 * Adds a random batch of editor objects to the open mod, pausing between additions so the editor
 * can process each one. One to nine objects are created. Each object's type is drawn from a list
 * that matches the current mod's type, and its parent is a random transform from the editor
 * hierarchy. CanRun only requires an editor with a mod loaded; it does not check the editor state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AT_AddGameObjects : IAutomatedTest
{
    public IEnumerator Run()
    {
        // The int overload of Random.Range excludes its upper bound, so this gives 1 to 9 objects;
        // the float delay below is drawn from 0.05 to 0.5 seconds inclusive.
        int numObjects = UnityEngine.Random.Range(1, 10);
        float timeBetween = UnityEngine.Random.Range(0.05f, 0.5f);
        for (int i = 0; i < numObjects; i++)
        {
            // The list is chosen again on every pass, so board mods draw from m_boardTypes and
            // every other mod type draws from m_minigameTypes.
            ObjectType[] typeList = ((EditorSystem.Instance.CurrentMod.ModType == PummelModType.Board) ? this.m_boardTypes : this.m_minigameTypes);
            ObjectType itemType = typeList[UnityEngine.Random.Range(0, typeList.Length)];
            Transform curTransform = AutomatedTestSystem.GetRandomEditorTransform();
            EditorSystem.Instance.AddGameObject(itemType, curTransform);
            yield return new WaitForSeconds(timeBetween);
        }
        // A final one-second pause lets the last addition settle before the runner picks another
        // test.
        yield return new WaitForSeconds(1f);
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
        return "Add Game Objects";
    }

    /// <summary>
    /// Candidate types for non-board mods; unlike the board list, this includes Logic, FireWeapon
    /// and PlayerSpawn and leaves out BoardSpace.
    /// </summary>
    private ObjectType[] m_minigameTypes = new ObjectType[]
	{
		ObjectType.Empty,
		ObjectType.Cube,
		ObjectType.Sphere,
		ObjectType.Plane,
		ObjectType.DirectionalLight,
		ObjectType.PointLight,
		ObjectType.SpotLight,
		ObjectType.NewPrefab,
		ObjectType.NewPrefabInstance,
		ObjectType.Prop,
		ObjectType.Trigger,
		ObjectType.Item,
		ObjectType.ParticleSystem,
		ObjectType.Text,
		ObjectType.AudioSource,
		ObjectType.Logic,
		ObjectType.LineRenderer,
		ObjectType.FireWeapon,
		ObjectType.PlayerSpawn
	};

	/// <summary>
	/// Candidate types for board mods; BoardSpace appears only here.
	/// </summary>
	private ObjectType[] m_boardTypes = new ObjectType[]
	{
		ObjectType.Empty,
		ObjectType.Cube,
		ObjectType.Sphere,
		ObjectType.Plane,
		ObjectType.DirectionalLight,
		ObjectType.PointLight,
		ObjectType.SpotLight,
		ObjectType.NewPrefab,
		ObjectType.NewPrefabInstance,
		ObjectType.Prop,
		ObjectType.Trigger,
		ObjectType.Item,
		ObjectType.ParticleSystem,
		ObjectType.Text,
		ObjectType.AudioSource,
		ObjectType.BoardSpace,
		ObjectType.LineRenderer
	};
}
