using System;
using UnityEngine;
using Xunit;

public class ModImportTests
{
    [Fact]
    public void LoadObjFileHandsBackVerticesNormalsAndFaces()
    {
        string obj = "v 0 0 0\nv 1 0 0\nv 0 1 0\nvn 0 0 1\nvt 0 0\nvt 1 0\nvt 0 1\nf 1/1/1 2/2/1 3/3/1\n";

        // The counts are numbers of floats, not of vertices: 3 vertices × 3 = 9. Faces with no
        // group form a single shape.
        Assert.True(ModImport.LoadObjFile(out IntPtr handle, obj, "", out ObjAttributes attributes));
        Assert.Equal(9, attributes.numVertices);
        Assert.Equal(1, attributes.shapes);

        // The caller sizes the arrays before GetObjAttributes fills them: floats / 3 for positions
        // and normals, floats / 2 for texture coordinates.
        Vector3[] vertices = new Vector3[attributes.numVertices / 3];
        Vector3[] normals = new Vector3[attributes.numNormals / 3];
        Vector2[] texCoords = new Vector2[attributes.numTexCoords / 2];
        ModImport.GetObjAttributes(handle, vertices, normals, texCoords);
        Assert.Equal(new Vector3(1, 0, 0), vertices[1]);
        Assert.Equal(new Vector3(0, 0, 1), normals[0]);
        Assert.Equal(new Vector2(0, 1), texCoords[2]);

        ModImport.GetShapeAttributes(handle, 0, out ShapeAttributes shape);
        TinyObjIndex[] indices = new TinyObjIndex[shape.numIndices];
        int[] materials = new int[shape.numMatIDs];
        ModImport.GetShapeData(handle, 0, indices, materials);
        Assert.Equal(3, indices.Length);
        // OBJ indices start at 1 and come back starting at 0, so "3/3/1" gives a vertex index and
        // texture index of 2.
        Assert.Equal(2, indices[2].vertexIndex);
        Assert.Equal(2, indices[2].texCoordIndex);
    }
}
