/*
 * Sets a small modifier icon's sprite, and tints only its outline image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifierUIMiniIcon : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Image m_icon;

    [SerializeField]
    private Image m_iconOutline;

    public void SetIcon(Sprite sprite)
    {
        m_icon.sprite = sprite;
    }

    /// <summary>
    /// The colour goes to the outline, so the icon sprite keeps its own colours.
    /// </summary>
    public void SetColor(Color c)
    {
        m_iconOutline.color = c;
    }
}
