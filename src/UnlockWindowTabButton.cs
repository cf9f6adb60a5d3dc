/*
 * Tab button for the unlock window: a click plays a sound and asks the parent UnlockWindowManager
 * to switch to m_tabIndex, and a hover plays another sound. Start must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindowTabButton : MonoBehaviour
{
    [Header("UI")]
    [SerializeField]
    private Image m_buttonImage;
    [SerializeField]
    private Color m_selectedColor;
    
    [Header("Tab")]
    [SerializeField]
    private int m_tabIndex;

    private UnlockWindowManager m_unlockWindow;

    private void Start()
    {
        m_unlockWindow = GetComponentInParent<UnlockWindowManager>();   
    }
    
    public virtual void ButtonClick()
    {
        AudioSystem.PlayOneShot("ButtonPress01_SFXR", 1, 0);
        
        m_unlockWindow.ChangeTab(m_tabIndex);
    }

    public void ButtonHover()
    {       
        AudioSystem.PlayOneShot("ButtonHover01_SFXR", 1f, 0f);
    }
    
    public void ButtonLeave()
    {
    }

    public void SetAsSelected(bool selected)
    {
        // An unselected button gets a fully transparent tint, which hides the image.
        m_buttonImage.color = selected ? m_selectedColor : new Color(0, 0, 0, 0);
    }
}
