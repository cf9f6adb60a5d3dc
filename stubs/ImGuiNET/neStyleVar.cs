// Stand-in for imgui-node-editor's ax::NodeEditor::StyleVar, as the editor plugin receives it.
public enum neStyleVar
{
    NodePadding = 0,
    NodeRounding = 1,
    NodeBorderWidth = 2,
    PivotAlignment = 14,
    PivotSize = 15,
}
