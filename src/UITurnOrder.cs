/*
 * Tints up to eight turn-order images with each player's skin colour in list order, and hides the
 * images past the player count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITurnOrder : MonoBehaviour
{
    public Image[] images;

    public void UpdateOrder(List<BoardPlayer> players)
    {
        for (int i = 0; i < 8; i++)
        {
            if (i >= players.Count)
            {
                images[i].gameObject.SetActive(false);
                continue;
            }
            images[i].gameObject.SetActive(true);
            images[i].color = players[i].GamePlayer.Color.skinColor1;
        }
    }
}
