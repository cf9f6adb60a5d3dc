/*
 * Sends execution down one of two output slots, chosen by a boolean condition read from the call
 * stack. Execute acts only when the source node's type is Branch. The node's ID stays on the stack
 * while the chosen path runs.
 */
using VisualScripting;

public class BranchNode : RuntimeNode
{
    private RuntimeSlot m_conditionSlot;
    private RuntimeSlot m_trueSlot;
    private RuntimeSlot m_falseSlot;

    public override void Initialize()
    {
        m_conditionSlot = GetInputSlotWithName("condition");
        m_trueSlot = GetOutputSlotWithName("true");
        m_falseSlot = GetOutputSlotWithName("false");
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters)
    {
        if (m_sourceNode.BaseNode.nodeType == NodeType.Branch)
        {
            RunIfBranch(context);  
        }
    }

    public void RunIfBranch(VisualScriptCallStack stack)
    {
        // The unboxing cast needs a bool value, so null or any other type throws here.
        bool conditionMet = (bool)m_conditionSlot.GetValue(stack);

        // Need to be able to resume checking for an Else or ElseIf to complete the Branch node
        stack.Push(m_sourceNode.ID);

        if (conditionMet)
        {
            GoToNextNode(m_trueSlot, stack);
        }
        else
        {
            GoToNextNode(m_falseSlot, stack);
        }

        // Runs after either path and matches the earlier Push, leaving the stack as it was found.
        stack.Pop();
    }
}
