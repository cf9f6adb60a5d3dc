/*
 * Destroys the object when its child particle system stops being alive or its configured duration
 * has passed, whichever comes first. A looping system is reported as an error.
 */
using System;
using UnityEngine;

public class ParticleOneShot : MonoBehaviour
{
	public void Start()
	{
		this.ps = base.GetComponentInChildren<ParticleSystem>();
		if (this.ps.main.loop)
		{
			Debug.LogError(base.gameObject.name + ": Using Particle One Shot with particle system set to looping, this may cause particles to pop in at the end of the loop");
		}
		// The duration is read once here, so later changes to the system's duration are not seen.
		this.duration = this.ps.main.duration;
	}

	public void Update()
	{
		// is_alive stops Destroy from being requested again on later frames after the object has
		// been marked for removal.
		if (!this.is_alive)
		{
			return;
		}
		if (this.ps && !this.ps.IsAlive())
		{
			UnityEngine.Object.Destroy(base.gameObject);
			this.is_alive = false;
		}
		this.life_count += Time.deltaTime;
		if (this.life_count > this.duration)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			this.is_alive = false;
		}
	}

	private ParticleSystem ps;

	private float duration;

	private float life_count;

	private bool is_alive = true;
}
