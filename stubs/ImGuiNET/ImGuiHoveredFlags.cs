// Stand-in for Dear ImGui's ImGuiHoveredFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiHoveredFlags
{
    None = 0,
    ChildWindows = 1 << 0,
    RootWindow = 1 << 1,
    AnyWindow = 1 << 2,
    AllowWhenBlockedByPopup = 1 << 3,
    RootAndChildWindows = RootWindow | ChildWindows,
}
