/*
 * Writes C# source for And, Or and Not nodes into the builder. Not uses only slot "a", and the
 * binary operators use "a" and "b". Each expression is fully parenthesised, so it nests safely
 * inside the surrounding generated code.
 */
using System.Text;
using VisualScripting;

public class LogicOperatorGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        GraphSlot slotA = m_node.GetSlotWithName("a");
        string op = "";
        switch (m_node.BaseNode.nodeType)
        {
        case NodeType.LogicAnd:
            op = "&&";
            break;
        case NodeType.LogicOr:
            op = "||";
            break;
        case NodeType.LogicNot:
            op = "!";
            break;
        }

        // For example, a Not node whose slot produces "x" emits "(!(x))".
        if (m_node.BaseNode.nodeType == NodeType.LogicNot)
        {
            if (slotA != null)
            {
                builder.AppendFormat("({0}({1}))", op, slotA.GenerateCode());
            }
        }
        else
        {
            GraphSlot slotB = m_node.GetSlotWithName("b");

            // If either slot is missing, nothing is emitted. An And node with "x" and "y" emits
            // "(x && y)".
            if (slotA != null && slotB != null)
            {
                builder.AppendFormat("({0} {1} {2})", slotA.GenerateCode(), op, slotB.GenerateCode());
            }
        }
    }
}
