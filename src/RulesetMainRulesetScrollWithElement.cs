/*
 * Keeps the selected row of a ScrollRect inside a vertical window bounded by m_yBoundTop and
 * m_yBoundBottom. Each frame it sets verticalNormalizedPosition when the row's top drifts outside
 * that window. Using the scroll wheel or dragging with the left button clears the selection, so
 * mouse scrolling is not pulled back to a row.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RulesetMainRulesetScrollWithElement : MonoBehaviour
{
	[SerializeField]
	private float m_yBoundBottom = -525f;

	[SerializeField]
	private float m_yBoundTop = -45f;

	private RectTransform m_content;

	private void Start()
	{
		m_content = GetComponent<ScrollRect>().content;
	}

	private void Update()
	{
		if (Input.mouseScrollDelta != new Vector2(0f, 0f) || (Input.GetMouseButton(0) && (Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f)))
		{
			EventSystem.GetSystem(0).SetSelectedGameObject(null);
		}
		GameObject currentSelected = EventSystem.GetSystem(0).currentSelectedGameObject;
		if (currentSelected == null || currentSelected.transform.parent == null)
		{
			return;
		}
		// The selected object sits one level below a direct child of the content, and that child
		// is the row that gets measured.
		GameObject gameObject = currentSelected.transform.parent.gameObject;
		// Requiring a positive content height also keeps the divisions below from dividing by
		// zero.
		if ((bool)gameObject && gameObject.transform.parent == m_content && m_content.sizeDelta.y > 0f)
		{
			if (m_content.transform.localPosition.y + gameObject.transform.localPosition.y > m_yBoundTop)
			{
				// With content height 1000, row y -200 and a top bound of -45: min(-155, 0) =
				// -155, and 155 / 1000 = 0.155, so the position becomes 0.845.
				GetComponent<ScrollRect>().verticalNormalizedPosition = 1f - Mathf.Abs(Mathf.Min(gameObject.transform.localPosition.y - m_yBoundTop, 0f)) / m_content.sizeDelta.y;
			}
			if (m_content.transform.localPosition.y + gameObject.transform.localPosition.y < m_yBoundBottom)
			{
				GetComponent<ScrollRect>().verticalNormalizedPosition = 1f - Mathf.Abs(Mathf.Min(gameObject.transform.localPosition.y - m_yBoundBottom, 0f)) / m_content.sizeDelta.y;
			}
		}
	}
}
