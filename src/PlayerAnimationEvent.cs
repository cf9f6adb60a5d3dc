/// <summary>
/// The events a PlayerAnimation tells its listeners of.
/// </summary>
public enum PlayerAnimationEvent
{
    FootStep,
    Land
}
