// Stand-in for Dear ImGui's ImGuiDragDropFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiDragDropFlags
{
    None = 0,
    SourceAllowNullID = 1 << 3,
    AcceptBeforeDelivery = 1 << 10,
}
