/*
 * Keeps the editor's undo stack and the mod's dirty flag. It also takes snapshots of the current
 * selection's transforms. SerializeUndoEvent writes the selected transforms into a reused buffer.
 * BuildUndoEvent copies that data into a GameObjectUndoEvent, and IsCurUndoEventEqual compares the
 * same buffer against lastGameobjectUndoEvent without allocating. Undo peeks at the top event,
 * runs it, raises OnUndo for every object of a GameObjectUndoEvent, pops it, and then retakes the
 * snapshot. A static, lazily created root holds objects that DeleteGameObject removes from the
 * scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

public class EditorUndo
{
	public static GameObject DeletedRoot
	{
		get
		{
			return EditorUndo.m_deletedRoot;
		}
	}

	public bool IsModDirty()
	{
		return this.m_isModDirty;
	}

	public void SetModAsNotDirty()
	{
		this.m_isModDirty = false;
	}

	public void PushUndoEventToStack(BaseUndoEvent undoEvent)
	{
		bool isModDirty = this.m_isModDirty;
		this.m_undoEventStack.Push(undoEvent);
		// The expression is always true, so pushing any event marks the mod dirty.
		this.m_isModDirty = (isModDirty || true);
	}

	public static GameObject GetDeletedRoot()
	{
		// Unity's overloaded null check is also true for a root that has been destroyed, so in
		// that case a fresh root is created.
		if (EditorUndo.m_deletedRoot == null)
		{
			EditorUndo.m_deletedRoot = new GameObject("UndoDeletedObjects");
			// The root is inactive, so every object parented under it becomes inactive in the
			// hierarchy.
			EditorUndo.m_deletedRoot.SetActive(false);
			// DontDestroyOnLoad keeps the root, and any deleted objects under it, alive across
			// scene loads.
			UnityEngine.Object.DontDestroyOnLoad(EditorUndo.m_deletedRoot);
		}
		return EditorUndo.m_deletedRoot;
	}
	/// <summary>
	/// Rewinds the shared writer to the start, so each call overwrites the previous snapshot. The
	/// object array grows with the selection; the serialized data is limited to 5242880 bytes (5 MB)
	/// by the fixed buffer.
	/// </summary>
	public void SerializeUndoEvent()
	{
		if (this.m_binaryWriter == null)
		{
			this.m_memStream = new MemoryStream(this.m_tempBuffer);
			this.m_binaryWriter = new BinaryWriter(this.m_memStream);
		}
		this.m_binaryWriter.Seek(0, SeekOrigin.Begin);
		EditorSelectionManager selectionManager = EditorSystem.Instance.GetSelectionManager();
		this.m_curObjectLength = selectionManager.GetSelectedObjectCount();
		if (this.m_curObjectLength > this.gameObjects.Length)
		{
			Array.Resize(ref this.gameObjects, this.m_curObjectLength);
		}

		for (int i = 0; i < this.m_curObjectLength; i++)
		{
			this.gameObjects[i] = selectionManager.GetSelectedObjectAtIndex(i);
			ModHierarchySerializer.SaveTransform(this.m_binaryWriter, this.gameObjects[i].transform, false, true);
		}
	}
	/// <summary>
	/// SerializeUndoEvent must have run first. Otherwise m_binaryWriter is null, and the object
	/// count and buffer are stale.
	/// </summary>
	public GameObjectUndoEvent BuildUndoEvent()
	{
		GameObject[] objects = new GameObject[this.m_curObjectLength];
		// The writer's position is the number of bytes written by the last serialization, so data
		// is trimmed to exactly that length.
		byte[] data = new byte[this.m_binaryWriter.BaseStream.Position];
		Array.Copy(this.gameObjects, objects, this.m_curObjectLength);
		Array.Copy(this.m_tempBuffer, data, data.Length);
		GameObjectUndoEvent result = new GameObjectUndoEvent(objects, data);
		this.m_curGameObjectUndoEvent = result;
		return result;
	}
	public bool IsCurUndoEventEqual()
	{
		// This uses the gameObjects array and buffer left by the latest SerializeUndoEvent, so it
		// is only meaningful after that call.
		return this.Equal(this.lastGameobjectUndoEvent, this.m_curObjectLength, (int)this.m_binaryWriter.BaseStream.Position);
	}
	public GameObjectUndoEvent GetCurUndoEvent()
	{
		this.SerializeUndoEvent();
		return this.BuildUndoEvent();
	}
	public bool Equal(GameObjectUndoEvent cur, int objectCount, int dataLength)
	{
		// A default event has null objects and never compares equal. The object count must match
		// before any entries are compared.
		if (cur.objects == null || objectCount != cur.objects.Length)
		{
			return false;
		}
		for (int i = 0; i < objectCount; i++)
		{
			if (cur.objects[i] != this.gameObjects[i])
			{
				return false;
			}
		}
		if (dataLength != cur.data.Length)
		{
			return false;
		}
		// This is a byte-by-byte comparison of the serialized transforms. Any single changed byte
		// makes the snapshots unequal.
		for (int j = 0; j < dataLength; j++)
		{
			if (this.m_tempBuffer[j] != cur.data[j])
			{
				return false;
			}
		}
		return true;
	}
	public void Undo()
	{
		if (this.m_undoEventStack.Count <= 0)
		{
			return;
		}
		// The event is popped only after Undo returns. If Undo throws, the event stays on the
		// stack.
		BaseUndoEvent baseUndoEvent = this.m_undoEventStack.Peek();
		baseUndoEvent.Undo();
		// This is an exact type match on the boxed struct. Only GameObjectUndoEvent raises OnUndo,
		// once per recorded object, including null entries.
		if (baseUndoEvent.GetType() == typeof(GameObjectUndoEvent))
		{
			foreach (GameObject arg in ((GameObjectUndoEvent)baseUndoEvent).objects)
			{
				Action<GameObject> onUndo = EditorUndo.OnUndo;
				if (onUndo != null)
				{
					onUndo(arg);
				}
			}
		}
		this.m_undoEventStack.Pop();
		// A fresh snapshot of the post-undo selection becomes the baseline for later comparisons.
		this.lastGameobjectUndoEvent = this.GetCurUndoEvent();
	}
	public void ClearUndoStack()
	{
		this.m_undoEventStack.Clear();
		this.m_isModDirty = false;
	}
	public bool IsUndoStackEmpty()
	{
		return this.m_undoEventStack.Count == 0;
	}
	public int UndoStackLength()
	{
		return this.m_undoEventStack.Count;
	}
	public bool CanUndo
	{
		get
		{
			// Undo is reported as possible only while a mod is loaded, even when events are
			// waiting.
			return this.m_undoEventStack.Count > 0 && EditorSystem.Instance.CurrentMod != null;
		}
	}

	public EditorUndo()
	{
	}

	private Stack<BaseUndoEvent> m_undoEventStack = new Stack<BaseUndoEvent>();
	public float lastUndoEventTime;
	public GameObjectUndoEvent lastGameobjectUndoEvent;
	private bool m_isModDirty;
	private GameObjectUndoEvent m_tempUndoEvent;
	/// <summary>
	/// The MemoryStream wraps this fixed array and cannot grow. Writing past its end throws
	/// NotSupportedException.
	/// </summary>
	private byte[] m_tempBuffer = new byte[5242880];
	private MemoryStream m_memStream;
	private BinaryWriter m_binaryWriter;
	private int m_curObjectLength;
	/// <summary>
	/// The starting capacity is 1024 entries, and the array is reused. Entries at or beyond
	/// m_curObjectLength hold objects from earlier, larger selections.
	/// </summary>
	private GameObject[] gameObjects = new GameObject[1024];
	private GameObjectUndoEvent m_curGameObjectUndoEvent;
	private static GameObject m_deletedRoot;
	public static Action<GameObject> OnUndo;
}
