// Stand-in for Dear ImGui's ImGuiColorEditFlags (1.7x), as the editor plugin receives them.
using System;

[Flags]
public enum ImGuiColorEditFlags
{
    None = 0,
    NoInputs = 1 << 5,
    NoSidePreview = 1 << 8,
    AlphaPreviewHalf = 1 << 18,
    HDR = 1 << 19,
    Float = 1 << 24,
}
