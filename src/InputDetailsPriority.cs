/// <summary>
/// The order in which a control is listed in the input help; stored with the control as an int.
/// </summary>
public enum InputDetailsPriority
{
}
