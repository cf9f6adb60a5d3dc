/*
 * Defines the types passed across the native ImGui boundary: flag sets for conditions and widgets,
 * display and mouse state pinned at fixed byte offsets, and the record handed to the text-input
 * callback. The delegates are marked for native calls.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

[Flags]
public enum ImGuiCond {
    None = 0,
    Always = 1,
    Once = 2,
    FirstUseEver = 4,
    Appearing = 8,
}

[Flags]
public enum ImGuiCurveEditFlags {
    None = 0,
    NoLabel = 2,
    NoSidePreview = 4,
    NoSmallPreview = 8,
    NoBorder = 16,
    NoEditor = 32,
}

/// <summary>
/// displaySize takes bytes 0 to 7 (two 4-byte floats), displayFramebufferScale takes 8 to 15 and
/// deltaTime takes 16 to 19. The struct spans 20 bytes whatever the default packing.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct ImGuiDisplayInfo {
    [FieldOffset(0)]
    public Vector2 displaySize;
    [FieldOffset(8)]
    public Vector2 displayFramebufferScale;
    [FieldOffset(16)]
    public float deltaTime;
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void ImGuiDrawCallback(int value);

[Flags]
public enum ImGuiFocusedFlags {
    None = 0,
    ChildWindows = 1,
    RootWindow = 2,
    AnyWindow = 4,
    /// <summary>
    /// RootAndChildWindows is 3, the OR of RootWindow (2) and ChildWindows (1).
    /// </summary>
    RootAndChildWindows = RootWindow | ChildWindows,
}

[Flags]
public enum ImGuiGradientEditFlags {
    None = 0,
    NoLabel = 2,
    NoSidePreview = 4,
    NoSmallPreview = 8,
    NoBorder = 16,
    NoEditor = 32,
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate int ImGuiInputTextCallback(ImGuiInputTextCallbackData data);

/// <summary>
/// With no layout attribute, C# gives this struct sequential layout, so the declared field order
/// fixes its memory order.
/// </summary>
public struct ImGuiInputTextCallbackData {
    public ImGuiInputTextFlags EventFlag;
    public ImGuiInputTextFlags Flags;
    public IntPtr UserData;
    public ushort EventChar;
    public ImGuiKey EventKey;
    public IntPtr Buf;
    public int BufTextLen;
    public int BufSize;
    public bool BufDirty;
    public int CursorPos;
    public int SelectionStart;
    public int SelectionEnd;
}

[Flags]
public enum ImGuiKeyModFlags {
    None = 0,
    Ctrl = 1,
    Shift = 2,
    Alt = 4,
    Super = 8,
}

public enum ImGuiMouseButton {
    Left = 0,
    Right = 1,
    Middle = 2,
    COUNT = 5,
}

/// <summary>
/// mousePos fills bytes 0 to 7 and mouseScrollDelta fills 8 to 11. The three button flags sit at
/// consecutive one-byte offsets 12, 13 and 14.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct ImGuiMouseInfo {
    [FieldOffset(0)]
    public Vector2 mousePos;
    [FieldOffset(8)]
    public float mouseScrollDelta;
    [FieldOffset(12)]
    public bool leftDown;
    [FieldOffset(13)]
    public bool rightDown;
    [FieldOffset(14)]
    public bool middleDown;
}

[Flags]
public enum ImGuiSelectableFlags {
    None = 0,
    DontClosePopups = 1,
    SpanAllColumns = 2,
    AllowDoubleClick = 4,
    Disabled = 8,
    AllowItemOverlap = 16,
}
