// Stand-in for Dear ImGui's ImGuiTreeNodeFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiTreeNodeFlags
{
    None = 0,
    Selected = 1 << 0,
    Framed = 1 << 1,
    AllowItemOverlap = 1 << 2,
    NoTreePushOnOpen = 1 << 3,
    NoAutoOpenOnLog = 1 << 4,
    DefaultOpen = 1 << 5,
    OpenOnArrow = 1 << 7,
    Leaf = 1 << 8,
    SpanAvailWidth = 1 << 11,
    SpanFullWidth = 1 << 12,
}
