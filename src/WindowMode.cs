/// <summary>
/// Window modes, numbered from ExclusiveFullScreen (0) to Windowed (3).
/// </summary>
public enum WindowMode{
ExclusiveFullScreen, FullScreenWindowed, MaximizedWindow, Windowed}
