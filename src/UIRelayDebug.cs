/*
 * Writes a given string into one referenced UI text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRelayDebug : MonoBehaviour
{
    [SerializeField] private Text m_text = null;

    public void SetText(string str)
    {
        m_text.text = str;
    }
}
