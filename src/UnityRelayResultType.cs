/// <summary>
/// Relay results, with Success as 0 and Failure as 1.
/// </summary>
public enum UnityRelayResultType{
Success, Failure}
