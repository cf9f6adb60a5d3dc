/*
 * Evaluates a two-operand arithmetic node at run time. Initialize caches the "a", "b" and "result"
 * slots, so it has to run before Execute. Execute reads both inputs from the call stack, picks an
 * operation from the source node's type and stores the outcome in the result slot. The static
 * helpers take dynamic operands, so the operator is bound to the runtime types of the values.
 */
using VisualScripting;

public class ArithmeticNode : RuntimeNode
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
        // Without a result slot nothing is evaluated.
        if (m_resultSlot != null)
        {
            object valueA = m_valueA.GetValue(stack);
            object valueB = m_valueB.GetValue(stack);
            // If either input is null, StoreValue is skipped and the result slot keeps whatever it
            // held before.
            if (valueA != null && valueB != null)
            {
                // A node type outside the five cases below leaves this null, and that null is
                // still stored.
                object result = null;

                switch (m_sourceNode.BaseNode.nodeType)
                {
                    case NodeType.ArithmeticAdd:
                        result = Add(valueA, valueB);
                        break;
                    case NodeType.ArithmeticSubtract:
                        result = Subtract(valueA, valueB);
                        break;
                    case NodeType.ArithmeticMultiply:
                        result = Multiply(valueA, valueB);
                        break;
                    case NodeType.ArithmeticDivide:
                        result = Divide(valueA, valueB);
                        break;
                    case NodeType.ArithmeticModulo:
                        result = Modulo(valueA, valueB);
                        break;
                }

                m_resultSlot.StoreValue(result);
            }
        }
    }

    /// <summary>
    /// Binding happens at run time, so int 7 and int 2 give 3 from Divide and 1 from Modulo, while
    /// 7.0 and 2 give 3.5 from Divide. A type pair with no matching operator throws
    /// RuntimeBinderException.
    /// </summary>
    public static dynamic Add(dynamic left, dynamic right)
    {
        return left + right;
    }

    public static dynamic Subtract(dynamic left, dynamic right)
    {
        return left - right;
    }

    public static dynamic Multiply(dynamic left, dynamic right)
    {
        return left * right;
    }

    public static dynamic Divide(dynamic left, dynamic right)
    {
        return left / right;
    }

    public static dynamic Modulo(dynamic left, dynamic right)
    {
        return left % right;
    }
}
