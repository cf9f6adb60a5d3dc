/*
 * Runtime node that reads or writes a named variable on the script instance. Initialize fetches
 * the name parameter and the slots its node type needs, and Execute picks the get or set path from
 * the node type. The set path continues flow through out, while the get path only stores a value
 * for downstream inputs to read.
 */
using UnityEngine;
using VisualScripting;

public class VariableAccessNode : RuntimeNode
{
    private string m_variableName = "";
    private RuntimeSlot m_valueOutSlot = null;
    private RuntimeSlot m_valueInSlot = null;
    private RuntimeSlot m_outSlot = null;    

    public override void Initialize()
    {
        // The cast throws if the name parameter holds a value that is not a string.
        m_variableName = (string)GetParameterValue("name");

        //hook up our output and input slots
        //VariableSet node
        if( m_sourceNode.BaseNode.nodeType == NodeType.VariableSet )
        {
            //set variable will have an "out" and a "value" as an input
            m_outSlot = GetOutputSlotWithName("out");
            m_valueInSlot = GetInputSlotWithName("value");
        }
        else if( m_sourceNode.BaseNode.nodeType == NodeType.VariableGet )
        {
            m_valueOutSlot = GetOutputSlotWithName("value");
        }
    }

    public override void Execute(VisualScriptCallStack context, object[] parameters = null)
    {
        // Node types other than get and set do nothing.
        switch(m_sourceNode.BaseNode.nodeType)
        {
            case NodeType.VariableGet:
                ExecuteVariableGet();
                break;
            case NodeType.VariableSet:
                ExecuteVariableSet(context);
                break;

        }
    }

    private void ExecuteVariableSet(VisualScriptCallStack stack)
    {
        // With no value connected the variable is left unchanged, but flow still continues to out.
        if( m_valueInSlot != null && m_valueInSlot.IsInputConnected)
        {
            // GetValue may first run the upstream node that produces the value.
            object newValue = m_valueInSlot.GetValue(stack);
            m_scriptInstance.SetVariable(m_variableName, newValue);
        }

        GoToNextNode(m_outSlot, stack);
    }

    private void ExecuteVariableGet()
    {
        if( m_valueOutSlot != null)
        {
            //get our value from our graph instance
            object newValue = null;
            // The get path has no flow output. It stores the variable's current value in its value
            // slot, and downstream inputs read it from there through GetStoredValue.
            m_scriptInstance.GetVariable(m_variableName, out newValue);

            //then update our runtime slot with it
            m_valueOutSlot.StoreValue(newValue);

        }
    }

}
