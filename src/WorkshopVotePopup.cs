/*
 * Decides whether to ask the player to rate a Steam Workshop board or minigame, and runs the
 * popup's lifetime. Game-flow events and the return to the main menu build a PopupContents and
 * skip ids in the static session list. For the rest, it asks Steam for the player's existing vote
 * and polls m_voteResultForCurrentItem until Steam answers or five seconds pass. Only an item with
 * no vote is shown, and it counts down ten real-time seconds unless a vote is submitted. Steam's
 * vote reply raises OnVoteUp or OnVoteDown, then HidePopup raises OnHidePopup and HideWindow hides
 * the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class WorkshopVotePopup : MonoBehaviour
{
	public event Action OnShowPopup;
	public event Action OnHidePopup;
	public event Action OnVoteUp;
	public event Action OnVoteDown;
	/// <summary>
	/// Single slot shared by every vote query: NotQueried means no reply yet, and OnGotVoteResult
	/// and DisplayPopup put it back to NotQueried after use.
	/// </summary>
	private VoteQueryResult m_voteResultForCurrentItem = VoteQueryResult.NotQueried;

	private MainMenuWindow m_mainMenuWindow;

	/// <summary>
	/// m_remainingDisplayTime counts down from this in real time, and zero means no countdown is
	/// running.
	/// </summary>
	private const float m_secondsToDisplayPopup = 10.0f;
	private float m_remainingDisplayTime = 0.0f;

	private PopupContents m_currentPopupContents;

	private CallResult<GetUserItemVoteResult_t> CallResult_UserItemVote;
	private CallResult<SetUserItemVoteResult_t> CallResult_SetUserItemVote;

	/// <summary>
	/// Set by the first button press and cleared when HidePopup starts; while set, Update freezes
	/// the countdown and further presses are ignored.
	/// </summary>
	private bool m_hasSubmittedAVote;

	private void OnEnable()
	{
		GameBoardController.OnExitMinigame += TryDisplayPopup;
		GameBoardController.OnEndBoardGame += TryDisplayPopup;
		MainMenuSceneController.OnEnterMainMenu += ReturnedToMainMenu;
	}

	private void OnDisable()
	{
		GameBoardController.OnExitMinigame -= TryDisplayPopup;
		GameBoardController.OnEndBoardGame -= TryDisplayPopup;
		MainMenuSceneController.OnEnterMainMenu -= ReturnedToMainMenu;
	}

	private void Awake()
	{
		m_mainMenuWindow = GetComponent<MainMenuWindow>();

		// Created once here, these route Steam's asynchronous replies to UpdateVoteResultStatus
		// and OnVotedResult; each later Set call points one at a new request.
		CallResult_UserItemVote = CallResult<GetUserItemVoteResult_t>.Create(UpdateVoteResultStatus);
		CallResult_SetUserItemVote = CallResult<SetUserItemVoteResult_t>.Create(OnVotedResult);
	}
	
	private void VoteOnItem(ulong publishedFileId, bool votedUp)
	{
		SteamAPICall_t setItemVoteResult = SteamUGC.SetUserItemVote(new PublishedFileId_t(publishedFileId), votedUp);
		CallResult_SetUserItemVote.Set(setItemVoteResult);
	}

	private void OnVotedResult(SetUserItemVoteResult_t result, bool bIOFailure)
	{
		if (result.m_bVoteUp)
		{
			OnVoteUp?.Invoke();
		}
		else
		{
			OnVoteDown?.Invoke();
		}
		// Waits one real second before hiding, leaving the vote feedback raised above on screen
		// meanwhile.
		StartCoroutine(HidePopup(1.0f));
	}

	private void QuerySteamForVoteResult(ulong publishedFileId)
	{
		SteamAPICall_t getVoteResult = SteamUGC.GetUserItemVote(new PublishedFileId_t(publishedFileId));
		CallResult_UserItemVote.Set(getVoteResult);
	}

	private void UpdateVoteResultStatus(GetUserItemVoteResult_t result, bool bIOFailure)
	{
		// Either vote direction counts as already voted. Any reply moves the slot off NotQueried,
		// even one with neither flag set, which ends the polling loop in GetVoteResultFromSteam.
		m_voteResultForCurrentItem = result.m_bVotedUp || result.m_bVotedDown ? VoteQueryResult.AlreadyVoted : VoteQueryResult.NotVoted;
	}

	private void Update()
	{
		if (m_hasSubmittedAVote)
		{
			return;
		}
		
		if (m_remainingDisplayTime > 0.0f)
		{
			// Unscaled time keeps the countdown running even when Time.timeScale is changed or
			// zero.
			m_remainingDisplayTime -= Time.unscaledDeltaTime;
			if (m_remainingDisplayTime <= 0.0f)
			{
				StartCoroutine(HidePopup(0.0f));
			}
		}
	}

	private IEnumerator HidePopup(float delaySeconds)
	{
		// Zeroing the timer first keeps Update from starting a second hide during the delay, and
		// clearing the flag lets button presses act again.
		m_hasSubmittedAVote = false;
		m_remainingDisplayTime = 0.0f;
		yield return new WaitForSecondsRealtime(delaySeconds);
		OnHidePopup?.Invoke();
		// The 0.3 second wait equals the slide-off tween length in WorkshopVotePopupUI, so the
		// window state changes once the slide ends.
		StartCoroutine(HideWindow(0.3f));
	}

	private IEnumerator HideWindow(float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		m_mainMenuWindow.SetState(MainMenuWindowState.Hidden);
	}
	
	private void ReturnedToMainMenu()
	{
		// The current board takes priority; the minigame is checked only when CurMap is null or
		// not a workshop map.
		if (GameManager.CurMap != null && GameManager.CurMap.IsWorkshopNotInternal)
		{
			PopupContents contents = new PopupContents(
				GameManager.CurMap.publishedFileId, 
				GameManager.CurMap.mapName, 
				GameManager.CurMap.previewImage);
			TryDisplayPopup(contents);
		}
		else if (GameManager.CurrentMinigameDef != null && GameManager.CurrentMinigameDef.IsWorkshopNotInternal)
		{
			// Only minigames whose MinigameID is above 256 get a popup;
			// TryDisplayPopup(MinigameDefinition) applies the same test.
			if (GameManager.CurrentMinigameDef.MinigameID > 256)
			{
				PopupContents contents = new PopupContents(
					GameManager.CurrentMinigameDef.publishedFileId, 
					GameManager.CurrentMinigameDef.minigameName, 
					GameManager.CurrentMinigameDef.screenshotTexture);
				TryDisplayPopup(contents);
			}
		}
	}

	private void TryDisplayPopup(MapDetails mapDetails)
	{
		if (mapDetails != null && mapDetails.IsWorkshopNotInternal)
		{
			PopupContents contents = new PopupContents(
				mapDetails.publishedFileId, 
				mapDetails.mapName, 
				mapDetails.previewImage);
			TryDisplayPopup(contents);
		}
	}

	private void TryDisplayPopup(MinigameDefinition minigameDefinition)
	{
		if (minigameDefinition != null && minigameDefinition.IsWorkshopNotInternal)
		{
			bool isModdedMinigame = minigameDefinition.MinigameID > 256;
			if (isModdedMinigame)
			{
				PopupContents contents = new PopupContents(
					minigameDefinition.publishedFileId, 
					minigameDefinition.minigameName,
					minigameDefinition.screenshotTexture);
				TryDisplayPopup(contents);
			}
		}
	}

	/// <summary>
	/// Static, so every popup instance shares it and nothing here clears it; an id can be added
	/// twice, which Contains tolerates.
	/// </summary>
	private static readonly List<ulong> m_alreadyVotedOnThisSession = new List<ulong>();

	private IEnumerator GetVoteResultFromSteam(Action<PopupContents> callback, PopupContents contents)
	{
		// If Steam has not replied within five real seconds, the callback still runs with the slot
		// at NotQueried.
		float timeoutTimer = 5.0f;
		QuerySteamForVoteResult(contents.GetPublishedFileId());
		while (m_voteResultForCurrentItem == VoteQueryResult.NotQueried && timeoutTimer > 0.0f)
		{
			timeoutTimer -= Time.unscaledDeltaTime;
			yield return null;
		}
		callback?.Invoke(contents);
	}

	private void TryDisplayPopup(PopupContents contents)
	{
		if (!m_alreadyVotedOnThisSession.Contains(contents.GetPublishedFileId()))
		{
			StartCoroutine(GetVoteResultFromSteam(OnGotVoteResult, contents));
		}
	}

	private void OnGotVoteResult(PopupContents contents)
	{
		// A NotQueried slot here means the query timed out; neither branch runs, so the item is
		// queried again on a later trigger.
		if (m_voteResultForCurrentItem == VoteQueryResult.AlreadyVoted)
		{
			//If they vote for it in any other session, don't display this for the rest of this session anyway.
			m_alreadyVotedOnThisSession.Add(contents.GetPublishedFileId());
		}
		else if (m_voteResultForCurrentItem == VoteQueryResult.NotVoted)
		{
			DisplayPopup(contents);
		}
		m_voteResultForCurrentItem = VoteQueryResult.NotQueried;
	}
	
	private void DisplayPopup(PopupContents contents)
	{
		m_voteResultForCurrentItem = VoteQueryResult.NotQueried;
		m_mainMenuWindow.SetState(MainMenuWindowState.Visible);
		m_remainingDisplayTime = m_secondsToDisplayPopup;
		m_currentPopupContents = contents;
		OnShowPopup?.Invoke();
	}

	public void HandleButtonPress(MainMenuButtonEventType eventType)
	{
		if (m_hasSubmittedAVote)
		{
			return;
		}

		//Toggles to prevent spamming button for lag or animation abuse.
		m_hasSubmittedAVote = true;
		

		//Stores publishedID to not display popup again during this session if they have voted earlier before.
		m_alreadyVotedOnThisSession.Add(m_currentPopupContents.GetPublishedFileId());
			

		// The id was recorded above for all three buttons, so closing also suppresses the popup
		// for that item for the rest of the session.
		if (eventType == MainMenuButtonEventType.VoteUpWorkshopPopup)
		{
			Debug.Log("Rated up item!");
			VoteOnItem(m_currentPopupContents.GetPublishedFileId(), true);
		}
		else if (eventType == MainMenuButtonEventType.VoteDownWorkshopPopup)
		{
			Debug.Log("Rated down item");
			VoteOnItem(m_currentPopupContents.GetPublishedFileId(), false);
		}
		else if (eventType == MainMenuButtonEventType.ExitWorkshopPopup)
		{
			Debug.Log("Closing popup");
			StartCoroutine(HidePopup(0.0f));
		}
	}

	public float GetNormalizedTimeRemaining()
	{
		// Ratio from 1 down to 0, e.g. 4 seconds left gives 4 / 10 = 0.4; WorkshopVotePopupUI
		// draws it as the timer fill.
		return m_remainingDisplayTime / m_secondsToDisplayPopup;
	}

	public string GetModTitle()
	{
		return m_currentPopupContents.GetName();
	}

	public Texture2D GetModPreviewImage()
	{
		return m_currentPopupContents.GetPreviewImage();
	}

	//Editor/Test functions!
	
	[ContextMenu("Display Minigame Popup")]
	public void DebugDisplayMinigamePopup()
	{
		// Editor test entries call DisplayPopup directly, skipping the session list and the Steam
		// vote query; with no current minigame a sample entry with id 256 and no image is shown.
		if (GameManager.CurrentMinigameDef == null)
		{
			PopupContents contents = new PopupContents(256L, "Example Minigame Name");
			DisplayPopup(contents);
			return;
		}
		
		PopupContents currentMinigameContent = new PopupContents(
			GameManager.CurrentMinigameDef.publishedFileId, 
			GameManager.CurrentMinigameDef.minigameName, 
			GameManager.CurrentMinigameDef.screenshotTexture);
		DisplayPopup(currentMinigameContent);
	}

	[ContextMenu("Display Board Popup")]
	public void DebugDisplayBoardPopup()
	{
		if (GameManager.CurMap == null)
		{
			PopupContents contents = new PopupContents(256L, "Example Board Name");
			DisplayPopup(contents);
			return;
		}
		
		PopupContents currentMapContents = new PopupContents(
			GameManager.CurMap.publishedFileId, 
			GameManager.CurMap.mapName, 
			GameManager.CurMap.previewImage);
		DisplayPopup(currentMapContents);
	}
	
	/// <summary>
	/// Immutable snapshot of what the popup shows and which Workshop id a vote goes to; the preview
	/// image may be null.
	/// </summary>
	readonly struct PopupContents
	{
		public PopupContents(ulong publishedFileId, string name, Texture2D previewImage = null)
		{
			m_previewImage = previewImage;
			m_name = name;
			m_publishedFileId = publishedFileId;
		}

		public ulong GetPublishedFileId()
		{
			return m_publishedFileId;
		}

		public string GetName()
		{
			return m_name;
		}

		public Texture2D GetPreviewImage()
		{
			return m_previewImage;
		}
		
		readonly ulong m_publishedFileId;
		readonly string m_name;
		readonly Texture2D m_previewImage;
	}
	
	enum VoteQueryResult
	{
		AlreadyVoted = -1,
		NotQueried,
		NotVoted,
	}
}
