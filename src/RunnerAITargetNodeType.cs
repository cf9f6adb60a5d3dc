/// <summary>
/// Node kinds, with Pathing as 0 and Goal as 1.
/// </summary>
public enum RunnerAITargetNodeType{
Pathing, Goal}
