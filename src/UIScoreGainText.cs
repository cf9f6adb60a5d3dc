/*
 * Shows floating score text that rises 20 units and fades from full alpha to zero over two
 * seconds, then destroys itself. Call InitializeText after the text has been placed, since the
 * start and end positions come from its current local position.
 */
using UnityEngine;
using TMPro;

public class UIScoreGainText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_text;

    private Vector3 m_startPos;
    private Vector3 m_endPos;
    private readonly float m_startAlpha = 1;
    private readonly float m_endAlpha = 0;

    private Color m_textColor;

    private float m_timeAlive = 0;
    private readonly float m_secondsToLive = 2f;


    public void InitializeText(string text, Color color)
    {
        m_text.text = text;
        m_textColor = color;
        m_text.color = color;

        m_startPos = transform.localPosition;
        m_endPos = transform.localPosition + (Vector3.up * 20);
    }

    private void Update()
    {
        // Progress is timeAlive / 2. At 0.5 s that is 0.25, so the text is 5 units up at alpha
        // 0.75. Time advances after drawing, so the first frame shows the start state.
        transform.localPosition = Vector3.Lerp(m_startPos, m_endPos, m_timeAlive / m_secondsToLive);

        m_textColor.a = Mathf.Lerp(m_startAlpha, m_endAlpha, m_timeAlive / m_secondsToLive);
        m_text.SetTextColor(m_textColor);

        m_timeAlive += Time.deltaTime;

        if (m_timeAlive >= m_secondsToLive)
        {
            Destroy(gameObject);
        }
    }
}
