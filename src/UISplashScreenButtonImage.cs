/*
 * On Awake, sets the sprite and colour of an Image on the same object from the m_xbIcon mapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISplashScreenButtonImage : MonoBehaviour
{
    [SerializeField]
    private IconColorMapping m_xbIcon;
    [SerializeField]
    private IconColorMapping m_psIcon;
    [SerializeField]
    private IconColorMapping m_switchIcon;

    private void Awake()
    {
        // Nothing happens when the object has no Image component.
        if (TryGetComponent<Image>(out Image image))
        {
            IconColorMapping iccm = m_xbIcon;

            image.sprite = iccm.Icon;
            image.color = iccm.Color;
        }
    }
}
