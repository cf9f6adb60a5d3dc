/*
 * Row in a social list that exposes its picture, name, muted icon and button, and records whether
 * the EventSystem currently has it selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SocialMenuEntry : MonoBehaviour, ISelectHandler, IEventSystemHandler, IDeselectHandler
{
    public bool IsSelected { get; set; }
    public Image profilePicture;
    public Text profileName;
    public Image mutedIcon;
    public Button button;
    
    public void OnSelect(BaseEventData eventData)
    {
        IsSelected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        IsSelected = false;
    }
}
