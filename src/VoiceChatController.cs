/*
 * Holds scene references for a voice chat panel and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceChatController : MonoBehaviour
{
	public GameObject entry;

	public RectTransform root;

	public SocialMenuController socialMenuController;

	public GameObject title;

	public Image hold;
}
