using UnityEngine;

/// <summary>
/// Unity serializes these public fields, so they can be set in the Inspector.
/// </summary>
public class SocialMenuController : MonoBehaviour {
    public GameObject entry;
    
    public RectTransform root;

    public MainMenuWindow window;

    public VoiceChatController voiceChatController;

    public UIGlyph muteButton;
}
