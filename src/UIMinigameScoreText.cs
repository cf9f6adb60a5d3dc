/*
 * Animates a score label and spawns popups for score changes. SetScore records a target value and
 * gathers changes. Update steps the shown number toward that target by at most m_scoreUpdateSpeed
 * per frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELLAVIO.Utility;

public class UIMinigameScoreText : MonoBehaviour
{
	private void Awake()
	{
		if (this.m_teamScoreText == null)
		{
			this.m_teamScoreText = base.GetComponent<Text>();
		}
	}

	public void Setup(int startingScore, Color color)
	{
		// Looked up here as well as in Awake, so Setup works even if it runs before Awake.
		if (this.m_teamScoreText == null)
		{
			this.m_teamScoreText = base.GetComponent<Text>();
		}
		this.m_textColor = color;
		this.m_lastScore = startingScore;
		this.m_currentScore = startingScore;
		this.m_teamScoreText.text = startingScore.ToString();
		this.m_teamScoreText.color = this.m_textColor;
	}

	public void SetTextUpdateSettings(int updateSpeed, int minimumChange)
	{
		this.m_scoreUpdateSpeed = updateSpeed;
		this.m_minChangeText = minimumChange;
	}

	private void Update()
	{
		// m_lastScore is the target and m_currentScore is the displayed value. For example, with
		// current 10, target 25 and speed 4, the label shows 14, 18, 22, then 25.
		if (this.m_currentScore != this.m_lastScore)
		{
			int step = Mathf.Min(Mathf.Abs(this.m_currentScore - this.m_lastScore), this.m_scoreUpdateSpeed);
			this.m_currentScore += ((this.m_currentScore <= this.m_lastScore) ? step : (-step));
			this.m_teamScoreText.text = this.m_currentScore.ToString();
		}
	}

	public void SetScore(int newScore, bool spawnChangeText = true)
	{
		if (newScore != this.m_lastScore)
		{
			int change = newScore - this.m_lastScore;
			// Changes add up until their absolute total reaches m_minChangeText. With a minimum of
			// 5, changes of +2 and +2 show nothing; a following +3 shows "+7". The total is reset
			// even when no popup is spawned.
			this.m_changeTotal += change;
			if (Mathf.Abs(this.m_changeTotal) >= this.m_minChangeText)
			{
				if (spawnChangeText)
				{
					this.SpawnScoreChangeText(this.m_changeTotal);
				}
				this.m_changeTotal = 0;
			}
		}
		this.m_lastScore = newScore;
	}

	public void SpawnScoreChangeText(int value)
	{
		if (GameManager.CurrentMinigameDef != null && !GameManager.CurrentMinigameDef.pointsVisibleInUI)
		{
			return;
		}
		// The popup lands at a random x in [-20, 20] and y 20. Positive values get a "+" prefix,
		// while negative values carry their own sign.
		float x = ZPMath.RandomFloat(GameManager.rand, -20f, 20f);
		Vector3 localPosition = new Vector3(x, 20f, 0f);
		UIScoreGainText componentInChildren = UnityEngine.Object.Instantiate<GameObject>(this.m_scoreGainPrefab, this.m_pointChangeSpawnParent).GetComponentInChildren<UIScoreGainText>();
		componentInChildren.transform.localPosition = localPosition;
		componentInChildren.InitializeText(string.Format("{0}{1}", (value <= 0) ? string.Empty : "+", value), this.m_teamScoreText.color);
	}

	[SerializeField]
	private GameObject m_scoreGainPrefab;

	[SerializeField]
	private RectTransform m_pointChangeSpawnParent;

	private int m_lastScore;

	private int m_currentScore;

	private int m_changeTotal;

	private Color m_textColor;

	/// <summary>
	/// The default of 1 counts one point per frame.
	/// </summary>
	private int m_scoreUpdateSpeed = 1;

	private int m_minChangeText = 1;

	private Text m_teamScoreText;
}
