// Stand-in for Dear ImGui's ImGuiDataType (1.7x), as the editor plugin receives it.
public enum ImGuiDataType
{
    U64 = 7,
}
