/// <summary>
/// Switches for the development build's debug overlays.
/// </summary>
public static class DebugUtility
{
	/// <summary>
	/// True while the debug text overlay shows.
	/// </summary>
	public static bool ShowDebugText { get; private set; }

	public static void ToggleDebugText()
	{
		ShowDebugText = !ShowDebugText;
	}
}
