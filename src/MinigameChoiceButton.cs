/*
 * Shows one minigame's name in a choice list; pressing it hands that minigame's id back to the
 * window that called Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using WELLAVIO.Net;

public class MinigameChoiceButton : MonoBehaviour
{
    public Text button_text;

    private MinigameChoiceWindow window;
    private string minigame_name;
    private ulong minigameId;

    public void Initialize(MinigameChoiceWindow new_window, string name, ulong _minigameId)
    {
        window = new_window;
        button_text.text = name;
        minigame_name = name;
        minigameId =_minigameId;
    }

    public void OnButtonPress()
    {
        // Only the server's presses choose a minigame; on clients the press does nothing.
        if(NetSystem.IsServer)
        {
            window.ChooseMinigame(minigameId);
        }
    }
}
