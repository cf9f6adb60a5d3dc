/*
 * Checks every 0.1 seconds whether the object has lost its parent. Once it has, it destroys the
 * object (after destroy_time if that is positive), optionally removes its Light, and stops
 * checking.
 */
using System;
using UnityEngine;

public class DestroyWhenOrphaned : MonoBehaviour
{
	private void Awake()
	{
		base.InvokeRepeating("DestroyGameObject", 0f, 0.1f);
	}

	private void DestroyGameObject()
	{
		if (base.transform.parent == null)
		{
			if (this.destroy_time > 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject, this.destroy_time);
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			if (this.remove_light)
			{
				UnityEngine.Object.Destroy(base.GetComponent<Light>());
			}
			base.CancelInvoke();
		}
	}

	public float destroy_time;

	public bool remove_light;
}
