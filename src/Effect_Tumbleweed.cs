/*
 * Every physics step, pushes the attached rigidbody along the normalized wind direction and spins
 * it about that axis, both scaled by the wind force.
 */
using UnityEngine;

public class Effect_Tumbleweed : MonoBehaviour
{
	public void Awake()
	{
		this.m_body = base.GetComponent<Rigidbody>();
	}

	public void FixedUpdate()
	{
		if (this.m_body)
		{
			this.m_body.AddTorque(this.m_windDirection.normalized * this.m_windForce);
			// Adds a constant unit spin about world up on top of the wind torque.
			this.m_body.AddTorque(Vector3.up);
			Vector3 normalized = this.m_windDirection.normalized;
			this.m_body.AddForce(normalized * this.m_windForce);
		}
	}

	[SerializeField]
	protected Vector3 m_windDirection;

	[SerializeField]
	protected float m_windForce = 1f;

	private Rigidbody m_body;
}
