using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minigames-only choice: one button per minigame the game knows; the server's choice starts
/// that minigame.
/// </summary>
public class MinigameChoiceWindow : MonoBehaviour
{
    public MinigameChoiceButton buttonPrefab;
    public Transform buttonParent;

    private readonly List<MinigameChoiceButton> m_buttons = new List<MinigameChoiceButton>();

    public List<MinigameChoiceButton> Buttons => m_buttons;

    private void OnEnable()
    {
        Populate();
    }

    /// <summary>
    /// Makes a button for each minigame of GameManager.MinigameList.
    /// </summary>
    public void Populate()
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            Destroy(m_buttons[i].gameObject);
        }
        m_buttons.Clear();

        foreach (MinigameDefinition minigame in GameManager.MinigameList)
        {
            MinigameChoiceButton button = Instantiate(buttonPrefab, buttonParent, false);
            button.Initialize(this, minigame.minigameName, (ulong)minigame.MinigameID);
            m_buttons.Add(button);
        }
    }

    /// <summary>
    /// Starts the minigame with the id and closes the window.
    /// </summary>
    public void ChooseMinigame(ulong minigameId)
    {
        MinigameDefinition minigame = GameManager.GetMinigameWithID((int)minigameId);
        gameObject.SetActive(false);
        GameManager.StartMinigame(minigame);
    }
}
