/// <summary>
/// Explicit layout with three ints at byte offsets 0, 4 and 8, holding channels, samples and
/// frequency.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
public struct WavFileInfo{
[System.Runtime.InteropServices.FieldOffset(0)]
public int channels;
[System.Runtime.InteropServices.FieldOffset(4)]
public int samples;
[System.Runtime.InteropServices.FieldOffset(8)]
public int frequency;
}
