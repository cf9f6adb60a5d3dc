namespace VisualScripting
{
    /// <summary>
    /// Category of a graph data type, deciding how its values are stored and written as code.
    /// </summary>
    public enum DataTypeClass
    {
        Primitive,
        Struct,
        Enum,
        Object,
        UnityComponent,
        UnityObject
    }
}
