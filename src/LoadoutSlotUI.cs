/*
 * An equip slot in the loadout window for one serialized cosmetic type, showing the equipped
 * item's localized name and a preview texture. Submitting it tells the parent LoadoutWindowManager
 * to filter by this type and records this slot as the current equip target. SetCosmetic stores the
 * identifier and refreshes the label, which also shows the preview image again. ShowUIAsSelected
 * switches the outline and background between the selected color and idle colors.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LoadoutSlotUI : MonoBehaviour
{
	[SerializeField]
	private CosmeticType m_type;

	[Header("UI")]
	[SerializeField]
	private RawImage m_previewImage;

	[SerializeField]
	private Text m_slotText;

	[Header("Selected UI")]
	[SerializeField]
	private Image m_outlineImage;

	[SerializeField]
	private Image m_typeBackgroundImage;

	[SerializeField]
	private Color m_selectedColor;

	private LoadoutWindowManager m_manager;

	private CosmeticIdentifier m_cosmeticUID;

	private void Start()
	{
		// The manager is found in Start, so OnSubmit must not run before Start.
		m_manager = GetComponentInParent<LoadoutWindowManager>();
	}

	public void HideImage()
	{
		m_previewImage.enabled = false;
	}

	private void UpdateUI()
	{
		// The lookup uses this slot's serialized type together with the identifier's Id; the
		// identifier's own Type is not used.
		string nameLocalizationTerm = CosmeticsDatabase.Instance.GetCosmeticWithId(m_type, m_cosmeticUID.Id).NameLocalizationTerm;
		m_slotText.text = LocalizationManager.GetTranslation(nameLocalizationTerm);
		m_previewImage.enabled = true;
	}

	public void SetCosmetic(CosmeticIdentifier uID)
	{
		m_cosmeticUID = uID;
		UpdateUI();
	}

	public void OnSubmit()
	{
		Debug.Log(string.Format("<color=lime>Clicked the {0} slot.</color>", m_type));
		// Type selection comes before the slot is recorded as current.
		m_manager.SelectSlotType(m_type);
		m_manager.SetCurrentEquipSlot(this);
	}

	public void ShowUIAsSelected(bool selected)
	{
		// Unselected: white background and transparent outline; selected: both use
		// m_selectedColor.
		m_typeBackgroundImage.color = ((!selected) ? new Color(1f, 1f, 1f, 1f) : m_selectedColor);
		m_outlineImage.color = ((!selected) ? new Color(0f, 0f, 0f, 0f) : m_selectedColor);
	}

	public void SetRenderTexture(RenderTexture texture)
	{
		m_previewImage.texture = texture;
	}
}
