/*
 * Holds static chat flags and a selected-user index, shared program-wide.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

internal class GameChat2Data
{
	public static bool ChatEnabled = true;
	public static int SelectedUser = 0;
	public static bool SendChatData = true;
}
