/// <summary>
/// The shape of a trigger volume; a Custom trigger gets no collider of its own.
/// </summary>
public enum ModTriggerShape
{
    Box = 0,
    Sphere = 1,
    Capsule = 2,
    Custom = 3,
}
