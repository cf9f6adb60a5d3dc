/*
 * Undoing a duplicate sets the selection back to the original objects and then destroys each copy
 * with Object.Destroy.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public struct DuplicateGameObject : BaseUndoEvent
{
    public DuplicateGameObject(GameObject[] originalObjects, GameObject[] newObjects)
    {
        this.originalObjects = originalObjects;
        this.newObjects = newObjects;
    }

    public void Undo()
    {
		EditorSystem.Instance.GetSelectionManager().SetSelectedObjects(this.originalObjects);
		for (int i = 0; i < this.newObjects.Length; i++)
        {
            // Null entries and copies that were already destroyed are passed straight to
            // Object.Destroy without any check.
            UnityEngine.Object.Destroy(this.newObjects[i]);
        }
    }

    private GameObject[] originalObjects;
    private GameObject[] newObjects;
}
