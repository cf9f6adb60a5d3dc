/*
 * Keeps the game's subscribed and temporary Steam Workshop items downloaded and installed, shows a
 * progress popup while downloads run, and publishes the editor's current mod to the Workshop. Each
 * frame, Update runs Setup once and then polls every tracked ActiveUGCItem. Items without details
 * are batched into one details query, subscribed items are downloaded, and installed items are
 * queued for installation. A background thread started in Awake drains that queue through
 * InstallMod while the game is in the main menu with no mod active, and hands each result back
 * through a locked list that Update turns into on-screen messages. Publishing is a chain of Steam
 * call results: create the item if it has no ID, query its current previews, submit the update,
 * then subscribe to it and open its page in the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using System.Threading;
using WELLAVIO.Net;

public class WorkshopUIController : MonoBehaviour
{
	/// <summary>
	/// Pairs an item with its load result so the install thread can pass both to the main thread,
	/// where Update shows them through ShowInstallModMessage.
	/// </summary>
	public struct ModInstallResult
	{
		public ActiveUGCItem m_item;
		public ModLoadResult m_result;
	}

	/// <summary>
	/// InstallMod writes to this list on the install thread under a lock, and Update drains it on
	/// the main thread, oldest first.
	/// </summary>
	private List<ModInstallResult> m_resultsToDisplay = new List<ModInstallResult>();
	/// <summary>
	/// File IDs waiting for the install thread. TryInstallMod and ReinstallMod enqueue under a
	/// lock, and InstallLoop dequeues one per pass when mods may be installed.
	/// </summary>
	private Queue<PublishedFileId_t> m_modsToInstall = new Queue<PublishedFileId_t>();

	/// <summary>
	/// Pool of message slots. ShowInstallModMessage picks the unused slot nearest the end of the
	/// array, and a message is dropped when every slot is in use.
	/// </summary>
	[SerializeField]
	private WorkshopInstallMessageElement[] m_installElements = new WorkshopInstallMessageElement[0];

	/// <summary>
	/// Set in Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	public static WorkshopUIController Instance;

	/// <summary>
	/// Read by CanInstallMods on a server: while this is true, the install thread leaves queued
	/// mods waiting.
	/// </summary>
	public bool IsInStartGameCountdown;

	/// <summary>
	/// Mods are installed only in the main menu with no mod active; a server must also not be
	/// in its start-game countdown.
	/// </summary>
	private bool CanInstallMods => GameManager.CurState == GameState.MainMenu && WorkshopController.CurrentActiveMod == null
		&& (!NetSystem.IsServer || (NetSystem.IsServer && !IsInStartGameCountdown));

	// Visual display for when mods are installing
	public CanvasGroup canvasGroup;
	/// <summary>
	/// Slid between m_showPos and m_hiddenPos by ShowPopup and HidePopup.
	/// </summary>
	public GameObject progressBarParent;
	public Image progressBar;
	public Text downloadText;
	public RawImage previewImage;
	public RectTransform previewImageTransform;
	public Texture2D defaultImage;

	/// <summary>
	/// The default image is shown square at 40 by 40. Downloaded previews are resized to 96 by 56
	/// and shown at 71 by 40, which is close to that shape.
	/// </summary>
	private static readonly Vector2 m_previewImageDefaultSize = new Vector2(40f, 40f);
	private static readonly Vector2 m_previewImageWideSize = new Vector2(71f, 40f);

	/// <summary>
	/// Per-item Workshop state: the queried details, the install flags read by
	/// DownloadItemIfNeeded, TryInstallMod and InstallMod, and a preview texture. details stays
	/// default, with m_eResult equal to k_EResultNone, until OnSteamUGCQuery fills it.
	/// </summary>
	[Serializable]
	public class ActiveUGCItem
	{
		public PublishedFileId_t fileId;
		public SteamUGCDetails_t details;
		/// <summary>
		/// installing is set when the item is queued. It is cleared, and installed set, once
		/// InstallMod has loaded the item. With both false, the item may be queued again.
		/// </summary>
		public bool installed;
		public bool installing;

		public Texture2D previewImage;
		/// <summary>
		/// Set true after any finished preview download, including failed ones, so it marks that an
		/// attempt ended, not that previewImage exists.
		/// </summary>
		public bool previewDownloaded = false;

		public bool HasPreview => details.m_hPreviewFile != UGCHandle_t.Invalid;

		private CallResult<RemoteStorageDownloadUGCResult_t> Callback_DownloadPreviewResult;
		private CallResult<RemoteStorageSubscribePublishedFileResult_t> Callback_SubscribeResult;
		private CallResult<RemoteStorageUnsubscribePublishedFileResult_t> Callback_UnSubscribeResult;

		/// <summary>
		/// Stored by Subscribe and UnSubscribe, then invoked by the matching result handler.
		/// </summary>
		private Action<ActiveUGCItem, RemoteStorageSubscribePublishedFileResult_t, bool> m_onSubscribeResultCallback;
		private Action<ActiveUGCItem, RemoteStorageUnsubscribePublishedFileResult_t, bool> m_onUnSubscribeResultCallback;

		/// <summary>
		/// Each item creates its own call results bound to its own handlers, so several items can
		/// have subscribe or preview requests in flight at once.
		/// </summary>
		public ActiveUGCItem(PublishedFileId_t fileId)
		{
			this.fileId = fileId;

			if (Callback_DownloadPreviewResult == null)
				Callback_DownloadPreviewResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create(OnDownloadPreviewResult);

			if (Callback_SubscribeResult == null)
				Callback_SubscribeResult = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create(OnSubscribeResult);

			if (Callback_UnSubscribeResult == null)
				Callback_UnSubscribeResult = CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create(OnUnSubscribeResult);
		}

		/// <summary>
		/// Does nothing once a texture exists or when the details hold no preview handle. Within
		/// this class it is only called after details arrive, from OnSteamUGCQuery.
		/// </summary>
		public void StartPreviewDownload()
		{
			if (previewImage != null || !HasPreview)
				return;

			SteamAPICall_t apiCall = SteamRemoteStorage.UGCDownload(details.m_hPreviewFile, 0);
			Callback_DownloadPreviewResult.Set(apiCall);
		}

		private void OnDownloadPreviewResult(RemoteStorageDownloadUGCResult_t result, bool bIOFailure)
		{
			// Results for another app ID are ignored and leave previewDownloaded unchanged.
			if (result.m_nAppID != SteamUtils.GetAppID())
				return;

			if (result.m_eResult == EResult.k_EResultOK && !bIOFailure)
			{
				byte[] buffer = new byte[result.m_nSizeInBytes];
				// Reads the whole file from offset 0 and closes the handle in the same call.
				SteamRemoteStorage.UGCRead(result.m_hFile, buffer, result.m_nSizeInBytes, 0, EUGCReadAction.k_EUGCRead_Close);

				Texture2D texture2D = new Texture2D(1, 1) { name = "UGC Preview Image" };

				// LoadImage replaces the 1 by 1 placeholder with the decoded image size; the image
				// is then resized to 96 by 56 and compressed.
				texture2D.LoadImage(buffer);
				ResizeTool.Resize(texture2D, 96, 56, true, FilterMode.Bilinear);
				texture2D.Compress(false);

				previewImage = texture2D;
			}
			else
			{
				Debug.LogError($"Failed downloading preview: {result.m_eResult} - bIOFailure={bIOFailure}");
			}

			previewDownloaded = true;
		}

		/// <summary>
		/// The callback replaces any earlier one stored on this item.
		/// </summary>
		public void Subscribe(Action<ActiveUGCItem, RemoteStorageSubscribePublishedFileResult_t, bool> callback)
		{
			m_onSubscribeResultCallback = callback;

			SteamAPICall_t apiCall = SteamUGC.SubscribeItem(fileId);
			Callback_SubscribeResult.Set(apiCall);
		}

		public void UnSubscribe(Action<ActiveUGCItem, RemoteStorageUnsubscribePublishedFileResult_t, bool> callback)
		{
			m_onUnSubscribeResultCallback = callback;

			SteamAPICall_t apiCall = SteamUGC.UnsubscribeItem(fileId);
			Callback_UnSubscribeResult.Set(apiCall);
		}

		private void OnSubscribeResult(RemoteStorageSubscribePublishedFileResult_t result, bool bIOFailure)
		{
			// The owner's callback runs before the failure log, whether the request succeeded or
			// not, and decides what to do with the result.
			m_onSubscribeResultCallback(this, result, bIOFailure);

			if (result.m_eResult != EResult.k_EResultOK || bIOFailure)
				Debug.LogError($"Failed to subscribe to item: {result.m_eResult} - IOFailure: {bIOFailure}");
		}

		private void OnUnSubscribeResult(RemoteStorageUnsubscribePublishedFileResult_t result, bool bIOFailure)
		{
			m_onUnSubscribeResultCallback(this, result, bIOFailure);

			if (result.m_eResult != EResult.k_EResultOK || bIOFailure)
				Debug.LogError($"Failed to unsubscribe from item: {result.m_eResult} - IOFailure: {bIOFailure}");
		}
	}

	// You can publish a file, user can subscribe to it and it will automatically be installed
	protected Callback<RemoteStoragePublishedFileSubscribed_t> Callback_RemoteStoragePublishedFileSubscribed;
	protected Callback<ItemInstalled_t> Callback_ItemInstalled;

	// Publishing
	protected CallResult<CreateItemResult_t> Callback_CreateItem;
	protected CallResult<SubmitItemUpdateResult_t> Callback_SubmitItemUpdateResult;

	// Queries
	protected CallResult<SteamUGCQueryCompleted_t> Callback_SteamUGCQuery;
	
	/// <summary>
	/// Separate call results let a details query, a publish query and an up-to-date check be in
	/// flight together without replacing each other's handler.
	/// </summary>
	protected CallResult<SteamUGCQueryCompleted_t> Callback_SteamUpdateUGCQuery;
	protected CallResult<SteamUGCQueryCompleted_t> Callback_SteamUGCQueryUpToDateCheck;

	protected CallResult<SteamUGCQueryCompleted_t> Callback_SteamFavoritesUGCQuery;
	
	// Download/Install
	protected Callback<DownloadItemResult_t> Callback_DownloadItemResult;

	/// <summary>
	/// Subscribed items. This stays null until Setup runs UpdateSubscribedItems, so lookups through
	/// it need Setup to have run. It grows by resizing in AddActiveItem and shrinks in
	/// RemoveActiveItem.
	/// </summary>
	private ActiveUGCItem[] m_activeItems;
	/// <summary>
	/// Items added through AddTempActiveItem and cleared by RemoveAllTempActiveItems. They are
	/// polled and looked up alongside m_activeItems.
	/// </summary>
	private readonly List<ActiveUGCItem> m_tempActiveItems = new List<ActiveUGCItem>();
	/// <summary>
	/// The item whose progress the popup shows. It is replaced when DownloadItemIfNeeded sees
	/// another item downloading, which resets the shown progress to zero.
	/// </summary>
	private ActiveUGCItem m_activeDownloadItem;
	/// <summary>
	/// Fill rate of the shown progress per second: at 1, an empty bar reaches a 0.6 target after
	/// 0.6 seconds.
	/// </summary>
	private readonly float m_lerpSpeed = 1f;
	private float m_downloadProgressLerp;
	/// <summary>
	/// True from a successful publish query until the submit result arrives. GetItemUpdateProgress
	/// reads Steam's progress only while this is set.
	/// </summary>
	public bool ItemUpdateInProgress { get; set; }
	/// <summary>
	/// Tracks the requested popup state so ShowPopup and HidePopup run once per change rather than
	/// every frame.
	/// </summary>
	private bool m_isPopupVisible;

	/// <summary>
	/// Local positions of progressBarParent; the hidden position is 60 units higher than the shown
	/// one.
	/// </summary>
	private Vector3 m_showPos = new Vector3(0f, 512f, 0f);
	private Vector3 m_hiddenPos = new Vector3(0f, 572f, 0f);
	private List<PublishedFileId_t> m_queryItems = new List<PublishedFileId_t>();

	/// <summary>
	/// The pending hide from HidePopup. Either popup method cancels it, so only the latest request
	/// moves the bar.
	/// </summary>
	private LTDescr m_delayedCall;

	/// <summary>
	/// Invoked after Steam accepts a submitted update.
	/// </summary>
	public Action OnSuccessfulWorkshopPublish;
	
	/// <summary>
	/// Folder names under StreamingAssets/InbuiltMods that Setup loads on a background thread.
	/// </summary>
	private static readonly string[] InternalModFolders
		= new[] { "Foggy Fall", "Pummel Prison", "Aftershock Arena", "Pummel Punch", "House Hunting" };

	/// <summary>
	/// Builds the full paths once and caches them in m_builtPaths. Later calls return the same
	/// array, so a caller that changes it changes every later result.
	/// </summary>
	public static string[] GetInternalModPaths()
	{
		if (m_builtPaths == null)
		{
			m_builtPaths = new string[InternalModFolders.Length];
			for (var i = 0; i < InternalModFolders.Length; ++i)
				m_builtPaths[i] = $"{Application.streamingAssetsPath}/InbuiltMods/{InternalModFolders[i]}";
		}
		return m_builtPaths;
	}

	/// <summary>
	/// Holds the error from the last failed publish step, for the UI to poll. It returns to
	/// k_EResultNone when a submit starts or ClearLastSubmittedItemResult runs.
	/// </summary>
	private EResult m_lastSubmitItemResult;

	// Last UGC transaction handle
	private UGCUpdateHandle_t m_currentUpdateHandle;

	// Workshop favourites
	private uint m_fetchedFavorites;
	/// <summary>
	/// Favourites are fetched page by page starting from page 1.
	/// </summary>
	private uint m_currentPage = 1;
	/// <summary>
	/// Empty until the first favourites page arrives, so IsFavourited reports false until then.
	/// </summary>
	private SteamUGCDetails_t[] m_favoritedMods = new SteamUGCDetails_t[0];

	// Setup stuff
	private bool m_isSetup;

	// Workshop upload stuff
	private bool m_updatePreviewFiles = true;
	/// <summary>
	/// Cache for GetInternalModPaths.
	/// </summary>
	private static string[] m_builtPaths;

	// Check for if any cached mods are up to date already this time, to avoid spamming quries
	private readonly List<PublishedFileId_t> m_confirmedAsLatestVersionOfMod = new List<PublishedFileId_t>();
	/// <summary>
	/// Runs InstallLoop until m_stopInstallThread is set. That flag is volatile so the loop sees
	/// the main thread's write.
	/// </summary>
	private Thread m_installThread;
	private volatile bool m_stopInstallThread;

	/// <summary>
	/// Snapshot of one existing Workshop preview, with the index Steam uses to update or remove it.
	/// </summary>
	public struct SteamUGCPreviewFile
	{
		public string pchURLOrVideoID;
		public string pchOriginalFileName;
		public EItemPreviewType type;
		public int index;

		public SteamUGCPreviewFile(string pchURLOrVideoID, string pchOriginalFileName, int index, EItemPreviewType type)
		{
			this.pchURLOrVideoID = pchURLOrVideoID;
			this.pchOriginalFileName = pchOriginalFileName;
			this.index = index;
			this.type = type;
		}
	}

	/// <summary>
	/// Both values are reset by Update each frame and rebuilt by DownloadItemIfNeeded.
	/// </summary>
	private bool m_isDownloadingAMod;
	/// <summary>
	/// Counts items with a pending download and is shown as the denominator in the popup text.
	/// Update sets it to 1 when nothing is downloading.
	/// </summary>
	private int m_activeDownloadCount;

	/// <summary>
	/// Favourites are fetched here only when Steam is already initialized; Setup runs later, from
	/// Update.
	/// </summary>
	private void Awake()
	{
		Instance = this;

		DontDestroyOnLoad(this);

		if (SteamManager.Initialized)
			UpdateFavorites();

		// A background thread, so the endless loop does not keep the process alive when the game
		// quits.
		m_installThread = new Thread(() => { InstallLoop(); }) { IsBackground = true };
		m_installThread.Start();
	}

	/// <summary>
	/// When false, SetUGCPreviewFiles leaves the additional previews as they are and only sets the
	/// main preview image.
	/// </summary>
	public void SetUpdateAdditionalPreviewFiles(bool shouldUpdate)
		=> m_updatePreviewFiles = shouldUpdate;

	/// <summary>
	/// Polls every 100 milliseconds on the background thread and installs one queued mod per pass.
	/// An exception is logged, so the loop carries on with the next mod.
	/// </summary>
	private void InstallLoop()
	{
		while (!m_stopInstallThread)
		{
			if (CanInstallMods && m_modsToInstall.Count > 0)
			{
				PublishedFileId_t fileId = PublishedFileId_t.Invalid;
				lock (m_modsToInstall)
					fileId = m_modsToInstall.Dequeue();

				try
				{
					InstallMod(fileId);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Exception Installing Mod: " + ex.Message + "\n" + ex.StackTrace);
				}
			}

			Thread.Sleep(100);
		}
	}

	/// <summary>
	/// Searches subscribed items first, then temporary ones, so an ID in both lists returns the
	/// subscribed item. Returns null when the ID is in neither.
	/// </summary>
	public ActiveUGCItem GetItemById(ulong workshopID)
	{
		int idx = GetModIndexInActiveItems(new PublishedFileId_t(workshopID));

		ActiveUGCItem item = null;

		if (idx != -1) item = m_activeItems[idx];
		else
		{
			idx = GetModIndexInTempActiveItems(new PublishedFileId_t(workshopID));
			if (idx != -1) item = m_tempActiveItems[idx];
		}

		return item;
	}

	public EResult GetLastSubmittedItemResult() => m_lastSubmitItemResult;

	/// <summary>
	/// Resets to the no-error value so a stale failure is not reported again.
	/// </summary>
	public void ClearLastSubmittedItemResult() => m_lastSubmitItemResult = EResult.k_EResultNone;

	/// <summary>
	/// Linear scan of the fetched favourites.
	/// </summary>
	public bool IsFavourited(PublishedFileId_t fileID)
	{
		for (int i = 0; i < m_favoritedMods.Length; ++i)
		{
			if (m_favoritedMods[i].m_nPublishedFileId == fileID)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Restarts from page 1 with the count reset; the array is reallocated when the first page of
	/// the new run arrives.
	/// </summary>
	private void UpdateFavorites()
	{
		if (Callback_SteamFavoritesUGCQuery == null)
			Callback_SteamFavoritesUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamFavoritesUGCQuery);

		m_fetchedFavorites = 0;
		m_currentPage = 1;
		GetPage(m_currentPage);
	}

	private void GetPage(uint page)
	{
		// Asks for the current user's favourited, in-game-usable items for this app, oldest first,
		// with only IDs set on each result.
		UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(),
			EUserUGCList.k_EUserUGCList_Favorited, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame,
			EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderAsc,
			SteamUtils.GetAppID(), SteamUtils.GetAppID(), page);

		SteamUGC.SetReturnOnlyIDs(handle, true);

		SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(handle);
		Callback_SteamFavoritesUGCQuery.Set(call);
	}

	/// <summary>
	/// Example: with 120 total results and 50 per page, page 1 allocates 120 slots and fills 0 to
	/// 49. Page 2 fills 50 to 99, and page 3 fills 100 to 119, bringing the count to 120 and ending
	/// the chain. An error or an empty page stops fetching, keeping whatever was stored so far.
	/// </summary>
	private void OnSteamFavoritesUGCQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && result.m_unNumResultsReturned > 0)
		{
			if (m_fetchedFavorites == 0)
				m_favoritedMods = new SteamUGCDetails_t[result.m_unTotalMatchingResults];

			uint offset = m_fetchedFavorites;
			m_fetchedFavorites += result.m_unNumResultsReturned;

			// The array-length bound stops a later page from writing past the size taken from the
			// first page.
			for (int i = 0; i < result.m_unNumResultsReturned && offset + i < m_favoritedMods.Length; ++i)
				SteamUGC.GetQueryUGCResult(result.m_handle, (uint)i, out m_favoritedMods[offset + (uint)i]);

			// If we haven't collected all of our favourites, go fetch the next page
			if (m_fetchedFavorites < result.m_unTotalMatchingResults)
			{
				m_currentPage++;
				GetPage(m_currentPage);
			}
		}
	}

	/// <summary>
	/// Runs once, on the first Update with Steam ready. It registers every Steam handler before
	/// UpdateSubscribedItems starts the downloads whose results those handlers receive.
	/// </summary>
	private void Setup()
	{
		if (!m_isSetup)
		{
			Callback_RemoteStoragePublishedFileSubscribed =
				Callback<RemoteStoragePublishedFileSubscribed_t>.Create(OnRemoteStoragePublishedFileSubscribed);
			Callback_ItemInstalled = Callback<ItemInstalled_t>.Create(OnItemInstalled);
			Callback_CreateItem = CallResult<CreateItemResult_t>.Create(OnCreateItem);
			Callback_SubmitItemUpdateResult =
				CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);
			Callback_SteamUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQuery);
			Callback_SteamUpdateUGCQuery =
				CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUpdateUGCQuery);
			Callback_SteamUGCQueryUpToDateCheck =
				CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryUpToDateCheck);
			Callback_DownloadItemResult =
				Callback<DownloadItemResult_t>.Create(OnDownloadItemResult);

			// Inbuilt mods are loaded on a separate thread so Setup does not block the frame. It
			// waits on the main thread for each step, so it runs in the background and does not
			// keep the process alive once the frames stop.
			Thread t = new Thread(() =>
			{
				string[] paths = GetInternalModPaths();
				foreach (string path in paths)
					WorkshopController.Instance.AddModInBackground(path);
			}) { IsBackground = true };
			t.Start();

			UpdateSubscribedItems();

			m_isSetup = true;
		}
	}

	/// <summary>
	/// Creates one item per subscription and asks Steam to download each. Installation then follows
	/// through OnDownloadItemResult, OnItemInstalled, or the Installed state that
	/// DownloadItemIfNeeded reads each frame.
	/// </summary>
	private void UpdateSubscribedItems()
	{
		uint subbedItemCount = SteamUGC.GetNumSubscribedItems();
		PublishedFileId_t[] subscribedItems = new PublishedFileId_t[subbedItemCount];
		SteamUGC.GetSubscribedItems(subscribedItems, subbedItemCount);

		m_activeItems = new ActiveUGCItem[subbedItemCount];
		for (int i = 0; i < subbedItemCount; ++i)
		{
			m_activeItems[i] = new ActiveUGCItem(subscribedItems[i]);
			DownloadItem(subscribedItems[i], false);
		}
	}

	/// <summary>
	/// Called for every item every frame. k_EResultNone means details are not fetched yet or were
	/// reset, so the ID joins this frame's batch query and nothing else happens. Any other non-OK
	/// result skips the item until RequeryItemData resets it.
	/// </summary>
	private void DownloadItemIfNeeded(ActiveUGCItem item)
	{
		if (item.details.m_eResult == EResult.k_EResultNone)
		{
			m_queryItems.Add(item.fileId);
			return;
		}

		if (item.details.m_eResult != EResult.k_EResultOK)
			return;

		EItemState state = (EItemState)SteamUGC.GetItemState(item.fileId);

		// An installed item is queued once; the installing and installed flags stop later frames
		// from queueing it again.
		if (state.HasFlag(EItemState.k_EItemStateInstalled))
		{
			if (!item.installed && !item.installing)
				TryInstallMod(item.fileId);
		}
		else if (state.HasFlag(EItemState.k_EItemStateSubscribed) && !state.HasFlag(EItemState.k_EItemStateNeedsUpdate) && !state.HasFlag(EItemState.k_EItemStateDownloadPending))
		{
			// Reached for a subscribed item that is not installed, not waiting for an update and
			// not pending, so a normal-priority download is started.
			Debug.Log(string.Format("Downloading Item: {0}", item.fileId));
			DownloadItem(item.fileId, false);
		}

		// Pending and downloading are checked apart from the install branch, so an installed item
		// that is being updated still shows in the popup.
		if (state.HasFlag(EItemState.k_EItemStateDownloadPending))
		{
			m_activeDownloadCount++;
			m_isDownloadingAMod = true;
		}

		if (state.HasFlag(EItemState.k_EItemStateDownloading))
		{
			m_isDownloadingAMod = true;

			if (m_activeDownloadItem != item)
			{
				m_activeDownloadItem = item;
				m_downloadProgressLerp = 0f;
			}

			SteamUGC.GetItemDownloadInfo(item.fileId, out ulong bytes, out ulong total);
			// Example: 3 MB of 12 MB gives a target of 0.25. With several items downloading, the
			// last one polled this frame sets both the target and the active item.
			m_downloadProgressTarget = (float)bytes / total;
		}
	}

	private float m_downloadProgressTarget;

	/// <summary>
	/// Main-thread pump: Setup, then queued install messages, then per-item polling and the popup.
	/// Everything after the query check is skipped while a details query is in flight, so items are
	/// not batched again and the popup keeps its last state.
	/// </summary>
	private void Update()
	{
		if (SteamManager.Initialized)
		{
			Setup();

			// Messages are removed under the same lock InstallMod adds them under. They are shown
			// on this thread because showing them touches UI elements.
			while (m_resultsToDisplay.Count > 0)
			{
				ModInstallResult result = m_resultsToDisplay[0];

				lock (m_resultsToDisplay)
					m_resultsToDisplay.RemoveAt(0);

				ShowInstallModMessage(result.m_result, result.m_item);
			}

			if (Callback_SteamUGCQuery.IsActive())
				return;

			// The batch is rebuilt each frame from items whose details are still k_EResultNone.
			m_queryItems.Clear();

			m_isDownloadingAMod = false;
			m_activeDownloadCount = 0;
			m_downloadProgressTarget = 0f;

			for (int i = 0; i < m_activeItems.Length; ++i)
				DownloadItemIfNeeded(m_activeItems[i]);

			for (int i = 0; i < m_tempActiveItems.Count; ++i)
				DownloadItemIfNeeded(m_tempActiveItems[i]);

			if (m_queryItems.Count > 0)
			{
				UGCQueryHandle_t query =
					SteamUGC.CreateQueryUGCDetailsRequest(m_queryItems.ToArray(), (uint)m_queryItems.Count);

				SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(query);
				Callback_SteamUGCQuery.Set(call);
			}

			// While a download runs, the popup shows the active item's preview at the wide size,
			// or the default image at the square size until a preview arrives. The texture
			// comparison keeps sizeDelta from being set every frame.
			if (m_isDownloadingAMod)
			{
				if (!m_isPopupVisible)
					ShowPopup();

				if (m_activeDownloadItem != null && m_activeDownloadItem.previewImage != null)
				{
					if (m_activeDownloadItem.previewImage != previewImage.texture)
					{
						previewImage.texture = m_activeDownloadItem.previewImage;
						previewImageTransform.sizeDelta = m_previewImageWideSize;
					}
				}
				else if (previewImage.texture != defaultImage)
				{
					previewImage.texture = defaultImage;
					previewImageTransform.sizeDelta = m_previewImageDefaultSize;
				}
			}
			else
			{
				// With nothing downloading, the target becomes 1 so the bar fills completely while
				// the popup waits to hide, and the count reads 1/1.
				if (m_isPopupVisible)
					HidePopup();
				m_downloadProgressTarget = 1f;
				m_activeDownloadCount = 1;
			}

			// The text only updates while the popup is visible and the active item has valid
			// details with a title.
			if (canvasGroup.alpha > 0f && m_activeDownloadItem != null && m_activeDownloadItem.details.m_eResult == EResult.k_EResultOK && m_activeDownloadItem.details.m_rgchTitle != null)
			{
				// The shown value climbs at m_lerpSpeed per second and never passes the target. At
				// 60 frames per second it climbs about 0.017 a frame, so from 0 it reaches a 0.25
				// target in about 15 frames.
				m_downloadProgressLerp = Mathf.Clamp(
					m_downloadProgressLerp + (m_lerpSpeed * Time.deltaTime), 0f, m_downloadProgressTarget);
				progressBar.fillAmount = m_downloadProgressLerp;

				// Produces text such as "Title - 25% - 1/3", with the percent format taken from
				// the current culture.
				downloadText.text = m_activeDownloadItem.details.m_rgchTitle + " - "
				                                                             + m_downloadProgressLerp.ToString("P0",
					                                                             CultureInfo.CurrentCulture) + " - 1/" + m_activeDownloadCount;
			}
		}
	}

	/// <summary>
	/// True only for a temp item whose details came back with an error. False when the ID is
	/// unknown or its details have not arrived.
	/// </summary>
	public bool FailedToInstallTempMod(ulong publishedFileId)
	{
		int idx = GetModIndexInTempActiveItems(new PublishedFileId_t(publishedFileId));
		if (idx == -1)
			return false;

		var item = m_tempActiveItems[idx];
		if (item != null && item.details.m_eResult != EResult.k_EResultOK && item.details.m_eResult != EResult.k_EResultNone)
		{
			Debug.Log($"<color=yellow>Failed to install mod {publishedFileId} for reason {item.details.m_eResult}.</color>");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Tells InstallLoop to exit after its current pass.
	/// </summary>
	private void OnApplicationQuit() => m_stopInstallThread = true;

	/// <summary>
	/// Resetting the result to k_EResultNone makes the next Update batch this item for a fresh
	/// details query. That same Update clears the direct Add below before rebuilding the batch.
	/// </summary>
	public void RequeryItemData(PublishedFileId_t id)
	{
		var item = GetItemById(id.m_PublishedFileId);
		if (item != null)
			item.details.m_eResult = EResult.k_EResultNone;

		m_queryItems.Add(id);
	}

	/// <summary>
	/// Returns true only for IDs already confirmed this session. Otherwise it starts a check and
	/// returns false, so callers poll and see true once OnSteamUGCQueryUpToDateCheck has confirmed
	/// the mod.
	/// </summary>
	public bool IsModUpToDate(PublishedFileId_t fileId)
	{
		if (m_confirmedAsLatestVersionOfMod.Contains(fileId))
			return true;

		CheckWithSteamIfModIsUpToDate(fileId);
		return false;
	}

	/// <summary>
	/// Makes the next IsModUpToDate call for each mod ask Steam again.
	/// </summary>
	public void ClearConfirmedLatestVersionMods() => m_confirmedAsLatestVersionOfMod.Clear();

	private void CheckWithSteamIfModIsUpToDate(PublishedFileId_t fileId)
	{
		// Only one check runs at a time. A request made while one is active is dropped, and the
		// caller has to ask again.
		if (Callback_SteamUGCQueryUpToDateCheck.IsActive())
			return;

		UGCQueryHandle_t handle = SteamUGC.CreateQueryUGCDetailsRequest(new[] {fileId}, 1);
		// Cached responses are disallowed so the remote update time is current.
		SteamUGC.SetAllowCachedResponse(handle, 0);

		SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(handle);
		Callback_SteamUGCQueryUpToDateCheck.Set(call);
	}

	private void OnSteamUGCQueryUpToDateCheck(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		bool succeeded = result.m_eResult == EResult.k_EResultOK && bIOFailure == false;
		if (!succeeded)
			return;

		for (uint i = 0; i < result.m_unNumResultsReturned; ++i)
		{
			if (!SteamUGC.GetQueryUGCResult(result.m_handle, i, out var details))
			{
				Debug.LogError($"Failed to get UGC Query Result: {i}");
				continue;
			}

			if (details.m_eResult != EResult.k_EResultOK)
			{
				Debug.Log($"<color=red>Failed to get up to date query on mod {details.m_nPublishedFileId} due to reason {details.m_eResult}.</color>");
				continue;
			}

			// Get the date the mod was last updated locally
			if (SteamUGC.GetItemInstallInfo(details.m_nPublishedFileId, out ulong sizeOnDisk, out string folder, 512,
				out uint lastUpdateTimeLocal))
			{
				// Reached only when Steam returns local install info for the item; otherwise the
				// mod is neither confirmed nor updated.
				DateTimeOffset dateTimeURemote = DateTimeOffset.FromUnixTimeSeconds(details.m_rtimeUpdated);
				DateTimeOffset dateTimeULocal = DateTimeOffset.FromUnixTimeSeconds(lastUpdateTimeLocal);

				// Any difference in the two times counts as outdated. A high-priority download
				// starts unless one is already downloading or pending, and the mod stays
				// unconfirmed, so IsModUpToDate keeps returning false until a later check finds
				// equal times.
				if (lastUpdateTimeLocal != details.m_rtimeUpdated)
				{
					var curStates = (EItemState)SteamUGC.GetItemState(details.m_nPublishedFileId);
					if (!curStates.HasFlag(EItemState.k_EItemStateDownloading) && !curStates.HasFlag(EItemState.k_EItemStateDownloadPending))
					{
						Debug.Log($"<color=yellow>{details.m_nPublishedFileId} has a last Steam updated time of {details.m_rtimeUpdated} or {dateTimeURemote.DateTime.ToLocalTime()}.\nLocally it's {lastUpdateTimeLocal} or {dateTimeULocal.DateTime.ToLocalTime()}</color>");
						Debug.Log($"<color=red>Mod {details.m_nPublishedFileId} is outdated. Starting item update.</color>");
						DownloadItem(details.m_nPublishedFileId, true);
					}
				}
				else
				{
					Debug.Log($"<color=lime>Mod {details.m_nPublishedFileId} is up to date!</color>");
					m_confirmedAsLatestVersionOfMod.Add(details.m_nPublishedFileId);
				}
			}
		}
	}

	/// <summary>
	/// Checks membership of the subscribed list, not Steam's install state: an item added by
	/// Subscribe counts before it is downloaded.
	/// </summary>
	public bool IsItemInstalled(ulong publishedFileId)
		=> GetModIndexInActiveItems(new PublishedFileId_t(publishedFileId)) != -1;

	public bool IsItemTempInstalled(ulong publishedFileId)
		=> GetModIndexInTempActiveItems(new PublishedFileId_t(publishedFileId)) != -1;

	/// <summary>
	/// highPriority is true after a subscribe result and for outdated mods, and false for routine
	/// downloads. A failure to start is only logged.
	/// </summary>
	private void DownloadItem(PublishedFileId_t publishedFileId, bool highPriority)
	{
		bool success = SteamUGC.DownloadItem(publishedFileId, highPriority);
		if (!success)
			Debug.LogError(string.Format("Failed to start download for item: {0}", publishedFileId));
	}

	/// <summary>
	/// The item is added to m_activeItems before the request, so it is tracked and polled even if
	/// subscribing fails.
	/// </summary>
	public void Subscribe(PublishedFileId_t publishedFileId)
	{
		ActiveUGCItem item = AddActiveItem(publishedFileId);
		item.Subscribe(OnSubscribeResult);
	}

	/// <summary>
	/// Does nothing for IDs not in m_activeItems. The entry is removed only after Steam confirms
	/// the unsubscribe.
	/// </summary>
	public void UnSubscribe(PublishedFileId_t publishedFileId)
	{
		int idx = Array.FindIndex(m_activeItems, (item) => item.fileId == publishedFileId);
		if (idx != -1)
			m_activeItems[idx].UnSubscribe(OnUnSubscribeResult);
	}

	/// <summary>
	/// Fills the details for each returned item and starts its preview download. An item returned
	/// with an error keeps those error details, which makes DownloadItemIfNeeded skip it. The query
	/// handle is released on both success and failure.
	/// </summary>
	private void OnSteamUGCQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && bIOFailure == false)
		{
			for (uint i = 0; i < result.m_unNumResultsReturned; ++i)
			{
				if (SteamUGC.GetQueryUGCResult(result.m_handle, i, out SteamUGCDetails_t details))
				{
					ActiveUGCItem item = GetItemById(details.m_nPublishedFileId.m_PublishedFileId);

					if (item == null)
					{
						Debug.LogError("Active UGC item not found");
						continue;
					}

					item.details = details;

					if (item.details.m_eResult != EResult.k_EResultOK)
					{
						Debug.LogWarning($"<color=red>Couldn't download details of mod {item.fileId} for reason {item.details.m_eResult}.</color>");
						continue;
					}

					item.StartPreviewDownload();
				}
				else
				{
					Debug.LogError($"Failed to get UGC Query Result: {i}");
				}
			}
		}
		else
		{
			Debug.Log("Failed to Query UGC: " + result.m_eResult.ToString() + " bIOFailure: " + bIOFailure);
		}
		SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
	}

	/// <summary>
	/// Items this controller does not track lead TryInstallMod to show a failed-install message.
	/// </summary>
	private void OnItemInstalled(ItemInstalled_t result)
	{
		if (result.m_unAppID != SteamUtils.GetAppID())
			return;

		TryInstallMod(result.m_nPublishedFileId);
	}

	private void OnSubscribeResult(ActiveUGCItem item, RemoteStorageSubscribePublishedFileResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && bIOFailure == false)
		{
			Debug.Log("Successfully subscribed to workshop item, downloading newest version.");
			DownloadItem(item.fileId, true);
		}
	}

	private void OnUnSubscribeResult(ActiveUGCItem item, RemoteStorageUnsubscribePublishedFileResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && bIOFailure == false)
		{
			// The loaded mod is removed first, then the tracked entry.
			WorkshopController.Instance.RemoveMod(result.m_nPublishedFileId.m_PublishedFileId, true);
			RemoveActiveItem(result.m_nPublishedFileId);
		}
	}

	private void RemoveActiveItem(PublishedFileId_t publishedFileId_t)
	{
		int idx = Array.FindIndex(m_activeItems, (item) => item.fileId == publishedFileId_t);

		if (idx != -1)
			m_activeItems = (ActiveUGCItem[]) m_activeItems.DeleteElement(idx, typeof(ActiveUGCItem));
	}

	/// <summary>
	/// Adds a new item. For an item already installed, it instead resets the flags and starts a
	/// download. With installing false, the next Update sees the Installed state and queues the
	/// item again, so subscribing to an installed item reinstalls it.
	/// </summary>
	private ActiveUGCItem AddActiveItem(PublishedFileId_t publishedFileId_t, bool priority = false)
	{
		int idx = Array.FindIndex(m_activeItems, (item) => item.fileId == publishedFileId_t);

		if (idx == -1)
		{
			int length = m_activeItems.Length + 1;
			Array.Resize(ref m_activeItems, length);
			m_activeItems[length - 1] = new ActiveUGCItem(publishedFileId_t);
			return m_activeItems[length - 1];
		}
		else
		{
			// Redownload any installed items.
			if (m_activeItems[idx].installed && !m_activeItems[idx].installing)
			{
				m_activeItems[idx].installed = false;
				m_activeItems[idx].installing = false;
				DownloadItem(publishedFileId_t, priority);
			}

			return m_activeItems[idx];
		}
	}

	/// <summary>
	/// Same flow as AddActiveItem, for the temporary list; the caller gets the item back to track.
	/// </summary>
	public ActiveUGCItem AddTempActiveItem(PublishedFileId_t publishedFileId_t, bool priority = false)
	{
		int idx = GetModIndexInTempActiveItems(publishedFileId_t);

		if (idx == -1)
		{
			m_tempActiveItems.Add(new ActiveUGCItem(publishedFileId_t));
			return m_tempActiveItems.Last();
		}
		else
		{
			// Redownload any installed items.
			if (m_tempActiveItems[idx].installed && !m_tempActiveItems[idx].installing)
			{
				m_tempActiveItems[idx].installed = false;
				m_tempActiveItems[idx].installing = false;
				DownloadItem(publishedFileId_t, priority);
			}

			return m_tempActiveItems[idx];
		}
	}

	/// <summary>
	/// Each temp mod is removed from WorkshopController by the ID in its details, then the minigame
	/// list is refreshed, and only then is the list cleared.
	/// </summary>
	public void RemoveAllTempActiveItems()
	{
		Debug.Log("<color=lime>Removed temporary mods</color>");

		foreach (ActiveUGCItem item in m_tempActiveItems)
		{
			WorkshopController.Instance.RemoveMod(item.details.m_nPublishedFileId.m_PublishedFileId, false);
		}

		GameManager.UpdatePsuedoRandomMinigameList();

		m_tempActiveItems.Clear();
	}

	// Workshop item download callback
	private void OnDownloadItemResult(DownloadItemResult_t result)
	{
		// Results for other apps are ignored. A finished download goes to TryInstallMod, which
		// ignores items already queued or installed.
		if (result.m_unAppID != SteamUtils.GetAppID())
			return;

		if (result.m_eResult == EResult.k_EResultOK)
			TryInstallMod(result.m_nPublishedFileId);
		else
			Debug.LogError(string.Format("Download item failed: {0}", result.m_eResult));
	}

	/// <summary>
	/// Queues the ID without the flag checks that TryInstallMod makes. IDs of 256 or below are
	/// ignored.
	/// </summary>
	public void ReinstallMod(ulong fileId)
	{
		if (fileId > 256)
		{
			lock (m_modsToInstall)
				m_modsToInstall.Enqueue(new PublishedFileId_t(fileId));
		}
	}

	/// <summary>
	/// Runs on the install thread and loads the folder Steam reports. If the game left the menu or
	/// a mod became active during loading, the mod is removed on the main thread and queued again
	/// to be installed later.
	/// </summary>
	private void InstallMod(PublishedFileId_t fileId)
	{
		Debug.Log($"Installing Mod: {fileId}");

		var item = GetItemById(fileId.m_PublishedFileId);
		SteamUGC.GetItemInstallInfo(fileId, out ulong sizeOnDisk, out string folder, 512, out _);

		if (item != null)
		{
			var result = WorkshopController.Instance.AddModInBackground(folder);

			if (!CanInstallMods)
			{
				Debug.Log($"<color=orange>Removing this mod ({fileId.m_PublishedFileId}) because it was not installed in time to be prepared for play! A mod has started while this mod was being installed in the background</color>");
				GameManager.RunOnMainThread(() => { WorkshopController.Instance.RemoveMod(fileId.m_PublishedFileId, true); });
				ReinstallMod(fileId.m_PublishedFileId);
				return;
			}

			// Results pass through the locked list so that only Update, on the main thread,
			// touches the UI.
			lock (m_resultsToDisplay)
			{
				m_resultsToDisplay.Add(new ModInstallResult
				{
					m_result = result,
					m_item = item
				});	
			}
			
			// Flags are set only after the result is handed off. An ID without a tracked item is
			// not loaded and keeps no flags.
			item.installed = true;
			item.installing = false;

			// Marks ruleset data as changed when the installed mod is one of the active ruleset's
			// minigames.
			if (GameManager.RulesetManager.ActiveRuleset.Minigames.IsMinigameInRuleset(fileId.m_PublishedFileId))
				GameManager.RulesetManager.RulesetDataChanged = true;
		}
	}

	/// <summary>
	/// installing is set before the enqueue, so a second event for the same item in the meantime is
	/// ignored.
	/// </summary>
	private void TryInstallMod(PublishedFileId_t fileId)
	{
		ActiveUGCItem item = GetItemById(fileId.m_PublishedFileId);

		if (item != null)
		{
			if (!item.installed && !item.installing)
			{
				item.installing = true;

				lock (m_modsToInstall)
					m_modsToInstall.Enqueue(fileId);
			}
		}
		else
		{
			ShowInstallModMessage(ModLoadResult.Failed, null);
		}
	}

	private int GetModIndexInActiveItems(PublishedFileId_t fileId)
		=> Array.FindIndex(m_activeItems, (item) => item.fileId == fileId);

	private int GetModIndexInTempActiveItems(PublishedFileId_t fileId)
		=> m_tempActiveItems.FindIndex(t => t.fileId == fileId);

	private void ShowInstallModMessage(ModLoadResult modLoadResult, ActiveUGCItem item)
	{
		// Look backwards
		for (int i = m_installElements.Length - 1; i >= 0; --i)
		{
			// Slots are tried from the end of the array backwards, and the first unused one shows
			// the message.
			WorkshopInstallMessageElement element = m_installElements[i];

			if (!element.Used)
			{
				element.Show(modLoadResult, item);
				break;
			}
		}
	}

	private void OnRemoteStoragePublishedFileSubscribed(RemoteStoragePublishedFileSubscribed_t result)
	{
		if (result.m_nAppID != SteamUtils.GetAppID())
			return;
	}

	/// <summary>
	/// Starts publishing the editor's current mod. A mod with the default ID gets a new community
	/// item first; otherwise its existing item is updated. Does nothing when there is no current
	/// mod.
	/// </summary>
	public void PublishItem()
	{
		if (EditorSystem.Instance.CurrentMod != null)
		{
			ulong id = EditorSystem.Instance.CurrentMod.workshopItem.publishedFileId;
			
			if (id == ModWorkshopItem.DefaultWorkshopID)
			{
				SteamAPICall_t call = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
				Callback_CreateItem.Set(call);
			}
			else
				BeginUGCItemContentUpdate(new PublishedFileId_t(id));
		}
	}

	/// <summary>
	/// On success, the new ID is stored if the mod still has the default one, the mod is saved, and
	/// the update chain continues. A failure ends the chain and keeps the error for
	/// GetLastSubmittedItemResult.
	/// </summary>
	private void OnCreateItem(CreateItemResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK)
		{
			PummelMod mod = EditorSystem.Instance.CurrentMod;

			if (mod.workshopItem.publishedFileId == ModWorkshopItem.DefaultWorkshopID)
			{
				mod.workshopItem.publishedFileId = result.m_nPublishedFileId.m_PublishedFileId;
			}
			mod.DelayedSave();

			BeginUGCItemContentUpdate(result.m_nPublishedFileId);
		}
		else
		{
			m_lastSubmitItemResult = result.m_eResult;
		}
	}

	private void BeginUGCItemContentUpdate(PublishedFileId_t id)
	{
		// Download the current item info, then update
		UGCQueryHandle_t query = SteamUGC.CreateQueryUGCDetailsRequest(new[] { id }, 1);

		// Fetches the item's existing additional previews and metadata so SetUGCPreviewFiles can
		// compare them with the mod's.
		SteamUGC.SetReturnAdditionalPreviews(query, true);
		SteamUGC.SetReturnMetadata(query, true);

		SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(query);
		Debug.Log($"<color=orange>Sending update query for item {id.m_PublishedFileId}</color>");
		Callback_SteamUpdateUGCQuery.Set(call);
	}

	private void OnSteamUpdateUGCQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		// Needs at least one returned item, because SetUGCPreviewFiles reads result 0.
		// ItemUpdateInProgress is raised before the submit starts.
		bool succeeded = result.m_eResult == EResult.k_EResultOK
		                                                         && result.m_unNumResultsReturned > 0;

		if (succeeded)
		{
			ItemUpdateInProgress = true;

			SubmitItemUpdate(result.m_handle);
		}
		else
		{
			m_lastSubmitItemResult = result.m_eResult;
		}
	}

	/// <summary>
	/// Builds one update on m_currentUpdateHandle from the current mod's workshop data and sends
	/// it; OnSubmitItemUpdateResult receives the answer. The query handle is only read for existing
	/// previews.
	/// </summary>
	public void SubmitItemUpdate(UGCQueryHandle_t handle)
	{
		m_lastSubmitItemResult = EResult.k_EResultNone;

		PummelMod mod = EditorSystem.Instance.CurrentMod;

		ModWorkshopItem item = mod.workshopItem;
		m_currentUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), (PublishedFileId_t)item.publishedFileId);

		SteamUGC.SetItemTitle(m_currentUpdateHandle, item.title);
		SteamUGC.SetItemDescription(m_currentUpdateHandle, item.description);
		SteamUGC.SetItemUpdateLanguage(m_currentUpdateHandle, item.language);
		SteamUGC.SetItemMetadata(m_currentUpdateHandle, item.metaData);

		// The author's name, Steam ID and editing-lock state are serialized to JSON as item
		// metadata.
		ModUGCMetaData modUGCMetaData = new ModUGCMetaData()
		{
			AuthorName = SteamFriends.GetPersonaName(),
			AuthorID = SteamUser.GetSteamID().m_SteamID.ToString(),
			IsModUnlocked = mod.IsUnlockedForEditing()
		};

		string jsonString = JsonUtility.ToJson(modUGCMetaData);
		SteamUGC.SetItemMetadata(m_currentUpdateHandle, jsonString);

		SteamUGC.SetItemVisibility(m_currentUpdateHandle, item.visibility);
		SteamUGC.SetItemTags(m_currentUpdateHandle, item.tags);

		SetUGCPreviewFiles(handle, mod);

		// The whole mod folder is uploaded as the item content, with the path ending in a slash.
		SteamUGC.SetItemContent(m_currentUpdateHandle, mod.GetModPath() + "/");

		SteamAPICall_t call = SteamUGC.SubmitItemUpdate(m_currentUpdateHandle, item.changeNote);

		Callback_SubmitItemUpdateResult.Set(call);
	}

	/// <summary>
	/// Compares the mod's preview list with the item's current previews, applies the differences to
	/// the update, then sets the main preview.
	/// </summary>
	private void SetUGCPreviewFiles(UGCQueryHandle_t handle, PummelMod mod)
	{
		ModWorkshopItem item = mod.workshopItem;
		if (m_updatePreviewFiles)
		{
			var files = new List<SteamUGCPreviewFile>();
			uint numAdditionalPreviews = SteamUGC.GetQueryUGCNumAdditionalPreviews(handle, 0);

			// Get current preview files
			for (uint i = 0; i < numAdditionalPreviews; ++i)
			{
				SteamUGC.GetQueryUGCAdditionalPreview(handle, 0, i, out string pchURLOrVideoID, 256,
					out string pchOriginalFileName, 256, out EItemPreviewType type);
				files.Add(new SteamUGCPreviewFile(pchURLOrVideoID, pchOriginalFileName, (int)i, type));
			}

			// If current previews match any new ones, we don't need to do anything
			// If new files exist that weren't in current, add them
			// If current files do not exist any more, remove them
			for (int i = 0; i < item.previewFiles.Count; ++i)
			{
				// int.MaxValue marks no match, so the preview is added; otherwise idx is the
				// matched preview's Steam index and that preview is updated in place. Example:
				// with current previews A at 0 and B at 1 and a mod listing B and C, B is updated
				// at index 1, C is added, and A is left over and removed.
				int idx = int.MaxValue;

				// Do they exist?
				for (int p = files.Count - 1; p >= 0; --p)
				{
					// Images match on original file name, and videos on URL or video ID. A match
					// is removed from files so it cannot match twice and is not deleted later.
					if (files[p].type == item.previewFiles[i].type)
					{
						if (item.previewFiles[i].type == EItemPreviewType.k_EItemPreviewType_Image)
						{
							ModAsset modAsset = EditorSystem.Instance.GetAssetWithObject(item.previewFiles[i].Tex);

							if (modAsset != null && files[p].pchOriginalFileName == ((ModAssetExternal)modAsset).fileName)
							{
								idx = files[p].index;
								files.RemoveAt(p);
								break;
							}
						}
						else
						{
							if (item.previewFiles[i].type == EItemPreviewType.k_EItemPreviewType_YouTubeVideo)
							{
								if (item.previewFiles[i].path == files[p].pchURLOrVideoID)
								{
									idx = files[p].index;
									files.RemoveAt(p);
									break;
								}
							}
						}
					}
				}

				switch (item.previewFiles[i].type)
				{
					case EItemPreviewType.k_EItemPreviewType_Image:
						ModAsset imAsset = EditorSystem.Instance.GetAssetWithObject(item.previewFiles[i].Tex);
						// An image whose texture has no mod asset is skipped entirely.
						if (imAsset == null)
							continue;
						Debug.Log(mod.FullTexturesFolder + ((ModAssetExternal)imAsset).fileName);
						if (idx == int.MaxValue)
							SteamUGC.AddItemPreviewFile(m_currentUpdateHandle, mod.FullTexturesFolder + ((ModAssetExternal)imAsset).fileName,
								item.previewFiles[i].type);
						else
							SteamUGC.UpdateItemPreviewFile(m_currentUpdateHandle, (uint)idx, mod.FullTexturesFolder + ((ModAssetExternal)imAsset).fileName);

						break;

					case EItemPreviewType.k_EItemPreviewType_YouTubeVideo:
						// Empty video paths are skipped.
						if (item.previewFiles[i].path != null && item.previewFiles[i].path != "")
						{
							if (idx == int.MaxValue)
								SteamUGC.AddItemPreviewVideo(m_currentUpdateHandle,
									item.previewFiles[i].path);
							else
								SteamUGC.UpdateItemPreviewVideo(m_currentUpdateHandle, (uint)idx,
									item.previewFiles[i].path);
						}

						break;
				}
			}

			// Anything still in files is not in the mod's list and is removed by its original
			// index.
			while (files.Count > 0)
			{
				SteamUGC.RemoveItemPreview(m_currentUpdateHandle, (uint)files[0].index);
				files.RemoveAt(0);
			}
		}

		// The main preview falls back to Preview.jpg in the data folder when PreviewImage has no
		// asset. This runs even when additional previews are not updated.
		string previewFile = Path.Combine(mod.FullDataFolder, "Preview.jpg");
		ModAsset asset = EditorSystem.Instance.GetAssetWithObject(item.PreviewImage);
		if (asset != null)
			previewFile = Path.Combine(mod.FullTexturesFolder, ((ModAssetExternal)asset).fileName);

		Debug.Log(previewFile);
		Debug.LogWarning("Set preview image to: " + previewFile);
		SteamUGC.SetItemPreview(m_currentUpdateHandle, previewFile);
	}

	/// <summary>
	/// On success the current user is subscribed to the item, so it is tracked and downloaded like
	/// other mods, and its page opens in the overlay. ItemUpdateInProgress is cleared either way.
	/// </summary>
	private void OnSubmitItemUpdateResult(SubmitItemUpdateResult_t result, bool bIOFailure)
	{
		Debug.Log("OnSubmitItemupdateResult" + result.m_eResult);

		if (result.m_eResult == EResult.k_EResultOK)
		{
			Subscribe(result.m_nPublishedFileId);

			SteamFriends.ActivateGameOverlayToWebPage(
				$"steam://url/CommunityFilePage/{result.m_nPublishedFileId.ToString()}",
				EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);

			OnSuccessfulWorkshopPublish?.Invoke();
		}
		else
		{
			m_lastSubmitItemResult = result.m_eResult;
		}

		this.ItemUpdateInProgress = false;
	}

	/// <summary>
	/// Maps each status to the start of a 0.2-wide band and adds the byte fraction inside it.
	/// Example: uploading content starts at 0.4, and 50 of 200 bytes adds 0.25 × 0.2, giving 0.45.
	/// </summary>
	public void GetItemUpdateProgress(out bool active, out EItemUpdateStatus status, out float progress)
	{
		active = ItemUpdateInProgress;

		if (ItemUpdateInProgress)
		{
			status = SteamUGC.GetItemUpdateProgress(m_currentUpdateHandle, out ulong bytesProcessed, out ulong totalBytes);

			float p0 = 0f;
			switch (status)
			{
				case EItemUpdateStatus.k_EItemUpdateStatusInvalid:
					p0 = 1f;
					break;
				case EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig:
					p0 = 0f;
					break;
				case EItemUpdateStatus.k_EItemUpdateStatusPreparingContent:
					p0 = 0.2f;
					break;
				case EItemUpdateStatus.k_EItemUpdateStatusUploadingContent:
					p0 = 0.4f;
					break;
				case EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile:
					p0 = 0.6f;
					break;
				case EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges:
					p0 = 0.8f;
					break;
			}

			float p1 = (float)bytesProcessed / totalBytes;

			// Zero counts give 0 rather than NaN or infinity, so progress stays at the start of
			// the band.
			if (bytesProcessed == 0 || totalBytes == 0 || p1 == float.PositiveInfinity || p1 == float.NegativeInfinity)
				p1 = 0f;

			progress = p0 + (p1 * 0.2f);
		}
		else
		{
			status = EItemUpdateStatus.k_EItemUpdateStatusInvalid;
			progress = 0f;
		}
	}

	/// <summary>
	/// Cancels any pending hide and running tween, shows the bar at full alpha and slides it to
	/// m_showPos over 0.3 seconds.
	/// </summary>
	private void ShowPopup()
	{
		m_isPopupVisible = true;

		if (m_delayedCall != null)
		{
			LeanTween.cancel(m_delayedCall.uniqueId);
			m_delayedCall = null;
		}

		LeanTween.cancel(progressBarParent);

		canvasGroup.alpha = 1f;
		LeanTween.moveLocal(progressBarParent, m_showPos, 0.3f).setEase(LeanTweenType.easeInOutExpo);
	}

	/// <summary>
	/// Waits 1.4 seconds, then slides the bar to m_hiddenPos over 0.3 seconds and sets alpha to
	/// zero at the end. A ShowPopup call during that wait cancels the hide.
	/// </summary>
	private void HidePopup()
	{
		m_isPopupVisible = false;

		if (m_delayedCall != null)
		{
			LeanTween.cancel(m_delayedCall.uniqueId);
			m_delayedCall = null;
		}

		LeanTween.cancel(progressBarParent);

		m_delayedCall = LeanTween.delayedCall(1.4f, new Action(() =>
		{
			LeanTween.cancel(progressBarParent);

			LeanTween.moveLocal(progressBarParent, m_hiddenPos, 0.3f).setEase(LeanTweenType.easeInOutExpo)
				.setOnComplete(() => { canvasGroup.alpha = 0f; });
		}));
	}
}
