/// <summary>
/// Challenge event timings: EndGame (0), MidGame (1) or Random (2).
/// </summary>
public enum StatChallengeBoardEventType{
EndGame, MidGame, Random}
