/*
 * Declares the C# side of a native node-editor plugin, plus a small rectangle struct. Most static
 * methods map one to one onto native exports. A few public overloads forward to private externs
 * with distinct EntryPoint names, and a few turn out or ref getters into return values. Calls come
 * in named pairs, begin/end and push/pop, with the query and accept/reject calls placed between a
 * begin and its end.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Serializable lets Unity store the rectangle in serialized fields.
/// </summary>
[Serializable]
public struct ImRect
{
    public Vector2 Min;
    public Vector2 Max;
    /// <summary>
    /// Size is recomputed from the corners on each read and is not clamped: Min (10,20) and Max
    /// (110,70) give (100,50), and swapped corners give negative components.
    /// </summary>
    public Vector2 Size { get { return new Vector2(Max.x - Min.x, Max.y - Min.y); } }
}
public class NodeEditor
{
    /// <summary>
    /// Only the declarations in this first block name Cdecl explicitly; the rest use DllImport's
    /// default calling convention.
    /// </summary>
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neBegin(string id, Vector2 size);
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neEnd();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neBeginNode(int uniqueID);
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neEndNode();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neBeginPin(int uniqueID, nePinKind kind);
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neEndPin();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neNavigateToContent();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neSuspend();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern void neResume();
    [DllImport("ModEditorPlugin", CallingConvention = CallingConvention.Cdecl)]
    public static extern bool neShowBackgroundContextMenu();
    /// <summary>
    /// The color is passed by value as a Vector4 of four floats.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern void nePushStyleColor(neStyleColor idx, Vector4 col);
    /// <summary>
    /// The count parameter defaults to 1, so a bare call pops one pushed color.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern void nePopStyleColor(int count = 1);
    [DllImport("ModEditorPlugin")]
    public static extern void nePushStyleVar(neStyleVar var, float val);
    [DllImport("ModEditorPlugin")]
    public static extern void nePushStyleVarVec2(neStyleVar var, Vector2 val);
    [DllImport("ModEditorPlugin")]
    public static extern void nePushStyleVarVec4(neStyleVar var, Vector4 val);
    [DllImport("ModEditorPlugin")]
    public static extern void nePopStyleVar(int count = 1);
    [DllImport("ModEditorPlugin")]
    public static extern void neGetNodeSize(int id, out Vector2 val);
    /// <summary>
    /// Wraps the out form so the caller gets the node size as a return value instead of through an
    /// out variable.
    /// </summary>
    public static Vector2 neGetNodeSize(int id)
    {
        Vector2 tmpVal = Vector2.zero;
        neGetNodeSize(id, out tmpVal);
        return tmpVal;
    }
    [DllImport("ModEditorPlugin")]
    public static extern void neDrawIcon(Vector2 size, WidgetsIconType iconType, bool connected, Vector4 color, Vector4 innerColor);
    [DllImport("ModEditorPlugin")]
    public static extern float neGetStyleVar(neStyleVar style);
    [DllImport("ModEditorPlugin")]
    public static extern Vector2 neGetStyleVarVec2(neStyleVar style);
    [DllImport("ModEditorPlugin")]
    public static extern Vector4 neGetStyleVarVec4(neStyleVar style);
    [DllImport("ModEditorPlugin")]
    public static extern void neSetStyleVar(neStyleVar style, float val);
    [DllImport("ModEditorPlugin")]
    public static extern void neSetStyleVarVec2(neStyleVar style, Vector2 val);
    [DllImport("ModEditorPlugin")]
    public static extern void neSetStyleVarVec4(neStyleVar style, Vector4 val);
    [DllImport("ModEditorPlugin")]
    public static extern void neDrawBackground_Line(int nodeID, Vector2 p1, Vector2 p2, Vector4 col, float thickness);
    [DllImport("ModEditorPlugin")]
    public static extern void neDrawBackground_RectFilled(int nodeID, Vector2 pMin, Vector2 pMax, Vector4 col, float rounding);
    /// <summary>
    /// The bool result and the thickness default of 1.0 come straight from the export.
    /// neQueryNewLink, neQueryNewNode and the accept/reject calls below are meant to run between
    /// this call and neEndCreate.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern bool neBeginCreate(Vector4 color, float thickness = 1.0f);
    [DllImport("ModEditorPlugin")]
    public static extern void neEndCreate();
    [DllImport("ModEditorPlugin")]
    public static extern void neShowLabel(string label, Vector4 color);
    /// <summary>
    /// Each overload pair is backed by two private externs bound to differently named exports
    /// through EntryPoint. The public methods give both variants one C# name.
    /// </summary>
    [DllImport("ModEditorPlugin", EntryPoint = "neQueryNewNodeEmpty")]
    static extern private bool neQueryNewNodeEmpty(ref int startPinID);
    /// <summary>
    /// startPinID is passed by ref, so the native side can read it and also overwrite the caller's
    /// variable.
    /// </summary>
    public static bool neQueryNewNode(ref int startPinID)
    {
        return neQueryNewNodeEmpty(ref startPinID);
    }
    [DllImport("ModEditorPlugin", EntryPoint = "neQueryNewNodeParams")]
    static extern private bool neQueryNewNodeParams(ref int startPinID, Vector4 color, float thickness);
    public static bool neQueryNewNode(ref int startPinID, Vector4 color, float thickness)
    {
        return neQueryNewNodeParams(ref startPinID, color, thickness);
    }
    [DllImport("ModEditorPlugin")]
    public static extern bool neQueryNewLink(ref int startPinID, ref int endPinID);
    /// <summary>
    /// The parameterless and color/thickness variants reach separate exports, so the choice of
    /// overload decides which native function runs.
    /// </summary>
    [DllImport("ModEditorPlugin", EntryPoint = "neRejectNewItemEmpty")]
    static extern private void neRejectNewItemEmpty();
    public static void neRejectNewItem()
    {
        neRejectNewItemEmpty();
    }
    [DllImport("ModEditorPlugin", EntryPoint = "neRejectNewItemParams")]
    static extern private void neRejectNewItemParams(Vector4 color, float thickness);
    public static void neRejectNewItem(Vector4 color, float thickness)
    {
        neRejectNewItemParams(color, thickness);
    }
    [DllImport("ModEditorPlugin", EntryPoint = "neAcceptNewItemEmpty")]
    static extern private bool neAcceptNewItemEmpty();
    public static bool neAcceptNewItem()
    {
        return neAcceptNewItemEmpty();
    }
    [DllImport("ModEditorPlugin", EntryPoint = "neAcceptNewItemParams")]
    static extern private bool neAcceptNewItemParams(Vector4 color, float thickness);
    public static bool neAcceptNewItem(Vector4 color, float thickness)
    {
        return neAcceptNewItemParams(color, thickness);
    }
    /// <summary>
    /// The link takes its own id plus the ids of its start and end pins. Thickness defaults to 1.0
    /// when omitted.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern bool neLink(int id, int startID, int endID, Vector4 color, float thickness = 1.0f);
    [DllImport("ModEditorPlugin")]
    public static extern void neFlow(int id);
    /// <summary>
    /// Opens the delete block. neQueryDeletedLink and neQueryDeletedNode return ids through ref,
    /// and neAcceptDeletedItem is meant to run before neEndDelete.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern bool neBeginDelete();
    [DllImport("ModEditorPlugin")]
    public static extern void neEndDelete();
    [DllImport("ModEditorPlugin")]
    public static extern bool neQueryDeletedLink(ref int id);
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptDeletedItem();
    [DllImport("ModEditorPlugin")]
    public static extern bool neQueryDeletedNode(ref int id);
    [DllImport("ModEditorPlugin")]
    public static extern void neEnableShortcuts(bool enable);
    [DllImport("ModEditorPlugin")]
    public static extern bool neAreShortcutsEnabled();
    [DllImport("ModEditorPlugin")]
    public static extern bool neBeginShortcut();
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptCut();
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptCopy();
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptPaste();
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptDuplicate();
    [DllImport("ModEditorPlugin")]
    public static extern bool neAcceptCreateNode();
    /// <summary>
    /// The size reported here can be used to allocate the arrays passed to the two getters below.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern int neGetActionContextSize();
    /// <summary>
    /// int arrays are blittable, so the marshaller pins them and native writes land directly in the
    /// caller's array. The length parameter tells the native side how many slots exist. The int
    /// return value comes back unchanged from the export.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern int neGetActionContextNodes(int[] nodeIDs, int length);
    [DllImport("ModEditorPlugin")]
    public static extern int neGetActionContextLinks(int[] linkIDs, int length);
    [DllImport("ModEditorPlugin")]
    public static extern void neEndShortcut();
    [DllImport("ModEditorPlugin")]
    public static extern void neSetNodePosition(int id, Vector2 position);
    [DllImport("ModEditorPlugin")]
    public static extern void neGetNodePosition(int id, ref Vector2 position);
    /// <summary>
    /// The position starts as Vector2.zero and is passed by ref, so it stays zero unless the native
    /// call writes to it.
    /// </summary>
    public static Vector2 neGetNodePosition(int id)
    {
        Vector2 tmpVec = Vector2.zero;
        neGetNodePosition(id, ref tmpVec);
        return tmpVec;
    }
    /// <summary>
    /// Both conversions take the input point by value and return the result through the ref output
    /// argument.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern void neCanvasToScreen(Vector2 pos, ref Vector2 output);
    [DllImport("ModEditorPlugin")]
    public static extern void neScreenToCanvas(Vector2 pos, ref Vector2 output);
    [DllImport("ModEditorPlugin")]
    public static extern void neClearSelection();
    /// <summary>
    /// The append parameter defaults to false, which keeps the default call separate from an
    /// explicit append; neSelectLink takes the same default.
    /// </summary>
    [DllImport("ModEditorPlugin")]
    public static extern void neSelectNode(int id, bool append = false);
    [DllImport("ModEditorPlugin")]
    public static extern void neSelectLink(int id, bool append = false);
    [DllImport("ModEditorPlugin")]
    public static extern void neDeselectNode(int id);
    [DllImport("ModEditorPlugin")]
    public static extern void neDeselectLink(int id);
}
