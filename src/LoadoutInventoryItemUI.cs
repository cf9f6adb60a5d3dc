/*
 * One cell in the loadout inventory grid showing a cosmetic's localized name, icon region and
 * locked overlay. The LoadoutWindowManager parent is found in Awake and later receives equip
 * requests. Setup fills the cell and plays a staggered scale-in animation. When the cell is
 * submitted, an unlocked cosmetic is applied to the manager's current slot, while a locked one
 * sends the player to the unlock window page holding it. The preview texture comes from outside
 * through SetRenderTexture, which also shows the image again after HideImage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LoadoutInventoryItemUI : MonoBehaviour, ICosmeticPreviewer
{
	[SerializeField]
	private GameObject m_lockedUI;

	[SerializeField]
	private RawImage m_previewImage;

	[SerializeField]
	private Text m_nameText;

	private PagedItemWindow m_pagedItemWindow;

	private int m_index;

	private CosmeticIdentifier m_cosmeticUID;

	private LoadoutWindowManager m_manager;

	private void Awake()
	{
		m_manager = GetComponentInParent<LoadoutWindowManager>();
	}

	public void HideImage()
	{
		m_previewImage.enabled = false;
	}

	public void Setup(int index, CharacterCosmetic cosmetic, Rect iconRect)
	{
		m_index = index;
		m_nameText.text = LocalizationManager.GetTranslation(cosmetic.NameLocalizationTerm);
		m_cosmeticUID = cosmetic.CosmeticUniqueIdentifier;
		m_previewImage.uvRect = iconRect;
		// The lock overlay reflects unlock state only at setup time; nothing here updates it
		// later.
		m_lockedUI.SetActive(!UnlocksManager.Instance.IsCosmeticUnlocked(cosmetic.CosmeticUniqueIdentifier));
		DoAppearanceAnimation(index);
	}

	private void DoAppearanceAnimation(int index)
	{
		// The delay grows with both index % 4 and index / 4, so cells whose two parts have equal
		// sums start together; index 5 gives (1 + 1) * 0.05 = 0.1 s.
		float delay = ((float)(index % 4) + (float)(index / 4)) * 0.05f;
		// Starting from zero X scale makes the cell grow horizontally into place.
		base.transform.localScale = new Vector3(0f, 1f, 1f);
		base.transform.LeanScaleX(1f, 0.3f).setEaseOutSine().setDelay(delay);
	}

	public void OnSubmit()
	{
		Debug.Log(string.Format("<color=lime>Clicked a loadout inventory slot with cosmetic ({0}:{1})</color>", m_cosmeticUID.Type, m_cosmeticUID.Id));
		// Unlock state is checked again at click time, not taken from the overlay set in Setup.
		if (UnlocksManager.Instance.IsCosmeticUnlocked(m_cosmeticUID))
		{
			m_manager.ApplyCosmeticToCurrentSlot(m_cosmeticUID);
			return;
		}
        // Locked case: switch windows, jump to the page holding this cosmetic, and set that
        // window's back button through UseLoadoutBackButton.
        GameManager.MainMenuUIController.DoButtonEvent(MainMenuButtonEventType.GoUnlockWindowFromLoadoutWindow);
		GameManager.MainMenuUIController.unlockWindowManager.NavigateToPageContainingCosmetic(m_cosmeticUID);
		GameManager.MainMenuUIController.unlockWindowManager.UseLoadoutBackButton();
	}

	public void SetRenderTexture(RenderTexture renderTexture)
	{
		m_previewImage.texture = renderTexture;
		m_previewImage.enabled = true;
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetPagedItemWindow(PagedItemWindow window)
	{
		m_pagedItemWindow = window;
	}

	public void RefreshUI()
	{
	}

	public CosmeticIdentifier GetCosmeticIdentifier()
	{
		return m_cosmeticUID;
	}

	public void PlayUnlockEffect()
	{
	}
}
