/// <summary>
/// Firing patterns, with Random as 0 and Circular as 1.
/// </summary>
public enum SimpleTopDownPlayerFiringPattern{
Random, Circular}
