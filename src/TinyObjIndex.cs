/// <summary>
/// Explicit layout with three ints at byte offsets 0, 4 and 8, so the struct is twelve bytes:
/// vertex, normal and texture-coordinate indexes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
public struct TinyObjIndex{
[System.Runtime.InteropServices.FieldOffset(0)]
public int vertexIndex;
[System.Runtime.InteropServices.FieldOffset(4)]
public int normalIndex;
[System.Runtime.InteropServices.FieldOffset(8)]
public int texCoordIndex;
}
