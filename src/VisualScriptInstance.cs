/*
 * Runs visual script graphs at runtime for a generated component. InitializeFromScript must run
 * first. It wraps graph 0 as the root graph, whose event nodes are looked up by name, and wraps
 * every later function graph under its GUID. It also maps each script variable to a public field
 * of the component, or, for synced variables, to the Value property of the network object in that
 * field. ExecuteEvent and ExecuteFunction then start at a root node with a fresh call stack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class VisualScriptInstance {
    private PummelVisualScript m_baseScript;
    /// <summary>
    /// The generated component; variable fields are read and written on this object.
    /// </summary>
    private object m_component;
    private RuntimeGraph m_rootRuntimeGraph;
    private Dictionary<SerializableGuid, RuntimeGraph> m_functionGraphs = new Dictionary<SerializableGuid, RuntimeGraph>();
    private Dictionary<string, FieldInfo> m_variables = new Dictionary<string, FieldInfo>();
    private Dictionary<string, NetVarInfo> m_netVariables = new Dictionary<string, NetVarInfo>();

    public object Component {
        get {
            return m_component;
        }
    }

    /// <summary>
    /// Call once per instance: the dictionaries are never cleared, so a repeat call throws at the
    /// first variable name or GUID already added.
    /// </summary>
    public void InitializeFromScript (PummelVisualScript script, object component) {
        if (component == null) {
            Debug.LogError("Could initialize script instance from script, component is null");
            return;
        }

        m_baseScript = script;
        m_component = component;

        VisualScripting.Graph rootGraph = script.Graphs[0];
        rootGraph.SetTemporaryLinks();
        if (rootGraph != null) {
            m_rootRuntimeGraph = new RuntimeGraph(rootGraph, this);
            Type componentType = component.GetType();
            foreach (VisualScripting.GraphVariable variable in script.Variables) {
                // Only public instance fields are found; a variable with no such field is skipped
                // without a message.
                FieldInfo field = componentType.GetField(variable.Name, BindingFlags.Instance | BindingFlags.Public);
                if (variable.NetworkSync && field != null) {
                    PropertyInfo valueProperty = field.FieldType.GetProperty("Value");
                    if (valueProperty != null) {
                        // The network object is read from the field once, here; later reads and
                        // writes go through its Value property on that same object.
                        m_netVariables.Add(variable.Name, new NetVarInfo(valueProperty, field.GetValue(m_component)));
                    } else {
                        Debug.LogError("PropInfo is null : " + field.FieldType.ToString());
                    }
                } else if (field != null) {
                    m_variables.Add(variable.Name, field);
                }
            }
        }

        for (int i = 1; i < script.Graphs.Count; i++) {
            VisualScripting.Graph graph = script.Graphs[i];
            if (graph.GraphType == VisualScripting.VisualScriptingGraphType.Function) {
                graph.SetTemporaryLinks();
                RuntimeGraph functionGraph = new RuntimeGraph(graph, this);
                // Two function graphs with the same GUID make Add throw.
                m_functionGraphs.Add((SerializableGuid)graph.GUID, functionGraph);
            }
        }
    }

    /// <summary>
    /// Plain fields are checked before synced ones; an unknown name returns false and changes
    /// nothing.
    /// </summary>
    public bool SetVariable (string name, object value) {
        if (m_variables.ContainsKey(name)) {
            m_variables[name].SetValue(m_component, value);
            return true;
        }
        if (m_netVariables.ContainsKey(name)) {
            NetVarInfo netVar = m_netVariables[name];
            netVar.propertyInfo.SetValue(netVar.target, value);
            return true;
        }
        return false;
    }

    public bool GetVariable (string name, out object value) {
        if (m_variables.ContainsKey(name)) {
            value = m_variables[name].GetValue(m_component);
            return true;
        }
        if (m_netVariables.ContainsKey(name)) {
            NetVarInfo netVar = m_netVariables[name];
            value = netVar.propertyInfo.GetValue(netVar.target);
            return true;
        }
        value = null;
        return false;
    }

    public void ExecuteEvent (string name, params object[] parameters) {
        if (m_rootRuntimeGraph == null) {
            Debug.LogError("unable to execute event : " + name + ", rootRuntimeGraph is  null");
            return;
        }
        // Names match the targetMemberName of Event and ModEvent nodes; an unknown name runs
        // nothing.
        m_rootRuntimeGraph.ExecuteEventNode(name, parameters);
    }

    public void ExecuteFunction (SerializableGuid guid, params object[] parameters) {
        RuntimeGraph functionGraph = null;
        if (m_functionGraphs.TryGetValue(guid, out functionGraph)) {
            functionGraph.ExecuteAsFunction(parameters);
        }
    }

    /// <summary>
    /// Runtime copy of one graph: a RuntimeNode per node and a RuntimeSlot per slot, indexed by id,
    /// with slots wired along the graph's links.
    /// </summary>
    public class RuntimeGraph {
        private VisualScripting.Graph m_baseGraph;
        private RuntimeNode m_functionRoot;
        private Dictionary<string, RuntimeNode> m_rootNodes = new Dictionary<string, RuntimeNode>();
        private Dictionary<int, RuntimeNode> m_runtimeNodes = new Dictionary<int, RuntimeNode>();
        private Dictionary<int, RuntimeSlot> m_runtimeSlots = new Dictionary<int, RuntimeSlot>();

        /// <summary>
        /// Built in three passes: create every node and its slots, connect slots along links, then
        /// call Initialize on every node, so nodes are initialized only once all connections exist.
        /// </summary>
        public RuntimeGraph (VisualScripting.Graph graph, VisualScriptInstance instance) {
            m_baseGraph = graph;

            foreach (VisualScripting.GraphNode node in m_baseGraph.Nodes) {
                RuntimeNode runtimeNode = node.GetNodeImplementation();
                runtimeNode.CreateNode(node, instance, this);
                foreach (VisualScripting.GraphSlot slot in node.Slots) {
                    RuntimeSlot runtimeSlot = new RuntimeSlot();
                    runtimeSlot.CreateSlot(slot, runtimeNode);
                    runtimeNode.AddSlot(slot, runtimeSlot);
                    m_runtimeSlots.Add(slot.ID, runtimeSlot);
                }

                m_runtimeNodes.Add(node.ID, runtimeNode);
                if (node.BaseNode.nodeType == VisualScripting.NodeType.Event || node.BaseNode.nodeType == VisualScripting.NodeType.ModEvent) {
                    // Event nodes are keyed by target member name, so two events with the same
                    // name make Add throw; with several function inputs the last one wins.
                    m_rootNodes.Add(node.BaseNode.targetMemberName, runtimeNode);
                } else if (node.BaseNode.nodeType == VisualScripting.NodeType.FunctionInput) {
                    m_functionRoot = runtimeNode;
                }
            }

            foreach (VisualScripting.GraphLink link in m_baseGraph.Links) {
                RuntimeSlot startSlot = null;
                RuntimeSlot endSlot = null;
                m_runtimeSlots.TryGetValue(link.StartSlotID, out startSlot);
                m_runtimeSlots.TryGetValue(link.EndSlotID, out endSlot);
                // A link whose start or end slot id is not in this graph is skipped.
                if (startSlot != null && endSlot != null) {
                    startSlot.AddOutput(endSlot);
                    endSlot.AddInput(startSlot);
                }
            }

            foreach (KeyValuePair<int, RuntimeNode> pair in m_runtimeNodes) {
                pair.Value.Initialize();
            }
        }

        public void ExecuteEventNode (string name, params object[] parameters) {
            RuntimeNode rootNode = null;
            m_rootNodes.TryGetValue(name, out rootNode);
            if (rootNode != null) {
                ExecuteFromNode(rootNode, parameters);
            }
        }

        public void ExecuteAsFunction (object[] parameters) {
            if (m_functionRoot == null) {
                return;
            }
            ExecuteFromNode(m_functionRoot, parameters);
        }

        /// <summary>
        /// Each execution gets its own stack; anything left besides the base scope is logged as an
        /// error, not thrown.
        /// </summary>
        private void ExecuteFromNode (RuntimeNode root, object[] parameters) {
            VisualScriptCallStack callStack = new VisualScriptCallStack();
            callStack.Push(-1);
            root.ExecuteInFlow(callStack, parameters);
            callStack.Pop();
            if (callStack.StackSize > 0) {
                Debug.LogError(string.Format("Error in graph execution, call stock size is not zero at completion, size = {0}", callStack.StackSize));
            }
        }

        /// <summary>
        /// Matches on the source node's base node type; with no argument it returns the function
        /// parameter nodes.
        /// </summary>
        public List<RuntimeNode> GetNodesOfType (VisualScripting.NodeType nodeType = VisualScripting.NodeType.FunctionParameter) {
            List<RuntimeNode> nodes = new List<RuntimeNode>();
            foreach (KeyValuePair<int, RuntimeNode> pair in m_runtimeNodes) {
                if (pair.Value.SourceNode.BaseNode.nodeType == nodeType) {
                    nodes.Add(pair.Value);
                }
            }
            return nodes;
        }
    }

    /// <summary>
    /// Pairs the Value property of a network variable type with the object it is read from and
    /// written to.
    /// </summary>
    private struct NetVarInfo {
        public PropertyInfo propertyInfo;
        public object target;

        public NetVarInfo (PropertyInfo propertyInfo, object target) {
            this.propertyInfo = propertyInfo;
            this.target = target;
        }
    }
}
