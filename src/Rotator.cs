using UnityEngine;

/// <summary>
/// Spins its object around an axis at a steady speed in degrees per second, in the object's own
/// space when local_rotation is set, else in world space.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 axis = Vector3.up;

	public float speed = 90f;

	public bool local_rotation;

	private void Update()
	{
		transform.Rotate(axis, speed * Time.deltaTime, local_rotation ? Space.Self : Space.World);
	}
}
