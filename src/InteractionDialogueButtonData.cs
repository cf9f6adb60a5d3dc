/*
 * Mutable container for a dialog's button layout: settings for each choice button, settings for
 * the close button, and a flag for whether the close button is used.
 */
using UnityEngine;

public class InteractionDialogueButtonData
{
    public InteractionButtonUISettings CloseButtonSettings
    {
        get => m_closeButtonSettings;
        set => m_closeButtonSettings = value;
    }

    public InteractionButtonUISettings[] ButtonSettings
    {
        get => m_buttonSettings;
        set => m_buttonSettings = value;
    }

    public bool IsUsingCloseButton
    {
        get => m_isUsingCloseButton;
        set => m_isUsingCloseButton = value;
    }

    private bool m_isUsingCloseButton;
    private InteractionButtonUISettings m_closeButtonSettings;
    private InteractionButtonUISettings[] m_buttonSettings;
}
