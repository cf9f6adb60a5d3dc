/*
 * Keeps a UI Text or TextMeshPro label bold only when the current language code is not in a fixed
 * list of Chinese, Japanese and Korean codes. Awake records whether the label was bold as
 * authored. UpdateText then forces normal style for listed codes and restores the recorded style
 * otherwise, running on enable and on each language change until disabled.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DisableBoldIfAsianFont : MonoBehaviour
{
	private TextMeshProUGUI m_tmProTextElement;

	private Text m_textElement;

	private bool m_wasOriginallyBold;

	/// <summary>
	/// Matched by exact string against the current language code, so a code such as "zh" alone is
	/// not treated as non-bold.
	/// </summary>
	private readonly List<string> m_nonBoldLanguages = new List<string> { "zh-CN", "zh-TW", "ja", "ko" };

	private void Awake()
	{
		m_textElement = GetComponent<Text>();
		m_tmProTextElement = GetComponent<TextMeshProUGUI>();
		if (m_textElement != null)
		{
			// Only plain Bold counts as bold, so a combined style like bold italic is recorded as
			// not bold.
			m_wasOriginallyBold = m_textElement.fontStyle == FontStyle.Bold;
		}

		if (m_tmProTextElement != null)
		{
			// When both text components exist, the TextMeshPro style overwrites the value recorded
			// from Text.
			m_wasOriginallyBold = m_tmProTextElement.fontStyle == FontStyles.Bold;
		}
	}

	private void OnEnable()
	{
		// Applied before subscribing so the current language takes effect at once, not only after
		// the next change.
		UpdateText();
		Settings.OnChangeLanguage += UpdateText;
	}

	private void OnDisable()
	{
		Settings.OnChangeLanguage -= UpdateText;
	}

	private void UpdateText()
	{
		if (m_textElement != null)
		{
			if (m_nonBoldLanguages.Contains(LocalizationManager.CurrentLanguageCode))
			{
				m_textElement.fontStyle = FontStyle.Normal;
			}
			else
			{
				m_textElement.fontStyle = (m_wasOriginallyBold ? FontStyle.Bold : FontStyle.Normal);
			}
		}

		if (!(m_tmProTextElement != null))
		{
			return;
		}

		if (m_nonBoldLanguages.Contains(LocalizationManager.CurrentLanguageCode))
		{
			m_tmProTextElement.fontStyle = FontStyles.Normal;
		}
		else
		{
			m_tmProTextElement.fontStyle = (m_wasOriginallyBold ? FontStyles.Bold : FontStyles.Normal);
		}
	}
}
