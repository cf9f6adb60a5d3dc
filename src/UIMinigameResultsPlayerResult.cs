/*
 * Fills in one player's row on a minigame results screen from setter calls. The row shows the name
 * and score in the player's UI colour, a placement marker, and either a gold/item reward area or a
 * score-only area. The component keeps no state beyond its serialized scene references, so each
 * setter acts on its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMinigameResultsPlayerResult : MonoBehaviour
{
	public void SetName(GamePlayer player)
	{
		this.m_nameText.text = player.Name;
		this.m_nameText.color = player.Color.uiColor;
	}

	public void SetScore(GamePlayer player)
	{
		this.m_scoreText.text = player.MinigameScore.ToString();
		this.m_scoreText.color = player.Color.uiColor;
		// The reward separator is tinted with the score colour so the reward area matches the
		// player.
		this.m_rewardSeparatorImage.color = player.Color.uiColor;
	}

	public void SetPlacementContainerActive(bool active)
	{
		this.m_placementContainer.SetActive(active);
	}

	/// <summary>
	/// The gold/item container and the score-only container are exclusive: showing one always hides
	/// the other.
	/// </summary>
	public void SetGoldItemContainerActive(bool active)
	{
		this.m_goldItemContainer.SetActive(active);
		this.m_minigameOnlyScoreContainer.SetActive(!active);
	}

	public void SetMinigameScore(int score)
	{
		this.m_minigameOnlyScoreText.text = score.ToString();
	}

	/// <summary>
	/// This only disables the Text component; its GameObject and the separator colour stay as they
	/// are.
	/// </summary>
	public void SetMinigameScoreVisible(bool visible)
	{
		this.m_scoreText.enabled = visible;
	}

	public void SetGoldText(string text)
	{
		this.m_receivedGoldText.text = text;
	}

	public void ItemImageSetActive(bool active)
	{
		this.m_receivedItemImage.gameObject.SetActive(active);
	}

	public void SetItemImage(Sprite sprite)
	{
		this.m_receivedItemImage.sprite = sprite;
	}

	public Transform GetPlacementContainerTransform()
	{
		return this.m_placementContainer.transform;
	}

	/// <summary>
	/// Placement markers are the container's children in order, with index 0 as first place. For
	/// example, index 2 with four children shows only child 2. An index outside 0..childCount-1
	/// hides every marker.
	/// </summary>
	public void SetPlacement(int placementIndex)
	{
		for (int i = 0; i < this.m_placementContainer.transform.childCount; i++)
		{
			this.m_placementContainer.transform.GetChild(i).gameObject.SetActive(i == placementIndex);
		}
		// Only first place swaps the animator controller. Other placements keep whatever
		// controller the animator already had, and nothing here switches it back.
		if (placementIndex == 0)
		{
			this.m_nameScorePlacementAnimator.runtimeAnimatorController = this.m_firstPlaceAnimatorController;
		}
	}

	[SerializeField]
	private GameObject m_placementContainer;

	[SerializeField]
	private Text m_nameText;

	[SerializeField]
	private Text m_scoreText;

	[SerializeField]
	private GameObject m_rewardsContainer;

	[SerializeField]
	private Image m_rewardSeparatorImage;

	[SerializeField]
	private Image m_receivedItemImage;

	[SerializeField]
	private Text m_receivedGoldText;

	[SerializeField]
	private GameObject m_goldItemContainer;

	[SerializeField]
	private GameObject m_minigameOnlyScoreContainer;

	[SerializeField]
	private TextMeshProUGUI m_minigameOnlyScoreText;

	/// <summary>
	/// SetPlacement(0) assigns this controller to m_nameScorePlacementAnimator.
	/// </summary>
	[Header("Other references")]
	[SerializeField]
	private RuntimeAnimatorController m_firstPlaceAnimatorController;

	[SerializeField]
	private Animator m_nameScorePlacementAnimator;
}
