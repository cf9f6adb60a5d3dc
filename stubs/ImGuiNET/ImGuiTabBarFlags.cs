// Stand-in for Dear ImGui's ImGuiTabBarFlags and ImGuiTabItemFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiTabBarFlags
{
    None = 0,
    FittingPolicyScroll = 1 << 7,
}

[Flags]
public enum ImGuiTabItemFlags
{
    None = 0,
}
