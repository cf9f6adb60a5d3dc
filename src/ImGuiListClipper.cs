/*
 * Gives the clipper's fields fixed byte offsets so that ImGui can fill and read the struct when it
 * is passed by reference.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct ImGuiListClipper
{
    [FieldOffset(0)]
    public int displayStart;
    [FieldOffset(4)]
    public int displayEnd;

    [FieldOffset(8)]
    public int itemCount;

    [FieldOffset(12)]
    public float itemsHeight;

    [FieldOffset(16)]
    public float startPosY;


    /// <summary>
    /// Zeroes every field, then passes the struct by reference to ImGui.ListClipperBegin with the
    /// given count and height.
    /// </summary>
    public ImGuiListClipper(int items_count = -1, float items_height = -1.0f)
    {
        displayStart = displayEnd = 0;
        itemCount = 0;
        itemsHeight = startPosY = 0.0f;
        ImGui.ListClipperBegin(ref this, items_count, items_height);
    }
}
