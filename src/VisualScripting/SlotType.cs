namespace VisualScripting
{
    /// <summary>
    /// Side of a node a slot sits on: an input, an output, or a parameter set on the node itself.
    /// Stored as one byte in saved graphs.
    /// </summary>
    public enum SlotType
    {
        Input,
        Output,
        Parameter
    }
}
