/*
 * Records the parents and sibling indices of objects about to be moved. Undo reparents them all
 * while keeping their world pose, restores their order, and selects them.
 */
using UnityEngine;

public struct MoveGameObject : BaseUndoEvent
{

	public MoveGameObject(GameObject[] gameObjects)
	{
		this.gameObjects = gameObjects;
		this.originalParents = new Transform[gameObjects.Length];
		this.originalSiblingIndices = new int[gameObjects.Length];
		for (int i = 0; i < gameObjects.Length; i++)
		{
			this.originalParents[i] = gameObjects[i].transform.parent;
			this.originalSiblingIndices[i] = gameObjects[i].transform.GetSiblingIndex();
		}
	}

	public void Undo()
	{
		for (int i = 0; i < this.gameObjects.Length; i++)
		{
			this.gameObjects[i].transform.SetParent(this.originalParents[i], true);
		}
		for (int j = 0; j < this.gameObjects.Length; j++)
		{
			// Each object is sent to the end of its parent's children and then to its recorded
			// index. Indices are applied in array order after every object is back under its
			// parent.
			this.gameObjects[j].transform.SetAsLastSibling();
			this.gameObjects[j].transform.SetSiblingIndex(this.originalSiblingIndices[j]);
		}
        EditorSystem.Instance.GetSelectionManager().SetSelectedObjects(this.gameObjects);
    }

	private GameObject[] gameObjects;
	private Transform[] originalParents;
	private int[] originalSiblingIndices;
}
