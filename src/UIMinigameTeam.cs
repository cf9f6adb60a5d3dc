/*
 * Labels a team with a name and a colour. The Image on the same object gets the colour, and a
 * child named "TeamName" gets the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinigameTeam : MonoBehaviour
{
	public void Awake()
	{
		this.color_image = base.GetComponent<Image>();
		this.team_name = base.transform.Find("TeamName").GetComponent<Text>();
	}

	public void Initialize(string name, MinigameTeamColor color)
	{
		this.team_name.text = name;
		// The enum's int value indexes team_colors, so the array order must follow
		// MinigameTeamColor.
		this.color_image.color = this.team_colors[(int)color];
	}

	public Color[] team_colors;

	private Image color_image;

	private Text team_name;
}
