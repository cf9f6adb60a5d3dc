using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ModScript]
public class BoardNodeEvent : MonoBehaviour
{
    /// <summary>
    /// Never set here; a subclass must assign it before use.
    /// </summary>
    public System.Random rand;

    // this runs when the event triggers (event block occurs, or player lands on selector block and their choice is valid)
    public virtual System.Collections.IEnumerator DoEvent(BoardPlayer player, BoardNode node, int seed)
    {
        yield return null;
    }

    // this causes the game to end the player's turn after DoEvent() is done (essentially, if the player always gets extra moves after you're done using them in the event, you wont need to end their turn)
    public virtual bool EndTurnAfterEvent(BoardNode node)
    {
        // Return false when the event already hands the player extra moves; true ends the turn.
        return true;
    }
}
