/*
 * Shows a modal confirmation panel for unlocking a cosmetic. While the component is enabled, Setup
 * is subscribed to ShopListingUI.OnSelectUnlock, so selecting a listing fills in the localized
 * name, preview texture and cost display, then makes the window visible. Show, OnBack and OnUnlock
 * change the MainMenuWindow on the same GameObject and the GameManager.IsShowingModalDialog flag
 * together. OnUnlock also invokes the callback stored by Setup. Setup has to run before any of
 * these three, because Setup is where the MainMenuWindow is looked up.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseConfirmationWindow : MonoBehaviour
{
	[Header("UI")]
	[SerializeField]
	private Image m_currencyImage;

	/// <summary>
	/// Fetched from m_currencyImage the first time SetCurrencyImages runs and reused after that.
	/// </summary>
	private UIGradient m_currencyImageGradient;

	[SerializeField]
	private Image m_achievementImage;

	[SerializeField]
	private GameObject m_costUI;

	[SerializeField]
	private Text m_currencyCostText;

	[SerializeField]
	private Text m_freeCostText;

	[Header("Cosmetic Preview")]
	[SerializeField]
	private RawImage m_cosmeticPreviewImage;

	[SerializeField]
	private Text m_cosmeticNameText;

	[Header("Trophy Icon Visuals")]
	[SerializeField]
	private Sprite m_trophySprite;

	[SerializeField]
	private Color m_trophyColor1;

	[SerializeField]
	private Color m_trophyColor2;

	[Header("Crown Icon Visuals")]
	[SerializeField]
	private Sprite m_crownSprite;

	[SerializeField]
	private Color m_crownColor1;

	[SerializeField]
	private Color m_crownColor2;

	private CharacterCosmetic m_cosmetic;

	private Action m_onUnlockCallback;

	private MainMenuWindow m_mainMenuWindow;

	private void OnEnable()
	{
		// Adding here and removing in OnDisable keeps exactly one subscription per enable cycle,
		// so Setup is not called twice for one selection.
		ShopListingUI.OnSelectUnlock += Setup;
	}

	private void OnDisable()
	{
		ShopListingUI.OnSelectUnlock -= Setup;
	}

	public void Setup(CharacterCosmetic cosmetic, Rect uvRect, Action onUnlockCallback, RenderTexture previewTexture)
	{
		if (m_mainMenuWindow == null)
		{
			m_mainMenuWindow = GetComponent<MainMenuWindow>();
		}
		m_cosmetic = cosmetic;
		// The uvRect picks which region of the shared preview texture this cosmetic occupies.
		m_cosmeticPreviewImage.uvRect = uvRect;
		m_onUnlockCallback = onUnlockCallback;
		m_cosmeticNameText.text = LocalizationManager.GetTranslation(m_cosmetic.NameLocalizationTerm);
		// The three display steps read m_cosmetic, so they must come after it is assigned above.
		SetCostTexts();
		SetCurrencyImages();
		SetRenderTexture(previewTexture);
		Show();
	}

	public void SetRenderTexture(RenderTexture renderTexture)
	{
		m_cosmeticPreviewImage.texture = renderTexture;
	}

	private void SetCostTexts()
	{
		m_currencyCostText.text = $"x{m_cosmetic.Cost.Amount}";
	}

	private void SetCurrencyImages()
	{
		if (m_currencyImageGradient == null)
		{
			m_currencyImageGradient = m_currencyImage.GetComponent<UIGradient>();
		}
		// This is a separate if rather than part of the chain below, but None matches none of the
		// later branches, so the free-label state set here is kept. The gradient and sprite are
		// left untouched in this case.
		if (m_cosmetic.Cost.Currency == UnlockableCurrency.None)
		{
			m_freeCostText.enabled = true;
			m_currencyImage.gameObject.SetActive(value: false);
			m_currencyCostText.gameObject.SetActive(value: false);
			m_achievementImage.gameObject.SetActive(value: false);
		}
		// Trophy and MinigameWins share one layout and differ only in sprite and gradient colors.
		if (m_cosmetic.Cost.Currency == UnlockableCurrency.Trophy)
		{
			m_currencyImage.gameObject.SetActive(value: true);
			m_currencyCostText.gameObject.SetActive(value: true);
			m_currencyImage.sprite = m_trophySprite;
			m_currencyImageGradient.vertex1 = m_trophyColor1;
			m_currencyImageGradient.vertex2 = m_trophyColor2;
			m_achievementImage.gameObject.SetActive(value: false);
			m_freeCostText.enabled = false;
		}
		else if (m_cosmetic.Cost.Currency == UnlockableCurrency.MinigameWins)
		{
			m_currencyImage.gameObject.SetActive(value: true);
			m_currencyCostText.gameObject.SetActive(value: true);
			m_currencyImage.sprite = m_crownSprite;
			m_currencyImageGradient.vertex1 = m_crownColor1;
			m_currencyImageGradient.vertex2 = m_crownColor2;
			m_achievementImage.gameObject.SetActive(value: false);
			m_freeCostText.enabled = false;
		}
		else if (m_cosmetic.Cost.Currency == UnlockableCurrency.Achievement)
		{
			m_currencyImage.gameObject.SetActive(value: false);
			m_currencyCostText.gameObject.SetActive(value: false);
			// The achievement's icon is found through the cost's RequirementData and replaces the
			// currency icon and amount.
			AchievementData achievementData = PlatformAchievementManager.GetAchievementData(m_cosmetic.Cost.RequirementData);
			m_achievementImage.sprite = achievementData.Icon;
			m_achievementImage.gameObject.SetActive(value: true);
			m_freeCostText.enabled = false;
		}
	}

	public void Show()
	{
		m_mainMenuWindow.SetState(MainMenuWindowState.Visible);
		GameManager.IsShowingModalDialog = true;
	}

	public void OnBack()
	{
		m_mainMenuWindow.SetState(MainMenuWindowState.Hidden);
		GameManager.IsShowingModalDialog = false;
	}

	public void OnUnlock()
	{
		m_mainMenuWindow.SetState(MainMenuWindowState.Hidden);
		GameManager.IsShowingModalDialog = false;
		// The window is hidden and the modal flag cleared before the callback runs.
		m_onUnlockCallback();
	}
}
