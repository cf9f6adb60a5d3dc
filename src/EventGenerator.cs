/*
 * Wraps an event node's flow in a public void method named after the node's target member. The
 * body is generated by following the first connection on the "out" slot. The graph is stored first
 * so the downstream nodes receive it.
 */
using System.Text;

using VisualScripting;
public class EventGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;
        OutputStartCode(builder);
        OutputInnerCode(builder);
        OutputEndCode(builder);
    }

    public void OutputStartCode(StringBuilder builder)
    {
        builder.AppendFormat("public void {0}()\n", m_node.BaseNode.targetMemberName);
        builder.AppendLine("{");
    }
    public void OutputInnerCode(StringBuilder builder)
    {
        GraphSlot slot = m_node.GetSlotWithName("out");

        if (slot != null)
        {
            if (slot.IsConnected)
            {
                if (slot.ConnectedSlots[0].ParentNode != null)
                {
                    // Downstream nodes append their statements directly into the method body.
                    slot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
                }
            }
        }
        else
        {
            // Without an "out" slot, the body is just a blank line.
            builder.AppendLine("");
        }
    }
    public void OutputEndCode(StringBuilder builder)
    {
        builder.AppendLine("}");
    }
}
