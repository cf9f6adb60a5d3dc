/*
 * Keeps an Inspector-assigned array of GameObjects; Start has no body.
 */
using UnityEngine;

public class ActivateInEditor : MonoBehaviour
{
	public GameObject[] objects;

	void Start()
	{
	}
}
