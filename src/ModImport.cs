using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// P/Invoke wrappers over the native model loader. The handle from LoadObjFile is passed back to
/// the getters; every array must be allocated by the caller, sized from the reported attributes.
/// </summary>
public class ModImport
{
    public const string ModImportDLL = "ModEditorPlugin_Release";

    [DllImport(ModImportDLL)]
    public static extern bool LoadObjFile(out IntPtr pObj, string objStr, string materialStr, out ObjAttributes attributes);

    [DllImport(ModImportDLL)]
    public static extern void GetObjAttributes(IntPtr pObj, Vector3[] vertices, Vector3[] normals, Vector2[] texCoords);

    [DllImport(ModImportDLL)]
    public static extern void GetShapeAttributes(IntPtr pObj, int shapeIndex, out ShapeAttributes attributes);

    [DllImport(ModImportDLL)]
    public static extern void GetShapeData(IntPtr pObj, int shapeIndex, TinyObjIndex[] indices, int[] matIDs);
}
