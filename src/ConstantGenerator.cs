/*
 * Appends the code generated by a constant node's "value" slot, when the node has one.
 */
using System.Text;

using VisualScripting;
public class ConstantGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        GraphSlot slot = m_node.GetSlotWithName("value");
        if(slot != null)
        {
            builder.Append(slot.GenerateCode());
        }
    }
}
