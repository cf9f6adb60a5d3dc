/// <summary>
/// Order in which the components of one object are saved and loaded: higher values first.
/// </summary>
public enum ModBehaviourLoadPriority
{
    Default = 0,
    ModPrefabInstance = 1,
    ModTransform = 2,
}
