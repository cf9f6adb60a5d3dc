/*
 * Records a deletion so that it can be reversed without destroying anything. The constructor notes
 * each object's parent and sibling index and collects every ModBehaviour beneath the objects,
 * inactive ones included. It then moves the objects under EditorUndo's inactive deleted root and
 * disables each behaviour's AssetReference. Undo puts back the parents first and then the sibling
 * indices. It re-enables the asset references and selects the objects again.
 */
using System.Collections.Generic;
using UnityEngine;

public struct DeleteGameObject : BaseUndoEvent
{

	public DeleteGameObject(GameObject[] gameObjects)
	{
		this.gameObjects = gameObjects;
		this.parents = new Transform[gameObjects.Length];
		this.siblingIndex = new int[gameObjects.Length];
		this.behaviours = new List<ModBehaviour>();

		for (int i = 0; i < gameObjects.Length; i++)
		{
			this.parents[i] = gameObjects[i].transform.parent;
			this.siblingIndex[i] = gameObjects[i].transform.GetSiblingIndex();
			this.behaviours.AddRange(gameObjects[i].GetComponentsInChildren<ModBehaviour>(true));
		}
		// Reparenting waits until every parent and index has been recorded. If two objects shared
		// a parent at indices 0 and 1, moving the first one early would record the second as index
		// 0.
		for (int j = 0; j < gameObjects.Length; j++)
		{
			gameObjects[j].transform.SetParent(EditorUndo.GetDeletedRoot().transform);
		}
		using (List<ModBehaviour>.Enumerator enumerator = this.behaviours.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ModBehaviour modBehaviour = enumerator.Current;
				if (modBehaviour != null && modBehaviour.AssetReference != null)
				{
					modBehaviour.AssetReference.enabled = false;
				}
			}
			return;
		}
	}

	public void Undo()
	{
		for (int i = 0; i < this.gameObjects.Length; i++)
		{
			// Passing true keeps each object's world position, rotation and scale when it returns
			// to its old parent.
			this.gameObjects[i].transform.SetParent(this.parents[i], true);
		}
		// Indices are applied only after every object is back under its parent. Each
		// SetSiblingIndex therefore acts on the final child list.
		for (int j = 0; j < this.gameObjects.Length; j++)
		{
			this.gameObjects[j].transform.SetSiblingIndex(this.siblingIndex[j]);
		}
		using (List<ModBehaviour>.Enumerator enumerator = this.behaviours.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ModBehaviour modBehaviour = enumerator.Current;
				if (modBehaviour != null && modBehaviour.AssetReference != null)
				{
					modBehaviour.AssetReference.enabled = true;
				}
			}
		}
        EditorSystem.Instance.GetSelectionManager().SetSelectedObjects(this.gameObjects);
    }

	private GameObject[] gameObjects;
	private Transform[] parents;
	private int[] siblingIndex;
	private List<ModBehaviour> behaviours;
}
