using I2.Loc;
using UnityEngine;

/// <summary>
/// Warns in team mode about fewer than two non-empty teams, a one-member team, or teams of unequal
/// size.
/// </summary>
public class TeamsStartGameWarningUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_contentUI;
	
	[SerializeField]
	private Localize m_localizedText;
	
	private void Update()
	{
		bool showWarning = false;
		// Outside team mode the warning is always hidden.
		if (GameManager.PlayingTeamMode)
		{
			//the largest allowed difference between team sizes
			int maxSizeDifference = 0;
			//the number of teams that have members
			int teamCount = 0;
			bool hasSingleMemberTeam = false;
			int smallestTeamSize = int.MaxValue;
			int largestTeamSize = int.MinValue;
			for (int i = 0; i < GameManager.GetGameTeamCount(); i++)
			{
				//get the size of the team at index i
				int memberCount = GameManager.GetGameTeamAtIndex(i).GetTeamMemberCount();
				//if the team has any members,
				if (memberCount > 0)
				{
					//a team of a single member is flagged
					if (memberCount == 1)
					{
						hasSingleMemberTeam = true;
					}
					teamCount++;
					//track the biggest team size
					if (memberCount > largestTeamSize)
					{
						largestTeamSize = memberCount;
					}
					//and the smallest team size
					if (memberCount < smallestTeamSize)
					{
						smallestTeamSize = memberCount;
					}
				}
			}
			//get the localization term, and start with it being empty.
			string term = "";
			//if there are less than two teams,
			if (teamCount < 2)
			{
				term = "TeamsTwoTeamsWarning";
			}
			//if a team has only one member,
			else if (hasSingleMemberTeam)
			{
				term = "TeamsMinimumSizeWarning";
			}
			//if the biggest and the smallest team differ in size,
			else if (largestTeamSize - smallestTeamSize > maxSizeDifference)
			{
				term = "TeamsUnbalancedWarning";
			}
			m_localizedText.SetTerm(term);
			//the warning shows whenever any of the above applies.
			showWarning = (teamCount < 2 || largestTeamSize - smallestTeamSize > maxSizeDifference) | hasSingleMemberTeam;
		}
		m_contentUI.SetActive(showWarning);
	}
}
