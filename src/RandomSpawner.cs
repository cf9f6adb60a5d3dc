/*
 * Emits one particle from the attached ParticleSystem at random intervals of minTime to maxTime
 * seconds; it also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RandomSpawner : MonoBehaviour
{
	private ParticleSystem sys;

	public float minTime = 1f;

	public float maxTime = 5f;

	private float nextEmit;

	public void Awake()
	{
		sys = GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		if (Time.time > nextEmit)
		{
			sys.Emit(1);
			nextEmit = Time.time + Random.Range(minTime, maxTime);
		}
	}
}
