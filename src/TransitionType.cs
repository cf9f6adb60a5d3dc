/// <summary>
/// Transition kinds, with Fade as 0 and Mask as 1.
/// </summary>
public enum TransitionType{
Fade, Mask}
