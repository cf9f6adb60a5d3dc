/// <summary>
/// Window commands with explicit, non-contiguous values: 0, 3, 6, 9 and 11.
/// </summary>
public enum ShowWindowCommand{
SW_HIDE = 0, 
						SW_MAXIMIZE = 3, 
						SW_MINIMIZE = 6, 
						SW_RESTORE = 9, 
						SW_FORCEMINIMIZE = 11}
