/*
 * Turns an arithmetic node into a parenthesized binary expression, choosing the operator from the
 * node type and inlining the code generated by its "a" and "b" slots.
 */
using System.Text;

using VisualScripting;
public class ArithmeticOperatorGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        GraphSlot leftSlot = m_node.GetSlotWithName("a");
        GraphSlot rightSlot = m_node.GetSlotWithName("b");
        // Stays empty for node types outside the five arithmetic cases.
        string sign = "";
        switch(m_node.BaseNode.nodeType)
        {
            case NodeType.ArithmeticAdd:
                sign = "+";
                break;
            case NodeType.ArithmeticSubtract:
                sign = "-";
                break;
            case NodeType.ArithmeticMultiply:
                sign = "*";
                break;
            case NodeType.ArithmeticDivide:
                sign = "/";
                break;
            case NodeType.ArithmeticModulo:
                sign = "%";
                break;
        }
        // Nothing is appended unless both operands are connected; e.g. an add node with a and b
        // wired to x and y yields "(x + y)", and the parentheses keep precedence when nested.
        if (leftSlot != null && leftSlot.IsConnected && rightSlot != null && rightSlot.IsConnected)
        {
            builder.AppendFormat("({0} {1} {2})", leftSlot.GenerateCode(), sign, rightSlot.GenerateCode());
        }
    }
}
