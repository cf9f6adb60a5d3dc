/*
 * Exit node of a custom function: it resolves its "result" input slot, and Execute does nothing.
 */
using UnityEngine;

public class CustomFunctionOutputNode : RuntimeNode
{
    private RuntimeSlot m_resultSlot;

    public override void Initialize()
    {
        m_resultSlot = GetInputSlotWithName("result");
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters = null)
    { }
}
