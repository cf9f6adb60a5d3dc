namespace VisualScripting
{
    /// <summary>
    /// Which side sends a network-synced graph variable. Stored as one byte in saved graphs.
    /// </summary>
    public enum GraphVariableNetworkOwner
    {
        Server,
        Owner
    }
}
