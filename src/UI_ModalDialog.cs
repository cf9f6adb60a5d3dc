/*
 * Shows a modal dialog with a title, a description, a type icon and input prompts, and makes it
 * appear through an Animator bool. Show records the Rewired player, sets the global
 * GameManager.IsShowingModalDialog flag and turns off navigation on the EventSystems gathered at
 * Awake. Hide reverses all three. Update hides a dialog that is still showing once the global flag
 * has been cleared elsewhere, which keeps the flag and the local showing state in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_ModalDialog : MonoBehaviour
{
    public bool IsShowing => m_isShowing;
    /// <summary>
    /// A dialog with no input prompts does not count as continuable.
    /// </summary>
    public bool IsContinuable => m_inputType != ModalDialogInputType.None;

    public void Awake()
    {
        // EventSystems are gathered only once, so any created later are left out of navigation
        // toggling.
        m_eventSystems = FindObjectsOfType<EventSystem>();
    }

    public void Update()
    {
        if (GameManager.IsShowingModalDialog && m_player != null)
        {
            if (m_player.controllers.joystickCount == 0)
            {
                switch (m_inputType)
                {
                    default:
                        break;
                }
            }
        }
        else if (m_isShowing)
        {
            Hide();
        }
    }

    public void OnModalDialogAccept()
    {
        Hide();
    }

    public void OnModalDialogCancel()
    {
    }

    public void Show(string title, string description, Rewired.Player player, ModalDialogType type = ModalDialogType.Info, ModalDialogInputType inputType = ModalDialogInputType.None)
    {
        // A null player returns before any state changes, so the global flag is left untouched.
        if (player == null)
        {
            Debug.LogError("unable to show modal dialog, player is null");
            return;
        }

        m_isShowing = true;
        GameManager.IsShowingModalDialog = true;
        // Turning off navigation events stops directional input from moving the selection in menus
        // behind the dialog.
        ToggleNavigation(false);
        
        m_player = player;
        
        m_titleText.text = title;
        m_descriptionText.text = description;

        SetType(type);
        SetInputType(inputType);

        m_animator.SetBool("visible", true);

        foreach (ModalDialogButton button in m_buttons)
        {
            button.SetPlayer(player, player == null);
        }
    }

    public void Hide()
    {
        m_isShowing = false;
        GameManager.IsShowingModalDialog = false;
        ToggleNavigation(true);
        m_animator.SetBool("visible", false);
    }

    public void SetTitle(string title)
    {
        m_titleText.text = title;
    }

    public void SetDescription(string description)
    {
        m_descriptionText.text = description;
    }

    private void SetType(ModalDialogType type)
    {
        m_type = type;

        foreach (GameObject icon in m_dialogTypeIcons)
        {
            icon.SetActive(false);
        }
        SetObjectListState(m_dialogTypeIcons, false);
        // The enum value indexes the icon array, so m_dialogTypeIcons must follow
        // ModalDialogType's order with one entry for each value.
        m_dialogTypeIcons[(int)type].SetActive(true);

        // Only the Loading type gets its own background material, and every other type uses the
        // default one.
        if (type == ModalDialogType.Loading)
        {
            m_triangleBackgroundImage.material = m_loadingTriangleBG;
        }
        else
        {
            m_triangleBackgroundImage.material = m_defaultTriangleBG;
        }
    }

    private void SetInputType(ModalDialogInputType inputType)
    {
        m_inputType = inputType;

        // All prompts are hidden first, so only the ones for the new input type end up visible;
        // YesNo shows both the continue and the cancel prompt.
        SetObjectListState(m_allInputs, false);

        switch (inputType)
        {
            case ModalDialogInputType.Continue:
                m_continueInput.SetActive(true);
                break;

            case ModalDialogInputType.YesNo:
                m_continueInput.SetActive(true);
                m_cancelInput.SetActive(true);
                break;

            case ModalDialogInputType.None:
            default:
                break;
        }
    }

    private void SetObjectListState(GameObject[] objects, bool state)
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(state);
        }
    }

    private void ToggleNavigation(bool state)
    {
        foreach (EventSystem system in m_eventSystems)
        {
            // This skips EventSystems destroyed since Awake, because Unity's overloaded null check
            // treats destroyed objects as null.
            if (system == null) continue;
            system.sendNavigationEvents = state;
        }
    }

    [SerializeField] private Animator m_animator = null;
    [SerializeField] private Text m_titleText = null;
    [SerializeField] private Text m_descriptionText = null;
    
    [SerializeField] private GameObject[] m_dialogTypeIcons = null;

    [SerializeField] private GameObject[] m_allInputs = null;
    [SerializeField] private GameObject m_continueInput = null;
    [SerializeField] private GameObject m_cancelInput = null;
    [SerializeField] private GameObject m_altInput = null;
    
    [SerializeField] private Image m_triangleBackgroundImage = null;
    [SerializeField] private Material m_defaultTriangleBG = null;
    [SerializeField] private Material m_loadingTriangleBG = null;

    [SerializeField] private ModalDialogButton[] m_buttons = null;

    private ModalDialogType m_type;
    private ModalDialogInputType m_inputType;

    private Rewired.Player m_player;
    private bool m_isShowing;

    private EventSystem[] m_eventSystems;
}
