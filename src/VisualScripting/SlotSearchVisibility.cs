namespace VisualScripting
{
    /// <summary>
    /// Whether a node is offered in the node search menu.
    /// </summary>
    public enum SlotSearchVisibility
    {
        Always,
        Never
    }
}
