/*
 * Drives a loading bar's status text, progress text and fill image, shown or hidden through the
 * CanvasGroup alpha. Progress reads as "current/max" when a max above zero is set, otherwise as a
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenProgressBar : MonoBehaviour
{
	[SerializeField]
	private Text m_statusText;

	[SerializeField]
	private Text m_progressText;

	[SerializeField]
	private Image m_fillImage;

	private CanvasGroup m_canvasGroup;

	private float m_currentProgress;

	private float m_maxProgress;

	private void Awake()
	{
		m_canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Show()
	{
		m_canvasGroup.alpha = 1f;
	}

	public void Hide()
	{
		m_statusText.text = "";
		m_progressText.text = "";
		// Resetting with max 0 blanks the progress text and empties the fill, so later calls start
		// in percentage mode.
		SetProgress(0, 0);
		m_canvasGroup.alpha = 0f;
	}

	public void SetStatus(string status)
	{
		m_statusText.text = status;
	}

	public void SetMaxProgress(int maxProgress)
	{
		m_maxProgress = maxProgress;
	}

	public void SetProgress(int progress, int maxProgress)
	{
		SetMaxProgress(maxProgress);
		SetProgress(progress);
	}

	public void SetProgress(int progress)
	{
		m_currentProgress = progress;
		// Zero progress always blanks the text in either mode; the fill still drops to 0 below.
		if (progress == 0)
		{
			m_progressText.text = "";
		}
		else if (m_maxProgress > 0f)
		{
			// For example, progress 3 with max 10 shows "3/10" and a 0.3 fill.
			m_progressText.text = string.Format("{0}/{1}", m_currentProgress, m_maxProgress);
		}
		else
		{
			m_progressText.text = string.Format("{0}%", m_currentProgress);
		}
		if (m_maxProgress > 0f)
		{
			m_fillImage.fillAmount = m_currentProgress / m_maxProgress;
		}
		else
		{
			// Without a max, progress is treated as a percent: 45 shows "45%" and a 0.45 fill.
			m_fillImage.fillAmount = progress / 100f;
		}
	}
}
