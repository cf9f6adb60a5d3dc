/// <summary>
/// Quad gizmo values named after the gizmo sprite they stand for (the value a ModQuadGizmo
/// attribute takes).
/// </summary>
public static class GizmoIndex
{
    /// <summary>The spawner's sprite in ModEditorQuadGizmoManager.</summary>
    public const int Spawn = 13;
}
