/*
 * Shows a player's or team's name, outline colour and score, and can animate the shown score
 * toward a new value. SetPlayer or SetTeam fills in the label and colour. UpdateScore starts a
 * coroutine that eases m_displayedScore from its last value to the target over about one second,
 * then writes the truncated integer to the text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class MinigameOnlyPlayerScoreUI : MonoBehaviour
{
    [SerializeField]
    private Image m_outlineImage;
    [SerializeField]
    private TextMeshProUGUI m_scoreText;
    [SerializeField]
    private Text m_playerNameText;

    /// <summary>
    /// Fractional score carried between animations, so each new animation starts from it; SetScore
    /// does not change it.
    /// </summary>
    private float m_displayedScore;

    public void SetPlayer(GamePlayer player)
    {
        m_playerNameText.text = player.Name;
        m_outlineImage.color = player.Color.uiColor;
    }

    public void SetTeam(GameTeam team)
    {
        m_playerNameText.text = team.TeamName;
        m_outlineImage.color = team.TeamColor.uiColor;
    }

    public void SetScore(int score)
    {
        m_scoreText.text = score.ToString();
    }



    public void UpdateScore(int targetScore)
    {
        // Unity cannot start a coroutine on an inactive object, so the update is skipped and the
        // displayed value stays as it was.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(UpdateScoreCoroutine(targetScore));
    }

    public IEnumerator UpdateScoreCoroutine(int score)
    {
        float startingScore = m_displayedScore;
        float normalizedTime = 0;

        // Loop runs until update is complete

        while(true)
        {
            // Increment lerp

            normalizedTime += Time.deltaTime;

            //calculate the time value based on the easing function

            for(int i=0;i<8;i++)
            {
                float easedTime = EaseOutQuad(normalizedTime);

                // Clamping matters because the ease curve turns back down past 1: t = 1.2 gives
                // 0.96.
                if(normalizedTime > 1f)
                {
                    easedTime = 1f;
                }
                
                // Example: from 10 to 20 at t = 0.5, eased 0.75 gives 17.5, shown as 17.
                m_displayedScore = Mathf.Lerp(startingScore, score, easedTime);

                SetScore((int)m_displayedScore);
            }
            
            // exit the look when done

            bool exitLoop = true;
            for(int i=0;i<8;i++)
            {
                // Lerp with t = 1 returns the target exactly, so this check passes only once time
                // has passed 1.
                if(m_displayedScore != score)
                {
                    exitLoop = false;
                    break;
                }
            }
            if(exitLoop)
            {
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Quadratic ease-out: 0 gives 0, 0.5 gives 0.75, 1 gives 1.
    /// </summary>
    private float EaseOutQuad(float t)
    {
        return 1 - (1 - t) * (1 - t);
    }
}
