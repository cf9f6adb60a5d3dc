/// <summary>
/// Quad gizmo priority values (the value a ModQuadGizmo attribute takes).
/// </summary>
public static class QuadGizmoFlags
{
    public const int None = 0;
}
