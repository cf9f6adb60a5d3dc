/*
 * Shows a warning panel while this machine hosts a non-local board game on a workshop map whose
 * Steam visibility is private or friends-only. Update checks these conditions every frame. When
 * the map's published file ID changes, it resets the visibility to public and starts an
 * asynchronous Steam UGC details query. The query's callback later writes m_visibility, which
 * Update reads to pick the localized warning term and show or hide the panel.
 */
using I2.Loc;
using Rewired;
using Steamworks;
using UnityEngine;
using WELLAVIO.Net;

public class ModVisibilityWarningUI : MonoBehaviour
{
	private void Update()
	{
		bool active = false;
		if (NetSystem.IsServer && !NetGameServer.IsLocal && GameManager.partyGameMode == PartyGameMode.BoardGame && GameManager.CurMap != null && GameManager.CurMap.IsWorkshopNotInternal)
		{
			if (this.m_lastCheckedModId != GameManager.CurMap.publishedFileId)
			{
				// Assume public until Steam answers, so the warning stays hidden for a newly
				// loaded map until its real visibility is known.
				this.m_visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
				this.GetModDetailsFromSteam(GameManager.CurMap.publishedFileId);
				// The ID is recorded as soon as the request is sent, so each map triggers only one
				// query per change, even if that query fails.
				this.m_lastCheckedModId = GameManager.CurMap.publishedFileId;
			}
			if (this.m_visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly)
			{
				this.m_warningTextLocalize.SetTerm(this.m_friendsOnlyVisibilityTranslationString);
				active = true;
			}
			else if (this.m_visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate)
			{
				this.m_warningTextLocalize.SetTerm(this.m_privateVisibilityTranslationString);
				active = true;
			}
		}
		// The panel is hidden whenever any hosting condition fails or the visibility is public.
		this.m_contentUI.SetActive(active);
	}

	private void GetModDetailsFromSteam(ulong publishedFileId)
	{
		UGCQueryHandle_t ugcqueryHandle_t = SteamUGC.CreateQueryUGCDetailsRequest(new PublishedFileId_t[]
		{
			new PublishedFileId_t(publishedFileId)
		}, 1U);
		this.CallResult_SteamUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(new CallResult<SteamUGCQueryCompleted_t>.APIDispatchDelegate(this.OnSteamUGCQueryCheckFileSizeForPublished));
		this.CallResult_SteamUGCQuery.Set(SteamUGC.SendQueryUGCRequest(ugcqueryHandle_t), null);
		SteamUGC.ReleaseQueryUGCRequest(ugcqueryHandle_t);
	}

	private void OnSteamUGCQueryCheckFileSizeForPublished(SteamUGCQueryCompleted_t result, bool bIOFailure)
	{
		SteamUGCDetails_t steamUGCDetails_t;
		// Only result index 0 is read, since exactly one ID was requested. Any other outcome
		// resets the visibility to public, which hides the warning.
		if (result.m_eResult == EResult.k_EResultOK && result.m_unNumResultsReturned >= 1U && SteamUGC.GetQueryUGCResult(result.m_handle, 0U, out steamUGCDetails_t))
		{
			this.m_visibility = steamUGCDetails_t.m_eVisibility;
			return;
		}
		this.m_visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
	}

	[SerializeField]
	private GameObject m_contentUI;

	[SerializeField]
	private Localize m_warningTextLocalize;

	private readonly string m_privateVisibilityTranslationString = "VisibilityPrivateModWarning";

	private readonly string m_friendsOnlyVisibilityTranslationString = "VisibilityFriendOnlyModWarning";

	private ulong m_lastCheckedModId;

	protected CallResult<SteamUGCQueryCompleted_t> CallResult_SteamUGCQuery;

	private ERemoteStoragePublishedFileVisibility m_visibility;
}
