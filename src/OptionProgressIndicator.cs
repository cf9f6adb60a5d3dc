/*
 * Moves a bar to the current option's equal slice of an area.
 */
using UnityEngine;

public class OptionProgressIndicator : MonoBehaviour {

	[SerializeField]
	private RectTransform m_area;

	[SerializeField]
	private RectTransform m_bar;

	public void SetProgress(int currentOption, int optionCount)
	{
		// With width 300 and 3 options, the bar is 100 wide at x 200 for option 2. A negative
		// option gives width 0.
		float size = m_area.rect.width / optionCount;

		if ( currentOption < 0 )
		{
			size = 0;
		}

		m_bar.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, size );

		m_bar.anchoredPosition = new Vector2( ( size * (float)currentOption ), 0 );
	}
}
