// Stand-in for Dear ImGui's internal ImGuiItemFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiItemFlags
{
    None = 0,
    Disabled = 1 << 2,
}
