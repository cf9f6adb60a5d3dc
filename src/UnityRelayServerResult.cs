/// <summary>
/// Callback that receives a success flag and a join code string.
/// </summary>
public delegate void UnityRelayServerResult(bool success, string joinCode);
