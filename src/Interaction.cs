using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Something a board player does on a space: it is set up for the player, a choice is made (by the
/// player in the dialog, by the AI, or at once when forced), and the choice then runs until the
/// interaction marks itself Finished.
/// </summary>
public class Interaction : MonoBehaviour
{
    /// <summary>
    /// The player running the interaction.
    /// </summary>
    public BoardPlayer player;

    /// <summary>
    /// Set by the interaction when its choice has been run to the end.
    /// </summary>
    public bool Finished;

    /// <summary>
    /// Raised once after the chosen action has finished.
    /// </summary>
    public event Action OnFinishedInteraction;

    /// <summary>
    /// The dialog that shows the choices, or null for an interaction without one.
    /// </summary>
    protected InteractionDialogUI m_dialog;

    /// <summary>
    /// True while a choice is being run.
    /// </summary>
    public bool IsRunning { get; private set; }

    /// <summary>
    /// A forced interaction runs without asking the player (choice 0).
    /// </summary>
    public virtual bool ForcedInteract
    {
        get { return false; }
    }

    public virtual void Setup(BoardPlayer player)
    {
        this.player = player;
        Finished = false;
    }

    /// <summary>
    /// Shows the interaction's dialog with the given title, text and buttons for the player.
    /// </summary>
    public void SetupUI(GamePlayer gamePlayer, InteractionUIData data)
    {
        if (m_dialog != null)
        {
            m_dialog.Setup(this, gamePlayer, data);
        }
    }

    /// <summary>
    /// Called when the choice is made; runs it.
    /// </summary>
    public virtual void OnInteractionChoice(byte choice, int seed)
    {
        GameManager.DoCoroutine(RunChoice(choice, seed));
    }

    /// <summary>
    /// Runs the chosen action. The base has nothing to do and finishes at once.
    /// </summary>
    public virtual IEnumerator DoInteraction(byte choice, int seed)
    {
        Finished = true;
        yield break;
    }

    /// <summary>
    /// The choice an AI player makes.
    /// </summary>
    public virtual int GetAIChoice()
    {
        return 0;
    }

    private IEnumerator RunChoice(byte choice, int seed)
    {
        IsRunning = true;
        yield return DoInteraction(choice, seed);
        while (!Finished)
        {
            yield return null;
        }
        IsRunning = false;
        if (OnFinishedInteraction != null)
        {
            OnFinishedInteraction();
        }
        if (player != null)
        {
            player.OnInteractionFinished(this);
        }
    }
}
