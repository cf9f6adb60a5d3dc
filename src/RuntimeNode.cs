/*
 * Holds one node's runtime state inside a running visual-script graph. CreateNode binds the source
 * node, script instance and graph. AddSlot sorts each slot into input, output or parameter tables
 * keyed by slot name, and subclasses look those up in Initialize, so the slots must be added
 * first. Flow moves between nodes through GoToNextNode, which calls the next node's ExecuteInFlow;
 * each node records its scope there, so a chain stops once that scope leaves the call stack.
 */
using System;
using System.Collections.Generic;
using VisualScripting;

//represents an instance of a Node within an instance of a RuntimeGraph
public class RuntimeNode
{
    protected VisualScriptInstance m_scriptInstance = null;
    protected VisualScriptInstance.RuntimeGraph m_graph = null;

    protected Dictionary<string, RuntimeSlot> m_inputSlots = new Dictionary<string, RuntimeSlot>();
    protected Dictionary<string, RuntimeSlot> m_outputSlots = new Dictionary<string, RuntimeSlot>();
    protected Dictionary<string, object> m_nodeParams = new Dictionary<string, object>();
    protected VisualScripting.GraphNode m_sourceNode = null;
    public VisualScriptInstance ScriptInstance { get { return m_scriptInstance; } }

    public VisualScriptCallStack.Scope LastScope { get { return m_lastScope; } }    
    protected VisualScriptCallStack.Scope m_lastScope = null;
    public VisualScripting.GraphNode SourceNode { get { return m_sourceNode; } }

    public virtual void Initialize() { }
    public virtual void ExecuteInFlow(VisualScriptCallStack context, object[] parameters = null) 
    {
        // Records the scope this node ran in. GoToNextNode checks it before continuing, and
        // RuntimeSlot.GetValue skips re-running a node whose recorded scope is still on the stack.
        m_lastScope = context == null ? null : context.CurrentScope;
        Execute(context, parameters);
    }

    /// <summary>
    /// The base does nothing. RuntimeSlot.GetValue calls this directly for upstream data nodes,
    /// which does not update LastScope.
    /// </summary>
    public virtual void Execute(VisualScriptCallStack context, object[] parameters = null)
    {
        
    }

    public void CreateNode(VisualScripting.GraphNode sourceNode, VisualScriptInstance instance, VisualScriptInstance.RuntimeGraph graph)
    {
        m_sourceNode = sourceNode;
        m_scriptInstance = instance;
        m_graph = graph;
    }

    public void AddSlot(VisualScripting.GraphSlot baseSlot, RuntimeSlot runtimeSlot)
    {
        // Slot names must be unique within each table, because Dictionary.Add throws on a
        // duplicate name. A slot of any other type is ignored.
        if( baseSlot.BaseSlot.slotType == SlotType.Input)
        {
            m_inputSlots.Add(baseSlot.BaseSlot.name, runtimeSlot);
        }
        else if (baseSlot.BaseSlot.slotType == SlotType.Output)
        {
            m_outputSlots.Add(baseSlot.BaseSlot.name, runtimeSlot);
        }
        else if( baseSlot.BaseSlot.slotType == SlotType.Parameter)
        {
            //enum parameters are stored as their enum value
            object paramValue = baseSlot.Value;
            if( !baseSlot.BaseSlot.isFlow && baseSlot.DataType.baseDataType.typeClass == DataTypeClass.Enum)
            {
                // The value is unboxed as int and converted to the enum type, so 2 becomes the
                // member whose underlying value is 2. Flow slots and other types keep the raw
                // value.
                paramValue = System.Enum.ToObject(baseSlot.DataType.baseDataType.SystemType, (int)(baseSlot.Value));
            }
            m_nodeParams.Add(baseSlot.BaseSlot.name, paramValue);
        }
    }


    protected void Log(string text, NodeLogType type = NodeLogType.Info)
    {

    }

    protected void Pulse()
    {
        
    }

    protected RuntimeSlot GetOutputSlotWithName(string name)
    {
        RuntimeSlot outSlot = null;
        // A missing name returns null rather than throwing.
        m_outputSlots.TryGetValue(name, out outSlot);
        return outSlot;
    }

    protected RuntimeSlot GetInputSlotWithName(string name)
    {
        RuntimeSlot inSlot = null;
        m_inputSlots.TryGetValue(name, out inSlot);
        return inSlot;
    }    

    public RuntimeSlot GetFirstOutputSlot( bool isFlow )
    {
        // Returns the first output whose flow flag matches isFlow, or null if none match. When
        // several match, which one is returned depends on dictionary enumeration order.
        foreach( KeyValuePair<string, RuntimeSlot> keyValue in m_outputSlots )
        {
            RuntimeSlot outSlot = keyValue.Value;
            if( outSlot.SourceSlot.BaseSlot.isFlow == isFlow)
            {
                return outSlot;
            }
        }

        return null;
    }

    protected object GetParameterValue(string name)
    {
        object outValue = null;
        m_nodeParams.TryGetValue(name, out outValue);
        return outValue;
    }

    /// <summary>
    /// Returns without doing anything if this node's recorded scope has left the stack, the slot is
    /// null or nothing is connected. Otherwise it follows only the first connection and runs the
    /// next node synchronously, so a long flow chain nests calls.
    /// </summary>
    protected void GoToNextNode(RuntimeSlot outSlot, VisualScriptCallStack context)
    {
        //stop if our scope is no longer on the call stack
        if (!context.IsScopeInStack(m_lastScope))
        {
            return;
        } 
        
        //make sure our output slot is valid
        if( outSlot == null )
        {
            return;
        }

        if( !outSlot.IsOutputConnected )
        {
            return;
        }

        //get our output, this is logical flow so, one to one
        RuntimeSlot srcSlot = outSlot.GetOutputAtIndex(0);
        //see if our slot's parent node is a valid executable node...
        if( srcSlot.ParentNode != null)
        {
            //...if so, execute it
            srcSlot.ParentNode.ExecuteInFlow(context);
        }
    }

}
