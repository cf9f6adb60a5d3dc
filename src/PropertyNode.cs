/*
 * Reads or writes a property through reflection, as the node type selects. For a get, Initialize
 * resolves the getter from the type of the "value" output, and Execute stores the property's value
 * there without continuing flow. For a set, Initialize collects the value input slots and resolves
 * the setter from their type, and Execute passes their values to the setter and then continues
 * from "out". Both target the object on the "reference" input, or the script's component when
 * nothing is connected to it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PropertyNode : RuntimeNode
{
    private List<RuntimeSlot> m_paramSlots = new List<RuntimeSlot>();
    private List<System.Type> m_targetPropertyTypes = new List<System.Type>();
    private PropertyInfo m_targetProperty;
    private object[] m_paramValues;

    private RuntimeSlot m_referenceSlot;
    private RuntimeSlot m_valueSlot;
    private RuntimeSlot m_outSlot;

    public override void Initialize()
    {
        m_referenceSlot = GetInputSlotWithName("reference");

        if (m_sourceNode.BaseNode.nodeType == VisualScripting.NodeType.PropertyGet)
        {
            m_valueSlot = GetOutputSlotWithName("value");
            // The getter is looked up by the output slot's system type, so the value slot must
            // exist when the node type is PropertyGet.
            m_targetProperty = m_sourceNode.GetTargetPropertyGetter(m_valueSlot.SourceSlot.DataType.baseDataType.SystemType);
        }
        else if (m_sourceNode.BaseNode.nodeType == VisualScripting.NodeType.PropertySet)
        {
            m_outSlot = GetOutputSlotWithName("out");

            foreach (KeyValuePair<string, RuntimeSlot> slotByName in m_inputSlots)
            {
                // As in the method-call node, flow inputs and the target reference are excluded
                // from the values.
                if (slotByName.Value.SourceSlot.BaseSlot.isFlow || slotByName.Value.SourceSlot.BaseSlot.name == "reference")
                {
                    continue;
                }

                m_paramSlots.Add(slotByName.Value);
                m_targetPropertyTypes.Add(slotByName.Value.SourceSlot.DataType.baseDataType.SystemType);

                m_paramValues = new object[m_paramSlots.Count];
            }

            // The setter is looked up only when at most one value type was collected. Indexing
            // element 0 requires at least one value slot.
            if (m_targetPropertyTypes.Count <= 1)
            {
                m_targetProperty = m_sourceNode.GetTargetPropertySetter(m_targetPropertyTypes[0]);
            }

            // When resolution fails, an error is logged here and Initialize still finishes, so the
            // failure shows at load time.
            if (m_targetProperty == null)
            {
                Debug.LogError("Failed to get property setter");
            }
        }
    }

    public override void Execute(VisualScriptCallStack stack, object[] parameters)
    {
        // The node type chosen at Initialize also picks the branch here, so only the members
        // resolved for that branch are used.
        switch (m_sourceNode.BaseNode.nodeType)
        {
            case VisualScripting.NodeType.PropertyGet:
                ExecutePropertyGet(stack);
                break;
            case VisualScripting.NodeType.PropertySet:
                ExecutePropertySet(stack);
                break;
        }
    }

    private void ExecutePropertyGet(VisualScriptCallStack stack)
    {
        object result = null;

        result = m_targetProperty.GetValue(GetObjectReference(stack));
        // A get does not call GoToNextNode, so the value is only available to nodes that read this
        // slot.
        m_valueSlot.StoreValue(result);
    }

    private void ExecutePropertySet(VisualScriptCallStack stack)
    {
        UpdateParameters(stack);

        // The setter is invoked as a method with the collected values as its arguments. For a
        // plain property, that array holds the single new value.
        m_targetProperty.SetMethod.Invoke(GetObjectReference(stack), m_paramValues);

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
        // The reference input is used only when it exists and is connected. Otherwise the script
        // instance's component is the target.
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
