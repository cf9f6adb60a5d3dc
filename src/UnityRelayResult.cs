/// <summary>
/// Callback that receives a UnityRelayResultType value.
/// </summary>
public delegate void UnityRelayResult(UnityRelayResultType result);
