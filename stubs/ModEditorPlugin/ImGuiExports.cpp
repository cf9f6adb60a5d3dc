// Stand-in for the game's native editor plugin: the Dear ImGui, ImGuizmo, text editor and file dialog exports that src/ImGui.cs imports. Plain: nothing is drawn, windows stay closed, a popup is open from OpenPopup until it is closed, nothing is pressed, values are left as given; the layout (ini settings) is read from and written to its files.
#include "ModEditorPlugin.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include <string>
#include <vector>

namespace
{
    // Key map and key state the game feeds in; IsKeyDown answers from them.
    const int kKeyMapSize = 64;
    const int kKeysDownSize = 1024;
    int32_t g_keyMap[kKeyMapSize];
    bool g_keyMapSet[kKeyMapSize];
    bool g_keysDown[kKeysDownSize];

    MepDrawCallback g_drawCallback = nullptr;
    MepLogCallback g_logCallback = nullptr;

    // The context's ini settings: the text of the last layout file loaded, written back on save.
    std::string g_iniSettings;
    bool g_settingsLoaded = false;
    bool g_wantSaveIniSettings = false;

    std::string g_editorText;
    bool g_editorReadOnly = false;

    int g_dummyTextureView;

    // Dear ImGui's open popup stack (ids, outermost first) and how many of them are begun now; as in
    // Dear ImGui, a popup is looked up at the level of the popups begun around the call.
    std::vector<std::string> g_openPopups;
    size_t g_begunPopups = 0;

    MepBool IsOpenAtLevel(const char* str_id)
    {
        return g_openPopups.size() > g_begunPopups && g_openPopups[g_begunPopups] == str_id;
    }

    MepBool BeginOpenPopup(const char* str_id)
    {
        if (!IsOpenAtLevel(str_id))
            return 0;
        g_begunPopups++;
        return 1;
    }

    void OnRenderEvent(int32_t eventId)
    {
        (void)eventId;
    }

    // Dear ImGui hashes labels into ids; a stable string hash keeps labels apart the same way.
    int32_t HashLabel(const char* text)
    {
        uint32_t hash = 2166136261u;
        if (text != nullptr)
        {
            for (const unsigned char* p = (const unsigned char*)text; *p != 0; ++p)
            {
                hash ^= *p;
                hash *= 16777619u;
            }
        }
        return (int32_t)hash;
    }

    void ZeroVector2(MepVector2* v)
    {
        if (v != nullptr)
        {
            v->x = 0.0f;
            v->y = 0.0f;
        }
    }
}

// ---- Unity plugin methods ----

MEP_EXPORT void SetTimeFromUnity(float t) { (void)t; }
MEP_EXPORT void SetDisplayInfo(MepDisplayInfo info) { (void)info; }
MEP_EXPORT void SetMouseInfo(MepMouseInfo info) { (void)info; }
MEP_EXPORT void SetShowDemoWindow(MepBool value) { (void)value; }
MEP_EXPORT void AddInputCharacter(uint32_t c) { (void)c; }

MEP_EXPORT void SetKeyMap(int32_t key, int32_t value)
{
    if (key >= 0 && key < kKeyMapSize)
    {
        g_keyMap[key] = value;
        g_keyMapSet[key] = true;
    }
}

MEP_EXPORT void SetKeyDown(int32_t index, MepBool value)
{
    if (index >= 0 && index < kKeysDownSize)
        g_keysDown[index] = value != 0;
}

MEP_EXPORT MepBool IsKeyDown(int32_t key)
{
    if (key < 0 || key >= kKeyMapSize || !g_keyMapSet[key])
        return 0;
    int32_t index = g_keyMap[key];
    return (index >= 0 && index < kKeysDownSize && g_keysDown[index]) ? 1 : 0;
}

MEP_EXPORT void SetKeyModFlags(int32_t keyModFlags) { (void)keyModFlags; }

MEP_EXPORT void SetImGuiDrawCallback(MepDrawCallback callbackPointer) { g_drawCallback = callbackPointer; }
MEP_EXPORT void SetUnityLogCallback(MepLogCallback callbackPointer) { g_logCallback = callbackPointer; }
MEP_EXPORT void ClearUnityLogCallback() { g_logCallback = nullptr; }

MEP_EXPORT void* GetTextureShaderResourceView(void* texture, MepBool setFormat)
{
    (void)setFormat;
    return texture != nullptr ? texture : (void*)&g_dummyTextureView;
}
MEP_EXPORT void ReleaseTextureShaderResourceView(void* texture) { (void)texture; }

MEP_EXPORT void SetViewMatrix(MepMatrix4x4 matrix) { (void)matrix; }
MEP_EXPORT void SetProjectionMatrix(MepMatrix4x4 matrix) { (void)matrix; }
MEP_EXPORT void SetCameraPlane(MepVector4 cameraPlanePos, MepVector4 camerPlaneNormal) { (void)cameraPlanePos; (void)camerPlaneNormal; }

// ---- Frame ----

MEP_EXPORT MepBool NewFrame() { return 1; }
MEP_EXPORT void CreateImGuiContext()
{
    g_openPopups.clear();
    g_begunPopups = 0;
    g_iniSettings.clear();
    g_settingsLoaded = false;
}
MEP_EXPORT void DestroyImGuiContext() {}
MEP_EXPORT void OnPreDraw() {}
MEP_EXPORT void OnPostDraw() {}
MEP_EXPORT void Render() {}
MEP_EXPORT void* GetRenderEventFunc() { return (void*)&OnRenderEvent; }

// ---- Windows ----

MEP_EXPORT MepBool _Begin(const char* name, int32_t flags) { (void)name; (void)flags; return 0; }
MEP_EXPORT MepBool _BeginOpen(const char* name, MepBool* open, int32_t flags) { (void)name; (void)open; (void)flags; return 0; }
MEP_EXPORT void End() {}

MEP_EXPORT MepBool BeginChild(const char* id, MepVector2 size, MepBool border, int32_t flags) { (void)id; (void)size; (void)border; (void)flags; return 0; }
MEP_EXPORT void EndChild() {}

MEP_EXPORT float GetWindowWidth() { return 0.0f; }
MEP_EXPORT float GetWindowContentRegionWidth() { return 0.0f; }
MEP_EXPORT void GetWindowContentRegionMax(MepVector2* value) { (void)value; }
MEP_EXPORT void GetWindowContentRegionMin(MepVector2* value) { (void)value; }
MEP_EXPORT void GetWindowPos(MepVector2* value) { (void)value; }
MEP_EXPORT void GetWindowSize(MepVector2* value) { (void)value; }
MEP_EXPORT void SetNextWindowSize(MepVector2 size, int32_t cond) { (void)size; (void)cond; }
MEP_EXPORT void SetNextWindowPos(MepVector2 pos, int32_t cond, MepVector2 pivot) { (void)pos; (void)cond; (void)pivot; }
MEP_EXPORT void SetNextWindowSizeConstraints(MepVector2 size_min, MepVector2 size_max) { (void)size_min; (void)size_max; }
MEP_EXPORT void SetNextWindowContentSize(MepVector2 size) { (void)size; }
MEP_EXPORT void SetNextWindowDockID(uint32_t id, int32_t cond) { (void)id; (void)cond; }
MEP_EXPORT void SetWindowFocus() {}
MEP_EXPORT void SetNamedWindowFocus(const char* name) { (void)name; }
MEP_EXPORT MepBool IsWindowFocused(int32_t flags) { (void)flags; return 0; }
MEP_EXPORT MepBool IsWindowHovered(int32_t flags) { (void)flags; return 0; }
MEP_EXPORT MepImRect GetWorkRect() { MepImRect r = {}; return r; }

// ---- Text ----

MEP_EXPORT void Text(const char* fmt) { (void)fmt; }
MEP_EXPORT void TextUnformatted(const char* text) { (void)text; }
MEP_EXPORT void TextDisabled(const char* fmt) { (void)fmt; }
MEP_EXPORT void TextWrapped(const char* fmt) { (void)fmt; }
MEP_EXPORT void TextV(const char* fmt, void* args) { (void)fmt; (void)args; }
MEP_EXPORT MepBool TextURL(const char* text, const char* url, MepBool sameLineBefore, MepBool sameLineAfter, MepBool openFromDLL)
{
    (void)text; (void)url; (void)sameLineBefore; (void)sameLineAfter; (void)openFromDLL;
    return 0;
}
MEP_EXPORT void CalcTextSize(const char* text, MepVector2* size) { (void)text; ZeroVector2(size); }
MEP_EXPORT void AddText(MepVector2 pos, MepVector4 col, const char* text_begin) { (void)pos; (void)col; (void)text_begin; }

// ---- Buttons, menus, items ----

MEP_EXPORT MepBool Checkbox(const char* label, MepBool* value) { (void)label; (void)value; return 0; }
MEP_EXPORT MepBool _Button(const char* label, MepVector2 size) { (void)label; (void)size; return 0; }
MEP_EXPORT MepBool InvisibleButton(const char* label, MepVector2 size) { (void)label; (void)size; return 0; }
MEP_EXPORT MepBool _ImageButton(void* user_texture_id, MepVector2 size, MepVector2 uv0, MepVector2 uv1, int32_t frame_padding, MepVector4 bg_col, MepVector4 tint_col)
{
    (void)user_texture_id; (void)size; (void)uv0; (void)uv1; (void)frame_padding; (void)bg_col; (void)tint_col;
    return 0;
}

MEP_EXPORT MepBool BeginMainMenuBar() { return 0; }
MEP_EXPORT void EndMainMenuBar() {}
MEP_EXPORT MepBool BeginMenuBar() { return 0; }
MEP_EXPORT void EndMenuBar() {}
MEP_EXPORT MepBool BeginMenu(const char* label, MepBool enabled) { (void)label; (void)enabled; return 0; }
MEP_EXPORT MepBool EndMenu2() { return 0; }
MEP_EXPORT MepBool _MenuItem(const char* label) { (void)label; return 0; }
MEP_EXPORT MepBool _MenuItemShortcut(const char* label, const char* shortcut, MepBool selected, MepBool enabled) { (void)label; (void)shortcut; (void)selected; (void)enabled; return 0; }
MEP_EXPORT MepBool _MenuItemSelected(const char* label, const char* shortcut, MepBool* selected, MepBool enabled) { (void)label; (void)shortcut; (void)selected; (void)enabled; return 0; }

MEP_EXPORT void BeginToolbar() {}
MEP_EXPORT void EndToolbar() {}
MEP_EXPORT MepBool BeginStatusBar() { return 0; }
MEP_EXPORT void EndStatusBar() {}

MEP_EXPORT MepBool BeginTabBar(const char* label, int32_t flags) { (void)label; (void)flags; return 0; }
MEP_EXPORT void EndTabBar() {}
MEP_EXPORT MepBool BeginTabItem(const char* label, MepBool open, int32_t flags) { (void)label; (void)open; (void)flags; return 0; }
MEP_EXPORT void EndTabItem() {}

MEP_EXPORT MepBool Selectable1(const char* label, MepBool* p_selected, int32_t flags, MepVector2 size) { (void)label; (void)p_selected; (void)flags; (void)size; return 0; }
MEP_EXPORT MepBool Selectable2(const char* label, MepBool p_selected, int32_t flags, MepVector2 size) { (void)label; (void)p_selected; (void)flags; (void)size; return 0; }
MEP_EXPORT MepBool ItemPreview1(const char* label, MepBool* p_selected, MepBool draw_text, int32_t flags, MepVector2 size, MepVector2 text_offset)
{
    (void)label; (void)p_selected; (void)draw_text; (void)flags; (void)size; (void)text_offset;
    return 0;
}
MEP_EXPORT MepBool ItemPreview2(const char* label, MepBool p_selected, MepBool draw_text, int32_t flags, MepVector2 size, MepVector2 text_offset)
{
    (void)label; (void)p_selected; (void)draw_text; (void)flags; (void)size; (void)text_offset;
    return 0;
}

MEP_EXPORT void Separator() {}
MEP_EXPORT void SameLine(float offset_from_start_x) { (void)offset_from_start_x; }
MEP_EXPORT void NewLine() {}
MEP_EXPORT void Spacing() {}
MEP_EXPORT void Dummy(MepVector2 size) { (void)size; }
MEP_EXPORT void ItemSize(MepVector2 size, float text_baseline_y) { (void)size; (void)text_baseline_y; }
MEP_EXPORT void SetItemDefaultFocus() {}
MEP_EXPORT void SetKeyboardFocusHere(int32_t offset) { (void)offset; }
MEP_EXPORT void SetItemAllowOverlap() {}
MEP_EXPORT void SetNextItemWidth(float width) { (void)width; }
MEP_EXPORT void PushItemWidth(float item_width) { (void)item_width; }
MEP_EXPORT void PopItemWidth() {}
MEP_EXPORT void PushItemFlag(int32_t option, MepBool enabled) { (void)option; (void)enabled; }
MEP_EXPORT void PopItemFlag() {}

MEP_EXPORT MepBool IsAnyItemActive() { return 0; }
MEP_EXPORT MepBool IsItemActive() { return 0; }
MEP_EXPORT MepBool IsItemActivated() { return 0; }
MEP_EXPORT MepBool IsItemDeactivated() { return 0; }
MEP_EXPORT MepBool IsItemDeactivatedAfterEdit() { return 0; }
MEP_EXPORT MepBool IsItemClicked(int32_t mouse_button) { (void)mouse_button; return 0; }
MEP_EXPORT MepBool IsItemHovered(int32_t flags) { (void)flags; return 0; }
MEP_EXPORT MepBool IsItemVisible() { return 0; }
MEP_EXPORT void GetItemRectSize(MepVector2* val) { ZeroVector2(val); }
MEP_EXPORT void GetItemRectMax(MepVector2* val) { ZeroVector2(val); }
MEP_EXPORT void GetItemRectMin(MepVector2* val) { ZeroVector2(val); }

// ---- Layout ----

MEP_EXPORT void Columns(int32_t count) { (void)count; }
MEP_EXPORT void NextColumn() {}
MEP_EXPORT float GetColumnWidth(int32_t index) { (void)index; return 0.0f; }
MEP_EXPORT void SetColumnWidth(int32_t index, float width) { (void)index; (void)width; }
MEP_EXPORT void BeginGroup() {}
MEP_EXPORT void EndGroup() {}
MEP_EXPORT void Indent(float indent_w) { (void)indent_w; }
MEP_EXPORT void Unindent(float indent_w) { (void)indent_w; }

MEP_EXPORT void BeginHorizontal(int32_t id, MepVector2 size, float align) { (void)id; (void)size; (void)align; }
MEP_EXPORT void BeginHorizontalC(const char* str_id, MepVector2 size, float align) { (void)str_id; (void)size; (void)align; }
MEP_EXPORT void EndHorizontal() {}
MEP_EXPORT void BeginVertical(int32_t id, MepVector2 size, float align) { (void)id; (void)size; (void)align; }
MEP_EXPORT void BeginVerticalC(const char* str_id, MepVector2 size, float align) { (void)str_id; (void)size; (void)align; }
MEP_EXPORT void EndVertical() {}
MEP_EXPORT void Spring(float weight, float spacing) { (void)weight; (void)spacing; }

MEP_EXPORT void GetCursorScreenPos(MepVector2* pos) { ZeroVector2(pos); }
MEP_EXPORT void SetCursorScreenPos(MepVector2 pos) { (void)pos; }
MEP_EXPORT void ImGuiGetCursorPos(MepVector2* pos) { ZeroVector2(pos); }
MEP_EXPORT void ImGuiSetCursorPos(MepVector2 pos) { (void)pos; }
MEP_EXPORT void ImGuiSetCursorPosX(float x) { (void)x; }
MEP_EXPORT void ImGuiSetCursorPosY(float y) { (void)y; }

MEP_EXPORT float GetScrollX() { return 0.0f; }
MEP_EXPORT float GetScrollMaxX() { return 0.0f; }
MEP_EXPORT void SetScrollX(float x) { (void)x; }
MEP_EXPORT void SetScrollHereY(float center_y_ratio) { (void)center_y_ratio; }
MEP_EXPORT float GetScrollY() { return 0.0f; }
MEP_EXPORT float GetScrollMaxY() { return 0.0f; }

MEP_EXPORT void ListClipperBegin(MepListClipper* clipper, int32_t items_count, float items_height) { (void)clipper; (void)items_count; (void)items_height; }
MEP_EXPORT void ListClipperEnd(MepListClipper* clipper) { (void)clipper; }
MEP_EXPORT MepBool ListClipperStep(MepListClipper* clipper) { (void)clipper; return 0; }

// ---- Sliders and inputs: nothing is edited, so values stay as given and nothing reports a change ----

MEP_EXPORT MepBool DragFloat(const char* label, float* v, float v_speed, float v_min, float v_max, const char* format, float power)
{
    (void)label; (void)v; (void)v_speed; (void)v_min; (void)v_max; (void)format; (void)power;
    return 0;
}
MEP_EXPORT MepBool SliderFloat(const char* label, float* v, float v_min, float v_max, const char* format, float power)
{
    (void)label; (void)v; (void)v_min; (void)v_max; (void)format; (void)power;
    return 0;
}
MEP_EXPORT MepBool SliderInt(const char* label, int32_t* v, int32_t v_min, int32_t v_max, const char* format)
{
    (void)label; (void)v; (void)v_min; (void)v_max; (void)format;
    return 0;
}
MEP_EXPORT MepBool SliderFloat3(const char* label, MepVector3* v, float v_min, float v_max, const char* format, float power)
{
    (void)label; (void)v; (void)v_min; (void)v_max; (void)format; (void)power;
    return 0;
}
MEP_EXPORT MepBool SliderFloat4(const char* label, MepVector4* v, float v_min, float v_max, const char* format, float power)
{
    (void)label; (void)v; (void)v_min; (void)v_max; (void)format; (void)power;
    return 0;
}
MEP_EXPORT MepBool InputDouble(const char* label, double* v, double step, double step_fast, const char* format, int32_t flags)
{
    (void)label; (void)v; (void)step; (void)step_fast; (void)format; (void)flags;
    return 0;
}
MEP_EXPORT MepBool InputFloat(const char* label, float* v, float step, float step_fast, const char* format, int32_t flags)
{
    (void)label; (void)v; (void)step; (void)step_fast; (void)format; (void)flags;
    return 0;
}
MEP_EXPORT MepBool InputFloat2(const char* label, MepVector2* v, const char* format, int32_t flags) { (void)label; (void)v; (void)format; (void)flags; return 0; }
MEP_EXPORT MepBool InputFloat2B(const char* label, MepVector2* v, int32_t decimal_precision, int32_t flags) { (void)label; (void)v; (void)decimal_precision; (void)flags; return 0; }
MEP_EXPORT MepBool InputFloat3(const char* label, MepVector3* v, const char* format, int32_t flags) { (void)label; (void)v; (void)format; (void)flags; return 0; }
MEP_EXPORT MepBool InputFloat3B(const char* label, MepVector3* v, int32_t decimal_precision, int32_t flags) { (void)label; (void)v; (void)decimal_precision; (void)flags; return 0; }
MEP_EXPORT MepBool InputFloat4(const char* label, MepVector4* v, const char* format, int32_t flags) { (void)label; (void)v; (void)format; (void)flags; return 0; }
MEP_EXPORT MepBool InputFloat4B(const char* label, MepVector4* v, int32_t decimal_precision, int32_t flags) { (void)label; (void)v; (void)decimal_precision; (void)flags; return 0; }
MEP_EXPORT MepBool InputInt(const char* label, int32_t* v, int32_t step, int32_t stepFast, int32_t flags) { (void)label; (void)v; (void)step; (void)stepFast; (void)flags; return 0; }
// Bound twice in C# (ref ulong and ref long steps); both are 64-bit integers here.
MEP_EXPORT MepBool InputScalar(const char* label, int32_t data_type, void* p_data, uint64_t p_step, uint64_t p_step_fast, const char* format, int32_t flags)
{
    (void)label; (void)data_type; (void)p_data; (void)p_step; (void)p_step_fast; (void)format; (void)flags;
    return 0;
}

MEP_EXPORT MepBool InputTextEx(const char* label, const char* hint, char* buf, uint64_t buf_size, MepVector2 size, int32_t flags)
{
    (void)label; (void)hint; (void)buf; (void)buf_size; (void)size; (void)flags;
    return 0;
}
MEP_EXPORT MepBool InputText(const char* label, char* buf, uint64_t buf_size, int32_t flags) { (void)label; (void)buf; (void)buf_size; (void)flags; return 0; }
MEP_EXPORT MepBool InputTextCallback(const char* label, char* buf, uint64_t buf_size, int32_t flags, MepInputTextCallback callback, void* user_data)
{
    (void)label; (void)buf; (void)buf_size; (void)flags; (void)callback; (void)user_data;
    return 0;
}
MEP_EXPORT MepBool InputTextMultiline(const char* label, char* buf, uint64_t buf_size, MepVector2 size, int32_t flags)
{
    (void)label; (void)buf; (void)buf_size; (void)size; (void)flags;
    return 0;
}
MEP_EXPORT MepBool InputTextMultilineCallback(const char* label, char* buf, uint64_t buf_size, MepVector2 size, int32_t flags, MepInputTextCallback callback, void* user_data)
{
    (void)label; (void)buf; (void)buf_size; (void)size; (void)flags; (void)callback; (void)user_data;
    return 0;
}
MEP_EXPORT MepBool InputTextWithHint(const char* label, const char* hint, char* buf, uint64_t buf_size, int32_t flags)
{
    (void)label; (void)hint; (void)buf; (void)buf_size; (void)flags;
    return 0;
}

MEP_EXPORT MepBool ColorPicker4(const char* label, MepColor* col, int32_t flags) { (void)label; (void)col; (void)flags; return 0; }
MEP_EXPORT MepBool ColorEdit4(const char* label, MepColor* col, int32_t flags) { (void)label; (void)col; (void)flags; return 0; }

MEP_EXPORT MepBool InputGradient(const char* label, int32_t* mode, int32_t flags, int32_t* colorKeysSize, int32_t* alphaKeysSize, MepGradientColorKey* colorKeys, MepGradientAlphaKey* alphaKeys)
{
    (void)label; (void)mode; (void)flags; (void)colorKeysSize; (void)alphaKeysSize; (void)colorKeys; (void)alphaKeys;
    return 0;
}
MEP_EXPORT MepBool InputCurve(const char* label, MepVector4 col, int32_t flags, int32_t* preWrapMode, int32_t* postWrapMode, int32_t* size, void* curve)
{
    (void)label; (void)col; (void)flags; (void)preWrapMode; (void)postWrapMode; (void)size; (void)curve;
    return 0;
}
MEP_EXPORT MepBool InputCurve2(const char* label, MepVector4 col, int32_t flags, int32_t* preWrapMode, int32_t* postWrapMode, int32_t* preWrapMode2, int32_t* postWrapMode2, int32_t* size, int32_t* size2, void* curve, void* curve2)
{
    (void)label; (void)col; (void)flags; (void)preWrapMode; (void)postWrapMode; (void)preWrapMode2; (void)postWrapMode2;
    (void)size; (void)size2; (void)curve; (void)curve2;
    return 0;
}
MEP_EXPORT void SetupCurve() {}

// ---- Trees, combos, popups ----

MEP_EXPORT MepBool CollapsingHeader(const char* label, int32_t flags) { (void)label; (void)flags; return 0; }
MEP_EXPORT MepBool CloseableCollapsingHeader(const char* label, MepBool* p_open, int32_t flags) { (void)label; (void)p_open; (void)flags; return 0; }
MEP_EXPORT void SetNextItemOpen(MepBool is_open, int32_t cond) { (void)is_open; (void)cond; }
MEP_EXPORT MepBool TreeNodeEx(const char* label, int32_t flags) { (void)label; (void)flags; return 0; }
MEP_EXPORT void TreePop() {}

MEP_EXPORT MepBool BeginCombo(const char* label, const char* preview_value, int32_t flags) { (void)label; (void)preview_value; (void)flags; return 0; }
MEP_EXPORT void EndCombo() {}
MEP_EXPORT MepBool BeginNodeCombo(const char* label, const char* preview_value, int32_t flags) { (void)label; (void)preview_value; (void)flags; return 0; }
MEP_EXPORT void EndNodeCombo() {}

MEP_EXPORT MepBool BeginPopup(const char* str_id, int32_t flags) { (void)flags; return BeginOpenPopup(str_id); }
MEP_EXPORT MepBool BeginPopupModal(const char* str_id, MepBool* p_open, int32_t flags) { (void)p_open; (void)flags; return BeginOpenPopup(str_id); }
MEP_EXPORT MepBool BeginPopupContextWindow(const char* str_id, int32_t mouse_button, MepBool also_over_items) { (void)str_id; (void)mouse_button; (void)also_over_items; return 0; }
MEP_EXPORT MepBool BeginPopupContextItem(const char* str_id, int32_t mouse_button) { (void)str_id; (void)mouse_button; return 0; }
MEP_EXPORT void EndPopup()
{
    if (g_begunPopups > 0)
        g_begunPopups--;
}
MEP_EXPORT void OpenPopup(const char* str_id)
{
    if (g_openPopups.size() > g_begunPopups)
        g_openPopups.resize(g_begunPopups);
    g_openPopups.push_back(str_id);
}
MEP_EXPORT void CloseCurrentPopup()
{
    if (g_begunPopups > 0 && g_openPopups.size() >= g_begunPopups)
        g_openPopups.resize(g_begunPopups - 1);
}
MEP_EXPORT void ClosePopupToLevel(int32_t remaining, MepBool restore_focus_to_window_under_popup)
{
    (void)restore_focus_to_window_under_popup;
    if (remaining >= 0 && g_openPopups.size() > (size_t)remaining)
        g_openPopups.resize(remaining);
}
MEP_EXPORT MepBool IsPopupOpen(const char* str_id) { return IsOpenAtLevel(str_id); }

MEP_EXPORT void BeginTooltip() {}
MEP_EXPORT void EndTooltip() {}
MEP_EXPORT void PushTextWrapPos(float wrap_local_pos_x) { (void)wrap_local_pos_x; }
MEP_EXPORT void PopTextWrapPos() {}

// ---- Images and drawing ----

MEP_EXPORT void _Image(void* user_texture_id, MepVector2 size, MepVector2 uv0, MepVector2 uv1, MepVector4 tint_color)
{
    (void)user_texture_id; (void)size; (void)uv0; (void)uv1; (void)tint_color;
}
MEP_EXPORT void _NoBlendImage(void* user_texture_id, MepVector2 size, MepVector2 uv0, MepVector2 uv1, MepVector4 tint_color)
{
    (void)user_texture_id; (void)size; (void)uv0; (void)uv1; (void)tint_color;
}
MEP_EXPORT void _ImageEmpty(void* user_texture_id, MepVector2 size, MepVector2 uv0, MepVector2 uv1, MepVector4 tint_color, MepVector4 border_col, MepBool pointFilter)
{
    (void)user_texture_id; (void)size; (void)uv0; (void)uv1; (void)tint_color; (void)border_col; (void)pointFilter;
}
MEP_EXPORT void _RectEmpty(MepVector2 size, MepVector4 tint_color, MepVector4 border_col, float rounding) { (void)size; (void)tint_color; (void)border_col; (void)rounding; }
MEP_EXPORT void DrawRect(MepVector2 min, MepVector2 max, MepVector4 col, float rounding, int32_t rounding_corners, float thickness)
{
    (void)min; (void)max; (void)col; (void)rounding; (void)rounding_corners; (void)thickness;
}
MEP_EXPORT void DrawRectFilled(MepVector2 min, MepVector2 max, MepVector4 col, float rounding, int32_t rounding_corners)
{
    (void)min; (void)max; (void)col; (void)rounding; (void)rounding_corners;
}
MEP_EXPORT void ProgressBar(float fraction, MepVector2 size_arg, const char* overlay) { (void)fraction; (void)size_arg; (void)overlay; }
MEP_EXPORT void DrawLine(MepVector2 size, int32_t length, MepVector2* points) { (void)size; (void)length; (void)points; }
MEP_EXPORT void DrawLineZ(MepVector2 size, int32_t length, MepVector2* points, MepVector4 color) { (void)size; (void)length; (void)points; (void)color; }
MEP_EXPORT void PushClipRect(MepVector2 clip_rect_min, MepVector2 clip_rect_max, MepBool intersect_with_current_clip_rect)
{
    (void)clip_rect_min; (void)clip_rect_max; (void)intersect_with_current_clip_rect;
}
MEP_EXPORT void PopClipRect() {}

// ---- Mouse ----

MEP_EXPORT MepBool IsMouseDoubleClicked(int32_t button) { (void)button; return 0; }
MEP_EXPORT MepBool IsMouseClicked(int32_t button) { (void)button; return 0; }
MEP_EXPORT MepBool IsMouseReleased(int32_t mouse_button) { (void)mouse_button; return 0; }
MEP_EXPORT void GetMousePos(MepVector2* pos) { ZeroVector2(pos); }
MEP_EXPORT void GetMousePos_Graph(MepVector2* pos) { ZeroVector2(pos); }
MEP_EXPORT MepBool IsMouseHoveringRect(MepVector2 min, MepVector2 max, MepBool clip) { (void)min; (void)max; (void)clip; return 0; }

// ---- ImGuizmo: no gizmo is grabbed, so matrices stay as given ----

MEP_EXPORT void ImGuizmoSetPerspective(float fov, float aspectRatio, float near_plane, float far_plane) { (void)fov; (void)aspectRatio; (void)near_plane; (void)far_plane; }
MEP_EXPORT void ImGuizmoSetOrthographic(MepBool value) { (void)value; }
MEP_EXPORT void ImGuizmoSetDrawlist() {}
MEP_EXPORT void ImGuizmoBeginFrame() {}
MEP_EXPORT void ImGuizmoSetRect(float x, float y, float width, float height) { (void)x; (void)y; (void)width; (void)height; }
MEP_EXPORT MepBool ImGuizmoManipulate(int32_t operation, int32_t mode, MepMatrix4x4* matrix, MepMatrix4x4* delta)
{
    (void)operation; (void)mode; (void)matrix; (void)delta;
    return 0;
}
MEP_EXPORT MepBool ImGuizmoManipulateSnap(int32_t operation, int32_t mode, MepMatrix4x4* matrix, MepMatrix4x4* delta, MepVector3 snap)
{
    (void)operation; (void)mode; (void)matrix; (void)delta; (void)snap;
    return 0;
}
MEP_EXPORT MepBool ImGuizmoIsUsing() { return 0; }
MEP_EXPORT MepBool ImGuizmoIsOver() { return 0; }
MEP_EXPORT void ImGuizmoEnable(MepBool enable) { (void)enable; }

// ---- IDs ----

MEP_EXPORT void PushIDString(const char* id) { (void)id; }
MEP_EXPORT void PushIDInt(int32_t id) { (void)id; }
MEP_EXPORT void PopID() {}
MEP_EXPORT int32_t GetIDInt(const char* id) { return HashLabel(id); }

// ---- Drag and drop: nothing is dragged, nothing is delivered ----

MEP_EXPORT MepBool BeginDragDropSource(int32_t flags) { (void)flags; return 0; }
MEP_EXPORT void EndDragDropSource() {}
MEP_EXPORT MepBool BeginDragDropTarget() { return 0; }
MEP_EXPORT void EndDragDropTarget() {}
MEP_EXPORT MepBool AcceptDragDropPayloadInt(const char* type, int32_t* payloadOut, MepBool* isDelivery, int32_t flags)
{
    (void)type; (void)flags;
    if (payloadOut != nullptr) *payloadOut = 0;
    if (isDelivery != nullptr) *isDelivery = 0;
    return 0;
}
MEP_EXPORT MepBool AcceptDragDropPayloadString(const char* type, char* payloadOut, MepBool* isDelivery, int32_t flags)
{
    (void)type; (void)payloadOut; (void)flags;
    if (isDelivery != nullptr) *isDelivery = 0;
    return 0;
}
MEP_EXPORT MepBool SetDragDropPayloadInt(const char* type, int32_t payload) { (void)type; (void)payload; return 0; }
MEP_EXPORT MepBool SetDragDropPayload(const char* type, const char* payload, int32_t size, int32_t cond) { (void)type; (void)payload; (void)size; (void)cond; return 0; }

// ---- File dialog: the user cancels ----

MEP_EXPORT void OpenFileDialog(void* owner, const char* filterList, const char* defaultPath, MepFileDialogCallback callback)
{
    (void)owner; (void)filterList; (void)defaultPath;
    if (callback != nullptr)
        callback(MEP_NFD_CANCEL, nullptr);
}
MEP_EXPORT void GetReturn(const char* path) { (void)path; }

// ---- Style and fonts ----

MEP_EXPORT void SetStyle(int32_t style, float scale_factor) { (void)style; (void)scale_factor; }
MEP_EXPORT void SetStyleAlpha(float alpha) { (void)alpha; }
MEP_EXPORT void PushStyleColor(int32_t idx, MepVector4 col) { (void)idx; (void)col; }
MEP_EXPORT void PopStyleColor(int32_t count) { (void)count; }
MEP_EXPORT void PushStyleVar(int32_t var, float val) { (void)var; (void)val; }
MEP_EXPORT void PushStyleVarVec2(int32_t var, MepVector2 val) { (void)var; (void)val; }
MEP_EXPORT void PopStyleVar(int32_t count) { (void)count; }
MEP_EXPORT float GetStyleFloat(int32_t var) { (void)var; return 0.0f; }
MEP_EXPORT MepVector2 GetStyleVec2(int32_t var, MepVector2* val)
{
    (void)var;
    ZeroVector2(val);
    MepVector2 r = {};
    return r;
}
MEP_EXPORT MepColor GetStyleColorVec4(int32_t idx) { (void)idx; MepColor c = {}; return c; }
MEP_EXPORT float GetFontSize() { return 0.0f; }
MEP_EXPORT void SetWindowFontScale(float scale) { (void)scale; }
MEP_EXPORT void SetWindowFontDpiScale(float scale) { (void)scale; }

// ---- Ini settings ----

// A file that cannot be read leaves the settings as they were.
MEP_EXPORT void LoadIniSettingsFromDisk(const char* filename)
{
    FILE* file = filename != nullptr ? fopen(filename, "rb") : nullptr;
    if (file == nullptr)
        return;
    std::string text;
    char buffer[4096];
    size_t count;
    while ((count = fread(buffer, 1, sizeof(buffer), file)) > 0)
        text.append(buffer, count);
    fclose(file);
    g_iniSettings = text;
    g_settingsLoaded = true;
}
MEP_EXPORT void SaveIniSettingsToDisk(const char* filename)
{
    FILE* file = filename != nullptr ? fopen(filename, "wb") : nullptr;
    if (file == nullptr)
        return;
    fwrite(g_iniSettings.data(), 1, g_iniSettings.size(), file);
    fclose(file);
    g_wantSaveIniSettings = false;
}
MEP_EXPORT MepBool SettingsLoaded() { return g_settingsLoaded ? 1 : 0; }
MEP_EXPORT void SetIniFilePath(const char* filename) { (void)filename; }
MEP_EXPORT MepBool WantSaveIniSettings() { return g_wantSaveIniSettings ? 1 : 0; }
MEP_EXPORT void SetWantSaveIniSettings(MepBool state) { g_wantSaveIniSettings = state != 0; }

// ---- Text editor: keeps the text it is given, edits nothing ----

MEP_EXPORT void EditorSetID(int32_t i) { (void)i; }
MEP_EXPORT void EditorSetup() {}
MEP_EXPORT void EditorGetCursorPosition(int32_t* line, int32_t* column)
{
    if (line != nullptr) *line = 0;
    if (column != nullptr) *column = 0;
}
MEP_EXPORT void EditorSetText(const char* t) { g_editorText = t != nullptr ? t : ""; }
MEP_EXPORT void EditorSetTextId(const char* t, int32_t id) { (void)id; g_editorText = t != nullptr ? t : ""; }
MEP_EXPORT MepBool EditorIsReadOnly() { return g_editorReadOnly ? 1 : 0; }
MEP_EXPORT void EditorSetReadOnly(MepBool ro) { g_editorReadOnly = ro != 0; }
MEP_EXPORT MepBool EditorCanUndo() { return 0; }
MEP_EXPORT void EditorUndo() {}
MEP_EXPORT MepBool EditorCanRedo() { return 0; }
MEP_EXPORT void EditorRedo() {}
MEP_EXPORT MepBool EditorHasSelection() { return 0; }
MEP_EXPORT void EditorCopy() {}
MEP_EXPORT void EditorCut() {}
MEP_EXPORT void EditorDelete() {}
MEP_EXPORT void EditorPaste() {}
MEP_EXPORT void EditorSelectAll() {}
MEP_EXPORT void EditorSetDarkPalette() {}
MEP_EXPORT void EditorSetVSPalette() {}
MEP_EXPORT void EditorSetLightPalette() {}
MEP_EXPORT void EditorSetRetroBluePalette() {}
MEP_EXPORT MepBool EditorClipBoardEmpty() { return 1; }
MEP_EXPORT int32_t EditorGetTotallines()
{
    int32_t lines = 1;
    for (char c : g_editorText)
        if (c == '\n')
            lines++;
    return lines;
}
MEP_EXPORT MepBool EditorIsOverwrite() { return 0; }
// The runtime frees a returned string with free(), so hand back a malloc'd copy.
MEP_EXPORT char* EditorGetText()
{
    char* copy = (char*)malloc(g_editorText.size() + 1);
    if (copy != nullptr)
        memcpy(copy, g_editorText.c_str(), g_editorText.size() + 1);
    return copy;
}
MEP_EXPORT void EditorRender(const char* t) { (void)t; }
MEP_EXPORT MepBool EditorIsTextChanged() { return 0; }
MEP_EXPORT void InsertErrorMarker(int32_t line, const char* text) { (void)line; (void)text; }
MEP_EXPORT void ClearErrorMarkers() {}
