/*
 * Runs the cosmetics unlock window. It keeps seven serialized cosmetic lists, one per tab, and
 * passes the chosen list, sorted, to a PagedItemWindow that handles paging, previews and
 * submission. Show resets to the first tab and prepares previews before making the window visible.
 * Purchases arrive through the paged window's OnSubmit event, and OnUnlock spends the cost through
 * UnlocksManager and then refreshes the balances and listings.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindowManager : MonoBehaviour
{
	/// <summary>
	/// Paired with OnDisable, so OnUnlock is attached once per enabled period and a disabled window
	/// ignores submissions.
	/// </summary>
	private void OnEnable()
	{
		this.m_pagedItemWindow.OnSubmit += this.OnUnlock;
	}

	private void OnDisable()
	{
		this.m_pagedItemWindow.OnSubmit -= this.OnUnlock;
	}

	public void Awake()
	{
		// Runs in Awake so the preview manager is attached before Show or any tab change fills the
		// list.
		this.m_pagedItemWindow.SetPreviewManager(this.m_previewManager);
	}

	public void Show()
	{
		// Show always routes the back button to leaving the unlock window. UseLoadoutBackButton
		// must be called after Show to send it to the loadout window instead.
		this.m_backButton.OnClickEvent = MainMenuButtonEventType.LeaveUnlockWindow;
		this.ChangeTab(0);
		this.m_previewManager.Prepare();
		this.m_hatTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
		this.m_pagedItemWindow.SetCosmeticsToList(this.m_hatTabCosmetics);
		// Balances and listing states are refreshed before the window becomes visible.
		this.UpdateUI();
		this.mainMenuWindow.SetState(MainMenuWindowState.Visible);
	}

	public void UseLoadoutBackButton()
	{
		this.m_backButton.OnClickEvent = MainMenuButtonEventType.GoLoadoutWindowFromUnlockWindow;
	}

	/// <summary>
	/// Sorts locked cosmetics before unlocked ones, then by currency enum order, then by ascending
	/// amount. Example: a locked item costing 5 sorts before an unlocked item costing 1, and two
	/// locked items in the same currency costing 7 and 3 sort with 3 first. List.Sort is unstable,
	/// so items with equal keys may swap places between sorts.
	/// </summary>
	public int CompareByCost(CharacterCosmetic a, CharacterCosmetic other)
	{
		bool isUnlocked = UnlocksManager.Instance.IsCosmeticUnlocked(a.CosmeticUniqueIdentifier);
		bool isOtherUnlocked = UnlocksManager.Instance.IsCosmeticUnlocked(other.CosmeticUniqueIdentifier);
		if (isUnlocked == isOtherUnlocked)
		{
			int currencyOrder = a.Cost.Currency.CompareTo(other.Cost.Currency);
			if (currencyOrder == 0)
			{
				return a.Cost.Amount.CompareTo(other.Cost.Amount);
			}
			return currencyOrder;
		}
		else
		{
			// Only one of the pair is unlocked at this point, and -1 puts a first when a is the
			// locked one.
			if (!isUnlocked)
			{
				return -1;
			}
			return 1;
		}
	}

	public void Hide()
	{
		this.mainMenuWindow.SetState(MainMenuWindowState.Hidden);
		this.m_pagedItemWindow.ClearPage();
	}

	/// <summary>
	/// Indices 0 to 6 select hats, capes, colors, body extras, tombstones, victory animations and
	/// achievement cosmetics. The list is re-sorted on every visit so that newly unlocked items
	/// move down. Any other index loads no list and leaves every tab button deselected.
	/// </summary>
	public void ChangeTab(int tabIndex)
	{
		if (tabIndex == 0)
		{
			this.m_hatTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_hatTabCosmetics);
		}
		else if (tabIndex == 1)
		{
			this.m_capeTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_capeTabCosmetics);
		}
		else if (tabIndex == 2)
		{
			this.m_colorsTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_colorsTabCosmetics);
		}
		else if (tabIndex == 3)
		{
			this.m_bodyExtraTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_bodyExtraTabCosmetics);
		}
		else if (tabIndex == 4)
		{
			this.m_tombstoneTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_tombstoneTabCosmetics);
		}
		else if (tabIndex == 5)
		{
			this.m_victoryAnimationTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_victoryAnimationTabCosmetics);
		}
		else if (tabIndex == 6)
		{
			this.m_achievementTabCosmetics.Sort(new Comparison<CharacterCosmetic>(this.CompareByCost));
			this.m_pagedItemWindow.SetCosmeticsToList(this.m_achievementTabCosmetics);
		}
		// Assumes m_tabButtons is ordered by tab index.
		for (int i = 0; i < this.m_tabButtons.Count; i++)
		{
			this.m_tabButtons[i].SetAsSelected(i == tabIndex);
		}
		// Only tabs 0, 1, 2 and 6 move the connector, in 110-unit steps downward, with tab 6 in
		// the fourth slot at -330. Tabs 3 to 5 leave it where the previous tab placed it.
		if (tabIndex == 0)
		{
			this.m_connectorUI.anchoredPosition = new Vector2(300f, 0f);
			return;
		}
		if (tabIndex == 1)
		{
			this.m_connectorUI.anchoredPosition = new Vector2(300f, -110f);
			return;
		}
		if (tabIndex == 2)
		{
			this.m_connectorUI.anchoredPosition = new Vector2(300f, -220f);
			return;
		}
		if (tabIndex == 6)
		{
			this.m_connectorUI.anchoredPosition = new Vector2(300f, -330f);
		}
	}

	/// <summary>
	/// Achievement currency takes precedence over type, so a hat unlocked by achievement opens tab
	/// 6 rather than tab 0. A type not listed here keeps the default tab 0.
	/// </summary>
	public void NavigateToPageContainingCosmetic(CosmeticIdentifier cosmeticUID)
	{
		int tabIndex = 0;
		if (CosmeticsDatabase.Instance.GetCosmeticWithId(cosmeticUID).Cost.Currency == UnlockableCurrency.Achievement)
		{
			tabIndex = 6;
		}
		else
		{
			if (cosmeticUID.Type == CosmeticType.Hat)
			{
				tabIndex = 0;
			}
			else if (cosmeticUID.Type == CosmeticType.Cape)
			{
				tabIndex = 1;
			}
			else if (cosmeticUID.Type == CosmeticType.Color)
			{
				tabIndex = 2;
			}
			else if (cosmeticUID.Type == CosmeticType.BodyExtra)
			{
				tabIndex = 3;
			}
			else if (cosmeticUID.Type == CosmeticType.Tombstone)
			{
				tabIndex = 4;
			}
			else if (cosmeticUID.Type == CosmeticType.VictoryAnimation)
			{
				tabIndex = 5;
			}
		}
		// The tab must change first so that the list holding the cosmetic is loaded before the
		// paged window looks for its page.
		this.ChangeTab(tabIndex);
		this.m_pagedItemWindow.GoToPageContainingItem(cosmeticUID);
	}

	public void NextPage()
	{
		this.m_pagedItemWindow.NextPage();
	}

	public void PreviousPage()
	{
		this.m_pagedItemWindow.PreviousPage();
	}

	/// <summary>
	/// Debug shortcuts, active only while GameManager.DEBUGGING is set: T, C, and R while holding
	/// period. Each one refreshes the UI so the balance texts update at once.
	/// </summary>
	public void Update()
	{
		if (!GameManager.DEBUGGING)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.T))
		{
			UnlocksManager.Instance.DebugAddTrophy();
			this.UpdateUI();
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			UnlocksManager.Instance.DebugAddCrown();
			this.UpdateUI();
		}
		if (Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.Period))
		{
			UnlocksManager.Instance.DebugResetUnlocks();
			this.UpdateUI();
		}
	}

	public void OnSelectListing(int index)
	{
		this.m_previewManager.ZoomPreview(index);
	}

	public void OnDeselectListing(int index)
	{
		this.m_previewManager.UnzoomPreview(index);
	}

	/// <summary>
	/// The cost is taken from the database entry for the identifier and handed to UnlocksManager.
	/// UpdateUI then refreshes balances and listings before the effect plays on that cosmetic's
	/// entry.
	/// </summary>
	public void OnUnlock(CosmeticIdentifier unlockUID)
	{
		CharacterCosmetic cosmetic = CosmeticsDatabase.Instance.GetCosmeticWithId(unlockUID);
		UnlocksManager.Instance.UnlockCosmetic(unlockUID, cosmetic.Cost);
		this.UpdateUI();
		this.m_pagedItemWindow.PlayEffectOnUIWithCosmetic(unlockUID);
	}

	private void UpdateUI()
	{
		this.m_trophyBalanceText.text = UnlocksManager.Instance.TrophyBalance.ToString();
		// The crown label shows MinigameWinsBalance.
		this.m_crownBalanceText.text = UnlocksManager.Instance.MinigameWinsBalance.ToString();
		this.m_pagedItemWindow.RefreshUI();
	}

	/// <summary>
	/// Shown and hidden through SetState in Show and Hide.
	/// </summary>
	public MainMenuWindow mainMenuWindow;

	[SerializeField]
	private PagedItemWindow m_pagedItemWindow;

	[SerializeField]
	private UnlockWindowCosmeticPreviewManager m_previewManager;

	/// <summary>
	/// Each tab list is sorted in place whenever its tab opens, so its serialized order is not kept
	/// at runtime.
	/// </summary>
	[SerializeField]
	private List<CharacterCosmetic> m_hatTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_capeTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_colorsTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_bodyExtraTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_tombstoneTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_victoryAnimationTabCosmetics;

	[SerializeField]
	private List<CharacterCosmetic> m_achievementTabCosmetics;

	[SerializeField]
	private Text m_trophyBalanceText;

	[SerializeField]
	private Text m_crownBalanceText;

	[SerializeField]
	private BasicButton m_backButton;

	/// <summary>
	/// Indexed by tab number in ChangeTab.
	/// </summary>
	[SerializeField]
	private List<UnlockWindowTabButton> m_tabButtons;

	/// <summary>
	/// Moved in ChangeTab to line up with the selected tab.
	/// </summary>
	[SerializeField]
	private RectTransform m_connectorUI;
}
