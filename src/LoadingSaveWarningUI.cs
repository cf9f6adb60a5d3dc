/*
 * Each frame shows the warning only in board game mode, with a map set and a save queued.
 */
using UnityEngine;

public class LoadingSaveWarningUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_contentUI;

	private void Update()
	{
		bool active = false;
		if (GameManager.partyGameMode == PartyGameMode.BoardGame && GameManager.CurMap != null)
		{
			active = GameManager.SaveToLoad != null;
		}
		m_contentUI.SetActive(active);
	}
}
