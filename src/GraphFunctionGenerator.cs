/*
 * Handles the three function node kinds of a graph. The input node emits the method header and
 * body, the output node emits a return statement, and a parameter node emits its name wherever it
 * is used. Initialization finds or creates the node's non-flow data slot: an input slot on the
 * output node, an output slot on a parameter, with parameters given a unique default name. DrawGUI
 * lets the user rename a parameter and change the slot's data type, and rejects names already used
 * by another parameter node.
 */
using System.Linq;
using System.Text;

using VisualScripting;
using UnityEngine;
public class GraphFunctionGenerator : GraphNodeCodeGenerator
{
    /// <summary>
    /// The non-flow data slot this node exposes; filled by FindParameterSlot and edited in DrawGUI.
    /// </summary>
    public GraphSlot parameterSlot;

    private string testName = "";

    /// <summary>
    /// Text in the rename box; it reverts to the stored slot name when an invalid edit is
    /// committed.
    /// </summary>
    private string tempRenameString = "";
    /// <summary>
    /// Result of the last uniqueness check, used to colour the next frame's text red.
    /// </summary>
    private bool validName = true;

    /// <summary>
    /// Re-finds the slot on each call, so it reflects slots added later; returns an empty string
    /// when none exists.
    /// </summary>
    public string GetParameterName()
    {
        FindParameterSlot();
        if (parameterSlot != null)
        {
            return parameterSlot.BaseSlot.name;
        }
        return "";
    }
    private void FindParameterSlot()
    {
        // An output node receives the return value through an input slot, while a parameter
        // supplies its value through an output slot.
        SlotType slotType = (m_node.BaseNode.nodeType == NodeType.FunctionOutput) ? SlotType.Input : SlotType.Output;

        // Find the proper slot
        for (int i = 0; i < m_node.Slots.Count; i++)
        {
            // Takes the first match; flow slots are skipped so that execution links are never
            // treated as the data slot.
            if (m_node.Slots[i].BaseSlot.slotType == slotType && !m_node.Slots[i].BaseSlot.isFlow)
            {
                parameterSlot = m_node.Slots[i];
                break;
            }
        }
    }
    protected override void InternalInitialize()
    {
        NodeType nodeType = m_node.BaseNode.nodeType;
        switch (nodeType)
        {
            case NodeType.FunctionOutput:
                
                FindParameterSlot();
                if(parameterSlot == null)
                {
                    // A new output node starts with a void return slot, so it emits no return
                    // statement until its type is changed in DrawGUI.
                    BaseDataType newDataType = GraphDefinitionSystem.instance.GetBaseTypeFromSystemType(typeof(void));
                    parameterSlot = m_node.AddCustomSlot("return", newDataType, SlotType.Input);
                }
                break;
            case NodeType.FunctionParameter:
                // Find the slot with name parameter
                FindParameterSlot();
                // IF there is no slot created yet, then create the node
                if (parameterSlot == null)
                {
                    Debug.LogError("Add CUstom Slot");
                    // New parameters default to bool under the first free name, such as param,
                    // param1 or param2.
                    BaseDataType dataType = GraphDefinitionSystem.instance.GetBaseTypeFromSystemType(typeof(bool));
                    parameterSlot = m_node.AddCustomSlot(GetUniqueName(), dataType, SlotType.Output);
                }

                // Record name to populate the rename rectangle
                if (parameterSlot != null)
                {
                    // Seeds the rename box with the current name.
                    tempRenameString = parameterSlot.BaseSlot.name;
                }
                break;
        }
    }
    public override void GenerateCode(Graph graph, StringBuilder builder, ExecutionPath type)
    {
        m_graph = graph;
        switch(m_node.BaseNode.nodeType)
        {
            case NodeType.FunctionInput:
                BuildFunctionInput(builder);
                break;
            case NodeType.FunctionOutput:
                BuildFunctionOutput(builder);
                break;
            case NodeType.FunctionParameter:
                BuildFunctionParameter(builder);
                break;
        }
    }

    public void BuildFunctionInput(StringBuilder builder)
    {
        OutputStartCode(builder);
        OutputInnerCode(builder);
        OutputEndCode(builder);
    }
    public void BuildFunctionOutput(StringBuilder builder)
    {
        GraphSlot returnSlot = m_node.GetSlotWithName("return");
        // A void type produces no statement; otherwise a return slot wired to a sum emits "return
        // (x + y);".
        if (returnSlot != null && returnSlot.DataType.baseDataType.systemType != typeof(void))
        {
            builder.AppendFormat("return {0};\n", returnSlot.GenerateCode());
        }
    }
    public void BuildFunctionParameter(StringBuilder builder)
    {
        // The first slot serves as the parameter here, the same slot that OutputStartCode reads
        // for the signature.
        GraphSlot paramSlot = m_node.GetSlotAtIndex(0);
        if(paramSlot != null)
        {
            builder.Append(paramSlot.BaseSlot.name);
        }
    }

    public void OutputStartCode(StringBuilder builder)
    {
        string funcName = "void";
        // The return type comes from the graph's output node; without that node or its return
        // slot, the method is void.
        GraphNode outputNode = m_graph.FindNodeOfType(NodeType.FunctionOutput);
        if(outputNode != null)
        {
            GraphSlot returnSlot = outputNode.GetSlotWithName("return");
            if(returnSlot != null)
            {
                funcName = returnSlot.DataType.baseDataType.QualifiedTypeName;
            }
        }

        string paramString = "";
        System.Collections.Generic.List<GraphNode> paramNodes = m_graph.FindAllNodesOfType(NodeType.FunctionParameter);
        // Every parameter but the last gets a trailing comma; e.g. parameters a and b give "TypeA
        // a, TypeB b", using each data type's qualified name.
        if (paramNodes.Count >= 1)
        {
            
            GraphNode lastParamNode = paramNodes.Last();
            foreach (var param in paramNodes)
            {
                GraphSlot paramSlot = param.GetSlotAtIndex(0);
                string paramType = paramSlot.DataType.baseDataType.QualifiedTypeName;
                string paramName = paramSlot.BaseSlot.name;
                string end = (param != lastParamNode) ? ", " : "";
                paramString += paramType + " " + paramName + end;
            }
        }

        // The method is named after the graph itself.
        builder.AppendFormat("public {0} {1}({2})\n", funcName, m_graph.Name, paramString);
        builder.AppendLine("{");
    }
    public void OutputInnerCode(StringBuilder builder)
    {
        // Follows the first connection on "out" in Flow mode, so the connected nodes append the
        // method body.
        GraphSlot slot = m_node.GetSlotWithName("out");
        if (slot != null)
        {
            if (slot.IsConnected)
            {
                if (slot.ConnectedSlots[0].ParentNode != null)
                {
                    slot.ConnectedSlots[0].ParentNode.GenerateCode(m_graph, builder, ExecutionPath.Flow);
                }
            }
        }
        else
        {
            builder.AppendLine("");
        }
    }
    public void OutputEndCode(StringBuilder builder)
    {
        builder.AppendLine("}");
    }


    public override void DrawGUI()
    {
        // The input node has no name or type to edit.
        if(m_node.BaseNode.nodeType == NodeType.FunctionInput)
        {
            return;
        }
        if (parameterSlot != null)
        {
            ModEditorGui.StartForceItemWidth(100);
            ModEditorGui.forceRightSideLabel = true;


            // If this is a function parameter, show the name rectangle
            if (m_node.BaseNode.nodeType == NodeType.FunctionParameter)
            {
                // Left null so that IsUniqueName queries the graph's parameter nodes itself.
                System.Collections.Generic.List<GraphNode> paramNodes = null;
                // Save the current background color
                UnityEngine.Color frameCol = ImGui.GetStyleColorVec4(ImGuiCol.WindowBg);
                // The rename box background is the window background at 35% alpha.
                frameCol.a = 0.35f;

                ImGui.PushStyleColor(ImGuiCol.FrameBg, frameCol);
                ImGuiInputTextFlags flags = ImGuiInputTextFlags.AutoSelectAll;

                bool pushedStyle = false;
                // If invalid, change the color
                if (!validName)
                {
                    // Pushed only for an invalid name and popped below only if pushed, which keeps
                    // ImGui's style stack balanced; the final pop matches the FrameBg push.
                    ImGui.PushStyleColor(ImGuiCol.Text, UnityEngine.Color.red);
                    pushedStyle = true;
                }
                bool changed = ModEditorGui.InputText("", ref tempRenameString, "", flags);
                // Checked every frame, even without edits, so the text colour tracks the current
                // entry.
                validName = IsUniqueName(tempRenameString, paramNodes);
                // Save the name if valid
                if (changed)
                {
                    // A committed duplicate is discarded and the box reverts to the stored name.
                    if (validName)
                    {
                        parameterSlot.BaseSlot.name = tempRenameString;
                    }
                    else
                    {
                        tempRenameString = parameterSlot.BaseSlot.name;
                    }
                }
                if (pushedStyle)
                {
                    ImGui.PopStyleColor(1);
                }
                ImGui.PopStyleColor();
            }

            // Show a box of the data type
            ModEditorGui.InputGraphDataType("Type", parameterSlot.DataType, (VisualScripting.BaseDataType newType) =>
            {
                parameterSlot.DataType = GraphUtility.CreateDataType((string)newType.guid);
            });
            // Copies the chosen type's guid into the stored slot every frame, so a type picked in
            // the callback is kept.
            parameterSlot.BaseSlot.dataType = parameterSlot.DataType.baseDataType.guid;
            ModEditorGui.EndForceItemWidth();
            ModEditorGui.forceRightSideLabel = false;
        }
    }

    /// <summary>
    /// A name clashes only with the GetParameterName of another parameter node that has a script
    /// implementation; the node's own name never counts.
    /// </summary>
    private bool IsUniqueName(string name, System.Collections.Generic.List<GraphNode> inputNodes = null)
    {
        System.Collections.Generic.List<GraphNode> nodes = inputNodes;
        if (nodes == null)
        {
            nodes = m_graph.FindAllNodesOfType(NodeType.FunctionParameter);
        }
        foreach (var node in nodes)
        {
            // Ignore if the node is null
            if (node == null)
            {
                continue;
            }
            // Ignore if it doesn't have a script implementation
            if (node.ScriptImplementation == null)
            {
                continue;
            }
            // Ignore if it's the same node as this one
            if (node == m_node)
            {
                continue;
            }
            if (((GraphFunctionGenerator)node.ScriptImplementation).GetParameterName() == name)
            {
                return false;
            }
        }
        return true;
    }


    private string GetUniqueName()
    {
        // Tries "param", then "param1", "param2" and so on; e.g. with param and param1 taken, it
        // returns param2.
        int count = 1;
        string uniqueName = "param";
        System.Collections.Generic.List<GraphNode> paramNodes = m_graph.FindAllNodesOfType(NodeType.FunctionParameter);
        while (!IsUniqueName(uniqueName, paramNodes))
        {
            uniqueName = "param" + count.ToString();
            count++;
        }
        return uniqueName;
    }
}
