/*
 * Draws inspector widgets for an in-game mod editor on top of an ImGui binding. Each field is laid
 * out as a label on the left and a value widget, and static layout state decides the widget's
 * column and width. StartItem and EndItem bracket almost every Input helper: StartItem draws the
 * visible label, moves to the value column and pushes an item width, and EndItem pops that width
 * and draws any pending help marker. DrawValue walks a reflected field, picks an editor by its
 * reflection type, handles array elements with reorder, delete and add controls, and writes the
 * result back through ReflectedValue.SetValue. Object references go through StartObject, which
 * accepts drag and drop and opens an asset chooser whose callback writes the value itself. All
 * state is static, so helpers share it and their results depend on the order in which they are
 * called within a frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rewired;
using ModSystem;
using ModSystem.Logic;
using UnityEngine;
using VisualScripting;
using Steamworks;

using Object = UnityEngine.Object;


public static class ModEditorGui
{
    
    /// <summary>
    /// Pushed as the button and hovered-button colours for the entry that is currently chosen in
    /// the horizontal radio and flag button rows. The hover colour is each RGB channel raised by
    /// 0.1.
    /// </summary>
    public static Vector4 ButtonActiveCol = new Vector4(0.409f, 0.609f, 0.409f, 1f);
    public static Vector4 ButtonActiveHoverCol = new Vector4(0.509f, 0.709f, 0.509f, 1f);

    /// <summary>
    /// StartItem increments this counter on every call. DrawValue pushes its current value as the
    /// ImGui ID around an array's Add Element button.
    /// </summary>
    public static int CurItemIndex = 373289;
    /// <summary>
    /// Set through SetCurComponent. DrawValue searches this component's parents, inactive ones
    /// included, for a ModPrefab to decide where scene references may be picked from. While it is
    /// null, no parent prefab is assumed.
    /// </summary>
    public static Component m_curComponent;

    /// <summary>
    /// Key of the alignment group opened by StartLabelAlign. The default branch of StartItem
    /// indexes min and minPrevious with it, so it must be non-null there or the Dictionary indexer
    /// throws.
    /// </summary>
    private static object currentID = null;
    /// <summary>
    /// For each group, the largest cursor x reached right after a label during the current frame.
    /// StartLabelAlign turns it into the next column and then resets it to a floor of 75.
    /// </summary>
    private static Dictionary<object, float> minPrevious = new Dictionary<object, float>();
    /// <summary>
    /// For each group, the x position where value widgets start. It is computed from the previous
    /// frame's measurement, so it lags one frame behind label changes.
    /// </summary>
    private static Dictionary<object, float> min = new Dictionary<object, float>();
    /// <summary>
    /// When true, the helpers pass the label to ImGui without the "##hidelabel_" prefix, so ImGui
    /// draws it beside the widget. The forced-width branch of StartItem also skips its own label
    /// text in this mode.
    /// </summary>
    public static bool forceRightSideLabel = false;
    /// <summary>
    /// WindowPadding, WindowBorderSize and LabelValueSpacing add up to 25 px, and CalcLabelMinWidth
    /// adds that to the widest label.
    /// </summary>
    private static readonly float WindowPadding = 8.0f;
    private static readonly float WindowBorderSize = 1.0f;
    private static readonly float LabelValueSpacing = 16.0f;
    /// <summary>
    /// Forced-width mode, switched by StartForceItemWidth and EndForceItemWidth. While it is on,
    /// StartItem ignores alignment groups and pushes itemWidth for every item.
    /// </summary>
    private static bool forceItemWidth = false;
    private static float itemWidth = -1.0f;
    private const float ItemWidthDefault = -1.0f;
    /// <summary>
    /// Label column x for the forced-width branch. It stays at float.MinValue until
    /// CalcLabelMinWidth runs.
    /// </summary>
    public static float minTextSize = float.MinValue;

    /// <summary>
    /// A help-marker or button request made before StartItem. StartItem narrows the widget to leave
    /// room for it, and EndItem draws the marker and clears both flags, so each request applies to
    /// one item only.
    /// </summary>
    private static bool m_hasHelpMarker = false;
    private static bool m_hasButton = false;
    private static string m_helpMarkerDesc = "";

    /// <summary>
    /// Width pushed by the most recent StartItem. CurWidth exposes it so callers can size buttons
    /// to the same width, and StartComplexFloat reads it to size its fields.
    /// </summary>
    private static float m_width = -1;
    /// <summary>
    /// Cleared at the start of each DrawValue and set by the default asset-chooser callback. When
    /// it is set, DrawValue skips its final SetValue, so a value the callback has already stored is
    /// not overwritten with the old one.
    /// </summary>
    private static bool m_valueSet = false;

    /// <summary>
    /// Scratch lists that InputLayerMask clears and refills on each call. They are reused to avoid
    /// allocating new lists every frame.
    /// </summary>
    private static List<string> layers = new List<string>();
    private static List<int> array = new List<int>();

    public static void SetCurComponent(Component c)
    {
        m_curComponent = c;
    }

    /// <summary>
    /// Draws a collapsing header with the help marker on the same line near its right edge.
    /// AllowItemOverlap lets the marker sit over the header's hit area. The indent is pushed
    /// whether or not the header is open, so the caller must call EndGroup in both cases to keep
    /// indentation balanced.
    /// </summary>
    public static bool StartGroup(string header, string helpText)
    {
        bool op = ImGui.CollapsingHeader(header, ImGuiTreeNodeFlags.AllowItemOverlap);
        // Content max minus content min is the content width, so the marker starts 16 px before
        // the right edge. For example, a 300 px wide content region puts it at x 284.
        ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 16);
        ImGui.HelpMarker(helpText);
        // Matches the Unindent(16) in EndGroup. A different value in either place would shift
        // every later row.
        ImGui.Indent(16.0f);
        return op;
    }

    public static void EndGroup()
    {
        ImGui.Unindent(16.0f);
    }

    /// <summary>
    /// Opens an alignment group keyed by id. The column for this frame is last frame's widest label
    /// end plus 15, and the measurement restarts from 75, so from the second frame on the column is
    /// never below 90. Example: the first call gives min 15, because minPrevious starts at 0. If
    /// that frame's labels end at x 60 and 110, the next call gives max(75, 110) + 15 = 125.
    /// </summary>
    public static void StartLabelAlign(object id)
    {
        if (!minPrevious.ContainsKey(id))
        {
            minPrevious.Add(id, 0.0f);
        }
        if (!min.ContainsKey(id))
        {
            min.Add(id, 75.0f);
        }
        min[id] = minPrevious[id] + 15.0f;
        minPrevious[id] = 75.0f;
        currentID = id;
    }

    public static void EndLabelAlign()
    {
        // With the key cleared, any StartItem outside forced-width mode throws until
        // StartLabelAlign is called again.
        currentID = null;
    }

    /// <summary>
    /// Disables the following items and draws them at a quarter of the current alpha, so 1.0
    /// becomes 0.25. It must be paired with EndDisabled using the same flag: the alpha style var is
    /// pushed only when isDisabled is true, but the item flag is always pushed.
    /// </summary>
    public static void BeginDisabled(bool isDisabled = true)
    {
        if (isDisabled)
        {
            float alpha = ImGui.GetStyleFloat(ImGuiStyleVar.Alpha);
            ImGui.PushStyleVar(ImGuiStyleVar.Alpha, alpha * 0.25f);
        }
        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, isDisabled);
        
    }

    public static void EndDisabled(bool isDisabled = true)
    {
        // Pops in the reverse order of BeginDisabled. The item flag is always popped, and the
        // alpha is popped only if it was pushed.
        ImGui.PopItemFlag();
        if (isDisabled)
        {
            ImGui.PopStyleVar(1);
        }
    }

    public static float CurWidth
    {
        get { return m_width; }
    }

    /// <summary>
    /// Must be called before StartItem. StartItem reserves 28 px at the right for the marker, and
    /// EndItem draws it with this description after the widget.
    /// </summary>
    public static void HelpMarker(string desc)
    {
        m_hasHelpMarker = true;
        m_helpMarkerDesc = desc;
    }

    /// <summary>
    /// Reserves 102 px at the right of the next item for a button the caller draws. When a help
    /// marker is also pending, the marker's 28 px offset is used instead.
    /// </summary>
    public static void HasButton()
    {
        m_hasButton = true;
    }

    /// <summary>
    /// Takes the widest of the given labels and adds padding, border and the gap between label and
    /// value. For example, a widest label of 90 px gives 90 + 8 + 1 + 16 = 115. With reset false, the
    /// previous result (padding included) takes part in the max, so padding can build up over
    /// repeated calls.
    /// </summary>
    public static void CalcLabelMinWidth(string[] labels, bool reset = true)
    {
        if (reset)
        {
            minTextSize = 0;
        }
        
        for (int i = 0; i < labels.Length; i++)
        {
            Vector2 size = Vector2.zero;
            ImGui.CalcTextSize(labels[i], out size);
            minTextSize = size.x > minTextSize ? size.x : minTextSize;
        }

        minTextSize = minTextSize + WindowPadding + WindowBorderSize + LabelValueSpacing;
    }

    /// <summary>
    /// Until EndForceItemWidth, StartItem places every widget at the fixed column minTextSize and
    /// pushes this width. The default of -1 keeps Dear ImGui's meaning of a negative width, which
    /// is measured back from the right edge.
    /// </summary>
    public static void StartForceItemWidth(float width = ItemWidthDefault)
    {
        forceItemWidth = true;
        itemWidth = width;
    }

    public static void EndForceItemWidth()
    {
        forceItemWidth = false;
        itemWidth = -1.0f;
    }

    private static string GetVisibleLabel(string label)
    {
        // Returns the text before the first "##", which is the part shown to the user. For
        // example, "Element: 2##Element 2" gives "Element: 2", and a label without "##" comes back
        // whole.
        return label.Split(new[] { "##" }, StringSplitOptions.None)[0];
    }

    /// <summary>
    /// Draws the visible label, moves the cursor to the value column and pushes the item width.
    /// Every call must be matched by EndItem, which pops that width, and exactly one widget is
    /// drawn in between.
    /// </summary>
    public static void StartItem(string label)
    {
        CurItemIndex++;




        if (forceItemWidth)
        {
            // In forced mode the column is minTextSize, so CalcLabelMinWidth must have run first.
            // Otherwise SameLine receives float.MinValue.
            if (!forceRightSideLabel) 
            {
                ImGui.Text(GetVisibleLabel(label));
                ImGui.SameLine(minTextSize);
            }
            m_width = itemWidth;
        } 
        else 
        {
            Vector2 pos = Vector2.zero;
            ImGui.Text(GetVisibleLabel(label));
            // SameLine(0) leaves the cursor right after the label, so the next read measures where
            // the label ends.
            ImGui.SameLine(0);

            // Measure the label's width to determine where to draw the widget.
            ImGui.ImGuiGetCursorPos(out pos);
            // Keeps the group's maximum label end for this frame. StartLabelAlign turns that
            // maximum into next frame's column.
            minPrevious[currentID] = pos.x > minPrevious[currentID] ? pos.x : minPrevious[currentID];

            // Aligns the widget to the group column computed from the previous frame. A label that
            // is newly wider only moves the column one frame later.
            ImGui.SameLine(min[currentID]);

            if (m_hasHelpMarker || m_hasButton)
            {
                // Example: with content max 400, a column at 125 and a pending help marker, the
                // width is 400 - 125 - 28 = 247. With a pending button instead, it is 400 - 125 -
                // 102 = 173.
                float offset = m_hasHelpMarker ? 28 : 102;
                m_width = ImGui.GetWindowContentRegionMax().x - min[currentID] - offset;
            } else {
                m_width = ItemWidthDefault;
            }

            

        }

        ImGui.PushItemWidth(m_width);
    }

    public static void EndItem()
    {
        // Pops the width from StartItem before the trailing marker, so the marker is not sized by
        // it.
        ImGui.PopItemWidth();
        

        if (m_hasHelpMarker)
        {
            // The marker goes on the same line after the widget, and its flag is cleared so the
            // next item does not inherit it.
            ImGui.SameLine();
            ImGui.HelpMarker(m_helpMarkerDesc);
            m_hasHelpMarker = false;
        }

        if (m_hasButton)
        {
            // Only the request flag is cleared here. The button itself is drawn by the caller, as
            // DrawValue does with the array row buttons.
            m_hasButton = false;
        }
    }

    public static float GetAvailableWidth()
    {
        Vector2 pos = Vector2.zero;
        ImGui.ImGuiGetCursorPos(out pos);
        // Space to the right of the cursor inside the content region, minus one horizontal frame
        // padding. Callers subtract further spacing for controls they put on the same line.
        return ImGui.GetWindowContentRegionMax().x - pos.x - ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;
    }


    /// <summary>
    /// Builds a ReflectedProperty for the named member of parentType, with an explicit system type,
    /// and draws it. The property is built again on every call.
    /// </summary>
    public static void DrawValue(object comp, string name, System.Type parentType, System.Type systemType, string label = null)
    {
        ReflectedProperty r = new ReflectedProperty();
        r.name = name;
        r.Initialize(parentType, systemType);
        DrawValue(comp, r, label);
    }

    /// <summary>
    /// Same as the overload above, but passes null as the system type to Initialize.
    /// </summary>
    public static void DrawValue(object comp, string name, System.Type parentType)
    {
        ReflectedProperty r = new ReflectedProperty();
        r.name = name;
        r.Initialize(parentType, null);
        DrawValue(comp, r, null);
    }

    /// <summary>
    /// Draws the property stored under name in src's map, using src's target cast to Component. A
    /// null src or an unknown name draws nothing.
    /// </summary>
    public static void DrawValue(string name, ModReflectedType src)
    {
        if (src == null)
        {
            return;
        }

        ReflectedProperty p;
        if (src.propertyMap.TryGetValue(name, out p))
        {
            DrawValue((Component)src.GetTarget(), p);
        }
    }

    public static void DrawValue(Component comp, ReflectedValue value)
    {
        // Reads the member into a local box and passes it by ref to the main DrawValue, which
        // writes the edited value back to comp.
        object val = value.GetValue(comp);
        DrawValue(ref val, value, comp);
    }

    public static void DrawValue(object comp, ReflectedValue value, string label = null)
    {
        object val = value.GetValue(comp);
        DrawValue(ref val, value, comp, label);
    }


    /// <summary>
    /// Which asset sources the chooser offers for each reference kind. Scene-object kinds also get
    /// the parent prefab's objects (Guid) or the internal ones added at draw time, depending on whether the component sits under a
    /// ModPrefab. A kind missing from this table makes the indexer throw when that field is drawn.
    /// </summary>
    private static Dictionary<ModReflectionType, AssetLocation> locations = new Dictionary<ModReflectionType, AssetLocation>
    {
        {ModReflectionType.PROP, AssetLocation.Internal|AssetLocation.External},
        {ModReflectionType.MATERIAL, AssetLocation.Internal|AssetLocation.External},
        {ModReflectionType.AUDIOCLIP, AssetLocation.Internal|AssetLocation.External},
        {ModReflectionType.MESH, AssetLocation.Internal|AssetLocation.External},
        {ModReflectionType.TEXTURE2D, AssetLocation.Internal|AssetLocation.External},
        {ModReflectionType.GAMEOBJECT, AssetLocation.Internal|AssetLocation.External|AssetLocation.AllPrefabGuid},
        {ModReflectionType.TRANSFORM, AssetLocation.Internal|AssetLocation.Runtime},
        {ModReflectionType.RECTTRANSFORM, AssetLocation.None},
        {ModReflectionType.COMPONENT, AssetLocation.Internal|AssetLocation.Runtime},
        {ModReflectionType.ANIMATORCONTROLLER, AssetLocation.Internal},
        {ModReflectionType.AVATAR, AssetLocation.Internal},
        {ModReflectionType.PUMMELVISUALSCRIPT, AssetLocation.External},
        {ModReflectionType.PUMMELPREFAB, AssetLocation.External},

        {ModReflectionType.MODSCRIPT, AssetLocation.None},

        {ModReflectionType.SHADER, AssetLocation.Internal},
    };
    /// <summary>
    /// Main reflective editor. It honours the ReflectedProperty options (hidden, separator,
    /// header), then draws one widget, or for arrays one widget per element inside a tree node.
    /// Edited elements are stored back into the array, reorder, delete and add actions are applied
    /// after the loop, and the whole value is finally written with SetValue(comp, val, -1) unless
    /// an asset callback already stored it. value is cast to ReflectedProperty, so it must be one.
    /// </summary>
    public static void DrawValue(ref object val, ReflectedValue value, object comp = null, string label = null)
    {
        m_valueSet = false;
        // Hidden members return before anything is drawn, separators and headers included.
        if (((ReflectedProperty)value).hideInInspector) return;

        if (((ReflectedProperty)value).separator)
        {
            ImGui.Separator();
        }

        if (((ReflectedProperty)value).hasHeader)
        {
            ImGui.Text(((ReflectedProperty)value).header);
        }

        // A non-array value runs the loop once. A null array runs it zero times but still shows
        // the tree node and the Add Element button, which creates the array.
        int arrayLength = 1;
        bool drawnTreeNode = true;
        if (value.IsArray)
        {
            Array arr = (Array)val;
            if (arr != null)
            {
                arrayLength = arr.Length;
            }
            else
            {
                arrayLength = 0;
            }
            // The tree node shows the caller's label when it is given, otherwise UIName. It starts
            // open, and TreePop further down closes it only for arrays.
            drawnTreeNode = ImGui.TreeNodeEx("\uF5FD " + (string.IsNullOrWhiteSpace(label) ? value.UIName : label), ImGuiTreeNodeFlags.DefaultOpen);
        }

        if (drawnTreeNode)
        {
            // Row-button clicks are only recorded inside the loop and applied after it, so the
            // array is not resized or reordered while it is still being indexed. A value of -1
            // means no click.
            int deleteElement = -1;
            int swapElement = -1;
            int swapElementDown = -1;
            for (int i = 0; i < arrayLength; i++)
            {
                // Elements of generic types, Component or its subclasses, UnityEngine.Object
                // subclasses, ModAsset subclasses, Vector2 and Vector3 are drawn inline. Every
                // other element type gets its own "Element: i" node, open by default.
                bool showElementTreeNode = (value.IsArray && !value.ElementType.IsGenericType && value.ElementType != typeof(Component) && !value.ElementType.IsSubclassOf(typeof(Component)) && !value.ElementType.IsSubclassOf(typeof(Object))&& !value.ElementType.IsSubclassOf(typeof(ModAsset)) && value.ElementType != typeof(Vector3) && value.ElementType != typeof(Vector2));
                if (!showElementTreeNode || ImGui.TreeNodeEx($"Element: {i}", ImGuiTreeNodeFlags.DefaultOpen))
                {
                    // Top-left corner of the element on screen. It is the first corner of the
                    // right-click area checked after the row buttons.
                    Vector2 buttonPos = ImGui.GetCursorScreenPos();

                    int arrayIndex = i;
                    // Gives each element its own ID scope, so identical widget labels in different
                    // elements do not collide in ImGui.
                    ImGui.PushID("ArEl" + i.ToString());

                    object o = null;

                    ModReflectionType type = value.ReflectionType;
                    string elementLabel = string.IsNullOrWhiteSpace(label) ? value.UIName : label;

                    if (value.IsArray)
                    {
                        o = ((Array)val).GetValue(i);
                        // Array elements are labelled "Element: i" with a hidden ID suffix.
                        // Setting m_hasButton makes StartItem reserve room for the three row
                        // buttons drawn after the widget.
                        elementLabel = $"Element: {i}##Element {i}";
                        m_hasButton = true;
                    }
                    else
                    {
                        // An index of -1 marks a non-array value, both for InputObject and for the
                        // asset callback's SetValue.
                        arrayIndex = -1;
                        o = val;
                    }


                    // Enums and flags are edited through their int value. For arrays the element
                    // type supplies the names, otherwise the member's system type does.
                    if (value.IsEnum || value.IsFlags)
                    {
                        int enumVal = (int)o;
                        if (value.IsFlags)
                        {
                            o = InputFlags(elementLabel, value.IsArray ? value.ElementType : value.SystemType, enumVal);
                        }
                        else
                        {
                            o = InputEnum(elementLabel, value.IsArray ? value.ElementType : value.SystemType, enumVal, true);
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case ModReflectionType.VOID:
                                break;
                            case ModReflectionType.VECTOR2:
                                {
                                    Vector2 val3 = (Vector2)o;
                                    InputVec2(elementLabel, ref val3, false);
                                    o = val3;
                                }
                                break;
                            case ModReflectionType.VECTOR3:
                                {
                                    Vector3 val3 = (Vector3)o;
                                    InputVec3(elementLabel, ref val3);
                                    o = val3;
                                }
                                break;
                            case ModReflectionType.VECTOR4:
                                {
                                    Vector4 val4 = (Vector4)o;
                                    InputVec4(elementLabel, ref val4);
                                    o = val4;
                                }
                                break;
                            case ModReflectionType.COLOR:
                            case ModReflectionType.COLOR32:
                                {
                                    Color col = (Color)o;
                                    InputColorPicker4(elementLabel, ref col);
                                    o = col;
                                }
                                break;
                            case ModReflectionType.FLOAT:
                                {
                                    float f = (float)o;
                                    InputFloat(elementLabel, ref f);
                                    o = f;
                                }
                                break;
                            case ModReflectionType.DOUBLE:
                                {
                                    double d = (double)o;
                                    InputDouble(elementLabel, ref d);
                                    o = d;
                                }
                                break;
                            case ModReflectionType.BYTE:
                                {
                                    // Edited as an int and stored back as a byte.
                                    int val3 = (byte)o;
                                    InputInt(elementLabel, ref val3);
                                    o = (byte)val3;
                                }
                                break;
                            case ModReflectionType.BOOL:
                                {
                                    bool bo = (bool)o;
                                    InputBool(elementLabel, ref bo);
                                    o = bo;
                                }
                                break;
                            case ModReflectionType.STRING:
                                {
                                    string s = (string)o;
                                    // A line count of 1 gives a single-line field. Any other count
                                    // gives a wrapped multiline box one line taller than the
                                    // count.
                                    if (((ReflectedProperty)value).stringLineCount == 1)
                                    {
                                        InputText(elementLabel, ref s, "");
                                    }
                                    else
                                    {
                                        // Example: with a 16 px font and a line count of 3, the
                                        // box is 16 * 4 = 64 px tall, and its width of -1 fills
                                        // the row.
                                        InputTextMultiline(elementLabel, ref s, "", new Vector2(-1.0f, ImGui.GetFontSize() * (((ReflectedProperty)value).stringLineCount + 1f)), true);
                                    }
                                    
                                    o = s;
                                }
                                break;
                            case ModReflectionType.INT:
                                {
                                    int val3 = (int)o;
                                    InputInt(elementLabel, ref val3);
                                    o = val3;
                                }
                                break;
                            case ModReflectionType.UINT:
                                {
                                    // A uint is edited as an int and cast back, so the value
                                    // round-trips. For example, 4294967295 is shown as -1 and
                                    // stored again as 4294967295, and any value above int.MaxValue
                                    // is shown as negative.
                                    int val3 = (int)(uint)o;
                                    InputInt(elementLabel, ref val3);
                                    o = (uint)val3;
                                }
                                break;
                            case ModReflectionType.TRANSFORM:
                            case ModReflectionType.GAMEOBJECT:
                            case ModReflectionType.COMPONENT:
                            case ModReflectionType.MODSCRIPT:
                            case ModReflectionType.RECTTRANSFORM:
                                {
                                    // Looks for a ModPrefab on the current component's parents,
                                    // inactive ones included. It is null when no component is set.
                                    var parentModPrefab = m_curComponent == null ? null : m_curComponent.gameObject.GetComponentInParent<ModPrefab>(true);

                                    AssetLocation locationGui = locations[type];
                                    // A component inside a ModPrefab may pick objects from its
                                    // parent prefab, which is identified by the target prefab's
                                    // guid. Otherwise the internal (Addressables) assets are offered.
                                    locationGui |= (parentModPrefab != null) ? AssetLocation.Guid : AssetLocation.Internal;
                                    // The parent prefab's guid is passed only when both the prefab
                                    // and its targetPrefab exist, otherwise
                                    // SerializableGuid.Empty.
                                    InputObject(ref o, value, comp, locationGui, arrayIndex, (parentModPrefab != null && parentModPrefab.targetPrefab != null) ? parentModPrefab.targetPrefab.guid : SerializableGuid.Empty);
                                    // A non-array value ends here. An array element is read again
                                    // from val, so the SetValue after the switch stores what the
                                    // array holds once InputObject has run.
                                    if (!value.IsArray) break;

                                    o = ((Array)val).GetValue(i);
                                } break;
                            case ModReflectionType.PROP:
                            case ModReflectionType.MATERIAL:
                            case ModReflectionType.AUDIOCLIP:
                            case ModReflectionType.TEXTURE2D:
                            case ModReflectionType.MESH:
                            case ModReflectionType.ANIMATORCONTROLLER:
                            case ModReflectionType.AVATAR:
                            case ModReflectionType.PUMMELVISUALSCRIPT:
                            case ModReflectionType.SHADER:
                            case ModReflectionType.PUMMELPREFAB:
                                // Asset kinds use their table entry unchanged and never a prefab
                                // guid.
                                InputObject(ref o, value, comp, locations[type], arrayIndex, SerializableGuid.Empty);
                                if (!value.IsArray) break;
                                o = ((Array)val).GetValue(i);
                                break;

                            case ModReflectionType.MINMAXCURVE:
                                {
                                    o = (ParticleSystem.MinMaxCurve)o;
                                } break;
                            case ModReflectionType.MINMAXGRADIENT:
                                {
                                    ParticleSystem.MinMaxGradient grad = (ParticleSystem.MinMaxGradient)o;
                                    // NoInputs and AlphaPreviewHalf give compact colour swatches
                                    // with a half-transparent preview.
                                    InputMinMaxGradient(elementLabel, ref grad, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.AlphaPreviewHalf);
                                    o = grad;
                                    break;
                                }
                            case ModReflectionType.LAYERMASK:
                                {
                                    LayerMask layerMask = (LayerMask)o;
                                    InputLayerMask(elementLabel, ref layerMask);
                                    o = layerMask;
                                    break;
                                }
                            case ModReflectionType.BURST:
                                {
                                    o = (ParticleSystem.Burst)o;
                                } break;
                            case ModReflectionType.ANIMATIONCURVE:
                                {
                                    AnimationCurve curve = (AnimationCurve)o;
                                    // AnimationCurve is a reference type, so InputCurve edits it
                                    // in place and o keeps the same reference.
                                    InputCurve(elementLabel, Color.green, curve);
                                    o = curve;
                                }
                                break;
                            case ModReflectionType.RECT:
                                {
                                    Rect rect = (Rect)o;
                                    InputRect(elementLabel, ref rect);
                                    o = rect;
                                } break;
                            case ModReflectionType.SERIALIZABLEGUID:
                                {
                                    SerializableGuid guid = (SerializableGuid)o;
                                } break;
                            case ModReflectionType.BOARDNODECONNECTION:
                                {
                                    o = (BoardNodeConnection)o;
                                    break;
                                }
                            case ModReflectionType.QUATERNION:
                                {
                                    Quaternion quat = (Quaternion)o;
                                    InputQuaternion(elementLabel, ref quat);
                                    o = quat;
                                }
                                break;
                            case ModReflectionType.MODACTION:
                                {
                                    ModAction ma = (ModAction)o;
                                    InputModAction(elementLabel, ref ma);
                                    o = ma;
                                }
                                break;
                            case ModReflectionType.MODLOGICTRIGGER:
                                {
                                    ModLogicTrigger mlt = (ModLogicTrigger)o;
                                    InputModLogicTrigger(
                                        elementLabel,
                                        ref mlt
                                    );
                                    o = mlt;
                                }
                                break;
                            case ModReflectionType.MODWEAPONINFO:
                                {
                                    ((ModWeaponInfo)o).DrawInspector();
                                    break;
                                }
                            case ModReflectionType.MODCOMPLEXFLOAT:
                                {
                                    ModComplexFloat mcf = (ModComplexFloat)o;
                                    InputComplexFloat(elementLabel, ref mcf);
                                    o = mcf;
                                }
                                break;
                            case ModReflectionType.SIMPLEMODHITACTION:
                                {
                                    SimpleModHitAction hit = (SimpleModHitAction)o;
                                    // Drawn as three enum combos under fixed labels instead of
                                    // elementLabel.
                                    hit.HitType = (SimpleModHitType)InputEnum("Hit Type", typeof(SimpleModHitType), (int)hit.HitType, true);
                                    hit.HitTarget = (SimpleModActionTarget)InputEnum("Target", typeof(SimpleModActionTarget), (int)hit.HitTarget, true);
                                    hit.ActionType = (SimpleModHitActionType)InputEnum("Action", typeof(SimpleModHitActionType), (int)hit.ActionType, true);
                                    // The score field is shown only for AddScore and RemoveScore.
                                    // For other action types ScoreToAdd keeps its value but cannot
                                    // be edited.
                                    if (hit.ActionType == SimpleModHitActionType.AddScore || hit.ActionType == SimpleModHitActionType.RemoveScore)
                                    {
                                        hit.ScoreToAdd = InputInt("Score", hit.ScoreToAdd);
                                    }
                                    o = hit;
                                }
                                break;
                            default:
                                // Kinds without an editor show their system type and reflection
                                // type in red, still inside a StartItem and EndItem pair, so the
                                // layout stays balanced.
                                StartItem(elementLabel);
                                ImGui.PushStyleColor(ImGuiCol.Text, Color.red);
                                ImGui.Text(value.SystemType?.ToString() + " - " + value.ReflectionType.ToString());
                                ImGui.PopStyleColor(1);
                                EndItem();
                                break;
                        }
                    }

                    if (value.IsArray)
                    {
                        ((Array)val).SetValue(o, i);
                        ImGui.SameLine();
                        Vector2 buttonPos_y = ImGui.GetCursorScreenPos();
                        // The first row button moves the element down, so it is disabled on the
                        // last element. Because i equals arrayLength - 1 there, BeginDisabled and
                        // EndDisabled receive the same flag.
                        BeginDisabled(i == (arrayLength - 1));
                        if (ImGui.Button("\uF329", new Vector2(30, 0)))
                        {
                            swapElementDown = i;
                        }
                        EndDisabled(i == (arrayLength - 1));

                        ImGui.SameLine();
                        // The second row button moves the element up, swapping it with the one
                        // before, so it is disabled on element 0.
                        BeginDisabled(i == 0);
                        if (ImGui.Button("\uF32C", new Vector2(30, 0)))
                        {
                            swapElement = i;
                        }
                        EndDisabled(i == 0);

                        ImGui.SameLine();
                        // Delete button drawn on the editor's red colour. The colour is popped
                        // right after so later buttons keep the normal style.
                        ImGui.PushStyleColor(ImGuiCol.Button, (Color)EditorSystem.Red);
                        if (ImGui.Button("\uF057", new Vector2(30, 0)))
                        {
                            deleteElement = i;
                        }
                        ImGui.PopStyleColor(1);

                        // The right-click area runs from the element's top-left corner to the
                        // right edge of the delete button, at the cursor height after the row. A
                        // right click inside it opens an ArrayContextMenu for element i.
                        buttonPos_y.y = ImGui.GetCursorScreenPos().y;
                        if (EditorSystem.Instance.mouseButtonClicked[1] && (ImGui.IsMouseHoveringRect(buttonPos, buttonPos_y, false)))
                        {
                            EditorPopupManager.AddPopup(new ArrayContextMenu("Test", value, comp, val, i));
                        }
                    }
                    else
                    {
                        val = o;
                    }

                    ImGui.PopID();
                    if (showElementTreeNode) ImGui.TreePop();
                }
            }

            if (value.IsArray)
            {
                Array arr = (Array)val;
                if (deleteElement != -1)
                {
                    // DeleteElement returns a new array, so arr is reassigned and later swaps work
                    // on the shorter array.
                    arr = arr.DeleteElement(deleteElement, value.ElementType);
                }
                if (swapElement != -1)
                {
                    arr.Swap(swapElement, swapElement - 1);
                }
                if (swapElementDown != -1)
                {
                    arr.Swap(swapElementDown, swapElementDown + 1);
                }

                // The ID is pushed so the Add Element button of each array differs from other
                // buttons with the same text in the window.
                ImGui.PushID(CurItemIndex);
                if (ImGui.Button("Add Element", new Vector2(-1.0f, 0)))
                {
                    if (arr == null)
                    {
                        // A null array becomes a one-element array. Otherwise AddElement returns a
                        // copy with one more slot at the end.
                        arr = Array.CreateInstance(value.ElementType, 1);
                    }
                    else
                    {
                        arr = arr.AddElement(value.ElementType);
                    }
                    // New slots of class types that are not UnityEngine.Object get an instance
                    // made with the parameterless constructor, and Activator throws when none
                    // exists. Value types keep their default, and Unity objects stay null until
                    // chosen.
                    if (value.ElementType.IsClass && !value.ElementType.IsSubclassOf(typeof(Object)))
                    {
                        arr.SetValue(Activator.CreateInstance(value.ElementType), arr.Length - 1);
                    }
                }
                // The possibly replaced array becomes val, so the final SetValue stores the new
                // length or order.
                val = arr;

                ImGui.PopID();


                // Closes the array tree node. This is reached only when the node is open, which is
                // when TreeNodeEx returned true.
                ImGui.TreePop();
            }

            if (!m_valueSet)
            {
                // Skipped when an asset callback set m_valueSet during this call, so a reference
                // chosen by drag and drop is not overwritten with the old value.
                value.SetValue(comp, val, -1);
            }
        }
    }

    public static void InputModAction(string label, ref ModAction modAction)
    {
        modAction.DrawInspector();
    }

    public static void InputModLogicTrigger(
        string label, 
        ref ModLogicTrigger modTrigger, 
        string recieverName = "Receiver", 
        string sourceName = "Source",
        bool hideSourceFlag = false,
        ModActionTargets defaultTargets = ModActionTargets.None,
        AdditionalActionUsageFlags usageFlags = AdditionalActionUsageFlags.None,
        bool clearHistory = true,
        string triggerName = "",
        string objectInfo = ""
        )
    {
        // The trigger draws its own inspector first. Below it sits an Edit button that fills the
        // item width, with the label on the left.
        modTrigger.DrawInspector();
        StartItem(label);
        Vector2 btnPos = ImGui.GetCursorScreenPos();
        // The trigger's hash code scopes the button ID, so several Edit buttons in one window do
        // not collide.
        ImGui.PushID(modTrigger.GetHashCode());
        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.FrameBg));
        bool btnClick = ImGui.Button("Edit", new Vector2(CurWidth, 0));
        ImGui.PopStyleColor(1);
        ImGui.PopID();

        if (btnClick)
        {
            // The action editor window gets the trigger, role names and flags. triggerName falls
            // back to the item label when it is empty.
            ActionWindowTriggerInfo triggerInfo = new ActionWindowTriggerInfo(modTrigger, recieverName, sourceName, hideSourceFlag, defaultTargets, usageFlags, objectInfo, (triggerName != "" ? triggerName : label));
            EditorSystem.Instance.ActionEditor.Show(triggerInfo, clearHistory, true);
        }

        string filly = "\uF0E7";
        // Draws a glyph in the colour of EditorIcons.IconColors[1] over the button's left side,
        // offset by the frame padding.
        ImGui.AddText(btnPos + ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding), (Color)EditorIcons.IconColors[1], filly);
        EndItem();
    }



    public static void InputGraphDataType(string label, GraphDataType dataType, DataTypeCallback callback)
    {
        StartItem("Type");
        StartGraphDataType(dataType, callback, new Vector2(CurWidth, 0));
        EndItem();
    }

    public static void StartGraphDataType(GraphDataType dataType, DataTypeCallback callback, Vector2 size)
    {
        // A null data type shows a fixed "Null" caption. Otherwise the caption is the base data
        // type's icon string and simple name.
        string dataTypeName = dataType == null ? "\uF111 Null" : $"{dataType.baseDataType.IconString} {dataType.baseDataType.simpleTypeName}";

        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.FrameBg));
        // Text alignment (0, 0.5) left-aligns the caption and centres it vertically, so the button
        // reads like an input field.
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0.0f, 0.5f));
        bool clicked = ImGui.Button(dataTypeName, size);

        ImGui.PopStyleVar(1);
        ImGui.PopStyleColor(1);

        if (clicked)
        {
            // The click only queues a chooser popup. The new type arrives later through callback.
            EditorPopupManager.AddPopup(new ChooseGraphDatatypePopup(callback));
        }
    }


    /// <summary>
    /// Fixed eight-slot key buffers shared by every InputGradient call. ImGui edits the keys in
    /// place here, and the gradient is updated only after a change.
    /// </summary>
    private static GradientColorKey[] colorKeys = new GradientColorKey[8];
    private static GradientAlphaKey[] alphaKeys = new GradientAlphaKey[8];

    /// <summary>
    /// Copies the gradient's keys into the shared buffers, lets ImGui edit keys, key counts and
    /// mode, and on change writes arrays of the new counts back to the gradient. Unity gradients
    /// hold at most eight colour and eight alpha keys, which matches the buffer size. The return
    /// value reports whether anything changed.
    /// </summary>
    public static bool InputGradient(string label, Gradient gradient, ImGuiGradientEditFlags flags = ImGuiGradientEditFlags.None)
    {
        int colorCount = gradient.colorKeys.Length;
        int alphaCount = gradient.alphaKeys.Length;
        UnityEngine.GradientMode mode = gradient.mode;

        Array.Copy(gradient.colorKeys, colorKeys, colorCount);
        Array.Copy(gradient.alphaKeys, alphaKeys, alphaCount);

        bool change = ImGui.InputGradient("##" + label + "Gradient",
            ref mode, flags, ref colorCount, ref alphaCount, colorKeys, alphaKeys);

        if (change)
        {
            // The existing array is reused when the count is unchanged. Otherwise an array of the
            // new length is made before copying from the buffer.
            GradientColorKey[] colorKeysArray = colorCount != gradient.colorKeys.Length ? new GradientColorKey[colorCount] : gradient.colorKeys;
            GradientAlphaKey[] alphaKeysArray = alphaCount != gradient.alphaKeys.Length ? new GradientAlphaKey[alphaCount] : gradient.alphaKeys;

            Array.Copy(colorKeys, colorKeysArray, colorCount);
            Array.Copy(alphaKeys, alphaKeysArray, alphaCount);

            gradient.colorKeys = colorKeysArray;
            gradient.alphaKeys = alphaKeysArray;
            gradient.mode = mode;
        }

        return change;
    }

    /// <summary>
    /// Wraps StartCurve in StartItem and EndItem so the curve widget follows the label column.
    /// </summary>
    public static bool InputCurve(string label, Color col, AnimationCurve curve, ImGuiCurveEditFlags flags = ImGuiCurveEditFlags.None)
    {
        StartItem(label);
        bool change = StartCurve(label, col, curve, flags);
        EndItem();
        return change;
    }

    /// <summary>
    /// Key buffers sized for 128 keyframes. StartCurve uses m_keys, and InputCurve2 uses m_keys1
    /// and m_keys2 so both curves can be edited in one call.
    /// </summary>
    private static int m_maxKeyframeCount = 128;
    private static OrderedKeyframe[] m_keys = new OrderedKeyframe[m_maxKeyframeCount];
    private static OrderedKeyframe[] m_keys1 = new OrderedKeyframe[m_maxKeyframeCount];
    private static OrderedKeyframe[] m_keys2 = new OrderedKeyframe[m_maxKeyframeCount];
    /// <summary>
    /// White, fully opaque gradient used when a MinMaxGradient has no gradient yet. It is assigned
    /// to the particle gradient only after an edit.
    /// </summary>
    private static Gradient defaultGrad = new Gradient()
    {
        colorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) },
        alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) }
    };
    /// <summary>
    /// Converts each Keyframe field by field, tangent mode and weighted mode included.
    /// OrderedKeyframeToKeyframe does the reverse, so a curve survives the round trip through the
    /// editor unchanged.
    /// </summary>
    private static OrderedKeyframe[] KeyframeToOrderedKeyframe(Keyframe[] keyframes)
    {
        OrderedKeyframe[] ret = new OrderedKeyframe[keyframes.Length];
        for (int i = 0; i < keyframes.Length; ++i)
        {
            Keyframe keyframe = keyframes[i];
            ret[i] = new OrderedKeyframe(keyframe.time, keyframe.value, keyframe.inTangent, keyframe.outTangent, keyframe.inWeight, keyframe.outWeight);
            ret[i].tangentMode = keyframe.tangentMode;
            ret[i].weightedMode = keyframe.weightedMode;
        }
        return ret;
    }
    private static Keyframe[] OrderedKeyframeToKeyframe(OrderedKeyframe[] orderedKeyframes)
    {
        Keyframe[] ret = new Keyframe[orderedKeyframes.Length];
        for (int i = 0; i < orderedKeyframes.Length; ++i)
        {
            OrderedKeyframe orderedKeyframe = orderedKeyframes[i];
            ret[i] = new Keyframe(orderedKeyframe.time, orderedKeyframe.value, orderedKeyframe.inTangent, orderedKeyframe.outTangent, orderedKeyframe.inWeight, orderedKeyframe.outWeight);
            ret[i].tangentMode = orderedKeyframe.tangentMode;
            ret[i].weightedMode = orderedKeyframe.weightedMode;
        }
        return ret;
    }

    public static bool StartCurve(string label, Color col, AnimationCurve curve, ImGuiCurveEditFlags flags = ImGuiCurveEditFlags.None)
    {
        // The ImGui curve widget needs at least two keys. A shorter curve logs an error and
        // returns false without drawing anything.
        if (curve.keys.Length < 2)
        {
            Debug.LogError("ImGui curve editor does not support fewer than 2 keys.");
            return false;
        }

        int keyCount = curve.keys.Length;
        WrapMode preWrapMode = curve.preWrapMode;
        WrapMode postWrapMode = curve.postWrapMode;
        OrderedKeyframe[] keyframes = KeyframeToOrderedKeyframe(curve.keys);
        // Copies the keys into the shared buffer that ImGui edits. A curve with more than 128 keys
        // makes this copy throw.
        Array.Copy(keyframes, m_keys, keyCount);

        // With forceRightSideLabel the label stays visible. Otherwise "##hidelabel_" hides it, and
        // the "Curve" suffix keeps the ID distinct from other widgets built from the same label.
        bool change = ImGui.InputCurve((forceRightSideLabel ? "" : "##hidelabel_") + label + "Curve", col, flags, ref preWrapMode, ref postWrapMode, ref keyCount, m_keys);

        if (change)
        {
            // As in InputGradient, a new array is made only when the key count changed. Wrap modes
            // are copied back together with the keys.
            OrderedKeyframe[] keyframesArray = curve.keys.Length != keyCount ? new OrderedKeyframe[keyCount] : keyframes;
            Array.Copy(m_keys, keyframesArray, keyCount);
            curve.keys = OrderedKeyframeToKeyframe(keyframesArray);
            curve.preWrapMode = preWrapMode;
            curve.postWrapMode = postWrapMode;
        }

        return change;
    }

    /// <summary>
    /// Edits two curves in one widget, for example the min and max curves of a two-curve particle
    /// value. If either curve has fewer than two keys, the call logs an error and changes neither.
    /// </summary>
    public static bool InputCurve2(string label, Color col, AnimationCurve curve1, AnimationCurve curve2, ImGuiCurveEditFlags flags = ImGuiCurveEditFlags.None)
    {
        if (curve1.keys.Length < 2)
        {
            Debug.LogError($"ImGui curve editor does not support fewer than 2 keys. Curve 1 only has {curve1.keys.Length} key.");
            return false;
        }

        if (curve2.keys.Length < 2)
        {
            Debug.LogError($"ImGui curve editor does not support fewer than 2 keys. Curve 2 only has {curve2.keys.Length} keys.");
            return false;
        }

        int keyCount1 = curve1.keys.Length;
        WrapMode preWrapMode1 = curve1.preWrapMode;
        WrapMode postWrapMode1 = curve1.postWrapMode;
        OrderedKeyframe[] keyframes1 = KeyframeToOrderedKeyframe(curve1.keys);

        int keyCount2 = curve2.keys.Length;
        WrapMode preWrapMode2 = curve2.preWrapMode;
        WrapMode postWrapMode2 = curve2.postWrapMode;
        OrderedKeyframe[] keyframes2 = KeyframeToOrderedKeyframe(curve2.keys);

        Array.Copy(keyframes1, m_keys1, keyCount1);
        Array.Copy(keyframes2, m_keys2, keyCount2);

        bool change = ImGui.InputCurve2("##hidelabel_" + label + "Curve", col, flags, ref preWrapMode1, ref postWrapMode1, ref preWrapMode2, ref postWrapMode2, ref keyCount1, ref keyCount2, m_keys1, m_keys2);

        if (change)
        {
            OrderedKeyframe[] keyframesArray1 = keyCount1 != curve1.keys.Length ? new OrderedKeyframe[keyCount1] : keyframes1;
            OrderedKeyframe[] keyframesArray2 = keyCount2 != curve2.keys.Length ? new OrderedKeyframe[keyCount2] : keyframes2;
            Array.Copy(m_keys1, keyframesArray1, keyCount1);
            Array.Copy(m_keys2, keyframesArray2, keyCount2);
            curve1.keys = OrderedKeyframeToKeyframe(keyframesArray1);
            curve1.preWrapMode = preWrapMode1;
            curve1.postWrapMode = postWrapMode1;
            curve2.keys = OrderedKeyframeToKeyframe(keyframesArray2);
            curve2.preWrapMode = preWrapMode2;
            curve2.postWrapMode = postWrapMode2;
        }

        return change;
    }

    public static void InputLayerMask(string label, ref LayerMask mask)
    {
        layers.Clear();
        array.Clear();
        // Collects the names of all 32 layers, skipping unnamed ones. LayerMask.GetMask(name)
        // gives the matching bit. For example, named layers 0 and 4 give values 1 and 16.
        for (int i = 0; i < 32; i++)
        {
            string layerName = LayerMask.LayerToName(i);

            if (layerName != "")
            {
                layers.Add(layerName);
            }
        }

        for (int i = 0; i < layers.Count; i++)
        {
            array.Add(LayerMask.GetMask(layers[i]));
        }

        StartItem(label);
        // Uses the Array overload of StartFlags, which pairs names[i] with the bit at array[i].
        // The LayerMask converts to and from int.
        mask = StartFlags(label, layers.ToArray(), array.ToArray(), mask);
        EndItem();
    }

    public static void InputRect(string label, ref Rect rect)
    {
        StartItem(label);
        Vector2 initPos = Vector2.zero;
        ImGui.ImGuiGetCursorPos(out initPos);

        // Available width minus three item spacings, shared by two fields per row. Example: 300 px
        // available, and labels X and Y 8 px wide each, give (300 - 8 - 8) / 2 = 142 px per field.
        float availableWidth = ImGui.GetWindowContentRegionMax().x - initPos.x - (ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 3);
        ImGui.PushItemWidth((availableWidth - ImGui.CalcTextSize("X").x - ImGui.CalcTextSize("Y").x) / 2);
        ImGui.ImGuiGetCursorPos(out initPos);

        rect.position = new Vector2(InputFloat("X", "XRect", rect.position.x, false), InputFloat("Y", "YRect", rect.position.y, true));

        Vector2 newPos = Vector2.zero;
        ImGui.ImGuiGetCursorPos(out newPos);
        // Returns to the start x on the next line, so the W and H row lines up under X and Y.
        ImGui.ImGuiSetCursorPos(new Vector2(initPos.x, newPos.y));
        ImGui.PopItemWidth();

        ImGui.PushItemWidth((availableWidth - ImGui.CalcTextSize("W").x - ImGui.CalcTextSize("H").x) / 2);

        rect.size = new Vector2(InputFloat("W", "WRect", rect.size.x, false), InputFloat("H", "HRect", rect.size.y, true));

        ImGui.PopItemWidth();

        EndItem();
    }

    /// <summary>
    /// Draws the editor that fits the gradient's current mode, followed by a preview-less mode
    /// combo. The width subtracts one item spacing and one font size to leave room for the combo's
    /// arrow.
    /// </summary>
    public static void InputMinMaxGradient(string label, ref ParticleSystem.MinMaxGradient gradient, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None)
    {
        StartItem(label);
        float width = GetAvailableWidth();
        width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        width -= ImGui.GetFontSize();
        switch (gradient.mode)
        {

            case ParticleSystemGradientMode.Color:
                ImGui.PushItemWidth(width);
                Color gradCol = gradient.color;
                ImGui.ColorEdit4("##hidelabel_" + label + "Color", ref gradCol, flags);
                gradient.color = gradCol;
                break;
            case ParticleSystemGradientMode.TwoColors:
                // Two-colour mode subtracts one more spacing and splits what remains between the
                // min and max swatches.
                width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                ImGui.PushItemWidth(width / 2);
                Color gradColMin = gradient.colorMin;
                Color gradColMax = gradient.colorMax;
                ImGui.ColorEdit4("##" + label + "ColorMin", ref gradColMin, flags);
                ImGui.SameLine();
                ImGui.ColorEdit4("##" + label + "ColorMax", ref gradColMax, flags);
                gradient.colorMin = gradColMin;
                gradient.colorMax = gradColMax;
                break;
            case ParticleSystemGradientMode.Gradient:
            case ParticleSystemGradientMode.RandomColor:
                ImGui.PushItemWidth(width);
                // A missing gradient is shown as the white default, and it is stored into
                // gradientMax only if the user edits it.
                Gradient gradGradMax = (gradient.gradientMax == null) ? defaultGrad : gradient.gradientMax;
                if (InputGradient(label + "Gradient", gradGradMax))
                {
                    gradient.gradientMax = gradGradMax;
                }

                break;
            case ParticleSystemGradientMode.TwoGradients:
                width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                ImGui.PushItemWidth(width / 2);
                Gradient gradGradMin = (gradient.gradientMin == null) ? defaultGrad : gradient.gradientMin;
                if (InputGradient(label + "GradientMin", gradGradMin))
                {
                    gradient.gradientMin = gradGradMin;
                }
                ImGui.SameLine();
                Gradient gradGradMaxMax = (gradient.gradientMax == null) ? defaultGrad : gradient.gradientMax;
                if (InputGradient(label + "GradientMax", gradGradMaxMax))
                {
                    gradient.gradientMax = gradGradMaxMax;
                }
                break;
            default:
                ImGui.PushStyleColor(ImGuiCol.Text, Color.red);
                ImGui.PushItemWidth(width);
                ImGui.Text("Not implemented");
                ImGui.PopStyleColor(1);
                break;
        }
        ImGui.PopItemWidth();

        ImGui.SameLine();
        // NoPreview draws only the combo arrow, so the mode can be switched without taking width
        // from the value fields.
        gradient.mode = (ParticleSystemGradientMode)StartEnum("##hidelabel_" + label, typeof(ParticleSystemGradientMode), (int)gradient.mode
            , ImGuiComboFlags.NoPreview, null);
        EndItem();
    }

    /// <summary>
    /// Draws the fields for a particle MinMaxCurve's current mode, then a preview-less mode combo
    /// unless hideCombo is set. A width of -1 measures the space to the right edge, minus one frame
    /// padding and two item spacings. One font size is always subtracted for the combo.
    /// </summary>
    public static void StartMinMaxCurve(string label, ref ParticleSystem.MinMaxCurve curve, bool hideCombo = false, float width = -1)
    {
        float curveWidth = width;
        if (width == -1)
        {
            Vector2 initPos = Vector2.zero;
            ImGui.ImGuiGetCursorPos(out initPos);

            curveWidth = ImGui.GetWindowContentRegionMax().x - initPos.x;
            curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;
            curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
            curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        }

        curveWidth -= ImGui.GetFontSize();
        switch (curve.mode)
        {
            case ParticleSystemCurveMode.Constant:
                ImGui.PushItemWidth(curveWidth);
                float minconst = curve.constantMax;
                // The ID includes mode + 1, so the Constant field and the max field of
                // TwoConstants get different IDs even though they edit the same value.
                if (ImGui.InputFloat("##" + (((int)curve.mode) + 1) + label + "CMa\0", ref minconst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    curve.constantMax = minconst;
                }
                break;
            case ParticleSystemCurveMode.TwoConstants:
                curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                ImGui.PushItemWidth(curveWidth / 2);
                float minConst = curve.constantMin;
                if (ImGui.InputFloat("##" + (((int)curve.mode) + 1) + label + "CMi\0", ref minConst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    curve.constantMin = minConst;
                }
                ImGui.SameLine();
                float maxConst = curve.constantMax;
                if (ImGui.InputFloat("##" + (((int)curve.mode) + 1) + label + "CMa\0", ref maxConst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    curve.constantMax = maxConst;
                }
                break;
            case ParticleSystemCurveMode.Curve:
                curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                // In curve mode the multiplier field takes 15% of the width and the curve takes
                // 85%.
                ImGui.PushItemWidth(curveWidth * 0.15f);
                float mult = curve.curveMultiplier;
                if (ImGui.InputFloat("##hidelabel_" + label + "Multiplier", ref mult, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    curve.curveMultiplier = mult;
                }
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(curveWidth * 0.85f);
                AnimationCurve curveMaxCurve = curve.curveMax;
                if (curveMaxCurve == null || curveMaxCurve.keys.Length < 2)
                {
                    // A missing curve, or one with fewer than two keys, is replaced by a linear
                    // ramp from 0 to 1 so StartCurve can draw it. It is stored back only after an
                    // edit.
                    curveMaxCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
                }
                if (StartCurve(label + "CurveInput", Color.green, curveMaxCurve))
                {
                    curve.curveMax = curveMaxCurve;
                }
                break;
            case ParticleSystemCurveMode.TwoCurves:
                curveWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                ImGui.PushItemWidth(curveWidth * 0.15f);
                float mult2 = curve.curveMultiplier;
                if (ImGui.InputFloat("##hidelabel_" + label + "Multiplier", ref mult2, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    curve.curveMultiplier = mult2;
                }
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(curveWidth * 0.85f);
                AnimationCurve curveMinCurve = curve.curveMin;
                if (curveMinCurve == null || curveMinCurve.keys.Length < 2)
                {
                    // For two curves, the defaults are a flat 0 for min and a flat 1 for max. Both
                    // are stored only when InputCurve2 reports a change.
                    curveMinCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
                }
                AnimationCurve curveMaxCurve4 = curve.curveMax;
                if (curveMaxCurve4 == null || curveMaxCurve4.keys.Length < 2)
                {
                    curveMaxCurve4 = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
                }
                if (InputCurve2(label + "CurveInput2", Color.green, curveMinCurve, curveMaxCurve4))
                {
                    curve.curveMin = curveMinCurve;
                    curve.curveMax = curveMaxCurve4;
                }
                break;
            default:
                ImGui.PushStyleColor(ImGuiCol.Text, Color.red);
                ImGui.PushItemWidth(curveWidth);
                ImGui.Text("Not implemented");
                ImGui.PopStyleColor(1);
                break;
        }
        ImGui.PopItemWidth();
        if (!hideCombo)
        {
            ImGui.SameLine();
            curve.mode = (ParticleSystemCurveMode)StartEnum((forceRightSideLabel ? "" : "##") + label + "Combo\0", typeof(ParticleSystemCurveMode),
                (int)curve.mode, ImGuiComboFlags.NoPreview, null);
        }

    }

    /// <summary>
    /// Draws a small text label followed by a float field on the same row. id gives the field its
    /// ImGui ID, and sameLine false starts a new row first. It returns the possibly edited value.
    /// </summary>
    public static float InputFloat(string label, string id, float val, bool sameLine = true)
    {
        if (sameLine)
            ImGui.SameLine();
        ImGui.Text(label);
        ImGui.SameLine();
        ImGui.InputFloat((forceRightSideLabel ? "" : "##hidelabel_") + id, ref val, 0, 0, "%.3f", ImGuiInputTextFlags.None);
        return val;
    }

    public static float InputFloat(string label, float val, bool isDisabled = false)
    {
        StartItem(label);

        // isDisabled makes the field read-only instead of greying it out.
        ImGui.InputFloat((forceRightSideLabel ? "" : "##hidelabel_") + label, ref val, 0, 0, "%.3f", isDisabled ? ImGuiInputTextFlags.ReadOnly : ImGuiInputTextFlags.None);


        EndItem();
        return val;
    }

    /// <summary>
    /// Edits three particle curves as one X/Y/Z row, using x's mode for all three. The width
    /// subtracts frame padding, six item spacings, the mode combo's font size and the three label
    /// widths before splitting.
    /// </summary>
    public static void InputMinMaxCurveVec3(string id, string xLabel, string yLabel, string zLabel, ref ParticleSystem.MinMaxCurve x, ref ParticleSystem.MinMaxCurve y, ref ParticleSystem.MinMaxCurve z)
    {
        ImGui.PushID(id);
        Vector2 initPos = Vector2.zero;
        ImGui.ImGuiGetCursorPos(out initPos);

        float width = ImGui.GetWindowContentRegionMax().x - initPos.x;
        width -= ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;
        width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 6;
        width -= ImGui.GetFontSize();

        width -= ImGui.CalcTextSize(xLabel).x;
        width -= ImGui.CalcTextSize(yLabel).x;
        width -= ImGui.CalcTextSize(zLabel).x;

        switch (x.mode)
        {
            case ParticleSystemCurveMode.Constant:
                // Each constant field gets a third of the remaining width. X starts a new row, and
                // Y and Z follow on the same line.
                ImGui.PushItemWidth(width / 3);
                x.constant = InputFloat(xLabel, "XConstant", x.constant, false);
                y.constant = InputFloat(yLabel, "YConstant", y.constant, true);
                z.constant = InputFloat(zLabel, "ZConstant", z.constant, true);
                break;
            case ParticleSystemCurveMode.TwoConstants:
                ImGui.PushItemWidth(width / 3);
                x.constantMin = InputFloat(xLabel, "XConstantMin", x.constantMin, false);
                y.constantMin = InputFloat(yLabel, "YConstantMin", y.constantMin, true);
                z.constantMin = InputFloat(zLabel, "ZConstantMin", z.constantMin, true);

                // In two-constants mode the max values form a second row below the min values.
                x.constantMax = InputFloat(xLabel, "XConstantMax", x.constantMax, false);
                y.constantMax = InputFloat(yLabel, "YConstantMax", y.constantMax, true);
                z.constantMax = InputFloat(zLabel, "ZConstantMax", z.constantMax, true);
                break;
            case ParticleSystemCurveMode.Curve:
                width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 3;
                // In curve modes each axis takes 10% for its multiplier and 23.3333% for its
                // curve, so the three axes fill 100% of the width.
                ImGui.PushItemWidth(width * 0.1f);
                x.curveMultiplier = InputFloat(xLabel, "XMultiplier", x.curveMultiplier, false);

                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                // A missing curve is shown as a flat 0 from time 0 to 1 and stored only after an
                // edit.
                AnimationCurve xC = x.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : x.curveMax;
                if (StartCurve(xLabel + "CurveInput", Color.red, xC))
                {
                    x.curveMax = xC;
                }
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.1f);
                y.curveMultiplier = InputFloat(yLabel, "YMultiplier", y.curveMultiplier, true);
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                AnimationCurve yC = y.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : y.curveMax;
                if (StartCurve(yLabel + "CurveInput", Color.green, yC))
                {
                    y.curveMax = yC;
                }
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.1f);
                z.curveMultiplier = InputFloat(zLabel, "ZMultiplier", z.curveMultiplier, true);
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                AnimationCurve zC = z.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : z.curveMax;
                if (StartCurve(zLabel + "CurveInput", Color.yellow, zC))
                {
                    z.curveMax = zC;
                }
                ImGui.SameLine();
                break;
            case ParticleSystemCurveMode.TwoCurves:
                width -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 3;
                ImGui.PushItemWidth(width * 0.1f);
                x.curveMultiplier = InputFloat(xLabel, "XMultiplier", x.curveMultiplier, false);
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                AnimationCurve xC2 = x.curveMin == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : x.curveMin;
                AnimationCurve xC3 = x.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : x.curveMax;
                if (InputCurve2(xLabel + "CurveInput", Color.red, xC2, xC3))
                {
                    x.curveMin = xC2;
                    x.curveMax = xC3;
                }
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.1f);
                y.curveMultiplier = InputFloat(yLabel, "YMultiplier", y.curveMultiplier, true);
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                AnimationCurve yC2 = y.curveMin == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : y.curveMin;
                AnimationCurve yC3 = y.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : y.curveMax;
                if (InputCurve2(yLabel + "CurveInput", Color.green, yC2, yC3))
                {
                    y.curveMin = yC2;
                    y.curveMax = yC3;
                }
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.1f);
                z.curveMultiplier = InputFloat(zLabel, "ZMultiplier", z.curveMultiplier, true);
                ImGui.SameLine();
                ImGui.PopItemWidth();
                ImGui.PushItemWidth(width * 0.233333f);
                AnimationCurve zC2 = z.curveMin == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : z.curveMin;
                AnimationCurve zC3 = z.curveMax == null ? new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)) : z.curveMax;
                if (InputCurve2(zLabel + "CurveInput", Color.yellow, zC2, zC3))
                {
                    z.curveMin = zC2;
                    z.curveMax = zC3;
                }
                ImGui.SameLine();
                break;
            default:
                ImGui.PushStyleColor(ImGuiCol.Text, Color.red);
                ImGui.PushItemWidth(width);
                ImGui.Text("Not implemented");
                ImGui.PopStyleColor(1);
                break;
        }
        ImGui.PopItemWidth();
        ImGui.SameLine();
        x.mode = (ParticleSystemCurveMode)StartEnum((forceRightSideLabel ? "" : "##hidelabel_") + xLabel + "Mode", typeof(ParticleSystemCurveMode), (int)x.mode, ImGuiComboFlags.NoPreview, null);

        //Match the modes
        y.mode = x.mode;
        z.mode = x.mode;
        ImGui.PopID();
    }

    public static void InputComplexFloat(string label, ref ModComplexFloat complexFloat)
    {
        StartItem(label);
        StartComplexFloat(label, ref complexFloat);
        EndItem();
    }

    /// <summary>
    /// Edits a ModComplexFloat using the width from the last StartItem, or the space to the right
    /// edge when that width is the default of -1. After the fields come a font-size gap and a
    /// preview-less combo for the value type.
    /// </summary>
    public static void StartComplexFloat(string label, ref ModComplexFloat complexFloat)
    {
        float compWidth = m_width;
        if (m_width == ItemWidthDefault)
        {
            Vector2 initPos = Vector2.zero;
            ImGui.ImGuiGetCursorPos(out initPos);

            compWidth = ImGui.GetWindowContentRegionMax().x - initPos.x;
            compWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;
            compWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
            compWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        }

        compWidth -= ImGui.GetFontSize();
        switch (complexFloat.valueType)
        {
            case ComplexValueType.Constant:
                ImGui.PushItemWidth(compWidth);
                float minconst = complexFloat.min;
                if (ImGui.InputFloat("##" + (((int)complexFloat.valueType) + 1) + label + "CMa\0", ref minconst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    complexFloat.min = minconst;
                }
                // ClampMin runs every frame, whether or not the field changed, so an out-of-range
                // stored value is corrected on the next draw.
                complexFloat.ClampMin();
                break;
            case ComplexValueType.RandomBetweenTwoValues:
                compWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                ImGui.PushItemWidth(compWidth / 2);
                float minConst = complexFloat.min;
                // In random mode the min and max fields each take half the width, and each is
                // clamped right after its own edit.
                if (ImGui.InputFloat("##" + (((int)complexFloat.valueType) + 1) + label + "CMi\0", ref minConst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    complexFloat.min = minConst;
                }
                complexFloat.ClampMinRandom();
                ImGui.SameLine();
                float maxConst = complexFloat.max;
                if (ImGui.InputFloat("##" + (((int)complexFloat.valueType) + 1) + label + "CMa\0", ref maxConst, 0, 0, "%.3f", ImGuiInputTextFlags.None))
                {
                    complexFloat.max = maxConst;
                }
                complexFloat.ClampMaxRandom();
                break;
            default:
                ImGui.PushStyleColor(ImGuiCol.Text, Color.red);
                ImGui.PushItemWidth(compWidth);
                ImGui.Text("Not implemented");
                ImGui.PopStyleColor(1);
                break;
        }
        ImGui.PopItemWidth();
        ImGui.SameLine();
        complexFloat.valueType = (ComplexValueType)StartEnum((forceRightSideLabel ? "" : "##") + label + "Combo\0", typeof(ComplexValueType),
                (int)complexFloat.valueType, ImGuiComboFlags.NoPreview, null);
    }

    public static void InputMinMaxCurve(string label, ref ParticleSystem.MinMaxCurve curve, bool hideCombo = false)
    {
        StartItem(label);
        StartMinMaxCurve(label, ref curve, hideCombo);
        EndItem();
    }

    /// <summary>
    /// Labels array elements "Element i", otherwise UIName, and draws the object picker sized to
    /// the item width, using the default callback that writes through value.
    /// </summary>
    public static void InputObject(ref object o, ReflectedValue value, object comp, AssetLocation location, int index, SerializableGuid guid, CustomAssetFilterCallback filterCallback = null)
    {
        StartItem(value.IsArray ? $"Element {index}" : value.UIName);
        StartObject(ref o, value, null, location, new Vector2(CurWidth, 0), index, guid, comp, filterCallback);
        EndItem();
    }

    /// <summary>
    /// Builds a ReflectedProperty for the named member of type and draws a picker for it. The label
    /// scopes the ID, so pickers for the same member name under different labels do not collide.
    /// </summary>
    public static void InputObject(string label, string name, Type type, object o, object comp, AssetLocation location, int index = 0, SerializableGuid guid = default, CustomAssetFilterCallback filterCallback = null)
    {
        StartItem(label);
        ReflectedProperty rp = new ReflectedProperty();
        rp.name = name;
        rp.Initialize(type, null);
        ImGui.PushID(label);
        StartObject(ref o, rp, null, location, new Vector2(CurWidth, 0), index, guid, comp, filterCallback);
        ImGui.PopID();
        EndItem();
    }

    public static void InputObject(string label, string name, Type type, object o, ChooseAssetCallback callback, AssetLocation location, int index = 0, SerializableGuid guid = default, CustomAssetFilterCallback filterCallback = null)
    {
        StartItem(label);
        // With no callback, a ReflectedProperty is built and the default write-back callback is
        // used with a null comp. With a callback, the type serves as both base and system type and
        // the choice goes only to that callback.
        if (callback == null)
        {
            ReflectedProperty rp = new ReflectedProperty();
            rp.name = name;
            rp.Initialize(type, null);
            StartObject(ref o, rp, callback, location, new Vector2(CurWidth, 0), index, guid, null, filterCallback);
        }
        else
        {
            StartObject(ref o, name, type, type, callback, location, new Vector2(CurWidth, 0), index, guid, null, filterCallback);
        }
        EndItem();
    }

    public static void StartObject(ref object o, ReflectedValue value, ChooseAssetCallback callback, AssetLocation location, Vector2 size, int index, SerializableGuid guid, object comp = null, CustomAssetFilterCallback filterCallback = null)
    {
        // The default callback stores the chosen asset through value.SetValue at index a: null
        // clears the field, and a Unity object is stored as that object. A Transform chosen for a
        // GameObject field is stored as its GameObject, and any other asset is stored as the
        // ModAsset itself. It also sets m_valueSet.
        if (callback == null)
        {
            callback = (ad, type, a) =>
            {
                if (ad == null)
                {
                    value.SetValue(comp, null, a);
                }
                else
                {
                    if (ad.IsUnityObject)
                    {
                        if (value.ReflectionType == ModReflectionType.GAMEOBJECT && ad.unityObjectAddressable.GetType() == typeof(Transform))
                        {
                            value.SetValue(comp, ((Transform)ad.unityObjectAddressable).gameObject, a);
                        }
                        else
                        {
                            value.SetValue(comp, ad.unityObjectAddressable, a);
                        }
                    }
                    else
                    {
                        value.SetValue(comp, ad, a);
                    }
                }
                m_valueSet = true;
            };
        }
        StartObject(ref o, value.UIName, value.BaseType, value.SystemType, callback, location, size, index, guid, comp, filterCallback);
    }


    /// <summary>
    /// Draws the reference as a button captioned with the asset's name, "Missing (Type)" for a
    /// disabled asset, or "None (Type)". Hierarchy or component drops set the value through
    /// callback, a click opens ChooseAssetPopup, and an icon is painted over the button's left
    /// padding.
    /// </summary>
    public static void StartObject(ref object o, string uiName, Type type, Type systemType, ChooseAssetCallback callback, AssetLocation location, Vector2 size, int index, SerializableGuid guid, object comp = null, CustomAssetFilterCallback filterCallback = null)
    {
        ModAsset asset = EditorSystem.Instance.GetAssetWithObject(o);

        Vector2 iconPos = ImGui.GetCursorScreenPos();
        ImGui.PushStyleColor(ImGuiCol.Text, asset != null ? asset.GetColor() : UnityEngine.Color.white);
        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.FrameBg));
        // Keeps the last dotted segment of the type name. For example, "UnityEngine.Material"
        // becomes "(Material)".
        string typeName = "(" + type.ToString().Split('.').Last() + ")";
        // The "##" + uiName suffix keeps the button's ID the same while its caption changes.
        bool clicked = ImGui.Button((asset != null ? (asset.enabled ? asset.NameAndType() : "Missing " + typeName) : "None " + typeName) + "##" + uiName, size);
        ImGui.PopStyleColor(2);

        if (ImGui.BeginDragDropTarget())
        {
            int payloadN;
            bool preview;
            // A hierarchy drop checks the dropped object's ModBehaviours in order. The first whose
            // own type or wrapped component type matches type is set, and if none matches, an
            // error is logged once the last one has been checked.
            if (ImGui.AcceptDragDropPayloadInt("HIERARCHY", out payloadN, out preview))
            {
                GameObject go = EditorSystem.Instance.HierarchyWidget.GetPayloadTransform(payloadN).gameObject;

                if (go != null)
                {
                    ModBehaviour[] behaviours = go.GetComponents<ModBehaviour>();
                    for (int i = 0; i < behaviours.Length; i++)
                    {
                        if (behaviours[i] == null || behaviours[i].Component == null) continue;
                        Type behaviourType = behaviours[i].GetType();
                        Type componentType = behaviours[i].Component.GetType();

                        if (behaviourType == type || behaviourType.IsSubclassOf(type) || componentType == type || componentType.IsSubclassOf(type))
                        {
                            TrySetBehaviour(behaviours[i], type, index, callback);
                            break;
                        } 
                        else if (i == behaviours.Length - 1)
                        {
                            Debug.LogError($"Not Type: {type}");
                        }
                    }
                }
                else
                {
                    Debug.LogError("Target GameObject is null");
                }

            }

            int payloadComponentN;
            // A component drop carries an index into the ModBehaviours of the first selected
            // object. Out-of-range indices are ignored.
            if (ImGui.AcceptDragDropPayloadInt(EditorSystem.ComponentDragDropID, out payloadComponentN, out preview))
            {
                GameObject go = EditorSystem.Instance.GetSelectionManager().GetFirstSelected();
                if (go != null)
                {
                    ModBehaviour[] behaviours = go.GetComponents<ModBehaviour>();
                    if (behaviours != null && behaviours.Length > payloadComponentN)
                    {
                        TrySetBehaviour(behaviours[payloadComponentN], type, index, callback);
                    }
                }
            }
            ImGui.EndDragDropTarget();
        }

        if (clicked)
        {
            EditorPopupManager.AddPopup(new ChooseAssetPopup("Choose Asset", type, callback, location, guid, index, filterCallback));
        }
        ModReflectedType src = ModReflectionSystem.GetReflectedType(systemType);
        // Icon priority: the asset's own icon when it is enabled, a fixed fallback glyph when it
        // is disabled, and with no asset the reflected type's icon or the same fallback.
        string icon = src != null ? src.IconWithColor() : "\uF192";
        ImGui.AddText(iconPos + ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding), UnityEngine.Color.white, asset == null ? icon : (asset.enabled ? asset.IconWithColor() : "\uF192"));
    }

    /// <summary>
    /// Resolves the behaviour's guid to a ModAsset and passes it to callback with the given index.
    /// It returns false and logs when the behaviour, its component or the asset is missing, or when
    /// neither the behaviour type nor the component type is type or a subclass of it.
    /// </summary>
    private static bool TrySetBehaviour(ModBehaviour behaviour, Type type, int index, ChooseAssetCallback callback)
    {
        if (behaviour == null || behaviour.Component == null)
        {
            Debug.LogError("Target Behaviour is null");
            return false;
        }

        Type behaviourType = behaviour.GetType();
        Type componentType = behaviour.Component.GetType();

        if (behaviourType == type || behaviourType.IsSubclassOf(type) || componentType == type || componentType.IsSubclassOf(type))
        {
            ModAsset asset = EditorSystem.Instance.GetAssetWithGuid(behaviour.guid);
            if (asset != null)
            {
                callback(asset, type, index);
                return true;
            } 
            else
            {
                Debug.LogError("Asset not found");
                return false;
            }
        } else
        {
            Debug.LogError("Incompatible Type: ");
            return false;
        }
    }

    public static void InputInt(string label, ref int value, int step = 0, int step_fast = 0)
    {
        StartItem(label);
        // "##hidelabel_" hides ImGui's own label, because StartItem already drew it on the left.
        // With forceRightSideLabel the label passes through and ImGui shows it instead. The other
        // numeric helpers below follow the same pattern.
        ImGui.InputInt((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, step, step_fast, ImGuiInputTextFlags.None);
        EndItem();
    }

    /// <summary>
    /// Returns the edited value instead of taking it by ref. Otherwise it matches the overload
    /// above.
    /// </summary>
    public static int InputInt(string label, int value, int step = 0, int step_fast = 0)
    {
        StartItem(label);
        ImGui.InputInt((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, step, step_fast, ImGuiInputTextFlags.None);
        EndItem();
        return value;
    }

    public static void InputDouble(string label, ref double value, double step = 0, double step_fast = 0)
    {
        StartItem(label);
        ImGui.InputDouble((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, step, step_fast, "%.3f", ImGuiInputTextFlags.None);
        EndItem();
    }

    public static void InputFloat(string label, ref float value, float step = 0, float step_fast = 0)
    {
        StartItem(label);
        ImGui.InputFloat((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, step, step_fast, "%.3f", ImGuiInputTextFlags.None);
        EndItem();
    }

    public static int InputSliderInt(string label, int v, int v_min = 0, int v_max = 0, string format = "%d")
    {
        StartItem(label);
        int v_old = v;
        ImGui.SliderInt((forceRightSideLabel ? "" : "##hidelabel_") + label, ref v_old, v_min, v_max, format);
        EndItem();
        // Typed input can go past a slider's range, so the result is clamped. With the default
        // bounds of 0 and 0, every value clamps to 0.
        return Mathf.Clamp(v_old, v_min, v_max);
    }
    public static float InputSliderFloat(string label, float v, float v_min = 0, float v_max = 0, string format = "%.3f", float power = 1)
    {
        // Returns the clamped result of the ref overload below.
        InputSliderFloat(label, ref v, v_min, v_max, format, power);
        return v;
    }
    public static void InputSliderFloat(string label, ref float v, float v_min = 0, float v_max = 0, string format = "%.3f", float power = 1)
    {
        StartItem(label);
        float v_old = v;
        ImGui.SliderFloat((forceRightSideLabel ? "" : "##hidelabel_") + label, ref v_old, v_min, v_max, format, power);
        // Clamps the same way as InputSliderInt. For example, with bounds 0 to 1, a typed 3 is
        // stored as 1.
        v = Mathf.Clamp(v_old, v_min, v_max);
        EndItem();
    }

    public static Vector3 SliderFloat3(string label, Vector3 value, float vMin, float vMax, string format = "%.3f", float power = 1)
    {
        StartItem(label);
        ImGui.SliderFloat3((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, vMin, vMax, format, power);
        EndItem();
        // Each component is clamped separately. For example, bounds 0 to 1 turn (2, -1, 0.5) into
        // (1, 0, 0.5).
        return new Vector3(Mathf.Clamp(value.x, vMin, vMax), Mathf.Clamp(value.y, vMin, vMax), Mathf.Clamp(value.z, vMin, vMax));
    }

    public static void InputDragFloat(string label, ref float v, float v_speed = 1, float v_min = 0, float v_max = 0, string format = "%.3f", float power = 1)
    {
        StartItem(label);
        // Unlike the sliders, the dragged value is passed back without clamping here.
        ImGui.DragFloat((forceRightSideLabel ? "" : "##hidelabel_") + label, ref v, v_speed, v_min, v_max, format, power);
        EndItem();
    }



    public static Color InputColorPicker4(string label, Color col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None)
    {
        Color ret = col;
        InputColorPicker4(label, ref ret, flags);
        return ret;
    }

    public static void InputColorPicker4(string label, ref Color col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None)
    {
        StartItem(label);
        ImGui.PushItemWidth(-1);
        // NoInputs, NoSidePreview and AlphaPreviewHalf are always added to the caller's flags, so
        // only a swatch is drawn. The width of -1 lets it fill the row.
        ImGui.ColorEdit4((forceRightSideLabel ? "" : "##hidelabel_") + label, ref col, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.NoSidePreview | flags | ImGuiColorEditFlags.AlphaPreviewHalf);
        ImGui.PopItemWidth();
        EndItem();
    }

    public static int InputCombo(string label, string[] names, int value, bool writeIndex = false, int[] ignore = null)
    {
        StartItem(label);
        // Index-based combo. The returned index may differ from the one passed in, because
        // StartCombo clamps it into range.
        value = StartCombo((forceRightSideLabel ? "" : "##hidelabel_") + label, names, value, ImGuiComboFlags.None, writeIndex, ignore);
        EndItem();
        return value;
    }

    public static string InputCombo(string label, string[] names, string value, bool writeIndex = false, int[] ignore = null)
    {
        StartItem(label);
        // String combo whose value can also be typed freely, so the result need not be one of
        // names.
        value = StartCombo((forceRightSideLabel ? "" : "##hidelabel_") + label, names, value, ImGuiComboFlags.None, writeIndex, ignore);
        EndItem();
        return value;
    }

    public static int StartCombo(string label, string[] names, int value, ImGuiComboFlags flags = ImGuiComboFlags.None, bool writeIndex = false, int[] ignore = null)
    {
        // Out-of-range indices are clamped before the preview is read. For example, with three
        // names, 5 becomes 2 and -4 becomes 0.
        if (value < 0)
        {
            value = 0;
        }
        else if (names != null && value >= names.Length)
        {
            value = names.Length - 1;
        }
        // A null or empty names array shows "Empty List" and lists nothing.
        bool noItems = (names == null || names.Length == 0);
        string preview = noItems ? "Empty List" : names[value];
        if (ImGui.BeginCombo(label, preview, flags))
        {
            if (!noItems)
                for (int i = 0; i < names.Length; i++)
                {
                    // Empty names are skipped, so callers can leave gaps while indices keep their
                    // meaning.
                    if (names[i] == "")
                        continue;

                    // Here ignore holds indices into names, not values.
                    if (ignore != null && ignore.Contains(i))
                        continue;

                    bool isSelected = value == i;
                    // Selectable flips isSelected when clicked. Clicking another entry sets value
                    // to its index, and writeIndex prefixes each entry with "i: ".
                    ImGui.Selectable((writeIndex ? $"{i}: " : "") + $"{names[i]}", ref isSelected);
                    if (isSelected)
                    {
                        value = i;
                    }
                }
            ImGui.EndCombo();
        }

        return value;
    }

    public static string StartCombo(string label, string[] names, string value, ImGuiComboFlags flags = ImGuiComboFlags.None, bool writeIndex = false, int[] ignore = null)
    {
        if (ImGui.BeginCombo(label, value, flags))
        {
            float previewWidth = ImGui.GetWindowContentRegionWidth();
            // An input field at the top of the popup edits value directly. EnterReturnsTrue only
            // affects what the call returns, so the typed text is kept either way.
            ImGui.InputTextField("##", ref value, new Vector2(previewWidth, 0), null, ImGuiInputTextFlags.EnterReturnsTrue);
            ImGui.Separator();
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == "")
                    continue;

                if (ignore != null && ignore.Contains(i))
                    continue;

                // Entries are matched by exact string. Picking one replaces value with that name.
                bool isSelected = value == names[i];
                ImGui.Selectable((writeIndex ? $"{i}: " : "") + $"{names[i]}", ref isSelected);
                if (isSelected)
                {
                    value = names[i];
                }
            }
            ImGui.EndCombo();
        }

        return value;
    }

    public static int StartEnum(string label, Type type, int value, ImGuiComboFlags flags = ImGuiComboFlags.None, int[] ignore = null, string[] names = null)
    {
        string enumStr = "";
        if (names == null)
        {
            // Without names, the preview comes from Enum.GetName. A value with no defined name
            // gives null, which AddSpacesToSentence turns into an empty preview.
            enumStr = Enum.GetName(type, value);
        }
        else
        {
            // With custom names, the value itself is used as an index into names, so the enum
            // values must run 0, 1, 2 and so on for the preview to match.
            enumStr = names[value];
        }
        string preview = AddSpacesToSentence(enumStr, true);
        if (ImGui.BeginCombo(label, preview, flags))
        {
            if (names == null)
            {
                names = Enum.GetNames(type);
            }
            var values = Enum.GetValues(type);
            for (int i = 0; i < names.Length; i++)
            {
                // names[i] is paired with the i-th enum value, and ignore holds enum values here,
                // unlike StartCombo where it holds indices.
                int val = (int)values.GetValue(i);
                if (ignore != null && ignore.Contains(val)) continue;
                // The spaced names are written back into names, which is the caller's array when
                // one was passed.
                names[i] = AddSpacesToSentence(names[i], true);
                bool isSelected = value == val;
                ImGui.Selectable(names[i], ref isSelected);
                if (isSelected)
                {
                    value = val;
                }
            }
            ImGui.EndCombo();
        }

        return value;
    }

    public static int StartHorizontalRadioButton(string label, int curValue, int[] values, string[] names)
    {
        // Draws one 32 x 32 button per name on a single row, with the chosen one in the active
        // colours. Clicking a button returns its value.
        for (int i = 0; i < names.Length; i++)
        {
            int val = values[i];
            bool isSelected = curValue == val;
            if (curValue == val)
            {
                ImGui.PushStyleColor(ImGuiCol.Button, ButtonActiveCol);
                ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ButtonActiveHoverCol);
            }
            if (ImGui.Button(names[i], new Vector2(32, 32)))
            {
                curValue = val;
            }
            if (i + 1 < names.Length)
            {
                ImGui.SameLine();
            }
            // isSelected was recorded before the click, so the pop matches the push even when the
            // click changes curValue.
            if (isSelected)
            {
                ImGui.PopStyleColor(2);
            }
        }
        return curValue;
    }

    public static int StartHorizontalFlagsRadioButton(string label, int curFlagValue, int[] flags, string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            int val = flags[i];
            // A button shows as active when any of its bits is set in the current value.
            bool isSelected = (curFlagValue & val) != 0;
            if (isSelected)
            {
                ImGui.PushStyleColor(ImGuiCol.Button, ButtonActiveCol);
                ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ButtonActiveHoverCol);
            }
            if (ImGui.Button(names[i], new Vector2(32, 32)))
            {
                if (isSelected)
                {
                    // A click toggles that button's bits. For example, current value 5 with a
                    // button value of 4 gives 1, and clicking again gives 5.
                    curFlagValue &= ~val;
                }
                else
                {
                    curFlagValue |= val;
                }
            }
            if (i + 1 < names.Length)
            {
                ImGui.SameLine();
            }
            if (isSelected)
            {
                ImGui.PopStyleColor(2);
            }
        }
        return curFlagValue;
    }

    /// <summary>
    /// Inserts a space before an uppercase letter that follows a lowercase letter or other
    /// non-space character. With preserveAcronyms it also splits before the last capital of an
    /// acronym that is followed by lowercase. Example: "AddScore" becomes "Add Score", and
    /// "HTTPServer" becomes "HTTP Server". Null or whitespace gives an empty string.
    /// </summary>
    private static string AddSpacesToSentence(string text, bool preserveAcronyms)
    {
        if (string.IsNullOrWhiteSpace(text))
            return string.Empty;
        StringBuilder newText = new StringBuilder(text.Length * 2);
        newText.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            if (char.IsUpper(text[i]))
                if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) ||
                    (preserveAcronyms && char.IsUpper(text[i - 1]) &&
                     i < text.Length - 1 && !char.IsUpper(text[i + 1])))
                    newText.Append(' ');
            newText.Append(text[i]);
        }
        return newText.ToString();
    }


    public static int InputEnum(string label, Type type, int value, bool hideLabel = false, int[] ignore = null, string[] names = null)
    {
        StartItem(label);
        // hideLabel adds "##hidelabel_" when forceRightSideLabel is off, so only the label drawn
        // by StartItem shows.
        value = StartEnum((forceRightSideLabel ? "" : hideLabel ? "##hidelabel_" : "") + label, type, value, ImGuiComboFlags.None, ignore, names);
        EndItem();
        return value;
    }

    public static int InputHorizontalRadioButton(string label, int curValue, int[] values, string[] names)
    {
        StartItem(label);
        bool hideLabel = false;
        // hideLabel is always false here, so the label passes through unchanged whatever the
        // setting.
        curValue = StartHorizontalRadioButton((forceRightSideLabel ? "" : hideLabel ? "##hidelabel_" : "") + label, curValue, values, names);
        EndItem();
        return curValue;
    }

    public static int InputHorizontalFlagsRadioButton(string label, int curFlagsValue, int[] flags, string[] names)
    {
        StartItem(label);
        bool hideLabel = false;
        curFlagsValue = StartHorizontalFlagsRadioButton((forceRightSideLabel ? "" : hideLabel ? "##hidelabel_" : "") + label, curFlagsValue, flags, names);
        EndItem();
        return curFlagsValue;
    }


    public static int StartFlags(string label, string[] names, int value, bool hideAll = false, bool hideNothing = false)
    {
        StartItem(label);
        // values[0] stays 0 and values[i] is 1 << i for the rest. For example, three names give
        // {0, 2, 4, 8}, and the Array overload pairs names[i] with values[i].
        int[] values = new int[names.Length + 1];
        for (int i = 1; i < values.Length; i++)
        {
            values[i] = 1 << i;
        }
        value = StartFlags(label, names, values, value);
        EndItem();
        return value;
    }

    /// <summary>
    /// Flags combo. The preview shows All, Nothing, the single set flag's name, or "Multiple Flags
    /// ..." when more than one bit is set. Inside the popup each name is a checkbox-like entry, and
    /// All and Nothing are shortcuts unless hidden. hideFlags, indexed like names, hides single
    /// entries.
    /// </summary>
    public static int StartFlags(string label, string[] names, Array values, int value, bool hideAll = false, bool hideNothing = false, bool[] hideFlags = null)
    {
        string valueName = "None";
        int allValue = 0;
        for (int i = 0; i < values.Length; i++)
        {
            // allValue is the OR of every listed value. Only a value equal to it is shown as All.
            allValue |= (int)values.GetValue(i);
        }
        bool isAll = (value == allValue);
        bool isNothing = (value == 0);
        if (isAll)
        {
            valueName = "All";
        }
        else if (isNothing)
        {
            valueName = "Nothing";
        }
        else if ((value & (value - 1)) != 0)
        {
            valueName = "Multiple Flags ...";
        }
        else
        {
            // The name comes from the index of the lowest set bit. This works when names[k]
            // belongs to bit k, as for enums whose flags are 1, 2, 4 and so on.
            int flagIndex = GetBitFlagIndex(value);
            if (flagIndex < names.Length)
            {
                valueName = names[flagIndex];
            }
        }
        if (ImGui.BeginCombo((forceRightSideLabel ? "" : "##hidelabel_") + label, valueName, ImGuiComboFlags.None))
        {
            // Clicking All sets every listed bit, and clicking Nothing sets value to 0.
            if (!hideAll && DoFlagButton("All", ref isAll))
            {
                value = allValue;
            }

            if (!hideNothing && DoFlagButton("Nothing", ref isNothing))
            {
                value = 0;
            }

            for (int i = 0; i < names.Length; i++)
            {
                if (hideFlags != null && hideFlags[i]) continue;
                int curFlag = (int)values.GetValue(i);
                bool flagValue = false;
                // A non-zero flag is checked when any of its bits is set. A zero-valued entry,
                // such as a None member, is checked only while value is 0.
                if (curFlag != 0)
                {
                    flagValue = (value & curFlag) != 0;
                }
                else
                {
                    flagValue = (value == 0);
                }
                // The entry's checked state is applied to value each frame. For example, with
                // value 3, unticking flag 2 leaves 1. Selecting a zero-valued entry clears every
                // bit.
                DoFlagButton(names[i], ref flagValue);
                if (curFlag != 0)
                {
                    if (flagValue)
                    {
                        value |= curFlag;
                    }
                    else
                    {
                        value &= ~curFlag;
                    }
                }
                else if (flagValue)
                {
                    value = 0;
                }
            }
            ImGui.EndCombo();
        }
        return value;
    }

    private static bool DoFlagButton(string name, ref bool bitValue)
    {
        // DontClosePopups keeps the combo open, so several flags can be toggled in one visit. The
        // checked and unchecked states use two different glyphs.
        return ImGui.Selectable((bitValue ? "\uF14A" : "\uF0C8") + " " + name, ref bitValue, ImGuiSelectableFlags.DontClosePopups);
    }

    public static int InputFlags(string label, Type type, int value)
    {
        StartItem(label);
        string[] names = Enum.GetNames(type);
        Array values = Enum.GetValues(type);
        // Names and values both come from the enum, so they line up by index.
        value = StartFlags(label, names, values, value);
        EndItem();
        return value;
    }

    public static int InputFlags(string label, Type type, int value, bool hideAll = false, bool hideNothing = false, bool[] hideFlags = null)
    {
        StartItem(label);
        Array values = Enum.GetValues(type);
        string[] names = Enum.GetNames(type);
        value = StartFlags(label, names, values, value, hideAll, hideNothing, hideFlags);
        EndItem();
        return value;
    }

    /// <summary>
    /// Custom display names are paired by index with the enum's values, so names must follow the
    /// enum's declaration order.
    /// </summary>
    public static int InputFlags(string label, Type type, int value, string[] names, bool hideAll = false, bool hideNothing = false, bool[] hideFlags = null)
    {
        StartItem(label);
        Array values = Enum.GetValues(type);
        value = StartFlags(label, names, values, value, hideAll, hideNothing, hideFlags);
        EndItem();
        return value;
    }

    public static void InputVec2(string label, ref Vector2 value, bool isDisabled = false)
    {
        StartItem(label);
        // isDisabled makes the field read-only instead of greying it out.
        ImGui.InputFloat2((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, "%.3f", isDisabled ? ImGuiInputTextFlags.ReadOnly : ImGuiInputTextFlags.None);
        EndItem();
    }

    public static void InputVec3(string label, ref Vector3 value)
    {
        StartItem(label);
        ImGui.InputFloat3((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, "%.3f", ImGuiInputTextFlags.None);
        EndItem();
    }

    /// <summary>
    /// Edits the raw x, y, z and w components as a Vector4. No normalisation is applied here.
    /// </summary>
    public static void InputQuaternion(string label, ref Quaternion value)
    {
        Vector4 vec4 = new Vector4(value.x, value.y, value.z, value.w);
        InputVec4(label, ref vec4);
        value.x = vec4.x;
        value.y = vec4.y;
        value.z = vec4.z;
        value.w = vec4.w;
    }

    public static Vector4 InputVec4(string label, Vector4 value)
    {
        Vector4 ret = value;
        InputVec4(label, ref ret);
        return ret;
    }

    public static void InputVec4(string label, ref Vector4 value)
    {
        StartItem(label);
        ImGui.InputFloat4((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value, "%.3f", ImGuiInputTextFlags.None);
        EndItem();
    }

    public static bool InputBool(string label, bool value, bool disabled = false)
    {
        bool ret = value;
        InputBool(label, ref ret, disabled);
        return ret;
    }

    /// <summary>
    /// When disabled, the checkbox is drawn on a copy at half alpha, so the caller's value never
    /// changes.
    /// </summary>
    public static void InputBool(string label, ref bool value, bool disabled = false)
    {
        StartItem(label);
        if (!disabled)
        {
            ImGui.Checkbox((forceRightSideLabel ? "" : "##hidelabel_") + label, ref value);
        }
        else
        {
            bool val = value;
            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
            ImGui.SetStyleAlpha(0.5f);
            ImGui.Checkbox((forceRightSideLabel ? "" : "##hidelabel_") + label, ref val);
            ImGui.PopItemFlag();
            ImGui.SetStyleAlpha(1.0f);
        }
        EndItem();
    }

    /// <summary>
    /// Shows the data type as a full-width, left-aligned button and returns true on the frame it is
    /// clicked, leaving it to the caller to open a chooser.
    /// </summary>
    public static bool InputDataType(string name, BaseDataType dataType)
    {
        bool dataTypeBtn = false;
        StartItem("Type");
        string dataTypeName = dataType == null ? "\uF111 Null" : $"{dataType.IconString} {dataType.simpleTypeName}";
        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.FrameBg));
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0.0f, 0.5f));
        if (ImGui.Button(dataTypeName, new Vector2(-1, 0)))
        {
            dataTypeBtn = true;
        }

        ImGui.PopStyleVar(1);
        ImGui.PopStyleColor(1);
        return dataTypeBtn;
    }


    /// <summary>
    /// Per-field state for the wrapped multiline editor, keyed by the label's ImGui ID: whether to
    /// open the input next frame, and whether it was being edited last frame.
    /// </summary>
    static private Dictionary<int, bool> m_shouldShowMultilineTextInputNextFrame = new Dictionary<int, bool>();
    static private Dictionary<int, bool> m_multilineTextWasBeingEditedLastFrame = new Dictionary<int, bool>();

    /// <summary>
    /// Wrapped mode shows the text as wrapped read-only text in a bordered child with an invisible
    /// button on top. A click opens a focused text field on the next frame, and that field stays
    /// until it stops being active, then the wrapped display returns. Unwrapped mode always shows
    /// the text field.
    /// </summary>
    public static void InputTextMultiline(string label, ref string value, string hint, Vector2 size, bool wrapped = true)
    {
        StartItem(label);
        if (wrapped)
        {
            int labelID = ImGui.GetIDInt( label );
            if (!m_shouldShowMultilineTextInputNextFrame.ContainsKey(labelID))
            {
                ImGui.GetIDInt(label);
                m_shouldShowMultilineTextInputNextFrame[labelID] = false;
            }
            if (!m_multilineTextWasBeingEditedLastFrame.ContainsKey(labelID))
            {
                m_multilineTextWasBeingEditedLastFrame[labelID] = false;
            }

            // A width of 0 is turned into -1, so the box fills the row.
            if (size.x == 0)
            {
                size.x = -1;
            }

            bool invisibleButtonClicked = false;
            Vector2 cursorPos = Vector2.zero;
            // Read-only display is drawn only when the field is neither being edited nor about to
            // be opened.
            if (!m_multilineTextWasBeingEditedLastFrame[labelID] && !m_shouldShowMultilineTextInputNextFrame[labelID])
            {
                ImGui.PushStyleColor( ImGuiCol.ChildBg, new Color( 0.25f, 0.25f, 0.25f, 1.0f ) );
                ImGui.PushStyleColor( ImGuiCol.Border, new Color( 0.5f, 0.5f, 0.5f, 1.0f ) );
                ImGui.PushStyleVar(ImGuiStyleVar.ChildRounding, 4);
                ImGui.BeginChild(label + "textWrappedChild", size);

                ImGui.ImGuiGetCursorPos( out cursorPos );
                ImGui.ImGuiSetCursorPos( cursorPos + ImGui.GetStyleVec2( ImGuiStyleVar.FramePadding ) );
                ImGui.TextWrapped(value);
                ImGui.ImGuiSetCursorPos( cursorPos );

                // The invisible button covers the taller of the requested box height and the
                // wrapped text, minus half the vertical frame padding, so a click anywhere on the
                // text registers.
                float invisibleButtonHeight = ImGui.GetItemRectMax().y - ImGui.GetItemRectMin().y;
                invisibleButtonClicked = ImGui.InvisibleButton(label + "invisButton", new Vector2(-1, Mathf.Max( size.y, invisibleButtonHeight ) - ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).y/2));
                ImGui.EndChild();
                ImGui.PopStyleVar(1);
                ImGui.PopStyleColor(2);
            }

            if (m_multilineTextWasBeingEditedLastFrame[labelID])
            {
                ImGui.InputTextField((forceRightSideLabel ? "" : "##") + label, ref value, size, hint);
                // Editing continues while the field stays active. Once it loses focus, the next
                // frame shows the wrapped text again.
                m_multilineTextWasBeingEditedLastFrame[labelID] = ImGui.IsItemActive();
            }

            if (m_shouldShowMultilineTextInputNextFrame[labelID])
            {
                // Focus is given on the frame the field appears, and the field is marked as being
                // edited.
                ImGui.SetKeyboardFocusHere(0);
                ImGui.InputTextField((forceRightSideLabel ? "" : "##") + label, ref value, size, hint);

                m_multilineTextWasBeingEditedLastFrame[labelID] = true;
                m_shouldShowMultilineTextInputNextFrame[labelID] = false;
            }

            // A click only takes effect on the next frame, so the frame of the click still shows
            // the wrapped text.
            if (invisibleButtonClicked && !m_multilineTextWasBeingEditedLastFrame[labelID])
            {
                m_shouldShowMultilineTextInputNextFrame[labelID] = true;
            }
        }
        else
        {
            ImGui.InputTextField((forceRightSideLabel ? "" : "##") + label, ref value, size, hint);
        }


        EndItem();
    }

    public static bool InputText(string label, ref string value, string hint, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None)
    {
        StartItem(label);
        // Always hides ImGui's label, whatever forceRightSideLabel says. It returns the text
        // field's result.
        bool ret = ImGui.InputTextField("##hidelabel_" + label, ref value, hint, flags);
        EndItem();
        return ret;
    }

    public static bool InputTextForced(string label, ref string value, string hint, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None, bool forceWidth = false)
    {
        // forceWidth puts the field at column minTextSize with a width of 100 and ends forced mode
        // afterwards. StartItem's forced branch does not read the group key opened here.
        if (forceWidth)
        {
            StartLabelAlign(value);
            StartForceItemWidth(100);
        }
        StartItem(label);
        bool ret = ImGui.InputTextField("##hidelabel_" + label, ref value, hint, flags);
        EndItem();
        if (forceWidth)
        {
            EndForceItemWidth();
        }
        return ret;
    }

    public static bool InputScalarUlong(string label, ref ulong value, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None)
    {
        StartItem(label);
        // Edits a 64-bit unsigned value. The label is hidden behind "##", and the flags argument
        // is not passed to InputScalar.
        bool ret = ImGui.InputScalar("##" + label, ImGuiDataType.U64, ref value, 0, 0, null, ImGuiInputTextFlags.None);
        EndItem();
        return ret;
    }

    public static void Text(string label, string text, bool setColor = false, Color col = new Color())
    {
        // Read-only text in the value column, with an optional colour that is popped right after.
        StartItem(label);
        if (setColor) ImGui.PushStyleColor(ImGuiCol.Text, col);
        ImGui.Text(text);
        if (setColor) ImGui.PopStyleColor(1);
        EndItem();
    }

    public static void Selectable(string label, Color color)
    {
        bool check = false;
        StartItem(label);
        ImGui.PushStyleColor(ImGuiCol.Button, color);
        ImGui.Selectable("", ref check);
        ImGui.PopStyleColor(1);

        EndItem();
    }

    /// <summary>
    /// Returns the index of the lowest set bit, or 0 when no bit is set. For example, 8 gives 3 and
    /// 12 gives 2.
    /// </summary>
    private static int GetBitFlagIndex(int val)
    {
        if (val == 0)
        {
            return 0;
        }
        for (int i = 0; i < 32; i++)
        {
            if ((val & (1 << i)) != 0)
            {
                return i;
            }
        }
        return 0;
    }
    public static void DrawWikiURLButton(Type type, Vector2 position, string buttonText, float offset = 48f)
    {
        DrawWikiURLButton(GetWikiUrlFromType(type), position, buttonText, offset);
    }
    /// <summary>
    /// Places a small transparent button at position, shifted right by the content width minus
    /// offset. A click opens wikiUrl in the Steam overlay. The button is skipped when the window is
    /// 100 px or narrower or the URL is empty, and the cursor is restored afterwards so the
    /// surrounding layout does not move.
    /// </summary>
    public static void DrawWikiURLButton(string wikiUrl, Vector2 position, string buttonText, float offset = 48f)
    {
        Vector2 initPos = ImGui.GetCursorPos();
        float buttonOffset = offset;
        float width = ImGui.GetWindowContentRegionWidth();
        Vector2 pos = position + Vector2.right * (width - buttonOffset);

        if (ImGui.GetWindowWidth() > 100 && wikiUrl != "")
        {
            ImGui.PushStyleColor(ImGuiCol.Button, new Color( 0, 0, 0, 0 ) );
            ImGui.PushStyleVar( ImGuiStyleVar.FrameBorderSize, 0 );
            ImGui.ImGuiSetCursorPos( pos );
            // SetItemAllowOverlap lets the button sit on top of items already drawn in that place.
            ImGui.SetItemAllowOverlap();
            if ( ImGui.Button( "\uF518" + buttonText, new Vector2( 28, 24 ) ) )
            {
                SteamFriends.ActivateGameOverlayToWebPage( wikiUrl, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default );
            }
            ImGui.PopStyleVar( 1 );
            ImGui.PopStyleColor( 1 );

            if ( ImGui.IsItemHovered( ImGuiHoveredFlags.None ) )
            {
                ImGui.BeginTooltip();
                ImGui.PushTextWrapPos( ImGui.GetFontSize() * 35.0f );
                ImGui.TextUnformatted( "Open wiki page" );
                ImGui.PopTextWrapPos();
                ImGui.EndTooltip();
            }
            
        }
        ImGui.ImGuiSetCursorPos(initPos);
    }

    private static string GetWikiUrlFromType(Type type)
    {
        // Reads only an attribute declared on the type itself, without inheritance. A type without
        // it gives an empty URL, which hides the button.
        object[] attributes = type.GetCustomAttributes( typeof( ModWikiPageURL ), false );
        if (attributes.Length > 0)
        {
            return ((ModWikiPageURL)attributes[0]).url;
        }
        return "";
    }
}
