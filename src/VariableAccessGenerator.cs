/*
 * Writes C# code that reads or writes a variable whose name is the value of the "name" slot. A get
 * appends that name as an expression. A set writes "name = value;" and then continues flow
 * generation at the node on the first connection of "out".
 */
using System.Text;
using VisualScripting;

public class VariableAccessGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;

        GraphSlot variableNameSlot = m_node.GetSlotWithName("name");
        
        if (m_node.BaseNode.nodeType == NodeType.VariableGet)
        {
            // The slot's value is used verbatim as the identifier in the generated code.
            builder.Append(variableNameSlot.Value);
        }
        else if (m_node.BaseNode.nodeType == NodeType.VariableSet)
        {
            GraphSlot inputSlot = m_node.GetSlotWithName("value");
            // If the value slot is unconnected, no assignment is written, but the flow still
            // continues along "out".
            if (inputSlot != null && inputSlot.IsConnected)
            {
                builder.AppendFormat("{0} = {1};\n", variableNameSlot.Value, inputSlot.GenerateCode());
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
