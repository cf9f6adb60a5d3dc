// Stand-in for Dear ImGui's ImDrawCornerFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImDrawCornerFlags
{
    TopRight = 1 << 1,
    All = 0xF,
}
