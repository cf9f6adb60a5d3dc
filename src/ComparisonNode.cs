/*
 * Compares two input values with the operator chosen by the node's type and stores the boolean in
 * the "result" output slot. Initialize resolves the three slots by name, and Execute reads both
 * inputs through the call stack and then calls one of the static operator helpers. Each helper
 * casts to dynamic, so the operator is bound at run time to the operands' actual types. Execute
 * never continues to another node, so it only produces a value.
 */
using UnityEngine;

public class ComparisonNode : RuntimeNode
{
    private RuntimeSlot m_valueA;
    private RuntimeSlot m_valueB;
    private RuntimeSlot m_resultSlot;

    public override void Initialize()
    {
        m_valueA = GetInputSlotWithName("a");
        m_valueB = GetInputSlotWithName("b");
        m_resultSlot = GetOutputSlotWithName("result");
    }

    public override void Execute(VisualScriptCallStack stack, object[] parameters)
    {
        // Without a result slot nothing is read or stored.
        if (m_resultSlot != null)
        {
            object a = m_valueA.GetValue(stack);
            object b = m_valueB.GetValue(stack);

            // If either input is null, nothing is stored, so the result slot keeps whatever value
            // it held before.
            if (a != null && b != null)
            {
                bool comparisonResult = false;

                // A node type that matches no case stores false.
                switch (m_sourceNode.BaseNode.nodeType)
                {
                    case VisualScripting.NodeType.Equal:
                        comparisonResult = Equal(a, b);
                        break;
                    case VisualScripting.NodeType.NotEqual:
                        comparisonResult = NotEqual(a, b);
                        break;
                    case VisualScripting.NodeType.Greater:
                        comparisonResult = Greater(a, b);
                        break;
                    case VisualScripting.NodeType.Less:
                        comparisonResult = Less(a, b);
                        break;
                    case VisualScripting.NodeType.GreaterOrEqual:
                        comparisonResult = GreaterOrEqual(a, b);
                        break;
                    case VisualScripting.NodeType.LessOrEqual:
                        comparisonResult = LessOrEqual(a, b);
                        break;
                }

                m_resultSlot.StoreValue(comparisonResult);
            }
        }
    }

    public static bool Equal(object left, object right)
    {
        // Casting to dynamic makes two boxed ints with equal value compare equal, where object ==
        // would compare references. Mixed numeric types are promoted: with 3 and 2.5, Greater
        // compares as double and returns true.
        return (dynamic)left == (dynamic)right;
    }

    public static bool NotEqual(object left, object right)
    {
        return (dynamic)left != (dynamic)right;
    }

    public static bool Greater(object left, object right)
    {
        return (dynamic)left > (dynamic)right;
    }

    public static bool Less(object left, object right)
    {
        return (dynamic)left < (dynamic)right;
    }

    public static bool GreaterOrEqual(object left, object right)
    {
        return (dynamic)left >= (dynamic)right;
    }

    public static bool LessOrEqual(object left, object right)
    {
        return (dynamic)left <= (dynamic)right;
    }
}
