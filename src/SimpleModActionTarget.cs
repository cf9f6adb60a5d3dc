/// <summary>
/// Action targets, with Receiver as 0 and Source as 1.
/// </summary>
public enum SimpleModActionTarget{
Receiver, Source}
