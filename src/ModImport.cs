using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// P/Invoke wrappers over the native model loader. The handle from LoadObjFile is passed back to
/// the getters; every array must be allocated by the caller, sized from the reported attributes, and
/// is marked [In, Out] so that what the native side writes is copied back.
/// </summary>
public class ModImport
{
    public const string ModImportDLL = "ModEditorPlugin_Release";

    [DllImport(ModImportDLL)]
    public static extern bool LoadObjFile(out IntPtr pObj, string objStr, string materialStr, out ObjAttributes attributes);

    [DllImport(ModImportDLL)]
    public static extern void GetObjAttributes(IntPtr pObj, [In, Out] Vector3[] vertices, [In, Out] Vector3[] normals, [In, Out] Vector2[] texCoords);

    [DllImport(ModImportDLL)]
    public static extern void GetShapeAttributes(IntPtr pObj, int shapeIndex, out ShapeAttributes attributes);

    [DllImport(ModImportDLL)]
    public static extern void GetShapeData(IntPtr pObj, int shapeIndex, [In, Out] TinyObjIndex[] indices, [In, Out] int[] matIDs);
}
