/*
 * Plays a one-shot currency pickup effect, which is positioned by the setters before
 * StartAnimation. After 0.3 seconds the icon grows from zero size to 80 while its parent wobbles
 * and rises from the start position. The icon then shrinks to 30 while flying to the end point. On
 * arrival a minigame win is recorded, the optional counter gains the amount, and the object
 * destroys itself.
 */
using System;
using UnityEngine;

public class CurrencyEarnCollectUI : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_imageParentRect;

	[SerializeField]
	private RectTransform m_imageRect;

	private Vector2 m_startPos;

	private Vector2 m_endPos;

	[SerializeField]
	private float m_showDuration = 1f;

	private readonly float m_moveDuration = 1f;

	private readonly float m_upwardMovementDistance;

	private UnlockCurrencyCounter m_currencyCounter;

	private void Awake()
	{
		m_imageRect.sizeDelta = Vector2.zero;
	}

	public void SetStartScreenPosition(Vector3 startPos)
	{
		m_startPos = startPos;
	}

	public void SetEndTarget(Transform targetPositionTransform)
	{
		// Converts the target's world position into this object's local space.
		m_endPos = base.transform.InverseTransformPoint(targetPositionTransform.position);
	}

	public void AddEndPosOffset(Vector2 offset)
	{
		m_endPos += offset;
	}

	public void SetCurrencyCounter(UnlockCurrencyCounter counter)
	{
		m_currencyCounter = counter;
	}

	public void StartAnimation(int amount = 1)
	{
		m_imageRect.gameObject.SetActive(value: true);
		m_imageParentRect.anchoredPosition = m_startPos;
		float startDelay = 0.3f;
		m_imageRect.LeanSize(new Vector3(80f, 80f, 1f), m_showDuration).setEaseOutQuart().setDelay(startDelay)
			.setOnComplete((Action)delegate
			{
				m_imageRect.LeanSize(new Vector3(30f, 30f, 1f), m_moveDuration).setEaseInQuart().setDelay(0.5f);
			});
		// Wobble of +25, -40 and +15 degrees, which sums to 0: starting at 0.3, 0.45 and 0.75
		// seconds, each begins as the previous one ends.
		m_imageParentRect.LeanRotateAroundLocal(Vector3.forward, 25f, 0.15f).setEaseInOutSine().setDelay(startDelay);
		m_imageParentRect.LeanRotateAroundLocal(Vector3.forward, -40f, 0.3f).setEaseInOutSine().setDelay(startDelay + 0.15f);
		m_imageParentRect.LeanRotateAroundLocal(Vector3.forward, 15f, 0.13f).setEaseInOutSine().setDelay(startDelay + 0.3f + 0.15f);
		m_imageParentRect.LeanMoveLocalY(m_startPos.y + m_upwardMovementDistance, m_showDuration).setEaseOutCirc().setDelay(startDelay)
			.setOnComplete((Action)delegate
			{
				// Starts 0.5 seconds after the rise ends, in step with the shrink, because the
				// grow and the rise share the same delay and duration.
				LeanTween.move(m_imageParentRect, m_endPos, m_moveDuration).setEaseInQuart().setDelay(0.5f)
					.setOnComplete((Action)delegate
					{
						m_imageParentRect.gameObject.SetActive(value: false);
						UnlocksManager.Instance.AddMinigameWin();
						if (m_currencyCounter != null)
						{
							m_currencyCounter.IncrementBalance(amount);
						}
						UnityEngine.Object.Destroy(base.gameObject);
					});
			});
	}
}
