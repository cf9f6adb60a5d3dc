/*
 * When a joystick, or no controller yet, drives selection, this keeps the selected item inside the
 * ScrollRect's viewport by scrolling vertically. Each selection update measures the item's
 * vertical extent from its local position and height. It maps the current normalized scroll
 * position to the span of content the viewport shows. If the item falls outside that span, it
 * computes a new span that shows the item plus a margin, and maps that span back to a normalized
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSensitiveScrollRect : MonoBehaviour, IUpdateSelectedHandler {
    private static float SCROLL_MARGIN = 0.3f;
    private ScrollRect sr;
    private Rewired.Player player;

    public void Awake() {
        sr = gameObject.GetComponent<ScrollRect>();
        player = Rewired.ReInput.players.GetPlayer(0);
    }

    public void OnUpdateSelected(BaseEventData eventData) {
        if (player.controllers.GetLastActiveController() != null && player.controllers.GetLastActiveController().type != Rewired.ControllerType.Joystick) {
            return;
        }

        float contentHeight = sr.content.rect.height;
        float viewportHeight = sr.viewport.rect.height;

        float selectedPosition = (eventData.selectedObject.transform.localPosition).y;
        float selectedTop = selectedPosition + eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
        float selectedBottom = selectedPosition - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;

        // Content 1000, viewport 400: y=1 gives -400 to 0, y=0 gives -1000 to -600.
        float viewportTop = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
        float viewportBottom = viewportTop + viewportHeight;
        float virtualTop;

        // Above the span: align the span's upper end with the item top, plus 30% of item height.
        if (selectedTop > viewportBottom) {
            virtualTop = selectedTop - viewportHeight + eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        } else if (selectedBottom < viewportTop) {
            virtualTop = selectedBottom - eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        } else {
            return;
        }

        // Inverse of the mapping above: virtualTop -400 gives 600/600 = 1.
        float virtualValue = (virtualTop + contentHeight) / (contentHeight - viewportHeight);
        sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(virtualValue));
    }
}
