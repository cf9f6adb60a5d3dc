// Stand-in for Dear ImGui's ImGuiInputTextFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiInputTextFlags
{
    None = 0,
    AutoSelectAll = 1 << 4,
    EnterReturnsTrue = 1 << 5,
    ReadOnly = 1 << 14,
}
