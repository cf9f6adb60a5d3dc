/*
 * Writes C# code that reads or writes an instance property. It first builds the expression for the
 * reference object. A connected slot uses its own parenthesised code. An unconnected Unity
 * component or object slot uses a matching public MonoBehaviour property or a GetComponent call.
 * Any other unconnected slot uses its own code. A Get emits a bare expression. A Set emits an
 * assignment statement and then continues flow generation from the node on "out", using the graph
 * stored in m_graph.
 */
using System.Reflection;
using System.Text;
using VisualScripting;

public class PropertyAccessGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;

        GraphSlot referenceObjectSlot = m_node.GetSlotWithName("reference");
        string referenceString = "";
        // If no reference slot exists, referenceString stays empty.
        if (referenceObjectSlot != null)
        {
            // For objects, try to find either a property of the same type, or a component of the correct type
            if (!referenceObjectSlot.IsConnected)
            {
                DataTypeClass typeClass = referenceObjectSlot.DataType.baseDataType.typeClass;
                if (typeClass == DataTypeClass.UnityComponent || typeClass == DataTypeClass.UnityObject)
                {
                    string propertyName = "";
                    // Find the appropriate property automatically
                    if (GetPropertyOfType(typeof(UnityEngine.MonoBehaviour), referenceObjectSlot.DataType.baseDataType.systemType, ref propertyName))
                    {
                        referenceString = propertyName;
                    }
                    else
                    {
                        // Without a matching property, the component is fetched from the same
                        // object, for example "GetComponent<Rigidbody>()" when the target type
                        // name is Rigidbody.
                        referenceString = "GetComponent<" + m_node.BaseNode.targetTypeName + ">()";
                    }
                }
                else
                {
                    referenceString = "(" + referenceObjectSlot.GenerateCode() + ")";
                }
            }
            else
            {
                referenceString = "(" + referenceObjectSlot.GenerateCode() + ")";
            }
        }

        if (m_node.BaseNode.nodeType == NodeType.PropertyGet)
        {
            // No terminator is added because a getter is embedded as an expression in another
            // node's code.
            builder.AppendFormat("{0}.{1}", referenceString, m_node.BaseNode.targetMemberName);
        }
        else if (m_node.BaseNode.nodeType == NodeType.PropertySet)
        {
            GraphSlot inputSlot = m_node.GetSlotWithName("value");
            if (inputSlot != null)
            {
                builder.AppendFormat("{0}.{1} = {2};\n", referenceString, m_node.BaseNode.targetMemberName, inputSlot.GenerateCode());
            }

            // Only the first connection of "out" is followed.
            GraphSlot outputSlot = m_node.GetSlotWithName("out");
            if (outputSlot.IsConnected)
            {
                if (outputSlot.ConnectedSlots[0].ParentNode != null)
                {
                    outputSlot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first public instance property whose type is exactly searchType, so properties
    /// of a derived or base type do not match. If several match, the one found depends on the order
    /// GetProperties returns.
    /// </summary>
    private bool GetPropertyOfType(System.Type targetType, System.Type searchType, ref string name)
    {
        BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        PropertyInfo[] properties = targetType.GetProperties(flags);

        foreach (PropertyInfo info in properties)
        {
            if (info.PropertyType == searchType)
            {
                name = info.Name;
                return true;
            }
        }

        return false;
    }
}
