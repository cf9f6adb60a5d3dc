// Stand-in for the namespaces of the ImGui.NET and imgui-node-editor bindings that src names in `using` lines (the enums in this folder are global, as src/ImGui.cs reads them without a using).
namespace ImGuiNET
{
    internal static class NamespaceAnchor
    {
    }
}

namespace ImGuiNodeEditor
{
    internal static class NamespaceAnchor
    {
    }
}
