/*
 * Stack of scopes, each tagged with a node id, used during one graph execution. RuntimeGraph
 * pushes a base scope with id -1 and expects only that one to be left when the root node returns.
 */
using System.Collections.Generic;

public class VisualScriptCallStack {
    private Stack<Scope> m_stack = new Stack<Scope>();

    public int StackSize {
        get {
            return m_stack.Count;
        }
    }

    public Scope CurrentScope {
        get {
            // Stack.Peek throws InvalidOperationException when the stack is empty.
            return m_stack.Peek();
        }
    }

    public Scope Push (int nodeID) {
        Scope scope = new Scope(nodeID);
        m_stack.Push(scope);
        return scope;
    }

    public Scope Pop () {
        return m_stack.Pop();
    }

    public bool IsScopeInStack (Scope scope) {
        return m_stack.Contains(scope);
    }

    public class Scope {
        private int m_nodeID;

        public Scope (int nodeID) {
            m_nodeID = nodeID;
        }

        public int NodeID {
            get {
                return m_nodeID;
            }
        }
    }
}
