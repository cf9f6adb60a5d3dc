/// <summary>
/// Runs a counted loop, calling the "loopBody" branch once per index, then continues from
/// "completed". The "index" output is written before each pass so the body can read it. The node's
/// ID is pushed onto the call stack for the duration of each pass.
/// </summary>
public class LoopNode : RuntimeNode
{
    private RuntimeSlot m_firstIndexSlot;
    private RuntimeSlot m_lastIndexSlot;
    private RuntimeSlot m_stepSlot;
    private RuntimeSlot m_loopBodySlot;
    private RuntimeSlot m_completedSlot;
    private RuntimeSlot m_indexSlot;

    public override void Initialize()
    {
        m_firstIndexSlot = GetInputSlotWithName("firstIndex");
        m_lastIndexSlot = GetInputSlotWithName("lastIndex");
        m_stepSlot = GetInputSlotWithName("step");

        m_loopBodySlot = GetOutputSlotWithName("loopBody");
        m_completedSlot = GetOutputSlotWithName("completed");
        m_indexSlot = GetOutputSlotWithName("index");

        if (m_indexSlot != null)
        {
            // Index is a data output that the body reads during the loop, so it is marked not to
            // execute this node.
            m_indexSlot.SlotExecutesNode = false;
        }
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters)
    {
        switch (m_sourceNode.BaseNode.nodeType)
        {
            case VisualScripting.NodeType.IteratorFor:
                RunForLoop(context);
                break;
            case VisualScripting.NodeType.IteratorWhile:
                RunWhileLoop(context);
                break;
        }

        // "completed" runs after either loop kind, including a node type that matches neither
        // case.
        GoToNextNode(m_completedSlot, context);
    }

    public void RunForLoop(VisualScriptCallStack stack)
    {
        // Both bounds are inclusive. The last index and the step are read again on every pass, so
        // values that change inside the body affect the loop. With first 0, last 4 and step 2, the
        // body sees 0, 2 and 4.
        int currentIndex = (int)m_firstIndexSlot.GetValue(stack);

        while (currentIndex <= (int)m_lastIndexSlot.GetValue(stack))
        {
            // The push and pop bracket each body run, keeping the stack balanced across passes.
            stack.Push(m_sourceNode.ID);
            m_indexSlot.StoreValue(currentIndex);
            GoToNextNode(m_loopBodySlot, stack);
            stack.Pop();
            currentIndex += (int)m_stepSlot.GetValue(stack);
        }

        // After the loop, index holds the last index (4 in the example above), not the value that
        // ended the loop (6).
        m_indexSlot.StoreValue(m_lastIndexSlot.GetValue(stack));
    }

    public void RunWhileLoop(VisualScriptCallStack context)
    {
    }
}
