/*
 * Sets a flag once the current minigame exists and reports that it has loaded locally, then stops
 * checking.
 */
using UnityEngine;

public class DisableComponentsPerPlatform : MonoBehaviour
{
    private bool m_hasRun;

    private CloudShadow m_cloudShadow;

    private void Update()
    {
        if (!m_hasRun && (bool)GameManager.Minigame && GameManager.Minigame.HasLoadedLocally())
        {
            m_hasRun = true;
        }
    }

    private void DisableComponents()
    {
    }
}
