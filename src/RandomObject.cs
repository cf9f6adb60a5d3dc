/*
 * Exposes a public GameObject array that can be assigned in the Inspector.
 */
using UnityEngine;

public class RandomObject : MonoBehaviour
{
	public GameObject[] objects;

	private void Start()
	{
	}
}
