/*
 * Shows a debug help panel while editing a mod, toggled with F3, under a prompt that fades out.
 * Start picks the help text by the current mod type and hides the canvas when no editor exists or
 * debugging is off; a minigame mod deactivates the panel entirely. Update counts down the fade
 * timer and lowers the canvas group alpha over the last second, while toggling the content stops
 * the fade and keeps everything fully visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDebugInfo : MonoBehaviour
{
	private Canvas m_canvas;

	private CanvasGroup m_canvasGroup;

	[SerializeField]
	[TextArea(2, 10)]
	private string m_minigameDebugText;

	[SerializeField]
	[TextArea(2, 10)]
	private string m_mapDebugText;

	[SerializeField]
	[TextArea(2, 10)]
	private string m_itemDebugText;

	[SerializeField]
	[TextArea(2, 10)]
	private string m_boardSpaceDebugText;

	[SerializeField]
	private TextMeshProUGUI m_debugInfoText;

	[SerializeField]
	private GameObject m_content;

	[SerializeField]
	private TextMeshProUGUI m_propmtText;

	/// <summary>
	/// Starts true so the prompt fades without input; once ShowContent clears it, nothing sets it
	/// again.
	/// </summary>
	private bool m_isFading = true;

	private readonly float m_timeToFadeOut = 5f;

	private bool m_isContentShown;

	private float m_remainingTimeToFadeOut;

	private bool m_isActive;

	private void Start()
	{
		m_remainingTimeToFadeOut = m_timeToFadeOut;
		m_canvas = base.GetComponent<Canvas>();
		m_canvasGroup = base.GetComponent<CanvasGroup>();
		m_isActive = true;
		if (EditorSystem.Instance != null && GameManager.DEBUGGING)
		{
			switch (EditorSystem.Instance.CurrentMod.ModType)
			{
			case PummelModType.Minigame:
				m_isActive = false;
				break;
			case PummelModType.Board:
				ShowText(m_mapDebugText);
				break;
			case PummelModType.Item:
				ShowText(m_itemDebugText);
				break;
			case PummelModType.BoardSpace:
				ShowText(m_boardSpaceDebugText);
				break;
			}
		}
		else
		{
			m_canvas.enabled = false;
		}
		m_content.SetActive(value: false);
		m_propmtText.enabled = m_isActive;
		m_canvasGroup.alpha = 1f;
	}

	private void Update()
	{
		if (!m_isActive)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.F3))
		{
			ShowContent(!m_isContentShown);
		}
		if (m_isFading)
		{
			m_remainingTimeToFadeOut -= Time.deltaTime;
			// Alpha falls linearly during the second after the timer reaches zero: at -0.25 it is
			// 0.75.
			if (m_remainingTimeToFadeOut <= 0f && m_remainingTimeToFadeOut >= -1f)
			{
				m_canvasGroup.alpha = 1f + m_remainingTimeToFadeOut;
			}
			if (m_remainingTimeToFadeOut <= -1f)
			{
				m_canvasGroup.alpha = 0f;
				m_isFading = false;
			}
		}
	}

	private void ShowContent(bool isShown)
	{
		m_isFading = false;
		m_canvasGroup.alpha = 1f;
		m_propmtText.enabled = false;
		m_content.SetActive(isShown);
		m_isContentShown = isShown;
	}

	private void ShowText(string textToShow)
	{
		m_debugInfoText.text = textToShow;
	}
}
