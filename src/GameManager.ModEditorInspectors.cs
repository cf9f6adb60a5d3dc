/// <summary>
/// The mod editor inspectors' share of the game-wide state: the navigation names a nav mesh
/// agent's settings choose from.
/// </summary>
public static partial class GameManager
{
	/// <summary>
	/// The navigation agent types, indexed by agent type id; the engine's built-in type only.
	/// </summary>
	public static string[] NavMeshAgentTypeNames { get; } = { "Humanoid" };

	/// <summary>
	/// The navigation areas, one per bit of an area mask; the engine's built-in areas.
	/// </summary>
	public static string[] NavMeshAreaMaskNames { get; } = { "Walkable", "Not Walkable", "Jump" };
}
