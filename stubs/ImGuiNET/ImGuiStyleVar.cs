// Stand-in for Dear ImGui's ImGuiStyleVar (1.7x), as the editor plugin receives it.
public enum ImGuiStyleVar
{
    Alpha = 0,
    WindowPadding = 1,
    WindowTitleAlign = 5,
    ChildRounding = 6,
    ChildBorderSize = 7,
    PopupBorderSize = 9,
    FramePadding = 10,
    FrameRounding = 11,
    FrameBorderSize = 12,
    ItemSpacing = 13,
    IndentSpacing = 15,
    ScrollbarSize = 16,
    ButtonTextAlign = 21,
}
