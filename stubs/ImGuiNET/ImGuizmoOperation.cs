// Stand-in for ImGuizmo's OPERATION and MODE (1.x, before the per-axis bits); DRAG is the editor's own mode after BOUNDS.
public enum ImGuizmoOperation
{
    TRANSLATE = 0,
    ROTATE = 1,
    SCALE = 2,
    DRAG = 4,
}

public enum ImGuizmoMode
{
    LOCAL = 0,
    WORLD = 1,
}
