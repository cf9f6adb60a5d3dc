// Stand-in for Dear ImGui's ImGuiCol (docking branch, 1.7x), as the editor plugin receives it.
public enum ImGuiCol
{
    Text = 0,
    TextDisabled = 1,
    WindowBg = 2,
    ChildBg = 3,
    PopupBg = 4,
    Border = 5,
    FrameBg = 7,
    MenuBarBg = 13,
    ScrollbarGrab = 15,
    ScrollbarGrabHovered = 16,
    Button = 21,
    ButtonHovered = 22,
    Header = 24,
    HeaderHovered = 25,
    Tab = 33,
    TabHovered = 34,
    TabActive = 35,
    PlotHistogram = 42,
    TextSelectedBg = 44,
}
