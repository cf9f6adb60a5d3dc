// Stand-in for Dear ImGui's ImGuiComboFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiComboFlags
{
    None = 0,
    NoPreview = 1 << 6,
}
