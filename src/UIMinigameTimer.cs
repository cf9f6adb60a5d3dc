using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round timer shown during a minigame: holds the seconds left of the round, which the
/// minigame counts down while the round is played, and writes the whole seconds into its text.
/// </summary>
public class UIMinigameTimer : MonoBehaviour
{
    /// <summary>Seconds left in the round.</summary>
    public float time_test;
    public Text timerText;

    private bool m_shown = true;

    public bool IsShown => m_shown;

    public void Show()
    {
        m_shown = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_shown = false;
        gameObject.SetActive(false);
    }

    public void SetAnchor(UIAnchorType anchor, Vector2 offset)
    {
        Anchor((RectTransform)transform, anchor, offset);
    }

    /// <summary>
    /// Pins the rect to a corner or edge of its parent, offset inwards by offset.
    /// </summary>
    public static void Anchor(RectTransform rect, UIAnchorType anchor, Vector2 offset)
    {
        Vector2 point;
        Vector2 inwards;
        switch (anchor)
        {
            case UIAnchorType.TopLeft: point = new Vector2(0f, 1f); inwards = new Vector2(1f, -1f); break;
            case UIAnchorType.TopRight: point = new Vector2(1f, 1f); inwards = new Vector2(-1f, -1f); break;
            case UIAnchorType.BottomLeft: point = new Vector2(0f, 0f); inwards = new Vector2(1f, 1f); break;
            case UIAnchorType.BottomRight: point = new Vector2(1f, 0f); inwards = new Vector2(-1f, 1f); break;
            case UIAnchorType.Top: point = new Vector2(0.5f, 1f); inwards = new Vector2(1f, -1f); break;
            default: point = new Vector2(0.5f, 0f); inwards = new Vector2(1f, 1f); break;
        }
        rect.anchorMin = point;
        rect.anchorMax = point;
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.anchoredPosition = Vector2.Scale(offset, inwards);
    }

    private void Update()
    {
        if (timerText != null)
        {
            timerText.text = Mathf.CeilToInt(time_test).ToString();
        }
    }
}
