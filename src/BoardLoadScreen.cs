/*
 * Drives a loading overlay that persists across scene loads. The first instance registers itself
 * as the shared instance and with GameManager, then starts hidden. Show activates it, resets the
 * ready count and both bars, and fades alpha in over half a second. The status setters write to
 * both the text labels and the bars. DoFadeOut tweens alpha to zero while Update counts down the
 * same half second, then deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class BoardLoadScreen : MonoBehaviour
{
	[SerializeField]
	private Text m_loadStatusText;

	[SerializeField]
	private Text m_loadSubStatusText;

	[SerializeField]
	private Text m_modWarningText;

	[SerializeField]
	private Text m_playerReadyCountText;

	[SerializeField]
	private LoadingScreenProgressBar m_primaryLoadingBar;

	[SerializeField]
	private LoadingScreenProgressBar m_secondaryLoadingBar;

	private Canvas m_canvas;
	private CanvasGroup m_canvasGroup;

	private float m_fadeOutTimer = 0.5f;

	public LoadingScreenProgressBar PrimaryLoadingBar { get { return m_primaryLoadingBar; } }
	public LoadingScreenProgressBar SecondaryLoadingBar { get { return m_secondaryLoadingBar; } }


	public static BoardLoadScreen Instance;
	private bool m_fading;

	private void Awake()
	{
		// Any later copy destroys itself and returns before it can replace Instance or
		// GameManager.LoadScreen.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
        GameManager.LoadScreen = this;
		m_canvas = GetComponent<Canvas>();
		m_canvasGroup = GetComponent<CanvasGroup>();
		m_canvas.enabled = true;

		Hide();
	}

	private void FadeOut(float time)
	{
		m_canvasGroup.alpha = 1;
		LeanTween.alphaCanvas(m_canvasGroup, 0, time);
	}

	private void FadeIn(float time)
	{
		m_canvasGroup.alpha = 0;
		LeanTween.alphaCanvas(m_canvasGroup, 1, time);
	}

	public void SetStatus(string status)
	{
		if (m_loadStatusText != null)
			m_loadStatusText.text = status;
		m_primaryLoadingBar.SetStatus(status);
	}

	public void SetSubStatus(string status)
	{
		if (m_loadSubStatusText != null)
			m_loadSubStatusText.text = status;
		m_secondaryLoadingBar.SetStatus(status);
	}

	public void Show()
	{
		m_fading = false;

		m_modWarningText.enabled = false;

		gameObject.SetActive(true);

		SetPlayerReadyCount(0);

		// Hiding the primary bar before showing it restarts it from its hidden state, while the
		// secondary bar stays hidden.
		m_primaryLoadingBar.Hide();
		m_primaryLoadingBar.Show();
		m_secondaryLoadingBar.Hide();

		FadeIn(0.5f);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		m_canvasGroup.alpha = 0;
	}

	public void DoFadeOut()
	{
		// Calls are ignored while the object is inactive or already fading, so repeated calls
		// don't restart the timer.
		if (!gameObject.activeSelf || m_fading)
			return;

		m_fading = true;
		m_fadeOutTimer = 0.5f;
		FadeOut(0.5f);
	}

	private void Update()
	{
		if (m_fading)
		{
			// The timer matches the tween length, so deactivation waits until alpha reaches zero.
			// Show clears m_fading, which cancels a pending deactivation.
			m_fadeOutTimer -= Time.deltaTime;
			if (m_fadeOutTimer <= 0)
			{
				this.gameObject.SetActive(false);
				m_fading = false;
			}
		}
	}

	public void SetPlayerReadyCount(int count)
	{
		// With count 2 and NetSystem.PlayerCount 4, this renders the translated label followed by
		// ": 2/4".
		m_playerReadyCountText.text = string.Format("{0}: {1}/{2}", LocalizationManager.GetTranslation("PlayersReady", true, 0, true, false, null, null, true), count, WELLAVIO.Net.NetSystem.PlayerCount);
	}
}

/// <summary>
/// Serializable so Unity can edit it as a nested field in the inspector.
/// </summary>
[Serializable]
public class ConnectionSlotGridSettings
{
	public float cellSize;
	public float spacing;
}
