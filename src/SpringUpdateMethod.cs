/// <summary>
/// Spring update timings, numbered from OnStart (0) to OnLateUpdate (3).
/// </summary>
public enum SpringUpdateMethod{
OnStart, OnTargetMoved, OnUpdate, OnLateUpdate}
