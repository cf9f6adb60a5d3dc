/*
 * Applies AND, OR or NOT to boolean inputs "a" and "b", choosing the operator from the node type,
 * and stores the outcome in "result". Like a pure value node, it does not continue flow.
 */
using UnityEngine;

public class LogicNode : RuntimeNode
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
        if (m_resultSlot != null)
        {
            // The inputs are unboxed straight to bool, so each connected value must be a boxed
            // bool.
            bool a = (bool)m_valueA.GetValue(stack);
            bool b = false;

            // A NOT node can lack input b. Then b stays false, which only NOT ignores: an AND with
            // a true and no b would give false.
            if (m_valueB != null)
            {
                b = (bool)m_valueB.GetValue(stack);
            }

            bool comparisonResult = false;

            switch (m_sourceNode.BaseNode.nodeType)
            {
                case VisualScripting.NodeType.LogicAnd:
                    // The non-short-circuit & and | are used here, but both values have already
                    // been read, so evaluation order does not matter.
                    comparisonResult = a & b;
                    break;
                case VisualScripting.NodeType.LogicOr:
                    comparisonResult = a | b;
                    break;
                case VisualScripting.NodeType.LogicNot:
                    comparisonResult = !a;
                    break;
            }

            m_resultSlot.StoreValue(comparisonResult);
        }
    }
}
