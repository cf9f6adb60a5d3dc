// Stand-in for imgui-node-editor's ax::NodeEditor::PinKind, as the editor plugin receives it.
public enum PinKind
{
    Input = 0,
    Output = 1,
}
