/*
 * Holds inspector references to a profile picture, its icon and a name label, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlatformProfileButton : MonoBehaviour
{
    [SerializeField] private RawImage m_profilePicture;
    [SerializeField] private Image m_profilePictureIcon;
    [SerializeField] private Text m_profileNameTxt;
}
