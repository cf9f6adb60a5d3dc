using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows which page of a paged window is open: one pip per page, the current one highlighted, and
/// a "page / count" label.
/// </summary>
public class PageProgressUI : MonoBehaviour
{
	[SerializeField]
	private Image m_pipPrefab;

	[SerializeField]
	private Transform m_pipRoot;

	[SerializeField]
	private Text m_label;

	[SerializeField]
	private Color m_currentColor = Color.white;

	[SerializeField]
	private Color m_otherColor = new Color(1f, 1f, 1f, 0.3f);

	private readonly System.Collections.Generic.List<Image> m_pips = new System.Collections.Generic.List<Image>();

	public void RefreshUI(int pageIndex, int pageCount)
	{
		if (m_pipPrefab != null)
		{
			while (m_pips.Count < pageCount)
			{
				m_pips.Add(Instantiate(m_pipPrefab, m_pipRoot != null ? m_pipRoot : transform));
			}
			for (int i = 0; i < m_pips.Count; i++)
			{
				m_pips[i].gameObject.SetActive(i < pageCount);
				m_pips[i].color = i == pageIndex ? m_currentColor : m_otherColor;
			}
		}

		if (m_label != null)
		{
			m_label.text = string.Format("{0} / {1}", pageIndex + 1, pageCount);
		}
	}
}
