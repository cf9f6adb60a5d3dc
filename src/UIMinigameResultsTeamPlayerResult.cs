using UnityEngine;
using UnityEngine.UI; //UI is where buttons and text boxes are stored.

public class UIMinigameResultsTeamPlayerResult : MonoBehaviour
{
	//Select the name and score in the menu to replace data later on
	[SerializeField]
	private Text                 m_nameText, m_scoreText;

	//the placement markers are the children of this object.
	[SerializeField]
	private Transform m_placementsParent;

	//fill in the UI for a GamePlayer
	public void SetPlayer(GamePlayer player)
	{
		//set the name of the player
		m_nameText.text = player.Name;
		//get the color of that player and set the color of the text to it.
		m_nameText.color = player.Color.uiColor;
		//get the minigame score of that player and display it.
		m_scoreText.text = player.MinigameScore.ToString();
		//color this to match, as we did above with the whole name thing.
		m_scoreText.color = player.Color.uiColor;
	}

	//Only the placement marker matching the placement index is shown.
	public void SetPlacement(int placementIndex)
	{
		// An index outside the child range hides every marker, for example -1 with three children.
		for (int i = 0; i < m_placementsParent.childCount; i++)
		{
			//is the order of the children the same as the placement of the object? if so, the object will be set showing to true
			m_placementsParent.GetChild(i).gameObject.SetActive(i == placementIndex);
		}
	}
	public void SetMinigameScoreVisible(bool visible)
	{
		//This does exactly what it says it does: turns the points text visible or invisible.
		m_scoreText.enabled = visible;
		// Both the Text component and its GameObject are switched, so showing it again needs both.
		m_scoreText.gameObject.SetActive(visible);
	}
}
