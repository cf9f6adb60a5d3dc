/*
 * Restores the transforms of a set of objects from bytes that EditorUndo serialized. The records
 * are read in the same order as objects. Before loading, the current selection is compared with
 * the recorded objects to decide whether the selection must be replaced afterwards.
 */
using System.IO;
using UnityEngine;

public struct GameObjectUndoEvent : BaseUndoEvent
{
	public GameObject[] objects;
	public byte[] data;

	public GameObjectUndoEvent(GameObject[] objects, byte[] data)
	{
		this.objects = objects;
		this.data = data;
	}

	public void Undo()
	{
        System.Collections.Generic.List<GameObject> selectedObjects = EditorSystem.Instance.GetSelectionManager().SelectedObjects;
        bool shouldSetSelection = false;

        // An empty list, or a single null entry, is treated as an empty selection. Everything is
        // deselected and shouldSetSelection stays false.
        if (objects.Length == 0 || ((objects.Length == 1) && (objects[0] == null)))
		{
			EditorSystem.Instance.GetSelectionManager().DeselectAll();
		}
        else if (selectedObjects.Count != objects.Length)
        {
            shouldSetSelection = true;
		}
		else
		{
			// The comparison depends on order. The same objects selected in a different order
			// still trigger a selection reset.
			for (int i = 0; i < selectedObjects.Count; i++)
			{
				if (selectedObjects[i] != objects[i])
				{
					shouldSetSelection = true;
					break;
				}
			}
		}

		// Null objects have their record read into a temporary placeholder, so later records
		// stay aligned with their objects.
		using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(this.data)))
		{
			for (int j = 0; j < this.objects.Length; j++)
			{
				if (this.objects[j] != null)
				{
					ModHierarchySerializer.LoadTransform(binaryReader, this.objects[j].transform, false, true);
				}
				else
				{
					GameObject placeholder = new GameObject();
					ModHierarchySerializer.LoadTransform(binaryReader, placeholder.transform, false, true);
					GameObject.Destroy(placeholder);
				}
			}
		}
        // The selection is replaced only after every transform has been loaded.
        if (shouldSetSelection)
        {
            EditorSystem.Instance.GetSelectionManager().SetSelectedObjects(this.objects);
        }
    }
}
