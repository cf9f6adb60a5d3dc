/*
 * Lays out one node in the node editor as a sequence of stages: Begin, an optional
 * Header/EndHeader, any mix of Input, Middle and Output pins, and End. SetStage closes the layout
 * group of the stage being left and opens the one for the stage entered. Begin and End must be
 * paired with the same id, and each Input/Output with EndInput/EndOutput, because IDs, style vars
 * and layout groups pushed at one step are popped at a later one. End records the node's
 * rectangles and, when a header was laid out, paints its background and divider.
 */
using UnityEngine;

public class VisualScriptingNodeBuilder
{
    public enum Stage
    {
        Invalid,
        Begin,
        Header,
        Content,
        Input,
        Output,
        Middle,
        End
    };

    /// <summary>
    /// Is 0 outside a Begin/End pair.
    /// </summary>
    public int currentNodeID;
    public Stage currentStage;
    public Color headerColor;
    public Vector2 nodeMin, nodeMax;
    /// <summary>
    /// Captured when the Header stage is left and zeroed in Begin, so a node without a header fails
    /// End's size check and draws no header background.
    /// </summary>
    public Vector2 headerMin, headerMax;
    public Vector2 contentMin, contentMax;

    /// <summary>
    /// When false, each input and output column starts with a spring.
    /// </summary>
    public bool hasHeader;


    public VisualScriptingNodeBuilder()
    {
        currentNodeID = 0;
        currentStage = Stage.Invalid;
        hasHeader = false;
    }


    public void Begin(int id)
    {
        hasHeader = false;
        this.headerMax = this.headerMin = new Vector2();
        // Both style vars are popped by nePopStyleVar(2) at the end of End; the padding is 8 left,
        // 4 top, 8 right, 8 bottom.
        NodeEditor.nePushStyleVarVec4(neStyleVar.NodePadding, new Vector4(8.0f, 4.0f, 8, 8));
        NodeEditor.nePushStyleVar(neStyleVar.NodeRounding, 2.0f);
        NodeEditor.neBeginNode(id);
        // Scopes widget IDs inside the node to its id, so equal labels in different nodes don't
        // clash.
        ImGui.PushID(id);
        currentNodeID = id;
        SetStage(Stage.Begin);
    }

    public void End(int nodeID)
    {
        SetStage(Stage.End);
        NodeEditor.neEndNode();

        if (ImGui.IsItemVisible())
        {
            float graphZoom = ImGui.GetStyleFloat(ImGuiStyleVar.Alpha);
            var halfBorderWidth = NodeEditor.neGetStyleVar(neStyleVar.NodeBorderWidth) * 0.5f;

            // Drawn only when the header rectangle has positive width and height.
            if ((this.headerMax.x > this.headerMin.x) &&
                (this.headerMax.y > this.headerMin.y))
            {
                // Grows the header by 8 px sideways and 4 px up, less half the border width. For
                // example, with a border of 2 the top-left moves out by (7, 3) and the
                // bottom-right by (7, 0).
                NodeEditor.neDrawBackground_RectFilled(nodeID,
                    this.headerMin - new Vector2(8 - halfBorderWidth, 4 - halfBorderWidth),
                    this.headerMax + new Vector2(8 - halfBorderWidth, 0),
                    new Vector4(1.0f, 1.0f, 1.0f, 0.1f),
                    NodeEditor.neGetStyleVar(neStyleVar.NodeRounding));

                // The divider runs along the header's bottom edge, 6 px past each side.
                Vector2 headerLineStart = new Vector2(this.headerMin.x - 6, this.headerMax.y);
                Vector2 headerLineEnd = new Vector2(this.headerMax.x + 6, this.headerMax.y);

                NodeEditor.neDrawBackground_Line(nodeID,
                    headerLineStart,
                    headerLineEnd,
                    new Vector4(0.15f, 0.15f, 0.15f, 1.0f),
                    2.0f);
            }
        }

        // Undoes Begin's ID and two style vars, then returns to Invalid so the next Begin is a
        // real stage change.
        currentNodeID = 0;
        ImGui.PopID();
        NodeEditor.nePopStyleVar(2);
        SetStage(Stage.Invalid);
    }

    public void Header()
    {
        SetStage(Stage.Header);
    }
    public void EndHeader()
    {
        SetStage(Stage.Content);
    }

    /// <summary>
    /// A pin that comes straight after Begin first passes through Content, so the content row is
    /// opened. After a header, EndHeader must be called first.
    /// </summary>
    public void Input(int id)
    {
        if (currentStage == Stage.Begin)
            SetStage(Stage.Content);

        // A second Input in a row keeps the stage, so SetStage does nothing, the column stays open
        // and only a spring separates the pins.
        bool hasOtherPins = currentStage == Stage.Input;

        SetStage(Stage.Input);

        if (hasOtherPins)
            ImGui.Spring(0.0f, -1.0f);

        Pin(id, nePinKind.Input);

        // Opened with the pin's id and closed in EndInput before the pin ends.
        ImGui.BeginHorizontal(id);
    }

    public void EndInput()
    {
        ImGui.EndHorizontal();
        EndPin();
    }

    public void Middle()
    {
        if (currentStage == Stage.Begin)
            SetStage(Stage.Content);

        SetStage(Stage.Middle);
    }

    public void Output(int id)
    {
        if (currentStage == Stage.Begin)
            SetStage(Stage.Content);

        bool hasOtherPins = currentStage == Stage.Output;

        SetStage(Stage.Output);

        if (hasOtherPins)
            ImGui.Spring(0.0f, -1.0f);

        Pin(id, nePinKind.Output);

        ImGui.BeginHorizontal(id);
    }

    public void EndOutput()
    {
        ImGui.EndHorizontal();
        EndPin();


    }

    /// <summary>
    /// Returns false and changes no layout when the stage is unchanged. Otherwise the first switch
    /// closes the old stage's group and the second opens the new one.
    /// </summary>
    public bool SetStage(Stage stage)
    {
        if (stage == currentStage)
            return false;

        Stage oldStage = currentStage;
        currentStage = stage;
        switch (oldStage)
        {
            case VisualScriptingNodeBuilder.Stage.Input:
                // Pops the PivotAlignment and PivotSize pushed when the column was entered.
                NodeEditor.nePopStyleVar(2);
                ImGui.Spring(1, 0);
                ImGui.EndVertical();
                break;
            case VisualScriptingNodeBuilder.Stage.Middle:
                ImGui.EndVertical();
                break;
            case VisualScriptingNodeBuilder.Stage.Output:
                NodeEditor.nePopStyleVar(2);
                ImGui.Spring(1, 0);
                ImGui.EndVertical();
                break;
            case VisualScriptingNodeBuilder.Stage.Header:
                ImGui.EndHorizontal();
                // The header rectangle is the item rect of the horizontal group that was just
                // closed.
                headerMin = ImGui.GetItemRectMin();
                headerMax = ImGui.GetItemRectMax();
                break;
        }
        switch (stage)
        {
            case VisualScriptingNodeBuilder.Stage.Begin:
                ImGui.BeginVerticalC("node");
                break;
            case VisualScriptingNodeBuilder.Stage.Header:
                hasHeader = true;

                ImGui.BeginHorizontalC("header");
                break;
            case VisualScriptingNodeBuilder.Stage.Content:
                if (oldStage == Stage.Begin)
                    ImGui.Spring(0.0f, -1.0f);

                // A 4×4 spacer in its own vertical group comes before the content row.
                ImGui.BeginVerticalC("DUMMY");
                ImGui.Dummy(new Vector2(4.0f, 4.0f));
                ImGui.EndVertical();
                ImGui.BeginHorizontalC("content");
                ImGui.Spring(0, 0);
                break;
            case VisualScriptingNodeBuilder.Stage.Input:
                ImGui.BeginVerticalC("inputs", new Vector2(0.0f, 0.0f), 0);

                NodeEditor.nePushStyleVarVec2(neStyleVar.PivotAlignment, new Vector2(0.0f, 0.5f));
                NodeEditor.nePushStyleVarVec2(neStyleVar.PivotSize, new Vector2(0.0f, 0.0f));

                if (!hasHeader)
                    ImGui.Spring(1, 0);
                break;
            case VisualScriptingNodeBuilder.Stage.Middle:

                ImGui.Spring(1, -1);
                ImGui.BeginVerticalC("middle", new Vector2(0.0f, 0.0f), 1);

                break;

            case VisualScriptingNodeBuilder.Stage.Output:
                // The spring weight depends on what came before: -1 after a middle or input
                // column, 0 otherwise.
                if (oldStage == Stage.Middle || oldStage == Stage.Input)
                    ImGui.Spring(1, -1);
                else
                    ImGui.Spring(1, 0);
                ImGui.BeginVerticalC("outputs", new Vector2(0.0f, 0.0f), 1.0f);

                NodeEditor.nePushStyleVarVec2(neStyleVar.PivotAlignment, new Vector2(1.0f, 0.5f));
                NodeEditor.nePushStyleVarVec2(neStyleVar.PivotSize, new Vector2(0.0f, 0.0f));

                if (!hasHeader)
                    ImGui.Spring(1, 0);
                break;

            case VisualScriptingNodeBuilder.Stage.End:
                // Closes the content row if one was opened, meaning for any stage but Begin, and
                // takes its rect as the content area. Then it closes the node column opened in
                // Begin and takes that rect as the node area.
                if (oldStage == Stage.Input)
                    ImGui.Spring(1, 0);
                if (oldStage != Stage.Begin)
                    ImGui.EndHorizontal();
                contentMin = ImGui.GetItemRectMin();
                contentMax = ImGui.GetItemRectMax();

                ImGui.EndVertical();
                nodeMin = ImGui.GetItemRectMin();
                nodeMax = ImGui.GetItemRectMax();
                break;
            case VisualScriptingNodeBuilder.Stage.Invalid:
                break;
        }

        return true;
    }

    public void Pin(int id, nePinKind kind) { NodeEditor.neBeginPin(id, kind); }
    public void EndPin() { NodeEditor.neEndPin(); }
}
