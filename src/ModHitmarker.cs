/*
 * Flashes a hit marker image when OnHit is called, then fades it from the visible to the hidden
 * colour over m_lerpTime, with the blend shaped by m_curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModHitmarker : MonoBehaviour
{
	[SerializeField] private Image m_hitMarker;
	[SerializeField] private Color m_visibleColor = new Color(1, 1, 1, 1);
	[SerializeField] private Color m_hiddenColor = new Color(1, 1, 1, 0);
	[SerializeField] private float m_lerpTime = .5f;
	[SerializeField] private AnimationCurve m_curve;

	private float m_lastHitTime = float.MinValue;

	public void OnHit()
	{
		m_lastHitTime = Time.time;
	}

	private void Update()
	{
		// With m_lerpTime 0.5, a hit 0.25 s ago gives 0.5 for the curve. At 1 or more the colour
		// is set to hidden, and only when it differs.
		float percentLerped = (Time.time - m_lastHitTime) / m_lerpTime;
		if (percentLerped >= 1)
		{
			if (m_hitMarker.color != m_hiddenColor)
			{
				m_hitMarker.color = m_hiddenColor;
			}
			return;
		}

		m_hitMarker.color = Color.Lerp(m_visibleColor, m_hiddenColor, m_curve.Evaluate(percentLerped));
	}
}
