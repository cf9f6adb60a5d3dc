using System;
using System.Collections.Generic;
using VisualScripting;

/// <summary>
/// Calls a static method found by reflection, taking arguments from the non-flow input slots.
/// </summary>
public class StaticFunctionNode : RuntimeNode
{
    private List<RuntimeSlot> m_paramSlots = new List<RuntimeSlot>();
    private List<Type> m_targetFunctionTypes = new List<Type>();
    private System.Reflection.MethodInfo m_targetMethod = null;
    private object[] m_paramValues = null;
    private RuntimeSlot m_resultSlot = null;
    private RuntimeSlot m_outSlot = null;

    public override void Initialize()
    {
        //get our result slot
        m_resultSlot = GetOutputSlotWithName("result");
        m_outSlot = GetOutputSlotWithName("out");

        //get all of our input parameters that are used to invoke our method
        foreach (KeyValuePair<string, RuntimeSlot> entry in m_inputSlots)
        {
            RuntimeSlot runSlot = entry.Value;
            if (!runSlot.SourceSlot.BaseSlot.isFlow)
            {
                m_paramSlots.Add(runSlot);
                m_targetFunctionTypes.Add(runSlot.SourceSlot.DataType.baseDataType.SystemType);
            }
        }

        //alloc a param array to send to invoke
        m_paramValues = new object[m_paramSlots.Count];

        //get our target method
        m_targetMethod = m_sourceNode.GetTargetMethod(m_targetFunctionTypes.ToArray());
    }

    public override void Execute(VisualScriptCallStack stack, object[] parameters)
    {
        //update our parameters for invoke
        UpdateParameters(stack);
        
        //invoke our method
        object result = m_targetMethod.Invoke(null, m_paramValues);

        //if we have a result, pump it into our output
        if ( m_resultSlot != null)
        {
            m_resultSlot.StoreValue(result);
        }

        GoToNextNode(m_outSlot, stack);
    }

    //update the parameters array with the values from the param inputs
    private void UpdateParameters(VisualScriptCallStack stack)
    {
        for( int i = 0; i < m_paramSlots.Count; ++i)
        {
            m_paramValues[i] = m_paramSlots[i].GetValue(stack);
        }
    }
}
