/*
 * Runs the Steam Workshop browser window: it builds a Steam UGC query from the tab, dropdowns,
 * search text and type toggles, and pages the results ten at a time. Steam returns up to fifty
 * results per query page, cached in details and m_metaDatas, so five UI pages share one Steam
 * page. SetPage maps the 1-based internalPage to a Steam page and only sends a new query when that
 * page changes; otherwise UpdateUI redraws from the cache. OnSteamUGCAllQuery fills the cache,
 * redraws and releases the query handle, and UpdatePage keeps the page label and buttons in step.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class WorkshopWindowManager : MonoBehaviour
{
	public WorkshopBrowserItem[] items = new WorkshopBrowserItem[0];
	public BasicButtonBase lastPageBtn = null;
	public BasicButtonBase nextPageBtn = null;
	public Text pageTxt = null;
	public InputField searchText = null;
	public Dropdown orderBy = null;
	public Dropdown personalSortBy = null;
	public Dropdown listType = null;
	public GameObject orderByRoot = null;
	public GameObject sortByRoot = null;
	public GameObject listTypeRoot = null;
	public GameObject searchRoot = null;
	public GameObject noResultsText = null;
	public Toggle allToggle = null;
	public Toggle minigameToggle = null;
	public Toggle itemToggle = null;
	public Toggle boardMapToggle = null;
	public Toggle boardSpaceToggle = null;

	[Header("Colors")]
	public Color tabSelected = Color.white;
	public Color tabNotSelected = Color.white;

	public Image[] tabBgs = new Image[2];
	public CanvasGroup personalGroup = null;
	/// <summary>
	/// internalPage counts 1-based ten-entry UI pages; steamPage is the Steam page currently
	/// cached, where 0 means none and forces a query.
	/// </summary>
	private uint internalPage = 1;
	private uint steamPage = 0;
	private uint curMatchingItems = 0;
	private uint lastNumResultsReturned = 0;
	/// <summary>
	/// Sized to the fifty results one Steam query page returns; index i holds result i of the
	/// current steamPage.
	/// </summary>
	private SteamUGCDetails_t[] details = new SteamUGCDetails_t[50];
	private string[] m_metaDatas = new string[50];

	private int curTab = 0;

	// Types of UGC queries we can do against all UGC.
	readonly EUGCQuery[] queryTypes = { EUGCQuery.k_EUGCQuery_RankedByTrend, 
		EUGCQuery.k_EUGCQuery_RankedByTrend, 
		EUGCQuery.k_EUGCQuery_RankedByTrend, 
		EUGCQuery.k_EUGCQuery_RankedByVote, 
		EUGCQuery.k_EUGCQuery_RankedByLifetimePlaytimeSessions, 
		EUGCQuery.k_EUGCQuery_RankedByTotalPlaytime, 
		EUGCQuery.k_EUGCQuery_RankedByTotalUniqueSubscriptions, 
		EUGCQuery.k_EUGCQuery_RankedByPublicationDate 
	};

	/// <summary>
	/// Indexed by personalSortBy.value, and userQueryTypes by listType.value, so each dropdown's
	/// options must keep its array's order.
	/// </summary>
	readonly EUserUGCListSortOrder[] sortOrders = { EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc, 
		EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderAsc, 
		EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc, 
		EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc, 
		EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc, 
		EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc 
	};

	readonly EUserUGCList[] userQueryTypes = { EUserUGCList.k_EUserUGCList_Favorited,
		EUserUGCList.k_EUserUGCList_Followed, 
		EUserUGCList.k_EUserUGCList_Published, 
		EUserUGCList.k_EUserUGCList_Subscribed, 
		EUserUGCList.k_EUserUGCList_UsedOrPlayed, 
		EUserUGCList.k_EUserUGCList_VotedDown, 
		EUserUGCList.k_EUserUGCList_VotedOn, 
		EUserUGCList.k_EUserUGCList_VotedUp 
	};

	private static readonly int EntriesPerPage = 10;

	// Steam API calls result
	private CallResult<SteamUGCQueryCompleted_t> Callback_SteamAllUGCQuery;

	private MainMenuWindow m_mainMenuWindow;

	private List<string> requiredTags = new List<string>();

	public void Awake()
	{
		Callback_SteamAllUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCAllQuery);
		m_mainMenuWindow = GetComponent<MainMenuWindow>();
	}

	public void Show()
	{
		m_mainMenuWindow.SetState(MainMenuWindowState.Visible);
		Search();
	}

	public void Hide()
	{
		m_mainMenuWindow.SetState(MainMenuWindowState.Hidden);
	}

	public void UpdateUI()
	{
		for(int i=0;i<10; i++) {
			// Offset into the cached fifty: e.g. internalPage 7 gives (7 - 1) % 5 = 1, so slots 0
			// to 9 show details 10 to 19.
			int detailIndex = i + (Mathf.FloorToInt((internalPage - 1) % (EntriesPerPage / 2)) * EntriesPerPage);
			if (detailIndex >= lastNumResultsReturned) {
				items[i].gameObject.SetActive(false);
				continue;
			}
			items[i].gameObject.SetActive(true);

			ModUGCMetaData metaData = null;
			// Metadata that is missing, empty or not valid JSON for ModUGCMetaData leaves metaData
			// null for Setup.
			if (m_metaDatas[detailIndex] != null && m_metaDatas[detailIndex] != "")
			{
				try
				{
					metaData = JsonUtility.FromJson<ModUGCMetaData>(m_metaDatas[detailIndex]);
				}
				catch (ArgumentException)
				{
					metaData = null;
				}
			}

			items[i].Setup(details[detailIndex], metaData, i);
		}
		UpdatePage();
	}

	public void GetAllUGC(uint page)
	{
		EUGCMatchingUGCType k_EUGCMatchingUGCType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items;

		// Both dropdown lookups run on every tab, so each value must index its array; tab 0 uses
		// queryType, and any other tab uses the user's list type and sort order.
		EUGCQuery queryType = queryTypes[orderBy.value];
		EUserUGCListSortOrder sortOrder = sortOrders[personalSortBy.value];
		EUserUGCList ListType = userQueryTypes[listType.value];

		UGCQueryHandle_t handle;
		if (curTab == 0)
		{    
			handle = SteamUGC.CreateQueryAllUGCRequest(
			 	queryType,
			 	k_EUGCMatchingUGCType,
			 	SteamUtils.GetAppID(),
			 	SteamUtils.GetAppID(),
			 	page);
	 	}
		else
		{
			handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), ListType, k_EUGCMatchingUGCType, sortOrder, SteamUtils.GetAppID(), SteamUtils.GetAppID(), page);
		}

		if (searchText.text != "")
		{
			SteamUGC.SetSearchText(handle, searchText.text);
		}

		//Determine which tags are required if the show all toggle is not on.
		if (!allToggle.isOn)
		{
			requiredTags.Clear();
			if (minigameToggle.isOn)
			{
				requiredTags.Add(PummelModType.Minigame.ToString());
			}
			if (itemToggle.isOn)
			{
				requiredTags.Add(PummelModType.Item.ToString());
			}
			if (boardMapToggle.isOn)
			{
				requiredTags.Add(PummelModType.Board.ToString());
			}
			if (boardSpaceToggle.isOn)
			{
				requiredTags.Add(PummelModType.BoardSpace.ToString());
			}

			// Steam treats a tag group as requiring at least one of its tags, so the checked types
			// are combined with or.
			SteamUGC.AddRequiredTagGroup(handle, requiredTags);
		}

		SteamUGC.SetAllowCachedResponse(handle, 5); // 5 seconds
		// Metadata must be requested here for GetQueryUGCMetadata to return it in
		// OnSteamUGCAllQuery.
		SteamUGC.SetReturnMetadata(handle, true);

		// The first three order choices all rank by trend and differ only in the trend window:
		// 7, 31 or 365 days.
		if (orderBy.value == 0) {
			SteamUGC.SetRankedByTrendDays(handle, 7);
		}
		else if (orderBy.value == 1) {
			SteamUGC.SetRankedByTrendDays(handle, 31);
		}
		else if (orderBy.value == 2) {
			SteamUGC.SetRankedByTrendDays(handle, 365);
		}

		SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(handle);
		Callback_SteamAllUGCQuery.Set(apiCall);
	}

	public void OnSteamUGCAllQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK) {
			curMatchingItems = result.m_unTotalMatchingResults;
			lastNumResultsReturned = result.m_unNumResultsReturned;
			for (uint i = 0; i < result.m_unNumResultsReturned; i++) {
				if (SteamUGC.GetQueryUGCResult(result.m_handle, i, out details[i])) {

					string tags = "";
					var tagCount = SteamUGC.GetQueryUGCNumTags(result.m_handle, i);

					for (uint j = 0; j < tagCount; j++) {
						string tag;
						SteamUGC.GetQueryUGCTagDisplayName(result.m_handle, i, j, out tag, 1024);

						// Joins the display names with commas, overwriting the tag string Steam
						// put in the details.
						tags = tags + (j == 0 ? "" : ",") + tag;
					}

					details[i].m_rgchTags = tags;
				}

				// Reads up to 1024 characters; a failed read stores null so UpdateUI skips
				// parsing.
				if (!SteamUGC.GetQueryUGCMetadata(result.m_handle, i, out m_metaDatas[i], 1024))
				{
					m_metaDatas[i] = null;
				}
			}
		}
		else {
			Debug.LogError(result.m_eResult);
			curMatchingItems = lastNumResultsReturned = 0;
			for (uint i = 0; i < result.m_unNumResultsReturned; i++) {
				details[i] = default(SteamUGCDetails_t);
			}
		}

		UpdateUI();

		// The handle is released only after UpdateUI, once every result has been read.
		SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
	}

	public void LastPage() {
		if (internalPage > 0) {
			internalPage--;
		}
		SetPage();
	}

	public void NextPage() {
		// E.g. with 23 matches, page 2 advances since 20 < 23, but page 3 stays since 30 is not
		// below 23.
		if (internalPage * EntriesPerPage < curMatchingItems) {
			internalPage++;
		}
		SetPage();
	}

	public void SetPage() {
		// E.g. internalPage 7 gives 1 + (6 / 5) = Steam page 2; pages 1 to 5 all map to Steam page
		// 1.
		uint curPage = (uint)(1 + Mathf.Floor((internalPage - 1) / (EntriesPerPage / 2)));

		if (curPage != steamPage)
		{
			steamPage = curPage;
			GetAllUGC(steamPage);
		}
		else {
			UpdateUI();
		}
	}

	public void UpdatePage() {
		lastPageBtn.SetState(internalPage <= 1 ? BasicButtonBase.BasicButtonState.Disabled : BasicButtonBase.BasicButtonState.Enabled);
		nextPageBtn.SetState(((internalPage * EntriesPerPage) >= curMatchingItems) ? BasicButtonBase.BasicButtonState.Disabled : BasicButtonBase.BasicButtonState.Enabled);
		
		uint curPage = (curMatchingItems == 0) ? 0 : internalPage;
		// E.g. 23 matches on page 3 shows Page 3 / 3, since 23 / 10 rounds up to 3; no matches
		// shows 0 / 0.
		pageTxt.text = LocalizationManager.GetTranslation("Page") + " " + curPage + " / " + Mathf.CeilToInt(curMatchingItems / (float)EntriesPerPage);
		noResultsText.SetActive(curMatchingItems == 0);
	}

	public void OnSearch() {
		Search();
	}

	private void Search() {
		internalPage = 1;
		// Zeroing steamPage makes page 1 always differ from it, so SetPage sends a fresh query.
		steamPage = 0;
		SetPage();
	}

	public void SearchTextEndEdit() {
		Search();
	}

	public void SetOrderBy() {
		Search();
	}

	public void OnToggleChange(bool all) {
		// Turning All on checks every type toggle; turning it off leaves them as they are.
		if (all) {
			if (allToggle.isOn) {
				boardMapToggle.isOn = true;
				boardSpaceToggle.isOn = true;
				itemToggle.isOn = true;
				minigameToggle.isOn = true;
			}
		}
		else {
			// Any type toggle change sets All to true only when all four are checked.
			allToggle.isOn = (boardMapToggle.isOn && boardSpaceToggle.isOn && itemToggle.isOn && minigameToggle.isOn);
		}
		Search();
	}

	public void ChangeTab(int index) {
		if (curTab != index) {
			for (int i=0;i<tabBgs.Length;i++) {
				tabBgs[i].color = i == index ? tabSelected : tabNotSelected;
			}

			// Tab 0 shows order and search controls; tab 1 shows sort and list type controls.
			orderByRoot.SetActive(index == 0);
			sortByRoot.SetActive(index == 1);
			listTypeRoot.SetActive(index == 1);
			searchRoot.SetActive(index == 0);
			curTab = index;
			Search();
		}
	}

	void OnDestroy() {
		// Disposing the CallResult stops Steam from delivering a reply to this destroyed object.
		Callback_SteamAllUGCQuery.Dispose();
		Callback_SteamAllUGCQuery = null;
	}
}
