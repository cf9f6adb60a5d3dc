/// <summary>
/// End-condition bit flags that can be combined; Timer|ObtainPoints gives 3.
/// </summary>
[System.FlagsAttribute]
public enum SimpleMinigameEndCondition{
Timer = 1, ObtainPoints = 2, RemainingPlayersAlive = 4, FinishMinigame = 8}
