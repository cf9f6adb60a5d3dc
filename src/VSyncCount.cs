/// <summary>
/// VSync values where Half is 2 and On is 1, so declaration order differs from numeric order.
/// </summary>
public enum VSyncCount{
Off = 0, Half = 2, On = 1}
