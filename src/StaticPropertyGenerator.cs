/*
 * Writes C# code for a static property. A get appends "Type.Member" as an expression. A set writes
 * an assignment from the "value" slot, then continues flow generation at the node on the first
 * connection of "out", using the graph kept in m_graph.
 */
using System.Text;
using VisualScripting;

public class StaticPropertyGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;

        if (m_node.BaseNode.nodeType == NodeType.StaticPropertyGet)
        {
            builder.AppendFormat("{0}.{1}", m_node.BaseNode.targetTypeName, m_node.BaseNode.targetMemberName);
        }
        else if (m_node.BaseNode.nodeType == NodeType.StaticPropertySet)
        {
            GraphSlot inputSlot = m_node.GetSlotWithName("value");
            // Without a value slot, no assignment is written, but generation still continues along
            // "out".
            if (inputSlot != null)
            {
                builder.AppendFormat("{0}.{1} = {2};\n", m_node.BaseNode.targetTypeName, m_node.BaseNode.targetMemberName, inputSlot.GenerateCode());
            }

            GraphSlot outputSlot = m_node.GetSlotWithName("out");
            if (outputSlot.IsConnected)
            {
                if (outputSlot.ConnectedSlots[0].ParentNode != null)
                {
                    outputSlot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
                }
            }
        }
    }
}
