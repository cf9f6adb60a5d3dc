/*
 * Starts a flow when an event fires. The event's arguments are written into the node's non-flow
 * output slots, and then execution continues from "out".
 */
using System.Collections.Generic;
using UnityEngine;

public class EventNode : RuntimeNode
{
    private List<RuntimeSlot> m_outSlots = new List<RuntimeSlot>();
    private RuntimeSlot m_outSlot;

    public override void Initialize()
    {
        m_outSlot = GetOutputSlotWithName("out");

        foreach (KeyValuePair<string, RuntimeSlot> slotByName in m_outputSlots)
        {
            // Flow outputs carry no event data, so they get no argument.
            if (slotByName.Value.SourceSlot.BaseSlot.isFlow)
            {
                continue;
            }

            m_outSlots.Add(slotByName.Value);
        }
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters = null)
    {
        SetOutputs(parameters);
        GoToNextNode(m_outSlot, context);
    }

    private void SetOutputs(object[] parameters)
    {
        // Outputs are set only when the argument count equals the data output count. Otherwise
        // they keep their old values, and flow still continues.
        if (parameters == null || parameters.Length == 0 || parameters.Length != m_outSlots.Count)
        {
            return;
        }

        for (int i = 0; i < m_outSlots.Count; i++)
        {
            m_outSlots[i].StoreValue(parameters[i]);
        }
    }
}
