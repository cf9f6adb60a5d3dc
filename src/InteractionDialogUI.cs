using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board's choice dialog: a window with a title, a text, an icon and one button per choice plus
/// an optional close button (choice 255). A pressed button hands its choice to the interaction.
/// </summary>
public class InteractionDialogUI : MonoBehaviour
{
    /// <summary>
    /// The choice number of the close button.
    /// </summary>
    public const byte CLOSE_CHOICE = 255;

    public MainMenuWindow window;
    public Text titleText;
    public Text descriptionText;
    public Image iconImage;
    public InteractionDialogButton[] choiceButtons = new InteractionDialogButton[0];
    public InteractionDialogButton closeButton;

    private Interaction m_interaction;

    public void Setup(Interaction interaction, GamePlayer player, InteractionUIData data)
    {
        m_interaction = interaction;
        if (titleText != null)
        {
            titleText.text = data.title;
        }
        if (descriptionText != null)
        {
            descriptionText.text = data.description;
        }
        if (iconImage != null)
        {
            if (data.icon != null)
            {
                iconImage.sprite = data.icon;
            }
            else if (data.iconTex != null)
            {
                iconImage.sprite = Sprite.Create(data.iconTex, new Rect(0, 0, data.iconTex.width, data.iconTex.height), new Vector2(0.5f, 0.5f), 100);
            }
        }
        InteractionButtonUISettings[] settings = data.buttonData.ButtonSettings ?? new InteractionButtonUISettings[0];
        for (int i = 0; i < choiceButtons.Length; i++)
        {
            bool used = i < settings.Length;
            choiceButtons[i].gameObject.SetActive(used);
            if (used)
            {
                choiceButtons[i].Setup(player, settings[i], i);
            }
        }
        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(data.buttonData.IsUsingCloseButton);
            if (data.buttonData.IsUsingCloseButton)
            {
                closeButton.Setup(player, data.buttonData.CloseButtonSettings, CLOSE_CHOICE);
            }
        }
        if (window != null)
        {
            window.SetState(MainMenuWindowState.Visible);
        }
    }

    /// <summary>
    /// A button was pressed: the interaction's player makes that choice.
    /// </summary>
    public void OnInteractionChoice(int choiceID)
    {
        if (m_interaction == null || m_interaction.player == null)
        {
            return;
        }
        Interaction interaction = m_interaction;
        m_interaction = null;
        interaction.player.MakeInteractionChoice(interaction, (byte)choiceID);
    }
}
