/*
 * Holds the picture, name text and icon references for one voice chat entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VoiceChatEntry : MonoBehaviour
{
	public Image profilePic;

	public Text profileText;

	public Image chatIcon;
}
