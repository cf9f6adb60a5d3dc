/*
 * When this object is destroyed, each child is detached and given five more seconds before it is
 * destroyed too.
 */
using System;
using UnityEngine;

public class DetachChildren : MonoBehaviour
{
	private void OnDestroy()
	{
		// The loop runs backwards because unparenting takes a child out of the list and shifts the
		// later indices.
		for (int i = base.transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(base.transform.GetChild(i).gameObject, 5f);
			base.transform.GetChild(i).parent = null;
		}
	}
}
