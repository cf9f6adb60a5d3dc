/// <summary>
/// Explicit layout of four ints at offsets 0, 4, 8 and 12, 16 bytes in total. The first three count
/// floats, not elements.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
public struct ObjAttributes{
[System.Runtime.InteropServices.FieldOffset(0)]
public int numVertices;
[System.Runtime.InteropServices.FieldOffset(4)]
public int numNormals;
[System.Runtime.InteropServices.FieldOffset(8)]
public int numTexCoords;
[System.Runtime.InteropServices.FieldOffset(12)]
public int shapes;
}
