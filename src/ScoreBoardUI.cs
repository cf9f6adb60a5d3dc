/*
 * Stacks score entries vertically by placement and eases each entry from its current y toward a
 * target y. AddUI registers a GameObject's IScoreUI and recomputes targets, and UpdatePlacements
 * recomputes them after placements change. Four parallel lists share one index per entry, so they
 * must grow together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoardUI : MonoBehaviour
{
	private readonly float m_startingYPosition = -20f;

	private readonly float m_verticalSpacing = 10f;

	private readonly List<IScoreUI> m_scoreUIs = new List<IScoreUI>();

	private readonly List<GameObject> m_scoreGameObjects = new List<GameObject>();

	private readonly List<float> m_lastYValues = new List<float>();

	private readonly List<float> m_targetYValues = new List<float>();

	private float m_movementTime;

	private readonly float m_movementCompletionTime = 0.4f;

	public void AddUI(GameObject newUI)
	{
		m_scoreGameObjects.Add(newUI);
		IScoreUI component = newUI.GetComponent<IScoreUI>();
		m_scoreUIs.Add(component);
		m_lastYValues.Add(component.GetYPosition());
		m_targetYValues.Add(component.GetYPosition());
		UpdatePlacements();
	}

	public void UpdatePlacements()
	{
		CalculateTargetPositions();
	}

	private void CalculateTargetPositions()
	{
		m_movementTime = 0f;
		// Snapshotting the current positions as start points lets a move that is already running
		// continue smoothly from where it is.
		for (int i = 0; i < m_scoreUIs.Count; i++)
		{
			m_lastYValues[i] = m_scoreUIs[i].GetYPosition();
		}
		float nextY = m_startingYPosition;
		// Placements are scanned from 0 to count - 1. An entry whose placement is outside that
		// range keeps its old target, and entries with equal placements stack in list order. For
		// example, with heights of 50, placement 0 lands at -20 and placement 1 at -80.
		for (int j = 0; j < m_scoreUIs.Count; j++)
		{
			for (int k = 0; k < m_scoreUIs.Count; k++)
			{
				IScoreUI scoreUI = m_scoreUIs[k];
				if (scoreUI.GetPlacement() == j)
				{
					m_targetYValues[k] = nextY;
					nextY -= m_verticalSpacing + scoreUI.GetUIHeight();
				}
			}
		}
	}

	private void Update()
	{
		if (m_movementTime < m_movementCompletionTime)
		{
			// Unscaled time lets the animation run while the time scale is 0.
			m_movementTime += Time.unscaledDeltaTime;
		}
		for (int i = 0; i < m_scoreUIs.Count; i++)
		{
			float t = Mathf.Clamp01(m_movementTime / m_movementCompletionTime);
			// This quadratic ease-out makes entries move fast at first and then slow down; at t =
			// 0.5 they have covered 75% of the distance.
			float t2 = 1f - (1f - t) * (1f - t);
			float yPosition = Mathf.Lerp(m_lastYValues[i], m_targetYValues[i], t2);
			m_scoreUIs[i].SetYPosition(yPosition);
		}
	}

	public void Show()
	{
		foreach (GameObject scoreGameObject in m_scoreGameObjects)
		{
			scoreGameObject.SetActive(value: true);
		}
	}

	public void Hide()
	{
		foreach (GameObject scoreGameObject in m_scoreGameObjects)
		{
			scoreGameObject.SetActive(value: false);
		}
	}
}
