using Rewired;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ControllerScrollWithElements : MonoBehaviour
{
    [SerializeField] private ScrollRect m_scrollRect;
    [SerializeField] private RectTransform m_contentPanel;
    [SerializeField] private float m_yOffset;
    private GameObject m_lastSelection;

    private void Update()
    {
        // True when the wheel moved, or the left button is held while the mouse moves.
        bool mouseUsed(Vector2 mouseDelta)
        {
            return (mouseDelta != new Vector2(0f, 0f))
                || (Input.GetMouseButton(0) && (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0));
        }

        // Don't snap-scroll with mouse input
        if(mouseUsed(Input.mouseScrollDelta))
        {
            return;
        }

        // Don't snap-scroll if using mouse last (but OK with a keyboard)
        if(!UsingController())
        {
            return;
        }

        var curSelect = EventSystem.GetSystem(0).currentSelectedGameObject;
        // Snaps only when the selection changes, so a manual scroll is not overridden every frame.
        if(m_lastSelection != curSelect && curSelect != null)
        {
            var rt = curSelect.GetComponent<RectTransform>();
            if(rt != null)
            {
                SnapTo(rt);
                // Recorded only after a successful snap. A selection without a RectTransform is
                // checked again each frame.
                m_lastSelection = curSelect;
            }
        }
    }

    private bool UsingController()
    {
        // Only player 0's last active controller decides whether snapping applies.
        Player player = ReInput.players.GetPlayer(0);
        if(player == null)
        {
            return false;
        }

        // Get last used controller for this player, and return if using controller or keyboard hardware
        var controller = player.controllers.GetLastActiveController();
        // The keyboard counts as a controller here, so keyboard navigation also snaps.
        return controller != null && (controller.type == ControllerType.Joystick || controller.type == ControllerType.Keyboard);
    }

    /// <summary>
    /// Resnaps the scroll rect based on the content panel and target object
    /// 
    /// Useful for manually re-aligning the UI after visibility toggles resizes rows like in the Character Customization menu
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        // Update for correctness
        Canvas.ForceUpdateCanvases();

        // The offset between content and target in scroll-rect space. With the content at y 0 and
        // the target at y -300, the content moves to y 300 plus m_yOffset. x is left unchanged.
        Vector2 returnValue = (Vector2)m_scrollRect.transform.InverseTransformPoint(m_contentPanel.transform.position)
            - (Vector2)m_scrollRect.transform.InverseTransformPoint(target.transform.position);
        returnValue.y += m_yOffset;
        m_contentPanel.anchoredPosition = new Vector2(m_contentPanel.anchoredPosition.x, returnValue.y);
    }
}
