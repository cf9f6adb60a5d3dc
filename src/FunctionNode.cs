/*
 * Calls a method through reflection. Initialize treats every input slot except flow slots and
 * "reference" as an argument. It records each argument's system type and uses that type list to
 * resolve the target method. Execute reads the arguments, invokes the method on the referenced
 * object (or on the script's component when nothing is connected), stores any return value in
 * "result", and continues from "out".
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class FunctionNode : RuntimeNode
{
    private List<RuntimeSlot> m_paramSlots = new List<RuntimeSlot>();
    private List<System.Type> m_targetFunctionTypes = new List<System.Type>();
    private MethodInfo m_targetMethod;
    private object[] m_paramValues;

    private RuntimeSlot m_referenceSlot;
    private RuntimeSlot m_resultSlot;
    private RuntimeSlot m_outSlot;

    public override void Initialize()
    {
        m_referenceSlot = GetInputSlotWithName("reference");
        m_resultSlot = GetOutputSlotWithName("result");
        m_outSlot = GetOutputSlotWithName("out");

        foreach (KeyValuePair<string, RuntimeSlot> slotByName in m_inputSlots)
        {
            if (slotByName.Value.SourceSlot.BaseSlot.isFlow ||
                slotByName.Value.SourceSlot.BaseSlot.name == "reference")
            {
                continue;
            }

            m_paramSlots.Add(slotByName.Value);
            // Types are added in the same order as the argument slots, so the resolved signature
            // lines up with m_paramValues by index.
            m_targetFunctionTypes.Add(slotByName.Value.SourceSlot.DataType.baseDataType.SystemType);
        }

        // Sized once and reused, so every call refills the same array.
        m_paramValues = new object[m_paramSlots.Count];

        m_targetMethod = m_sourceNode.GetTargetMethod(m_targetFunctionTypes.ToArray());
    }

    public override void Execute(VisualScriptCallStack stack, object[] parameters)
    {
        UpdateParameters(stack);

        // For a static method, MethodInfo.Invoke ignores the target object.
        object result = m_targetMethod.Invoke(GetObjectReference(stack), m_paramValues);

        // A node without a result slot drops the return value.
        if (m_resultSlot != null)
        {
            m_resultSlot.StoreValue(result);
        }

        GoToNextNode(m_outSlot, stack);
    }

    private void UpdateParameters(VisualScriptCallStack stack)
    {
        for (int i = 0; i < m_paramSlots.Count; i++)
        {
            m_paramValues[i] = m_paramSlots[i].GetValue(stack);
        }
    }

    private object GetObjectReference(VisualScriptCallStack stack)
    {
        // The reference input is used only when it exists and something is connected to it.
        // Otherwise the call targets the component that owns the script instance.
        if (m_referenceSlot != null && m_referenceSlot.IsInputConnected)
        {
            return m_referenceSlot.GetValue(stack);
        }
        else
        {
            return m_scriptInstance.Component;
        }
    }
}
