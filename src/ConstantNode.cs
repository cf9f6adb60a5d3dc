/*
 * Publishes the node's "value" parameter once, at Initialize, through its "constant" output slot.
 */
using UnityEngine;

public class ConstantNode : RuntimeNode
{
    private RuntimeSlot m_constantSlot;

    public override void Initialize()
    {
        m_constantSlot = GetOutputSlotWithName("constant");

        if (m_constantSlot != null)
        {
            // Initialize is the only place the value is stored, and no Execute is defined here.
            m_constantSlot.StoreValue(GetParameterValue("value"));
        }
    }
}
