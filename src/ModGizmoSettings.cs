/// <summary>
/// Settings shared by the editor's quad gizmos.
/// </summary>
public static class ModGizmoSettings
{
    /// <summary>
    /// Quad gizmo priorities by section (the value a ModQuadGizmo attribute takes).
    /// </summary>
    public static class GizmoQuadSectionNames
    {
        public const int Default = 0;
    }
}
