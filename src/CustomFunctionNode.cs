/*
 * Calls a custom function. Initialize keeps every non-flow input slot as an argument. Execute
 * reads those slots, passes their values to the script instance under this node's guid, and then
 * continues from "out".
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomFunctionNode : RuntimeNode
{
    private List<RuntimeSlot> m_paramSlots = new List<RuntimeSlot>();
    private RuntimeSlot m_outSlot;
    private object[] m_paramValues;

    public override void Initialize()
    {
        m_outSlot = GetOutputSlotWithName("out");

        foreach (KeyValuePair<string, RuntimeSlot> slotByName in m_inputSlots)
        {
            // Flow inputs only trigger execution and carry no argument.
            if (slotByName.Value.SourceSlot.BaseSlot.isFlow)
            {
                continue;
            }

            m_paramSlots.Add(slotByName.Value);
        }

        // The array is allocated once and refilled on each call, so its length always equals the
        // argument slot count.
        m_paramValues = new object[m_paramSlots.Count];
    }

    public override void Execute(VisualScriptCallStack stack, object[] parameters = null)
    {
        UpdateParameters(stack);

        // The guid of the source node identifies which function the script instance runs.
        m_scriptInstance.ExecuteFunction(m_sourceNode.BaseNode.guid, m_paramValues);

        GoToNextNode(m_outSlot, stack);
    }

    private void UpdateParameters(VisualScriptCallStack stack)
    {
        for (int i = 0; i < m_paramSlots.Count; i++)
        {
            m_paramValues[i] = m_paramSlots[i].GetValue(stack);
        }
    }
}
