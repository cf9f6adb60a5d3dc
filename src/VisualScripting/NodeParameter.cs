/*
 * Holds an untyped value; the constructor ignores its type argument.
 */
using UnityEngine;

namespace VisualScripting
{
    public class NodeParameter
    {
        public object val;
        public NodeParameter(GraphDataType type)
        {
        }

    }
}
