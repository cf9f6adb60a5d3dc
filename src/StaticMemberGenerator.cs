/*
 * Emits "Type.Member" for a static member. In flow mode it is terminated as a statement, otherwise
 * it stays an expression.
 */
using System.Text;
using VisualScripting;

public class StaticMemberGenerator : GraphNodeCodeGenerator
{
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        builder.AppendFormat("{0}.{1}", m_node.BaseNode.targetTypeName, m_node.BaseNode.targetMemberName);

        if (type == ExecutionPath.Flow)
        {
            builder.Append(";\n");
        }
    }
}
