/*
 * Rewrites the label every frame with the current Time.timeScale, such as "Timescale: 2x". It
 * needs a TextMeshPro component on the same object.
 */
using UnityEngine;
using TMPro;

public class UITimescaleLabel : MonoBehaviour
{
    private TextMeshProUGUI m_text;

    private void Start()
    {
        m_text = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        m_text.text = $"Timescale: {Time.timeScale}x";
    }
}
