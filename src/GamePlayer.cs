/// <summary>
/// One player taking part in the game. Platform services take it to tell whose achievement or
/// record a call is for.
/// </summary>
public class GamePlayer
{
}
