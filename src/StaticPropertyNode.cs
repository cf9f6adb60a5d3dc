using System;
using System.Collections.Generic;
using UnityEngine;
using VisualScripting;

/// <summary>
/// Reads or writes a static property, depending on whether the node type is get or set.
/// </summary>
public class StaticPropertyNode : RuntimeNode
{
    private List<RuntimeSlot> m_paramSlots = new List<RuntimeSlot>();
    private List<Type> m_targetPropertyTypes = new List<Type>();

    private System.Reflection.PropertyInfo m_targetProperty = null;
    private RuntimeSlot m_valueSlot = null;
    private RuntimeSlot m_outSlot = null;

    private object[] m_paramValues = null;

    public override void Initialize()
    {
        if (m_sourceNode.BaseNode.nodeType == NodeType.StaticPropertyGet)
        {
            //static property get
            //capture our output slot so we can store the result
            m_valueSlot = GetOutputSlotWithName("value");

            //hook it up to our targetProperty
            m_targetProperty = m_sourceNode.GetTargetPropertyGetter(m_valueSlot.SourceSlot.DataType.baseDataType.systemType);
        }
        else if (m_sourceNode.BaseNode.nodeType == NodeType.StaticPropertySet)
        {
            //capture our output slot so we can store the result
            m_outSlot = GetOutputSlotWithName("out");

            //static property set
            //get all of our input parameters that are used to invoke our method
            foreach (KeyValuePair<string, RuntimeSlot> entry in m_inputSlots)
            {
                RuntimeSlot runSlot = entry.Value;
                if (!runSlot.SourceSlot.BaseSlot.isFlow)
                {
                    m_paramSlots.Add(runSlot);
                    m_targetPropertyTypes.Add(runSlot.SourceSlot.DataType.baseDataType.SystemType);

                    //alloc a param array to send to invoke
                    m_paramValues = new object[m_paramSlots.Count];
                }
            }

            // With zero parameters, index 0 is out of range and this throws. With more than one,
            // no setter is looked up and the error below is logged.
            if (m_targetPropertyTypes.Count <= 1)
            {
                m_targetProperty = m_sourceNode.GetTargetPropertySetter(m_targetPropertyTypes[0]);
            }

            //throw an error if our setter wasn't found
            if( m_targetProperty == null)
            {
                Debug.LogError("Failed to get static property setter");
            }
        }
    }

    /// <summary>
    /// Node types other than static get and set do nothing here.
    /// </summary>
    public override void Execute(VisualScriptCallStack context, object[] parameters)
    {
        switch( m_sourceNode.BaseNode.nodeType )
        {
            case NodeType.StaticPropertyGet:
                ExecutePropertyGet();
                break;
            case NodeType.StaticPropertySet:
                ExecutePropertySet(context);
                break;

        }
    }

    /// <summary>
    /// Gets our static property and passes it to our output
    /// </summary>
    private void ExecutePropertyGet()
    {
        object result = null;

        //get our property value from our static target
        result = m_targetProperty.GetValue(null);

        //set our result to our value node
        m_valueSlot.StoreValue(result);
    }

    /// <summary>
    /// Sets our static property from our input
    /// </summary>
    private void ExecutePropertySet(VisualScriptCallStack stack)
    {
        UpdateParameters(stack);
        //set our static property
        m_targetProperty.SetMethod.Invoke(null, m_paramValues);

        GoToNextNode(m_outSlot, stack);
    }


    private void UpdateParameters(VisualScriptCallStack stack)
    {
        for (int i = 0; i < m_paramSlots.Count; ++i)
        {
            m_paramValues[i] = m_paramSlots[i].GetValue(stack);
        }
    }
}
