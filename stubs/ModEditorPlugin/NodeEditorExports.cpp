// Stand-in for the game's native editor plugin: the imgui-node-editor exports that src/NodeCanvas.cs imports. Plain: nothing is drawn, nothing is created, deleted or selected, positions and styles are left as given.
#include "ModEditorPlugin.h"

namespace
{
    bool g_shortcutsEnabled = true;

    void ZeroVector2(MepVector2* v)
    {
        if (v != nullptr)
        {
            v->x = 0.0f;
            v->y = 0.0f;
        }
    }
}

MEP_EXPORT void neBegin(const char* id, MepVector2 size) { (void)id; (void)size; }
MEP_EXPORT void neEnd() {}
MEP_EXPORT void neBeginNode(int32_t uniqueID) { (void)uniqueID; }
MEP_EXPORT void neEndNode() {}
MEP_EXPORT void neBeginPin(int32_t uniqueID, int32_t kind) { (void)uniqueID; (void)kind; }
MEP_EXPORT void neEndPin() {}
MEP_EXPORT void neNavigateToContent() {}
MEP_EXPORT void neSuspend() {}
MEP_EXPORT void neResume() {}
MEP_EXPORT MepBool neShowBackgroundContextMenu() { return 0; }

MEP_EXPORT void nePushStyleColor(int32_t idx, MepVector4 col) { (void)idx; (void)col; }
MEP_EXPORT void nePopStyleColor(int32_t count) { (void)count; }
MEP_EXPORT void nePushStyleVar(int32_t var, float val) { (void)var; (void)val; }
MEP_EXPORT void nePushStyleVarVec2(int32_t var, MepVector2 val) { (void)var; (void)val; }
MEP_EXPORT void nePushStyleVarVec4(int32_t var, MepVector4 val) { (void)var; (void)val; }
MEP_EXPORT void nePopStyleVar(int32_t count) { (void)count; }
MEP_EXPORT float neGetStyleVar(int32_t style) { (void)style; return 0.0f; }
MEP_EXPORT MepVector2 neGetStyleVarVec2(int32_t style) { (void)style; MepVector2 v = {}; return v; }
MEP_EXPORT MepVector4 neGetStyleVarVec4(int32_t style) { (void)style; MepVector4 v = {}; return v; }
MEP_EXPORT void neSetStyleVar(int32_t style, float val) { (void)style; (void)val; }
MEP_EXPORT void neSetStyleVarVec2(int32_t style, MepVector2 val) { (void)style; (void)val; }
MEP_EXPORT void neSetStyleVarVec4(int32_t style, MepVector4 val) { (void)style; (void)val; }

MEP_EXPORT void neGetNodeSize(int32_t id, MepVector2* val) { (void)id; ZeroVector2(val); }
MEP_EXPORT void neDrawIcon(MepVector2 size, int32_t iconType, MepBool connected, MepVector4 color, MepVector4 innerColor)
{
    (void)size; (void)iconType; (void)connected; (void)color; (void)innerColor;
}
MEP_EXPORT void neDrawBackground_Line(int32_t nodeID, MepVector2 p1, MepVector2 p2, MepVector4 col, float thickness)
{
    (void)nodeID; (void)p1; (void)p2; (void)col; (void)thickness;
}
MEP_EXPORT void neDrawBackground_RectFilled(int32_t nodeID, MepVector2 pMin, MepVector2 pMax, MepVector4 col, float rounding)
{
    (void)nodeID; (void)pMin; (void)pMax; (void)col; (void)rounding;
}

MEP_EXPORT MepBool neBeginCreate(MepVector4 color, float thickness) { (void)color; (void)thickness; return 0; }
MEP_EXPORT void neEndCreate() {}
MEP_EXPORT void neShowLabel(const char* label, MepVector4 color) { (void)label; (void)color; }
MEP_EXPORT MepBool neQueryNewNodeEmpty(int32_t* startPinID) { (void)startPinID; return 0; }
MEP_EXPORT MepBool neQueryNewNodeParams(int32_t* startPinID, MepVector4 color, float thickness) { (void)startPinID; (void)color; (void)thickness; return 0; }
MEP_EXPORT MepBool neQueryNewLink(int32_t* startPinID, int32_t* endPinID) { (void)startPinID; (void)endPinID; return 0; }
MEP_EXPORT void neRejectNewItemEmpty() {}
MEP_EXPORT void neRejectNewItemParams(MepVector4 color, float thickness) { (void)color; (void)thickness; }
MEP_EXPORT MepBool neAcceptNewItemEmpty() { return 0; }
MEP_EXPORT MepBool neAcceptNewItemParams(MepVector4 color, float thickness) { (void)color; (void)thickness; return 0; }
MEP_EXPORT MepBool neLink(int32_t id, int32_t startID, int32_t endID, MepVector4 color, float thickness)
{
    (void)id; (void)startID; (void)endID; (void)color; (void)thickness;
    return 0;
}
MEP_EXPORT void neFlow(int32_t id) { (void)id; }

MEP_EXPORT MepBool neBeginDelete() { return 0; }
MEP_EXPORT void neEndDelete() {}
MEP_EXPORT MepBool neQueryDeletedLink(int32_t* id) { (void)id; return 0; }
MEP_EXPORT MepBool neAcceptDeletedItem() { return 0; }
MEP_EXPORT MepBool neQueryDeletedNode(int32_t* id) { (void)id; return 0; }

MEP_EXPORT void neEnableShortcuts(MepBool enable) { g_shortcutsEnabled = enable != 0; }
MEP_EXPORT MepBool neAreShortcutsEnabled() { return g_shortcutsEnabled ? 1 : 0; }
MEP_EXPORT MepBool neBeginShortcut() { return 0; }
MEP_EXPORT MepBool neAcceptCut() { return 0; }
MEP_EXPORT MepBool neAcceptCopy() { return 0; }
MEP_EXPORT MepBool neAcceptPaste() { return 0; }
MEP_EXPORT MepBool neAcceptDuplicate() { return 0; }
MEP_EXPORT MepBool neAcceptCreateNode() { return 0; }
MEP_EXPORT int32_t neGetActionContextSize() { return 0; }
MEP_EXPORT int32_t neGetActionContextNodes(int32_t* nodeIDs, int32_t length) { (void)nodeIDs; (void)length; return 0; }
MEP_EXPORT int32_t neGetActionContextLinks(int32_t* linkIDs, int32_t length) { (void)linkIDs; (void)length; return 0; }
MEP_EXPORT void neEndShortcut() {}

MEP_EXPORT void neSetNodePosition(int32_t id, MepVector2 position) { (void)id; (void)position; }
MEP_EXPORT void neGetNodePosition(int32_t id, MepVector2* position) { (void)id; (void)position; }
MEP_EXPORT void neCanvasToScreen(MepVector2 pos, MepVector2* output) { (void)pos; (void)output; }
MEP_EXPORT void neScreenToCanvas(MepVector2 pos, MepVector2* output) { (void)pos; (void)output; }
MEP_EXPORT void neClearSelection() {}
MEP_EXPORT void neSelectNode(int32_t id, MepBool append) { (void)id; (void)append; }
MEP_EXPORT void neSelectLink(int32_t id, MepBool append) { (void)id; (void)append; }
MEP_EXPORT void neDeselectNode(int32_t id) { (void)id; }
MEP_EXPORT void neDeselectLink(int32_t id) { (void)id; }
