/*
 * Hides every listed renderer while a collider named CameraCollider is inside this object's
 * trigger and shows them again when it leaves, logging every trigger enter and exit.
 */
using UnityEngine;

public class BoardCameraIntersect : MonoBehaviour
{
	public Renderer[] renderers;

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name == "CameraCollider")
		{
			SetState(false);
		}
		Debug.Log("Trigger Enter: " + other.name);
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.name == "CameraCollider")
		{
			SetState(true);
		}
		Debug.Log("Trigger Exit: " + other.name);
	}

	void SetState(bool enabled)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = enabled;
		}
	}
}
