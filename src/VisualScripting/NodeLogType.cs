namespace VisualScripting
{
    /// <summary>
    /// Severity of a message a runtime node logs.
    /// </summary>
    public enum NodeLogType
    {
        Info
    }
}
