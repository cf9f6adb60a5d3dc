/// <summary>
/// Compile-time connection limits shared by the multiplayer code.
/// </summary>
public class MultiplayerConstants
{
	// The number of connection attempts before we bail out
	public const int MaxConnectionAttempts = 2;

	// The time we wait before we establish a connection will automatically time out (in seconds)
	public const float ConnectionTimeout = 61f;

	// The number of times to try to connect to each service (StartClient() and StartServer()) Usually just Start()
	public const int MaxMultiplayerServiceConnectionRetries = 2;

	// The number of times to try to join a lobby
	public const int MaxLobbyJoinAttempts = 2;

	// The maximum time any waiting measure in connections should wait.
	public const float MaxAttemptWaitTime = 10f;

	/// <summary>
	/// Server and client use separate fixed ports; keep them distinct if either is changed.
	/// </summary>
	public const int ServerPort = 14242;
	public const int ClientPort = 14300;
}
