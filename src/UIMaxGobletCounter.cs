using TMPro;
using UnityEngine;

public class UIMaxGobletCounter : MonoBehaviour
{
	/// <summary>
	/// The text is set only once, so later changes to WinningRelics are not shown.
	/// </summary>
	private void Start()
	{
		TextMeshProUGUI component;
		if (base.TryGetComponent<TextMeshProUGUI>(out component))
		{
			//if the goblet win amount is set to 9999:
			if (GameManager.WinningRelics == 9999)
			{
				//the text box shows an infinite symbol
				component.text = "∞";
				return;
			}
			component.text = GameManager.WinningRelics.ToString();
		}
	}
}
