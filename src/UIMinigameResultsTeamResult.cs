using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; //UI is where buttons and text boxes are stored.
using TMPro; //Some of the fonts use a specific text mesh and it's required to use it

/// <summary>
/// One team's block on the results screen: colors, name, score, member results, placement marker
/// and rewards.
/// </summary>
public class UIMinigameResultsTeamResult : MonoBehaviour
{
	[SerializeField]
	private Image               m_backgroundImage, m_separatorImage;
	
	[SerializeField]
	private Text                m_nameText, m_scoreText;
	
	[SerializeField]
	private GameObject m_goldAnItemContainer;
	
	[SerializeField]
	private GameObject m_minigamesOnlyPointsContainer;
	
	[SerializeField]
	private TextMeshProUGUI m_minigameOnlyPointsText;
	
	[SerializeField]
	private Text                m_receivedGoldText;
	
	[SerializeField]
	private Image               m_receivedItemImage;
	
	[SerializeField]
	private Image               m_receivedItem2Image;
	
	[SerializeField]
	private Transform m_placementsParent;
	
	//the UI of each player of the team.
	[SerializeField]
	private UIMinigameResultsTeamPlayerResult[] m_playerUIs;

	[Header("Other references")]
	[SerializeField]
	private RuntimeAnimatorController m_firstPlaceAnimatorController;
	
	[SerializeField]
	private Animator            m_nameScorePlacementAnimator;

	private RectTransform       m_rectTransform;

	private Animator[]          m_animators;
	
	private void Awake()
	{
		//get every animator in this object and its children, inactive ones included.
		m_animators = base.GetComponentsInChildren<Animator>(true);
		// Every animated object stays at scale zero until BeginAnimation turns its animator on.
		foreach (Animator animator in m_animators)
		{
			//disable every animator until BeginAnimation is called.
			animator.enabled = false;
			//and scale its object down to zero.
			animator.transform.localScale = Vector3.zero;
		}
	}
	//enables the animators disabled in Awake.
	public void BeginAnimation()
	{
		// m_animators is null only if Awake has not run yet.
		if (m_animators != null)
		{
			foreach (Animator animator in m_animators)
			{
				animator.enabled = true;
			}
		}
	}
	public void SetTeam(GameTeam team, MinigameResults results)
	{
		PlayerColor teamColor = team.TeamColor;
		//color the background and the separator in the team's color.
		m_backgroundImage.color = teamColor.uiColor;
		m_separatorImage.color = teamColor.uiColor;
		//set the name text to your team name!!
		m_nameText.text = team.TeamName;
		//again, match the team's name.
		m_nameText.color = teamColor.uiColor;
		//show the team's minigame score.
		m_scoreText.text = team.GetTeamMinigameScore().ToString();
		m_scoreText.color = teamColor.uiColor;
		// SetPlayers runs after the score text is set and overwrites it with the sum of member
		// scores from results.
		SetPlayers(team.GetTeamMembers(), results);
		//size the panel by the number of team members.
		SetSize(team.GetTeamMemberCount());
		//show gold and items in board games, and points only otherwise.
		SetActiveRewardType();
	}
	public void SetMinigameScoreVisible(bool visible)
	{
		m_scoreText.enabled = visible;
		m_scoreText.gameObject.SetActive(visible);
		//player scores stay hidden if the minigame hides them in team mode.
		bool hidePlayerPoints = GameManager.CurrentMinigameDef.hidePlayerPointsInTeamMode;
		foreach (UIMinigameResultsTeamPlayerResult playerUI in m_playerUIs)
		{
			playerUI.SetMinigameScoreVisible(visible && !hidePlayerPoints);
		}
	}
	private void SetActiveRewardType()
	{
		bool isBoardGame = GameManager.partyGameMode == PartyGameMode.BoardGame;
		m_goldAnItemContainer.SetActive(isBoardGame);
		m_minigamesOnlyPointsContainer.SetActive(!isBoardGame);
	}
	private void SetSize(int players)
	{
		// Three players give 3 × 250 + 2 × 20 = 790 units of width.
		float playerWidth = 250f;
		float spacing = 20f;
		float width = playerWidth * players + spacing * (players - 1);
		if (m_rectTransform == null)
		{
			m_rectTransform = base.GetComponent<RectTransform>();
		}
		m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
	}
	//shows the placement marker of the team.
	public void SetTeamPlacement(int placementIndex)
	{
		for (int i = 0; i < this.m_placementsParent.childCount; i++)
		{
			//only the child matching the placement index is shown.
			this.m_placementsParent.GetChild(i).gameObject.SetActive(i == placementIndex);
		}
		// Other placements keep whatever controller the animator already had.
		if (placementIndex == 0)
		{
			//the first place gets its own animator controller.
			this.m_nameScorePlacementAnimator.runtimeAnimatorController = this.m_firstPlaceAnimatorController;
		}
	}
	//shows or hides the first or the second received item image.
	public void ItemImageSetActive(int index, bool active)
	{
		// Indices other than 0 and 1 are ignored.
		if (index == 0)
		{
			this.m_receivedItemImage.gameObject.SetActive(active);
			return;
		}
		if (index == 1)
		{
			this.m_receivedItem2Image.gameObject.SetActive(active);
		}
	}
	//see where the 0 and 1 was above? Set sprite can swap that image in the game
	public void SetItemImage(int index, Sprite sprite)
	{
		// Indices other than 0 and 1 are ignored.
		if (index == 0)
		{
			this.m_receivedItemImage.sprite = sprite;
			return;
		}
		if (index == 1)
		{
			this.m_receivedItem2Image.sprite = sprite;
		}
	}
	//shows either the gold and item container or the points only container.
	public void SetGoldItemContainerActive(bool active)
	{
		// This overrides the choice SetTeam made from the game mode.
		this.m_goldAnItemContainer.SetActive(active);
		this.m_minigamesOnlyPointsContainer.SetActive(!active);
	}
	public void SetMinigameScore(int score)
	{
		this.m_minigameOnlyPointsText.text = score.ToString();
	}
	//same as above concept
	public void SetGold(int gold)
	{
		this.m_receivedGoldText.text = gold.ToString();
	}
	/// <summary>
	/// A team member missing from results.players keeps a shown but unfilled UI.
	/// </summary>
	public void SetPlayers(List<GamePlayer> teamPlayers, MinigameResults results)
	{
		//all players of the minigame results
		List<GamePlayer> players = results.players;
		int teamScore = 0;
		for (int i = 0; i < this.m_playerUIs.Length; i++)
		{
			//only display as many player UIs as the team has players.
			this.m_playerUIs[i].gameObject.SetActive(i < teamPlayers.Count);
		}
		int uiIndex = 0;
		// Member UIs are filled in the order of results.players, and placements[j] must belong to
		// players[j].
		for (int j = 0; j < players.Count; j++)
		{
			GamePlayer gamePlayer = players[j];
			//fill the next player UI with each player of this team.
			if (teamPlayers.Contains(gamePlayer))
			{
				this.m_playerUIs[uiIndex].SetPlayer(gamePlayer);
				this.m_playerUIs[uiIndex].SetPlacement(results.placements[j]);
				teamScore += gamePlayer.MinigameScore;
				uiIndex++;
			}
		}
		//the score text shows the sum of the team members' scores.
		this.m_scoreText.text = teamScore.ToString();
	}
}
