/*
 * Turns on the BoxCollider on the same object as soon as it awakes.
 */
using UnityEngine;

public class EnableCollider : MonoBehaviour
{
	public void Awake()
	{
		base.GetComponent<BoxCollider>().enabled = true;
	}
}
