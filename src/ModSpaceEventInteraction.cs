/*
 * Runs one of a board space's own logic triggers as a forced interaction. SetTriggerIndex must be
 * called beforehand; otherwise DoInteraction logs an error and finishes at once. Once the index is
 * set, the space under the player runs the event for that trigger, and the interaction polls each
 * frame until the trigger's actions stop, then marks itself finished.
 */
using System.Collections;

public class ModSpaceEventInteraction : Interaction
{
    /// <summary>
    /// -1 means no trigger has been set yet.
    /// </summary>
    private int m_triggerIndex = -1;

    public override bool ForcedInteract => true;

    public override void Setup(BoardPlayer player)
    {
        base.Setup(player);
    }

    public void SetTriggerIndex(int triggerIndex)
    {
        m_triggerIndex = triggerIndex;
    }

    public override IEnumerator DoInteraction(byte choice, int seed)
    {
        if(m_triggerIndex == -1)
        {
            UnityEngine.Debug.LogError("Error: Mod Space Event Interaction hasn't got a trigger index set. Ignoring and ending interaction...");
            Finished = true;

            yield break;
        }

        UnityEngine.Debug.Log($"<color=magenta>Doing Mod Event Space Interaction: {choice} with trigger index {m_triggerIndex}</color>");

        BoardNode nodePerformingInteraction = player.CurrentNode;

        yield return GameManager.DoCoroutine(nodePerformingInteraction.modBoardSpace.DoEventForTrigger(m_triggerIndex, player, seed));

        while(nodePerformingInteraction.modBoardSpace.IsRunningActionsForTriggerAtIndex(m_triggerIndex))
        {
            yield return null;
        }

        Finished = true;

        UnityEngine.Debug.Log($"<color=magenta>Finished Mod Event Space Interaction: {choice}</color>");
    }


    /// <summary>
    /// Returns the fixed value 100 whatever the state.
    /// </summary>
    public override int GetAIChoice()
    {
        return 100;
    }
}
