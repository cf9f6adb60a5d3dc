/// <summary>
/// System message codes with the explicit values 4, 8 and 12.
/// </summary>
public enum SteamRelaySystemMessage{
RequestConnection = 4, AcceptConnection = 8, DenyConnection = 12}
