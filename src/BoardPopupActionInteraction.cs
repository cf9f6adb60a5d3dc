/*
 * Runs a popup on a board space in which each button has a cost and a logic trigger. SetChoiceData
 * must be called first, because Setup registers each choice's trigger with the player's current
 * space and later steps index the stored list. A pick pays its cost in OnInteractionChoice.
 * DoInteraction then fires that choice's trigger as a popup-choice event, waits for its actions,
 * and unregisters the triggers. Choice 255 is the close button and skips both the cost and the
 * trigger.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ModSystem.Logic;


public class BoardPopupActionInteraction : Interaction
{
    /// <summary>
    /// Players are not forced into this popup, unlike ModSpaceEventInteraction, which returns true
    /// here.
    /// </summary>
    public override bool ForcedInteract { get => false; }

    /// <summary>
    /// Number of leading entries in m_choices that get triggers registered and removed; GetAIChoice
    /// walks the whole list instead.
    /// </summary>
    private int m_choiceCount;
    private List<InteractionPopupChoice> m_choices;
    /// <summary>
    /// Space the triggers are registered on. It is set by SetupTriggers and reused by
    /// RemoveTriggers and DoOnSelectEvent, so those need SetupTriggers to have run first.
    /// </summary>
    private ModBoardSpace m_ownerSpace;
    private bool m_showCloseButton;

    /// <summary>
    /// Points the inherited dialog at the board popup dialog, which OnInteractionChoice hides when
    /// it is not null.
    /// </summary>
    public void SetDialog()
    {
        m_dialog = GameManager.UIController.BoardPopupDialog;
    }

    public override void Setup(BoardPlayer player)
    {
        // Triggers are registered on the space under the player before the base setup runs.
        SetupTriggers(player.CurrentNode.modBoardSpace);

        base.Setup(player);
    }

    public void SetupTriggers(ModBoardSpace ownerSpace)
    {
        Debug.Log("<color=yellow>Setting up triggers for popup action.</color>");
        m_ownerSpace = ownerSpace;

        for (int i = 0; i < m_choiceCount; i++)
        {
            // The space returns the slot it filled, and the trigger is given its owner and that
            // slot so it can be run by index later.
            ushort index = m_ownerSpace.RegisterAdditionalTrigger(m_choices[i].OnSelectTrigger);
            m_choices[i].OnSelectTrigger.Setup(m_ownerSpace, index);
        }
    }

    public void RemoveTriggers()
    {
        // Unregisters the same first m_choiceCount triggers that SetupTriggers added, on the space
        // stored then.
        for (int i = 0; i < m_choiceCount; i++)
        {
            m_ownerSpace.UnregisterAdditionalTrigger(m_choices[i].OnSelectTrigger);
        }
    }

    public void SetChoiceData(int choiceCount, List<InteractionPopupChoice> choices, bool showCloseButton)
    {
        m_choiceCount = choiceCount;
        m_choices = choices;
        m_showCloseButton = showCloseButton;
    }

    public override void OnInteractionChoice(byte choice, int seed)
    {
        // The popup is hidden and input turned off before anything else. The cost is paid here,
        // ahead of the base handling.
        if (m_dialog != null)
        {
            m_dialog.window.SetState(MainMenuWindowState.Hidden);
        }

        GameManager.UIController.SetInputStatus(false);

        Debug.Log($"<color=lime>Clicked a button on this custom popup. Index {choice}</color>");

        // 255 is the close button, so nothing is charged; any other value indexes m_choices
        // directly.
        if (choice >= 0 && choice != 255)
        {
            ChargePlayerCost(m_choices[choice]);
        }

        base.OnInteractionChoice(choice, seed);
    }


    public override IEnumerator DoInteraction(byte choice, int seed)
    {
        Debug.Log($"<color=magenta>Doing Board Popup Action Interaction: {choice}</color>");

        if (choice >= 0 && choice != 255)
        {
            Debug.Log($"<color=yellow>Doing trigger for popup choice: {choice}</color>");

            InteractionPopupChoice choiceData = m_choices[choice];

            BoardNode nodePerformingInteraction = player.CurrentNode;

            ModLogicTrigger trigger = choiceData.OnSelectTrigger;

            // Waits out the trigger's reported run time first, then polls once per frame until its
            // actions report done.
            yield return GameManager.DoCoroutine(DoOnSelectEvent(trigger, seed));

            while(trigger.IsRunningActions)
            {
                Debug.Log($"<color=orange>Waiting to complete all actions on popup choice trigger. Running on node:{nodePerformingInteraction.modBoardSpace.name}.</color>");
                yield return null;
            }
        }

        // A fixed one-second pause follows every choice, including 255. After it the interaction
        // is marked finished and the triggers are removed.
        yield return new WaitForSeconds(1.0f);

        Finished = true;

        RemoveTriggers();

        Debug.Log($"<color=magenta>Finished Board Popup Action Interaction: {choice}</color>");
    }

    /// <summary>
    /// Fires the trigger through the board by its local index, with an event sent from the player
    /// to the owner space, then waits the time the trigger reports for that event.
    /// </summary>
    public IEnumerator DoOnSelectEvent(ModLogicTrigger trigger, int seed)
    {
        ModEvent ev = new ModEvent
        {
            Source = player.m_modBoardPlayer,
            Receiver = m_ownerSpace,
            Seed = seed,
            EventType = ModEventType.BoardPopupChoice,
        };

        GameManager.Board.ExecuteTriggerAndRelayEvent(trigger.LocalTriggerIndex, ev, false);

        float execTime = trigger.GetExecutionTime(ev);
        yield return new WaitForSeconds(execTime);
    }

    /// <summary>
    /// Only the chosen cost type is charged; None and unknown types charge nothing.
    /// </summary>
    private void ChargePlayerCost(InteractionPopupChoice choiceData)
    {
        switch(choiceData.CostType)
        {
            default: break;
            case InteractionCostType.None: break;
            case InteractionCostType.Health:
            {
                DamageInstance instance = new DamageInstance
                {
                    damage = choiceData.CostAmount,
                    details = "Apply Damage as cost from popup.",
                };

                player.ApplyDamage(instance);

            } break;
            case InteractionCostType.Key:
            {
                // Key costs are taken out of gold.
                player.RemoveGold(choiceData.CostAmount, true, false);

            } break;
            case InteractionCostType.Item:
            {
                // Every enabled item whose enum matches loses the amount. For example, holding 5
                // with a cost of 2 writes 3 back to that inventory slot.
                for(int i = 0; i < GameManager.ItemList.enabledItems.Length; ++i)
                {
                    ItemDetails item = GameManager.ItemList.enabledItems[i];

                    if(item.enumReference == choiceData.ItemCostType)
                    {
                        Debug.Log($"<color=lime>Removing {((byte)choiceData.CostAmount)} {item.enumReference} item(s) from item index {item.itemIndex}</color>");
                        player.EditInventory(item.itemIndex, (byte)(player.inventory[item.itemIndex] - choiceData.CostAmount), true);
                    }
                }

            } break;
            case InteractionCostType.Trophy:
            {
                player.RemoveTrophy(choiceData.CostAmount);

            } break;
        }
    }

    /// <summary>
    /// Health must stay above the cost, so 3 health cannot pay a cost of 3, while gold and goal
    /// score only need to equal it. For items, the first enabled entry with a matching enum
    /// decides, and no match means the choice can't be afforded.
    /// </summary>
    private bool CanAffordChoice(InteractionPopupChoice choiceData)
    {
        switch(choiceData.CostType)
        {
            default: return false;

            case InteractionCostType.None:
            {
                return true;

            }
            case InteractionCostType.Health:
            {
                return player.ServerHealth > choiceData.CostAmount;
            }
            case InteractionCostType.Key:
            {
                return player.Gold >= choiceData.CostAmount;
            }
            case InteractionCostType.Item:
            {
                for (int i = 0; i < GameManager.ItemList.enabledItems.Length; ++i)
                {
                    ItemDetails item = GameManager.ItemList.enabledItems[i];

                    if (item.enumReference == choiceData.ItemCostType)
                    {
                        return player.inventory[item.itemIndex] >= ((byte)choiceData.CostAmount);
                    }
                }
                return false;
            }

            case InteractionCostType.Trophy:
            {
                return player.GoalScore >= choiceData.CostAmount;
            }
        }
    }

    /// <summary>
    /// Picks uniformly at random among the close button (when shown) and each affordable choice.
    /// For example, with the close button shown and choices 0 and 2 affordable, 255, 0 and 2 each
    /// have a one-in-three chance.
    /// </summary>
    public override int GetAIChoice()
    {
        List<int> possibleChoices = new List<int>();


        if (m_showCloseButton)
        {
            possibleChoices.Add(255);
        }

        for (int i = 0; i < m_choices.Count; ++i)
        {
            if (CanAffordChoice(m_choices[i]))
            {
                possibleChoices.Add(i);
            }
        }

        if (possibleChoices.Count > 0)
        {
            int pickedSpace = possibleChoices[GameManager.rand.Next(0, possibleChoices.Count)];

            return pickedSpace;
        }

        // If nothing is affordable and there is no close button, 255 is still returned.
        Debug.LogError("<color=red>There were no valid dialogue choices for the AI to choose. Resorting to the close button (255)</color>");

        return 255;
    }
}
