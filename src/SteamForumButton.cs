/*
 * Opens a web page in the Steam overlay whenever OnSelect is called.
 */
using Steamworks;
using UnityEngine;

public class SteamForumButton : MonoBehaviour
{
	public void OnSelect()
	{
		SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/880940/discussions/6/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}
}
