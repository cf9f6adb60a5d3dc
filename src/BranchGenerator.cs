/*
 * Emits an if block for a branch node, using the "condition" slot's code as the test. Inside the
 * braces, code generation follows the flow connected to the "true" slot. An else block is added
 * only when the "false" slot is connected. GenerateCode stores the graph first because
 * ContinueToSlot hands it to the downstream nodes.
 */
using System.Text;

using VisualScripting;
public class BranchGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;
        OutputStartIf(builder);
        OutputInnerIf(builder);
        OutputEndIf(builder);
        OutputElse(builder);
    }

    public void OutputStartIf(StringBuilder builder)
    {
        string condition = m_node.GetSlotWithName("condition").GenerateCode();
        builder.AppendFormat("if({0})\n", condition);
        builder.AppendLine("{");
    }
    public void OutputInnerIf(StringBuilder builder)
    {
        // An unconnected "true" slot leaves an empty if body.
        ContinueToSlot(builder, "true");
    }
    public void OutputEndIf(StringBuilder builder)
    {
        builder.AppendLine("}");
    }
    public void OutputElse(StringBuilder builder)
    {
        if(m_node.GetSlotWithName("false").IsConnected)
        {
            builder.AppendLine("else\n{");
            ContinueToSlot(builder, "false");
            builder.AppendLine("}");
        }
    }
    public void ContinueToSlot(StringBuilder builder, string name)
    {
        GraphSlot slot = m_node.GetSlotWithName(name);
        if (slot != null && slot.IsConnected)
        {
            // Only the first connection is followed; that node generates the rest of the chain
            // recursively in Flow mode.
            if (slot.ConnectedSlots[0].ParentNode != null)
            {
                slot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
            }
        }
    }
}
