/// <summary>
/// Connection stages, numbered from None (0) to SuccessfullyConnected (5).
/// </summary>
public enum SteamRelayConnectionStatus{
None, StartingConnection, EstablishingSession, Handshaking, AttemptingConnection, 
						SuccessfullyConnected}
