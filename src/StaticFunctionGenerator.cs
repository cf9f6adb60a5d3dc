using System.Text;
using VisualScripting;

public class StaticFunctionGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;

        if (type == ExecutionPath.Flow)
        {
            // If this function is a part of the flow, check its connections, and if the result and out slots are both connected,
            // we can consider this a part of the normal flow
            GraphSlot resultSlot = m_node.GetSlotWithName("result");
            GraphSlot outputSlot = m_node.GetSlotWithName("out");

            // With both result and out connected, the call is emitted where its result is
            // consumed, so here only the flow continues.
            if (resultSlot != null && resultSlot.IsConnected && outputSlot != null && outputSlot.IsConnected)
            {
                GoToNextNode(builder);
                return;
            }
        }
        

        builder.AppendFormat("{0}.{1}(", m_node.BaseNode.targetTypeName, m_node.BaseNode.targetMemberName);

        // Count the number of non-flow input slots
        int inputCount = 0;
        // Arguments follow slot order, so the slot list must match the target method's parameter
        // order.
        for (int i = 0; i < m_node.Slots.Count; i++)
        {
            GraphSlot slot = m_node.Slots[i];
            if (slot.BaseSlot.slotType == SlotType.Input && !slot.BaseSlot.isFlow)
            {
                inputCount++;
            }
        }

        int inputIndex = 0;
        for (int i = 0; i < m_node.Slots.Count; i++)
        {
            GraphSlot slot = m_node.Slots[i];

            if (slot.BaseSlot.slotType == SlotType.Input && !slot.BaseSlot.isFlow)
            {
                // Exclude flow from inputs here
                builder.Append(slot.GenerateCode());

                if (inputIndex != inputCount - 1)
                {
                    builder.Append(",");
                }

                inputIndex++;
            }
        }
            
        builder.Append(")");

        if (type == ExecutionPath.Flow)
        {
            // In flow context the call becomes a statement; in value context it stays an
            // embeddable expression.
            builder.Append(";\n");

            // Continue execution by jumping to next node if the output slot is connected
            GoToNextNode(builder);
        }
    }

    // Find the next node to excute, starting from the 'out' slot of this node
    private void GoToNextNode(StringBuilder builder)
    {
        GraphSlot outSlot = m_node.GetSlotWithName("out");

        // No null check on the slot itself, so a node without an "out" slot throws.
        if (outSlot.IsConnected && outSlot.ConnectedSlots[0].ParentNode != null)
        {
            outSlot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
        }
    }
}
