using System.Collections.Generic;

using VisualScripting;

//Represents runtime information for a given visual script Slot
public class RuntimeSlot
{
    private List<RuntimeSlot> m_inputs = new List<RuntimeSlot>();
    private List<RuntimeSlot> m_outputs = new List<RuntimeSlot>();
    private object m_value = null;
    private GraphSlot m_sourceSlot = null;
    private RuntimeNode m_parentNode = null;
    /// <summary>
    /// When true, reading this slot can run the connected upstream node to produce a fresh value.
    /// </summary>
    private bool m_slotExecutesNode = true;

    public bool SlotExecutesNode { get => m_slotExecutesNode; set => m_slotExecutesNode = value; }
    public RuntimeNode ParentNode { get { return m_parentNode; } }
    public GraphSlot SourceSlot { get { return m_sourceSlot; } }
    public bool IsOutputConnected { get { return m_outputs.Count > 0; } }
    public bool IsInputConnected { get { return m_inputs.Count > 0; } }

    /// <summary>
    /// Initialize our runtime slot
    /// </summary>
    public void CreateSlot(GraphSlot slot, RuntimeNode node)
    {
        m_sourceSlot = slot;
        m_parentNode = node;

        if (!slot.BaseSlot.isFlow && slot.DataType.baseDataType.typeClass == DataTypeClass.Enum)
        {
            m_value = System.Enum.ToObject(slot.DataType.baseDataType.SystemType, (int)(slot.Value));
        }
        else
        {
            m_value = slot.Value;
        }
    }

    /// <summary>
    /// Adds a given runtime slot as an output slot meaning our value will flow into this input
    /// </summary>
    public void AddOutput(RuntimeSlot output)
    {
        m_outputs.Add(output);
    }

    /// <summary>
    /// Adds a given runtime slot as an input slot meaning we will get a value that we are to use for our slot
    /// </summary>
    public void AddInput(RuntimeSlot input)
    {
        m_inputs.Add(input);
    }

    /// <summary>
    /// Out-of-range indexes, including negative ones, return null instead of throwing.
    /// </summary>
    public RuntimeSlot GetOutputAtIndex(int index)
    {
        if( index < 0 || index >= m_outputs.Count)
        {
            return null;
        }
        return m_outputs[index];
    }

    public RuntimeSlot GetInputAtIndex(int index)
    {
        if (index < 0 || index >= m_inputs.Count)
        {
            return null;
        }
        return m_inputs[index];
    }

    /// <summary>
    /// Store a given value for use
    /// </summary>
    public void StoreValue(object value)
    {
        m_value = value;
    }

    //Get the stored value on this Runtime slot irrespective of flow control
    public object GetStoredValue()
    {
        return m_value;
    }

    /// <summary>
    /// Gets our Runtime Value, will return any input value currently connected or our computed value
    /// </summary>
    public object GetValue(VisualScriptCallStack stack)
    {
        //if we're an input slot, we get the value of the first input plugged in
        if( m_inputs.Count > 0)
        {
            RuntimeSlot runtimeSlot = m_inputs[0];
            if( runtimeSlot != null )
            {
                //If the slot plugged in can be executed, kick it off if we can
                //this is usefull for nodes that dont have "execute" input pins     
                if ( m_slotExecutesNode && runtimeSlot.ParentNode != null && !stack.IsScopeInStack(runtimeSlot.ParentNode.LastScope) )
                {
                    // Calls Execute rather than ExecuteInFlow, so the upstream node's LastScope
                    // stays as it was.
                    runtimeSlot.ParentNode.Execute(stack);
                }

                return runtimeSlot.GetStoredValue();
            }

            return null;
        }
        else if( m_sourceSlot.DataType.baseDataType.typeClass == DataTypeClass.UnityComponent)
        {
            //return our parent node instance that our graph is running on top of!
            return m_parentNode.ScriptInstance.Component;

        }

        return m_value;
    }
}
