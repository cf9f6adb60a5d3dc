/*
 * Loops two timers from 0 to 1 each frame, at speeds picked at random in Start. It feeds the Y
 * scale curve value and the alpha-scaled base colour to the shader through one shared
 * MaterialPropertyBlock, without moving the transform.
 */
using UnityEngine;

public class LootSignalInstanced : MonoBehaviour
{
	public float minSpeed = 0.5f;

	public float maxSpeed = 1f;

	private float speed = 0.25f;

	public float alphaMinSpeed = 0.5f;

	public float alphaMaxSpeed = 1f;

	private float alphaSpeed = 0.25f;

	public AnimationCurve yScaleCurve;

	public AnimationCurve alphaCurve;

	private float startYScale;

	private float time;

	private float alphaTime;

	private Color startColor;

	private Vector3 m_scale;

	private MaterialPropertyBlock m_props;

	private MeshRenderer m_renderer;

	private void Start()
	{
		CreateMaterialPropertyBlock();
		startYScale = base.transform.localScale.y;
		speed = Random.Range(minSpeed, maxSpeed);
		alphaSpeed = Random.Range(alphaMinSpeed, alphaMaxSpeed);
		m_scale = base.transform.localScale;
	}

	private void Update()
	{
		time += speed * Time.deltaTime;
		alphaTime += alphaSpeed * Time.deltaTime;
		// Subtracting 1 rather than resetting to 0 keeps the overshoot, so 1.03 becomes 0.03 and
		// the loop stays smooth.
		if (time >= 1f)
		{
			time -= 1f;
		}
		if (alphaTime >= 1f)
		{
			alphaTime -= 1f;
		}
		Vector3 scale = m_scale;
		scale.y = yScaleCurve.Evaluate(time);
		SetScale(scale.y);
		Color col = startColor;
		// Until SetBaseColor is called, startColor is all zeros, so the tint alpha stays at zero.
		col.a = startColor.a * alphaCurve.Evaluate(alphaTime);
		SetColor(col);
		if (m_renderer != null && m_props != null)
		{
			m_renderer.SetPropertyBlock(m_props);
		}
	}

	public void SetBaseColor(Color color)
	{
		startColor = color;
	}

	public void SetColor(Color col)
	{
		CreateMaterialPropertyBlock();
		m_props.SetColor("_TintColor", col);
	}

	private void SetScale(float scale)
	{
		CreateMaterialPropertyBlock();
		m_props.SetFloat("_YScale", scale);
	}

	/// <summary>
	/// Creates the block and looks up the MeshRenderer only when missing, so SetColor still works
	/// if it is called before Start.
	/// </summary>
	private void CreateMaterialPropertyBlock()
	{
		if (m_props == null)
		{
			m_props = new MaterialPropertyBlock();
		}
		if (m_renderer == null)
		{
			m_renderer = GetComponent<MeshRenderer>();
			if (m_renderer != null)
			{
				m_renderer.SetPropertyBlock(m_props);
			}
		}
	}
}
