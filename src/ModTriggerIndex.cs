/// <summary>
/// The index of each action list of a trigger volume, as its events name it.
/// </summary>
public enum ModTriggerIndex
{
    Hit = 0,
    TriggerEnter = 1,
    TriggerStay = 2,
    TriggerExit = 3,
}
