/// <summary>
/// How a portal effect stands: flat on the ground (players drop through it) or upright.
/// </summary>
public enum PortalOrientation
{
    Horizontal,
    Vertical
}
