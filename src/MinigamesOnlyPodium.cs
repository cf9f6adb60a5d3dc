/*
 * Sets up a podium cube with player figures and animates its height to show a score.
 * SetSinglePlayer shows one centred figure. SetTeam lays out up to four figures from a
 * per-team-size position table and doubles the width. Both tint the cube. UpdatePodiumHeight then
 * eases the parent's y scale over about one second toward a height between a base and a
 * count-dependent maximum, and keeps the figures on top as it grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry per team size: index 0 holds positions for one member, index 1 for two, and so on.
/// </summary>
[System.Serializable]
public class PlayerPodiumPositions
{
    public Vector3[] PlayerPositions;
}

public class MinigamesOnlyPodium : MonoBehaviour
{
    [SerializeField]
    private ScoreScreenPlayer[] m_podiumPlayers;
    [SerializeField]
    private PlayerPodiumPositions[] m_playerPodiumPositions;
    [SerializeField]
    private Transform m_podiumParent;
    [SerializeField]
    private MeshRenderer m_cubeRenderer;


    private readonly float m_baseScale = 0.2f;
    /// <summary>
    /// Indexed by player or team count minus one: 1 gives 0, 2 to 7 give 0.7, 8 gives 1.1.
    /// </summary>
    private readonly float[] m_maxPodiumHeightScales = new float[] { 0f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 1.1f }; 


    public void SetSinglePlayer(GamePlayer gamePlayer)
    {
        for(int i=0;i<m_podiumPlayers.Length; i++)
        {
            ScoreScreenPlayer podiumPlayer = m_podiumPlayers[i];
            podiumPlayer.gameObject.SetActive(i == 0);
 
            if(i == 0)
            {
                podiumPlayer.SetPlayerSlot(gamePlayer.GlobalID);
                m_podiumPlayers[i].transform.localPosition = new Vector3(0, 0.2f, 0);
            }
        }

        SetPodiumMaterialColor(gamePlayer.Color.uiColor);
    }

    public void SetTeam(GameTeam team)
    {
        List<GamePlayer> teamMembers = team.GetTeamMembers();
        // Walks a fixed four slots, so m_podiumPlayers needs at least four entries and members
        // past the fourth get no figure.
        for(int i=0;i<4;i++)
        {
            m_podiumPlayers[i].gameObject.SetActive(i < teamMembers.Count);

            if(i < teamMembers.Count)
            {
                // Example: three members read m_playerPodiumPositions[2] slots 0 to 2. Only the
                // height is overridden.
                Vector3 targetPosition = m_playerPodiumPositions[teamMembers.Count - 1].PlayerPositions[i];
                targetPosition.y = 0.2f;

                m_podiumPlayers[i].transform.localPosition = targetPosition;
                m_podiumPlayers[i].SetPlayerSlot(teamMembers[i].GlobalID);
            }
        }

        SetWidthScale(2f);
        SetPodiumMaterialColor(team.TeamColor.uiColor);
    }

    public void SetPodiumMaterialColor(Color color)
    {
        // Assigns a copy so the colour does not change the material asset itself. Each call
        // creates another material.
        m_cubeRenderer.sharedMaterial = new Material(m_cubeRenderer.sharedMaterial)
        {
            color = color
        };
    }

    public void UpdatePodiumHeight(int minPodium, int maxPodium, float targetScore)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(UpdatePodiumHeightCoroutine(minPodium, maxPodium, targetScore));
    }

    public void SetWidthScale(float widthScale)
    {
        // Changes only x and keeps the current height and depth.
        m_podiumParent.localScale = new Vector3(widthScale, m_podiumParent.localScale.y, m_podiumParent.localScale.z);
    }

	private IEnumerator UpdatePodiumHeightCoroutine(int minPodium, int maxPodium, float targetScore)
    {
        // Starts from the current height, so repeated calls continue from wherever the last one
        // left off.
        float startingScale = m_podiumParent.localScale.y;

        float normalizedTime = 0;

        // Loop runs until update is complete

        while(true)
        {
            // Increment lerp

            normalizedTime += Time.deltaTime;

            //calculate the time value based on the easing function

            float easedTime = EaseOutQuad(normalizedTime);

            if(normalizedTime > 1f)
            {
                easedTime = 1f;
            }

            // Calculate podium height target based on min and max podium

            float targetHeight;

            // Equal min and max would divide by zero, so the target is the current height and the
            // podium stays unchanged.
            if(maxPodium - minPodium == 0)
            {
                targetHeight = m_podiumParent.localScale.y;
            }
            else
            {
                float maxHeightScale;

                if(GameManager.PlayingSoloMode)
                {
                    // Solo mode scales by player count, otherwise by active team count. A count of
                    // 0 or above 8 falls outside the table.
                    maxHeightScale = m_maxPodiumHeightScales[GameManager.GetPlayerCount() - 1];
                }
                else
                {
                    maxHeightScale = m_maxPodiumHeightScales[GameManager.GetActiveGameTeamCount() - 1];
                }

                // Example: min 0, max 10, score 5, four players: Lerp(0.2, 0.7, 0.5) = 0.45.
                // Mathf.Lerp clamps the fraction to 0–1.
                targetHeight = Mathf.Lerp(m_baseScale, maxHeightScale, (float)(targetScore - minPodium) / (float)(maxPodium - minPodium));
            }

            // Set podium height to leap from min to max

            Vector3 newHeight = m_podiumParent.localScale;
            newHeight.y = Mathf.Lerp(startingScale, targetHeight, easedTime);
            m_podiumParent.localScale = newHeight;

            // Update podium position via child podium
            
            foreach(ScoreScreenPlayer podiumPlayer in m_podiumPlayers)
            {
                Component component = podiumPlayer;
                // Update position based on podium scale

                Vector3 newPositin = component.transform.position;

                // Each figure's world y becomes the parent's world y plus its world y scale, so
                // figures, inactive ones included, rise with the podium each frame.
                newPositin.y = m_podiumParent.transform.position.y + m_podiumParent.lossyScale.y;

                component.transform.position = newPositin;
            }
            
            // Exit loop when done

            if(easedTime == 1f)
            {
                // Ends on the frame where the clamped ease reaches 1.
                break;
            }

            yield return null;
        }
    }

    private float EaseOutQuad(float t)
    {
        return 1 - (1 - t) * (1 - t);
    }
}
