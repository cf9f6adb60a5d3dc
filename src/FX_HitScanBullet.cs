/*
 * Animates a visual bullet along a straight line from a start point to an end point at a given
 * speed, facing its direction of travel, and destroys its game object when it arrives.
 */
using UnityEngine;

public class FX_HitScanBullet : MonoBehaviour
{
	public MeshRenderer m_renderer;
	public Light m_light;

	private Vector3 m_start;
	private Vector3 m_end;
	private float m_counter;
	private float m_travelTime;

	private void Update()
	{
		m_counter += Time.deltaTime;
		// Travel time is distance over speed. For example, 10 units at speed 20 gives 0.5 s, so
		// after 0.25 s lerpVal is 0.5 and the bullet is halfway.
		float lerpVal = Mathf.Clamp01(m_counter / m_travelTime);
		transform.position = Vector3.Lerp(m_start, m_end, lerpVal);

        if(lerpVal >= 1.0f)
        {
			Destroy(gameObject);
        }
	}

	public void SetMaterialAndColor(Material mat, Color col)
    {
		m_renderer.sharedMaterial = mat;
		m_light.color = col;
    }

	public void Launch(Vector3 start, Vector3 end, float speed)
	{
		m_start = start;
		m_end = end;
		m_travelTime = Vector3.Distance(m_start, m_end) / speed;

		transform.SetPositionAndRotation(start, Quaternion.LookRotation((end - start).normalized));
	}
}
