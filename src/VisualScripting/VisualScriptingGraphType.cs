namespace VisualScripting
{
    /// <summary>
    /// Kind of graph inside a visual script: the class graph holding the script's events, or a
    /// custom function. Stored as one byte in saved graphs.
    /// </summary>
    public enum VisualScriptingGraphType
    {
        Class,
        Function
    }
}
