/*
 * Entry point of a custom function: copies the call's arguments into the graph's FunctionParameter
 * nodes, then continues flow from the "out" slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomFunctionInputNode : RuntimeNode
{
    private List<RuntimeNode> m_paramNodes = new List<RuntimeNode>();
    private RuntimeSlot m_outSlot;

    public override void Initialize()
    {
        m_outSlot = GetOutputSlotWithName("out");
        // The list order decides which argument each parameter node receives.
        m_paramNodes = m_graph.GetNodesOfType(VisualScripting.NodeType.FunctionParameter);
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters = null)
    {
        SetFunctionParameters(parameters);
        GoToNextNode(m_outSlot, context);
    }

    private void SetFunctionParameters(object[] parameters)
    {
        // The arguments are copied only when their count matches the parameter nodes exactly. On
        // null, empty or mismatched input nothing is written, and flow still continues.
        if (parameters == null || parameters.Length == 0 || parameters.Length != m_paramNodes.Count)
        {
            return;
        }

        for (int i = 0; i < m_paramNodes.Count; i++)
        {
            // Argument i goes into the first output slot of parameter node i.
            m_paramNodes[i].GetFirstOutputSlot(false).StoreValue(parameters[i]);
        }
    }
}
