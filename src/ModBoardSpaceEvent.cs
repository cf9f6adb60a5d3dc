/*
 * Holds a board space's two logic triggers, the enter trigger under index 0 and the pass trigger
 * under index 1, and binds both to the ModBoardSpace on this object or a parent as their event
 * receiver. These indexes must match the ones ModBoardSpace resolves when it runs or queries a
 * trigger.
 */
using System.Collections.Generic;
using ModSystem.Logic;
using UnityEngine;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.modwiki.example/wiki/Board_Space_Event_Component")]
[ModSerialized(typeof(ModBoardSpaceEvent), "Board Space Event", "\uF312", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Yellow, "Gameplay", PummelModTypeFlags.All, modTypeFlags = PummelModTypeFlags.Map)]
[ModCustomInspector(typeof(ModBoardSpaceEventInspector))]
public class ModBoardSpaceEvent : ModBehaviour
{
    private ModBoardSpaceEvent m_spaceEvent
    {
        set { this.Component = value; }
        get { return (ModBoardSpaceEvent)this.Component; }
    }

    [SerializeReference]
    private BoardSpaceTrigger m_onEnterTrigger = new BoardSpaceTrigger();
    public ModLogicTrigger OnEnterTrigger
    {
        get => m_onEnterTrigger;
        // The cast throws if it is given a trigger that is not a BoardSpaceTrigger.
        set => m_onEnterTrigger = (BoardSpaceTrigger)value;
    }

    [SerializeReference]
    private BoardSpaceTrigger m_onPassTrigger = new BoardSpaceTrigger();
    public ModLogicTrigger OnPassTrigger
    {
        get => m_onPassTrigger;
        set => m_onPassTrigger = (BoardSpaceTrigger)value;
    }

    public override void OnAfterDeserialize()
    {
        // If either trigger lacks setup, both are set up again, so a trigger that was already set
        // up gets rebound as well.
        if ((!OnEnterTrigger.IsSetup || !OnPassTrigger.IsSetup))
        {
            IEventReceiver eventReceiver = GetComponentInParent<ModBoardSpace>();
            OnEnterTrigger.Setup(eventReceiver, 0);
            OnPassTrigger.Setup(eventReceiver, 1);
        }
        base.OnAfterDeserialize();
    }
    /// <summary>
    /// Unlike the deserialize path, each trigger is set up only if it is not set up yet, and the
    /// space is passed in rather than looked up.
    /// </summary>
    public void SetupTriggers(ModBoardSpace modBoardSpace)
    {
        if (!OnEnterTrigger.IsSetup)
        {
            OnEnterTrigger.Setup(modBoardSpace, 0);
        }
        if (!OnPassTrigger.IsSetup)
        {
            OnPassTrigger.Setup(modBoardSpace, 1);
        }
    }

    public override void SetupComponents()
    {
        m_spaceEvent = this;
    }

    public ModAction[] GetAllActions() {
        List<ModAction> modActions = new List<ModAction>();
        // Enter actions come first in the result, followed by pass actions.
        modActions.AddRange(m_onEnterTrigger.Actions);
        modActions.AddRange(m_onPassTrigger.Actions);
        return modActions.ToArray();
    }
}
