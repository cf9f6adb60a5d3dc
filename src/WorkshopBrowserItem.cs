/*
 * Shows one Steam Workshop item in a browser list and handles subscribing, voting, favouriting,
 * opening its page and deleting. Setup fills the labels, picks a mod-type icon from the tags,
 * reads subscription and favourite state, and starts two Steam calls whose results arrive later
 * through CallResult handlers: the user's current vote and the preview download. The downloaded
 * preview replaces the default icon and drops into place with a bounce tween. Votes, subscription
 * and favourite state are changed locally at the same moment their requests are sent.
 */
using System;
using System.Linq;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopBrowserItem : MonoBehaviour
{
	/// <summary>
	/// Steam gives an empty or "[unknown]" name for a persona it has not cached yet. LoadName is
	/// used in that case, and the unresolved value comes back to Setup, which then falls back to
	/// the metadata author.
	/// </summary>
	private string GetAuthorNameFromSteamID(CSteamID steamID)
	{
		string personaName = SteamFriends.GetFriendPersonaName(steamID);
		if (personaName == "" || personaName == "[unknown]")
		{
			personaName = this.LoadName(steamID, personaName);
		}
		return personaName;
	}

	/// <summary>
	/// Returns steamUsername unchanged right away. The registered persona-change callback runs
	/// later and, for a matching Steam ID, re-reads the name into the captured variable,
	/// registering another callback if the name is still empty or "[unknown]".
	/// </summary>
	private string LoadName(CSteamID steamID, string steamUsername)
	{
		Callback<PersonaStateChange_t>.Create(delegate(PersonaStateChange_t cb)
		{
			if (steamID == (CSteamID)cb.m_ulSteamID)
			{
				steamUsername = SteamFriends.GetFriendPersonaName(steamID);
				if (steamUsername == "" || steamUsername == "[unknown]")
				{
					steamUsername = this.LoadName(steamID, steamUsername);
				}
			}
		});
		return steamUsername;
	}

	public void Setup(SteamUGCDetails_t details, ModUGCMetaData metaData, int index)
	{
		// A details struct with a non-OK result changes nothing, so whatever was shown before
		// stays.
		if (details.m_eResult != EResult.k_EResultOK)
		{
			return;
		}
		this.details = details;
		string authorName = this.GetAuthorNameFromSteamID((CSteamID)details.m_ulSteamIDOwner);
		if (authorName == "" || authorName == "[unknown]")
		{
			// An unresolved name falls back to the metadata's author, or to a generic credit when
			// there is no metadata.
			authorName = ((metaData == null) ? "By a talented user" : ("By " + metaData.AuthorName));
		}
		else
		{
			authorName = "By " + authorName;
		}
		this.m_authorName.text = authorName;
		this.m_title.text = details.m_rgchTitle;
		this.m_descriptionText.text = details.m_rgchDescription;
		this.qualityMark.enabled = details.m_bAcceptedForUse;
		// Alternates row backgrounds: an odd index such as 3 gets bgCol1 and an even index gets
		// bgCol2.
		this.backgroundImage.color = ((index % 2 == 1) ? this.bgCol1 : this.bgCol2);
		this.votesDown = details.m_unVotesDown;
		this.votesUp = details.m_unVotesUp;
		// Setup can run again on the same object. The last item's downloaded texture is destroyed
		// first, and the square default icon shows until the new preview arrives.
		this.ReleasePreviousTexture();
		this.preview.texture = this.m_defaultPreviewIcon;
		this.previewTransform.sizeDelta = WorkshopBrowserItem.m_previewImageDefaultSize;
		this.UpdateVoteCounts();
		// Tags are split on commas without trimming, so matching is exact. The first hit in the
		// order Item, Board, BoardSpace, Minigame wins, and an item with none of these tags counts
		// as Item.
		string[] tags = details.m_rgchTags.Split(',', StringSplitOptions.None);
		PummelModType modType = PummelModType.Item;
		if (tags.Contains(PummelModType.Item.ToString()))
		{
			modType = PummelModType.Item;
		}
		else if (tags.Contains(PummelModType.Board.ToString()))
		{
			modType = PummelModType.Board;
		}
		else if (tags.Contains(PummelModType.BoardSpace.ToString()))
		{
			modType = PummelModType.BoardSpace;
		}
		else if (tags.Contains(PummelModType.Minigame.ToString()))
		{
			modType = PummelModType.Minigame;
		}
		// Only the minigame and board cases set a colour. The item and board-space cases leave the
		// image colour unchanged.
		switch (modType)
		{
		case PummelModType.Item:
			this.modTypeIcon.sprite = this.itemIcon;
			break;
		case PummelModType.Minigame:
			this.modTypeIcon.sprite = this.minigameIcon;
			this.modTypeIcon.color = this.minigameCol;
			break;
		case PummelModType.Board:
			this.modTypeIcon.sprite = this.boardMapIcon;
			this.modTypeIcon.color = this.boardCol;
			break;
		case PummelModType.BoardSpace:
			this.modTypeIcon.sprite = this.boardSpaceIcon;
			break;
		}
		EItemState itemState = (EItemState)SteamUGC.GetItemState(details.m_nPublishedFileId);
		// GetItemState returns bit flags. Only the subscribed bit is tested, so an item that is
		// also installed or downloading still counts as subscribed.
		bool subscribed = (itemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed;
		this.SetSubscribed(subscribed);
		this.favorited = WorkshopUIController.Instance.IsFavourited(details.m_nPublishedFileId);
		this.SetFavorite();
		// Each CallResult is created once per component and reused. Calling Set again replaces the
		// call it was waiting on, so a reused row only receives results for its latest Setup.
		if (this.Callback_DownloadPreviewResult == null)
		{
			this.Callback_DownloadPreviewResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create(new CallResult<RemoteStorageDownloadUGCResult_t>.APIDispatchDelegate(this.OnDownloadPreviewResult));
		}
		if (this.Callback_GetUserItemResult == null)
		{
			this.Callback_GetUserItemResult = CallResult<GetUserItemVoteResult_t>.Create(new CallResult<GetUserItemVoteResult_t>.APIDispatchDelegate(this.GetUserItemVoteResult));
		}
		if (this.Callback_DeleteItemResult == null)
		{
			this.Callback_DeleteItemResult = CallResult<DeleteItemResult_t>.Create(new CallResult<DeleteItemResult_t>.APIDispatchDelegate(this.DeleteUserItem));
		}
		if (this.Callback_SetUserItemVoteResult == null)
		{
			this.Callback_SetUserItemVoteResult = CallResult<SetUserItemVoteResult_t>.Create(new CallResult<SetUserItemVoteResult_t>.APIDispatchDelegate(this.SetUserItemVoteResult));
		}
		SteamAPICall_t voteCall = SteamUGC.GetUserItemVote(details.m_nPublishedFileId);
		this.Callback_GetUserItemResult.Set(voteCall, null);
		SteamAPICall_t downloadCall = SteamRemoteStorage.UGCDownload(details.m_hPreviewFile, 0U);
		this.Callback_DownloadPreviewResult.Set(downloadCall, null);
		// Cancels the tweens of an earlier preview and puts the image back at its offset 70 units
		// up, so the drop-in plays again when the new result arrives.
		if (this.delayTween != null)
		{
			LeanTween.cancel(this.delayTween.uniqueId);
			this.delayTween = null;
		}
		if (this.moveTween != null)
		{
			LeanTween.cancel(this.moveTween.uniqueId);
			this.moveTween = null;
		}
		LeanTween.cancel(this.previewTransform.gameObject);
		this.previewTransform.anchoredPosition = new Vector2(0f, 70f);
	}

	/// <summary>
	/// Builds the item's community page address from its published file id and opens it in the
	/// Steam overlay.
	/// </summary>
	public void OpenModInSteamOverlay()
	{
		string url = "steam://url/CommunityFilePage/";
		PublishedFileId_t fileId = this.details.m_nPublishedFileId;
		SteamFriends.ActivateGameOverlayToWebPage(url + fileId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}

	/// <summary>
	/// Stores the user's existing vote so the icons and buttons match it. On failure the flags keep
	/// their previous values and the error is logged.
	/// </summary>
	private void GetUserItemVoteResult(GetUserItemVoteResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && !bIOFailure)
		{
			this.votedDown = result.m_bVotedDown;
			this.votedUp = result.m_bVotedUp;
			this.UpdateVoteIcons();
			return;
		}
		Debug.LogError("User Item Vote Failed: " + result.m_eResult.ToString() + " IOFailure: " + bIOFailure.ToString());
	}

	public void SetUserItemVoteResult(SetUserItemVoteResult_t result, bool bIOFailure)
	{
	}

	/// <summary>
	/// The button for the direction already voted is disabled, so the user can switch a vote but
	/// not repeat it.
	/// </summary>
	private void UpdateVoteIcons()
	{
		this.thumbsDown.color = (this.votedDown ? this.downVoteCol : this.neutralColor);
		this.thumbsUp.color = (this.votedUp ? this.upVoteCol : this.neutralColor);
		this.upVoteBtn.interactable = !this.votedUp;
		this.downVoteBtn.interactable = !this.votedDown;
	}

	private void UpdateVoteCounts()
	{
		this.downVotes.text = this.votesDown.ToString();
		this.upVotes.text = this.votesUp.ToString();
	}

	/// <summary>
	/// On success, one UGCRead reads the whole file and closes the handle. LoadImage then replaces
	/// the 1×1 placeholder with the decoded image, which is passed to ResizeTool.Resize at 192 by
	/// 108 and compressed before the old texture is released. A real preview gets the wide 124×70
	/// frame, and a failure restores the default icon in the square 70×70 frame.
	/// </summary>
	private void OnDownloadPreviewResult(RemoteStorageDownloadUGCResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && !bIOFailure)
		{
			byte[] data = new byte[result.m_nSizeInBytes];
			SteamRemoteStorage.UGCRead(result.m_hFile, data, result.m_nSizeInBytes, 0U, EUGCReadAction.k_EUGCRead_Close);
			Texture2D texture = new Texture2D(1, 1);
			texture.name = "Workshop Browser Item Preview Image";
			texture.LoadImage(data);
			ResizeTool.Resize(texture, 192, 108, true, FilterMode.Bilinear);
			texture.Compress(false);
			this.ReleasePreviousTexture();
			this.preview.texture = texture;
			this.previewTransform.sizeDelta = WorkshopBrowserItem.m_previewImageWideSize;
		}
		else
		{
			this.ReleasePreviousTexture();
			this.preview.texture = this.m_defaultPreviewIcon;
			this.previewTransform.sizeDelta = WorkshopBrowserItem.m_previewImageDefaultSize;
		}
		// Success and failure both end with the preview dropping from its offset to the local
		// origin with a bounce over half a second. A random delay of 0 to 0.1 seconds comes first,
		// so rows loaded together land at slightly different times. Each tween field is cleared
		// when its stage ends, so Setup only cancels tweens that are still pending.
		this.delayTween = LeanTween.delayedCall(UnityEngine.Random.Range(0f, 0.1f), delegate()
		{
			this.moveTween = LeanTween.moveLocal(this.previewTransform.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(delegate()
			{
				this.moveTween = null;
			});
			this.delayTween = null;
		});
	}

	/// <summary>
	/// Destroys the shown texture unless it is the shared default icon asset or missing. Textures
	/// created with new are not freed with the object, so this is their only release.
	/// </summary>
	private void ReleasePreviousTexture()
	{
		if (this.preview.texture != this.m_defaultPreviewIcon && this.preview.texture != null)
		{
			UnityEngine.Object.Destroy(this.preview.texture);
			this.preview.texture = null;
		}
	}

	/// <summary>
	/// Sets the flag, the localized label and the button's animator controller: green when
	/// subscribed, grey otherwise.
	/// </summary>
	private void SetSubscribed(bool subscribed)
	{
		this.isSubscribed = subscribed;
		this.subscribeBtnText.text = (subscribed ? LocalizationManager.GetTranslation("Subscribed", true, 0, true, false, null, null, true) : LocalizationManager.GetTranslation("Subscribe", true, 0, true, false, null, null, true));
		this.subscribeBtnAnimator.runtimeAnimatorController = (subscribed ? this.greenController : this.greyController);
	}

	/// <summary>
	/// Asks WorkshopUIController to subscribe or unsubscribe, then flips the local state at once
	/// without waiting for a result.
	/// </summary>
	public void OnClick()
	{
		if (!this.isSubscribed)
		{
			WorkshopUIController.Instance.Subscribe(this.details.m_nPublishedFileId);
		}
		else
		{
			WorkshopUIController.Instance.UnSubscribe(this.details.m_nPublishedFileId);
		}
		this.SetSubscribed(!this.isSubscribed);
	}

	/// <summary>
	/// While subscribed, hovering shows the unsubscribe label to show what a click will do, and
	/// OnHoverExit puts Subscribed back.
	/// </summary>
	public void OnHoverEnter()
	{
		if (this.isSubscribed)
		{
			this.subscribeBtnText.text = LocalizationManager.GetTranslation("UnSubscribe", true, 0, true, false, null, null, true);
		}
	}

	public void OnHoverExit()
	{
		if (this.isSubscribed)
		{
			this.subscribeBtnText.text = LocalizationManager.GetTranslation("Subscribed", true, 0, true, false, null, null, true);
		}
	}

	/// <summary>
	/// A repeat of the current vote is ignored. Switching from a down vote moves one count across,
	/// for example 4 up and 2 down become 5 and 1. A first vote only adds one. The request is sent
	/// and the flags and labels change without waiting for Steam's answer.
	/// </summary>
	public void Upvote(bool voteUp)
	{
		if ((!voteUp || this.votedUp) && (voteUp || this.votedDown))
		{
			return;
		}
		if (voteUp && !this.votedUp)
		{
			this.votesUp += 1U;
			if (this.votedDown)
			{
				this.votesDown -= 1U;
			}
		}
		if (!voteUp && !this.votedDown)
		{
			this.votesDown += 1U;
			if (this.votedUp)
			{
				this.votesUp -= 1U;
			}
		}
		SteamAPICall_t voteCall = SteamUGC.SetUserItemVote(this.details.m_nPublishedFileId, voteUp);
		this.Callback_SetUserItemVoteResult.Set(voteCall, null);
		this.votedUp = voteUp;
		this.votedDown = !voteUp;
		this.UpdateVoteCounts();
		this.UpdateVoteIcons();
	}

	/// <summary>
	/// Asks Steam to delete the published item. DeleteUserItem only logs the outcome and leaves
	/// this row as it is.
	/// </summary>
	public void Delete()
	{
		SteamAPICall_t deleteCall = SteamUGC.DeleteItem(this.details.m_nPublishedFileId);
		this.Callback_DeleteItemResult.Set(deleteCall, null);
	}

	/// <summary>
	/// Sends the add or remove request and flips the local flag and icon colour immediately, with
	/// no handler for the result.
	/// </summary>
	public void OnFavorite()
	{
		if (!this.favorited)
		{
			SteamUGC.AddItemToFavorites(SteamUtils.GetAppID(), this.details.m_nPublishedFileId);
		}
		else
		{
			SteamUGC.RemoveItemFromFavorites(SteamUtils.GetAppID(), this.details.m_nPublishedFileId);
		}
		this.favorited = !this.favorited;
		this.SetFavorite();
	}

	private void SetFavorite()
	{
		this.favImg.color = (this.favorited ? this.favCol : this.neutralColor);
	}

	public void DeleteUserItem(DeleteItemResult_t result, bool bIOFailure)
	{
		if (result.m_eResult == EResult.k_EResultOK && !bIOFailure)
		{
			Debug.Log("Deleted Item");
			return;
		}
		Debug.LogError("Failed to delete item: " + result.m_eResult.ToString() + " IOFailure: " + bIOFailure.ToString());
	}

	/// <summary>
	/// Frees any downloaded preview texture when the row is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		this.ReleasePreviousTexture();
	}

	public Image backgroundImage;

	public RectTransform previewTransform;

	public RawImage preview;

	[SerializeField]
	private TextMeshProUGUI m_authorName;

	[SerializeField]
	private TextMeshProUGUI m_title;

	[SerializeField]
	private TextMeshProUGUI m_descriptionText;

	public Image qualityMark;

	public Image thumbsDown;

	public Text downVotes;

	public Image thumbsUp;

	public Text upVotes;

	public Text subscribeBtnText;

	public Animator subscribeBtnAnimator;

	public Button upVoteBtn;

	public Button downVoteBtn;

	public Image favImg;

	public Button favBtn;

	public Image modTypeIcon;

	[SerializeField]
	private Texture2D m_defaultPreviewIcon;

	private static readonly Vector2 m_previewImageDefaultSize = new Vector2(70f, 70f);

	private static readonly Vector2 m_previewImageWideSize = new Vector2(124f, 70f);

	[Header("Colors")]
	public Color bgCol1;

	public Color bgCol2;

	public Color neutralColor;

	public Color downVoteCol;

	public Color upVoteCol;

	public Color favCol;

	[Header("Animation Controllers")]
	public RuntimeAnimatorController greyController;

	public RuntimeAnimatorController greenController;

	[Header("ModTypeIcons")]
	public Sprite questionMark;

	public Sprite itemIcon;

	public Sprite boardMapIcon;

	public Sprite boardSpaceIcon;

	public Sprite minigameIcon;

	[Header("ModTypeColors")]
	public Color minigameCol;

	public Color boardCol;

	/// <summary>
	/// Kept from the last successful Setup and used by the page, subscribe, vote, favourite and
	/// delete actions.
	/// </summary>
	public SteamUGCDetails_t details;

	/// <summary>
	/// Non-null only while that stage of the preview animation is pending or running.
	/// </summary>
	private LTDescr delayTween;

	private LTDescr moveTween;

	private bool isSubscribed;

	private bool votedDown;

	private bool votedUp;

	private bool favorited;

	/// <summary>
	/// Vote counts shown in the labels. Setup loads them from Steam and Upvote changes them
	/// locally.
	/// </summary>
	private uint votesDown;

	private uint votesUp;

	/// <summary>
	/// Created in Setup. Upvote and Delete call Set on these, so they need Setup to have run first.
	/// </summary>
	private CallResult<GetUserItemVoteResult_t> Callback_GetUserItemResult;

	private CallResult<RemoteStorageDownloadUGCResult_t> Callback_DownloadPreviewResult;

	private CallResult<DeleteItemResult_t> Callback_DeleteItemResult;

	private CallResult<SetUserItemVoteResult_t> Callback_SetUserItemVoteResult;
}
