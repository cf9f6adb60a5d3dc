using System.Text;
using VisualScripting;
using System.Linq;

/// <summary>
/// This is the base class for nodes which has their own special handling when creating code from a graph
/// See GraphFunctionGenerator to see how it is used
/// </summary>
public class GraphNodeCodeGenerator
{
    protected Graph m_graph;
    protected GraphNode m_node;

    /// <summary>
    /// Node and graph are set before InternalInitialize, because subclasses read m_node there.
    /// </summary>
    public void Initialize(GraphNode node, Graph graph)
    {
        m_node = node;
        m_graph = graph;
        InternalInitialize();
    }    

    /// <summary>
    /// The base emits nothing; subclasses append their text to builder.
    /// </summary>
    public virtual void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {

    }
    public virtual void DrawGUI()
    {

    }



    protected virtual void InternalInitialize()
    {

    }
}
