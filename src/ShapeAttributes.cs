/// <summary>
/// Explicit layout with two ints at byte offsets 0 and 4, so the struct occupies eight bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
public struct ShapeAttributes{
[System.Runtime.InteropServices.FieldOffset(0)]
public int numIndices;
[System.Runtime.InteropServices.FieldOffset(4)]
public int numMatIDs;
}
