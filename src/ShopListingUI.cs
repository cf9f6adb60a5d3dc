/*
 * Drives one cosmetic cell in a paged shop grid. Setup stores the cosmetic, its cost and localized
 * name, runs RefreshUI to style the unlock button, cost text and currency icon, and starts a
 * staggered scale-in animation. Submitting raises the static OnSelectUnlock event and passes
 * DoUnlock as the callback, so the unlock only happens if a subscriber calls it back. DoUnlock
 * checks affordability against UnlocksManager balances or achievement state, then hands the
 * cosmetic to the PagedItemWindow. SetPagedItemWindow must be called before select, deselect or
 * unlock, since each of those goes through the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopListingUI : MonoBehaviour, ICosmeticPreviewer
{
    #region Inspector Variables

    [SerializeField]
    private RawImage m_previewImage = null;

    [SerializeField]
    private Text m_nameText = null;

    [SerializeField]
    private Text m_costText = null;

    [SerializeField]
    private RectTransform m_costTextRectTransform = null;

    [SerializeField]
    private BasicButtonBase m_unlockButton = null;

    [SerializeField]
    private GameObject m_alreadyPurchasedBanner = null;

    [SerializeField]
    private RectTransform m_unlockEffectBorder = null;

    [SerializeField]
    private Transform m_controllerButtonObject = null;

    [SerializeField]
    private Image m_currencyImage = null;

    [Header("Trophy Icon Visuals")]
    [SerializeField]
    private Sprite m_trophySprite = null;
    [SerializeField]
    private Color m_trophyColor1;
    [SerializeField]
    private Color m_trophyColor2;

    [Header("Crown Icon Visuals")]
    [SerializeField]
    private Sprite m_crownSprite = null;
    [SerializeField]
    private Color m_crownColor1;
    [SerializeField]
    private Color m_crownColor2;

    [Header("Purchased")]
    [SerializeField]
    private Color m_purchasedColor = default;

    [SerializeField]
    private Image m_outline = null;

    [SerializeField]
    private AudioClip m_unlockSound = null;

    [Header("Confirmation Screen")]
    [SerializeField]
    private PurchaseConfirmationWindow m_purchaseConfirmationWindow = null;

	#endregion

	private UIGradient m_currencyImageGradient = null;
	private Animator m_buttonAnimator;
	private PagedItemWindow m_pagedItemWindow;
    private CosmeticIdentifier m_cosmeticIdentifier;
    private CharacterCosmetic m_cosmetic;
    private UnlockableCost m_cost;
    private string m_translatedCosmeticName;
    private int m_index;
    private RenderTexture m_renderTexture;
    private bool m_isPlayingUnlockEffect;

    /// <summary>
    /// Static, so all listings share one event; subscribers get the cosmetic, the icon's UV rect,
    /// the callback that performs the unlock, and the preview texture.
    /// </summary>
    public static event Action<CharacterCosmetic, Rect, Action, RenderTexture> OnSelectUnlock;

    public void Setup(int index, CharacterCosmetic cosmetic, Rect iconRect) {
        m_index = index;
        m_cosmetic = cosmetic;
        m_translatedCosmeticName = I2.Loc.LocalizationManager.GetTranslation(cosmetic.NameLocalizationTerm);
        m_previewImage.uvRect = iconRect;
        m_cosmeticIdentifier = cosmetic.CosmeticUniqueIdentifier;
        m_cost = cosmetic.Cost;
        // Looked up before RefreshUI because UpdateButtonState enables or disables this animator.
        m_buttonAnimator = this.GetComponentInChildren<Animator>();
        this.RefreshUI();
        this.DoAppearanceAnimation(index);
    }

    public void HideImage() {
        m_previewImage.enabled = false;
    }

    private void DoAppearanceAnimation(int index) {
        // In a four-wide grid the delay grows 0.05 s per step of column plus row, giving a
        // diagonal wave; index 6 is column 2, row 1, so (2 + 1) * 0.05 = 0.15 s.
        float delay = ((index % 4) + (index / 4)) * 0.05f;
        // Starts collapsed horizontally so the tween grows it to full width over 0.3 s.
        this.transform.localScale = new Vector3(0f, 1f, 1f);
        this.transform.LeanScaleX(1f, 0.3f).setEaseOutSine().setDelay(delay);
    }

    public void SetRenderTexture(RenderTexture renderTexture) {
        m_renderTexture = renderTexture;
        m_previewImage.texture = renderTexture;
        // Turns the image back on in case HideImage turned it off.
        m_previewImage.enabled = true;
    }

    public void OnSubmit() {
		// The button is Disabled both when the cosmetic is unaffordable and when it is already
		// owned, as set in UpdateButtonState.
		if (m_unlockButton.CurState == BasicButtonBase.BasicButtonState.Disabled)
			return;

        // With no subscriber nothing happens, because the unlock runs only when a listener invokes
        // DoUnlock.
        OnSelectUnlock?.Invoke(m_cosmetic, m_previewImage.uvRect, DoUnlock, m_renderTexture);
    }

	public void DoUnlock()
	{
		// Checked again because balances can change between the submit and the callback.
		if (CanAffordUnlock ())
		{
			m_pagedItemWindow.OnSubmitListing(m_cosmeticIdentifier);
			// Redraws so the listing reflects any change the window made for this cosmetic.
			RefreshUI ();
		}
	}

	public void OnSelect ()
	{
		m_pagedItemWindow.OnSelectListing (m_index);
	}

	public void OnDeselect ()
	{
		m_pagedItemWindow.OnDeselectListing (m_index);
	}

	private void SetCostUI ()
	{
		// Cached lazily because either SetCostUI or UpdateButtonState may be the first to need it.
		if (m_currencyImageGradient == null) {
			m_currencyImageGradient = m_currencyImage.GetComponent<UIGradient>();
		}

		// A free item centers its text across the whole rect and hides the currency icon.
		if (m_cost.Currency == UnlockableCurrency.None) {
			m_costText.text = I2.Loc.LocalizationManager.GetTranslation("ShopFree");
			m_costTextRectTransform.sizeDelta = Vector2.zero;
			m_costTextRectTransform.anchoredPosition = Vector2.zero;
			m_costText.alignment = TextAnchor.MiddleCenter;
			m_currencyImage.enabled = false;
		} else {
			if (m_cost.Currency == UnlockableCurrency.Trophy || m_cost.Currency == UnlockableCurrency.MinigameWins) {
				m_costText.text = string.Format ("x {0}", m_cost.Amount);
			}

			if (m_cost.Currency == UnlockableCurrency.Achievement) {
				// For an achievement cost, the text is the achievement's localized name and the
				// icon is its own, with a plain white gradient.
				AchievementData achieveData = PlatformAchievementManager.GetAchievementData (m_cost.RequirementData);
				m_costText.text = I2.Loc.LocalizationManager.GetTranslation (achieveData.NameLocalizationTerm);
				m_currencyImage.sprite = achieveData.Icon;
				m_currencyImageGradient.vertex1 = Color.white;
				m_currencyImageGradient.vertex2 = Color.white;
			}

			// Moves the text right by 28 and narrows it by 56 to leave room for the currency icon.
			m_costTextRectTransform.anchoredPosition = new Vector2(28f, 0f);
			m_costTextRectTransform.sizeDelta = new Vector2(-56f, 0f);
			m_costText.alignment = TextAnchor.MiddleLeft;

			// An achievement cost matches neither branch, so it keeps the icon and gradient set
			// above.
			if (m_cost.Currency == UnlockableCurrency.Trophy) {
				m_currencyImage.sprite = m_trophySprite;
				m_currencyImageGradient.vertex1 = m_trophyColor1;
				m_currencyImageGradient.vertex2 = m_trophyColor2;
			} else if (m_cost.Currency == UnlockableCurrency.MinigameWins) {
				m_currencyImage.sprite = m_crownSprite;
				m_currencyImageGradient.vertex1 = m_crownColor1;
				m_currencyImageGradient.vertex2 = m_crownColor2;
			} 

			m_currencyImage.enabled = true;
		}

	}

	private bool CanAffordUnlock ()
	{
		// A currency not matched below, or a balance smaller than the amount, leaves this false.
		bool canAfford = false;

		if (m_cost.Currency == UnlockableCurrency.None) {
			canAfford = true;
		} else if (m_cost.Currency == UnlockableCurrency.Trophy && m_cost.Amount <= UnlocksManager.Instance.TrophyBalance) {
			canAfford = true;
		} else if (m_cost.Currency == UnlockableCurrency.MinigameWins && m_cost.Amount <= UnlocksManager.Instance.MinigameWinsBalance) {
			canAfford = true;
		} else if (m_cost.Currency == UnlockableCurrency.Achievement && PlatformAchievementManager.Instance.HasUnlockedAchievement (m_cost.RequirementData)) {
			canAfford = true;
		}

		return canAfford;
	}

	public void UpdateButtonState ()
	{
		if (m_currencyImageGradient == null) {
			m_currencyImageGradient = m_currencyImage.GetComponent<UIGradient>();
		}

		// Enabled only when the cost is affordable and the cosmetic is not yet owned.
		m_unlockButton.SetState (this.CanAffordUnlock() && !UnlocksManager.Instance.IsCosmeticUnlocked(m_cosmeticIdentifier) ? BasicButtonBase.BasicButtonState.Enabled : BasicButtonBase.BasicButtonState.Disabled);
        m_nameText.text = m_translatedCosmeticName;

        // Owned listings stop the animator, reset the controller button scale to one, turn grey
        // and show the purchased banner.
        if (UnlocksManager.Instance.IsCosmeticUnlocked(m_cosmeticIdentifier)) {
            m_buttonAnimator.enabled = false;
			m_controllerButtonObject.localScale = Vector3.one;
			m_outline.color = m_purchasedColor;
            m_nameText.color = m_purchasedColor;
			m_costText.color = new Color32(123, 123, 123, 255);
			m_currencyImageGradient.vertex1 = new Color32 (160, 160, 160, 255);
			m_currencyImageGradient.vertex2 = new Color32 (123, 123, 123, 255);

            m_alreadyPurchasedBanner.SetActive(true);
        } else {
            m_buttonAnimator.enabled = true;

			// Green cost text when affordable, red when not.
			if (this.CanAffordUnlock()) {
				m_costText.color = new Color32 (171, 246, 120, 255);
			} else {
				m_costText.color = new Color32 (239, 94, 103, 255);
			}

            m_alreadyPurchasedBanner.SetActive(false);
        }

	}

	public void Destroy ()
	{
		// Resolves to the inherited static Object.Destroy, which removes the listing's whole
		// GameObject.
		Destroy (this.gameObject);
	}

	public void SetPagedItemWindow(PagedItemWindow window)
	{
		m_pagedItemWindow = window;
	}

	public void RefreshUI ()
	{
		// Follows the effect flag, so a refresh during the unlock effect keeps the border shown.
		m_unlockEffectBorder.gameObject.SetActive (m_isPlayingUnlockEffect);
		this.UpdateButtonState();
		this.SetCostUI ();
	}

	public CosmeticIdentifier GetCosmeticIdentifier ()
	{
		return m_cosmeticIdentifier;
	}

	public void PlayUnlockEffect ()
	{
		// The completion callback clears the flag and hides the border once the 0.3 s scale
		// finishes.
		m_isPlayingUnlockEffect = true;
		m_unlockEffectBorder.gameObject.SetActive (m_isPlayingUnlockEffect);
		m_unlockEffectBorder.LeanScale (Vector3.one * 1.1f, 0.3f).setOnComplete (delegate {
			m_isPlayingUnlockEffect = false;
			m_unlockEffectBorder.gameObject.SetActive (m_isPlayingUnlockEffect);
		});
		// Fades out over the same 0.3 s as the scale to 1.1x, running alongside it.
		m_unlockEffectBorder.LeanAlpha (0f, 0.3f);
		AudioSystem.PlayOneShot (m_unlockSound, 1f, 0f, 1f);
	}
}
