using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// An identifier to keep track of gameObjects and make sure that they eventually destroyed if they are marked for destroy
/// </summary>
public class ModDestroyedObjectGarbageCollector : MonoBehaviour
{
	/// <summary>
	/// Objects are destroyed at least 10 s after being marked and, with sweeps every 0.8 s, at most
	/// about 10.8 s after.
	/// </summary>
	private readonly float m_destroyAfterTime = 10;
	private readonly float m_destroySweepInterval = 0.8f;
	/// <summary>
	/// Static, so every collector instance shares one queue and marked objects persist across scene
	/// loads while this class is loaded.
	/// </summary>
	private static readonly List<MarkedForDestroyGameObject> m_objectsToDestroy = new List<MarkedForDestroyGameObject>();

	private struct MarkedForDestroyGameObject
	{
		private GameObject m_gameObject;
		private float m_destroyAtTime;
		public MarkedForDestroyGameObject(
			GameObject gameObject,
			float time)
		{
			m_gameObject = gameObject;
			m_destroyAtTime = time;
		}

		public bool ShouldBeDestroyed()
		{
			// Strictly later than the deadline, so an object is never destroyed on the exact frame
			// its delay expires.
			return Time.time > m_destroyAtTime;
		}

		public void DestroyObject()
		{
			GameObject.Destroy(m_gameObject);
		}
	}

	/// <summary>
	/// Registration and the sweep follow enable state; objects marked while this is disabled are
	/// never queued.
	/// </summary>
	private void OnEnable()
	{
		ModTransform.OnMarkedForDestroy += RegisterObject;
		InvokeRepeating("DestroyObjectsSweep", 0, m_destroySweepInterval);
	}
	private void OnDisable()
	{
		ModTransform.OnMarkedForDestroy -= RegisterObject;
		CancelInvoke("DestroyObjectsSweep");
	}

	private void DestroyObjectsSweep()
	{
		// Walks backwards so RemoveAt does not shift entries that have not been checked yet.
		for (int i = m_objectsToDestroy.Count - 1; i >= 0; i--)
		{
			if (m_objectsToDestroy[i].ShouldBeDestroyed())
			{
				m_objectsToDestroy[i].DestroyObject();
				m_objectsToDestroy.RemoveAt(i);
			}
		}
	}

	private void RegisterObject(GameObject gameObject)
	{
		m_objectsToDestroy.Add(new MarkedForDestroyGameObject(gameObject, Time.time + m_destroyAfterTime));
	}
}
