/*
 * Button selecting a loadout; its sibling position under the parent is used as the loadout index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadoutSlotButton : MonoBehaviour
{
	[SerializeField]
	private Image m_buttonImage;

	[SerializeField]
	private Color m_selectedColor;

	private LoadoutWindowManager m_loadoutWindowManager;

	private int m_index;

	private void Start()
	{
		m_loadoutWindowManager = GetComponentInParent<LoadoutWindowManager>();
		// The index is read once in Start, so reordering siblings afterward won't change which
		// loadout it opens.
		m_index = base.transform.GetSiblingIndex();
	}

	public void OnSubmit()
	{
		m_loadoutWindowManager.ShowLoadout(m_index);
		m_loadoutWindowManager.SetCurrentLoadoutButton(this);
	}

	public void SetAsSelected(bool selected)
	{
		// Unselected buttons become fully transparent rather than getting a separate idle color.
		m_buttonImage.color = (selected ? m_selectedColor : new Color(0f, 0f, 0f, 0f));
	}
}
