/// <summary>
/// Scene switch phases, numbered from None (0) to FadeOut (3).
/// </summary>
public enum SceneSwitchState{
None, FadeIn, ScreenObscured, FadeOut}
