/*
 * Converts an OBJ file, plus a same-named .mtl file beside it if present, into a Unity Mesh and a
 * Prop wrapped in a PummelProp asset. ModImport parses the text and fills flat position, normal
 * and texture-coordinate arrays, then per-shape index and material ID arrays. GetOrCreateVertex
 * turns each corner's index triple into one output vertex, reusing it when the triple repeats, and
 * GetSubMesh groups triangles by material ID. The pooled lists and temp arrays are instance fields
 * shared by Load and these helpers, so they hold valid data only during one Load call.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

public class PummelOBJImporter : PummelAssetImporter
{
    readonly System.Collections.Generic.List<Vector3> vertices = new System.Collections.Generic.List<Vector3>();
    readonly System.Collections.Generic.List<Vector3> normals = new System.Collections.Generic.List<Vector3>();
    readonly System.Collections.Generic.List<Vector2> texCoords = new System.Collections.Generic.List<Vector2>();
    /// <summary>
    /// Triangle index lists keyed by material ID; each list becomes one submesh.
    /// </summary>
    readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> subMeshes = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
    /// <summary>
    /// Maps a (vertex, normal, texcoord) index triple to the output vertex made for it.
    /// </summary>
    readonly System.Collections.Generic.Dictionary<Tuple<int, int, int>, int> vertMap = new System.Collections.Generic.Dictionary<Tuple<int, int, int>, int>();

    Vector3[] tempVertices;
    Vector3[] tempNormals;
    Vector2[] tempTexCoords;
    TinyObjIndex[] tempIndices;
    int[] tempMatIDs;

    /// <summary>
    /// Shared by all importer instances and looked up once, on the first Load.
    /// </summary>
    static Shader m_standardShader;
    
    /// <summary>
    /// True when the mod was created at version 1 or later; the editor's current mod takes
    /// priority, and with no mod or no mod settings the correction is on.
    /// </summary>
    private bool UseLeftHandCorrection
    {
        get
        {
            if (EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.GetModSettings() != null)
            {
                return EditorSystem.Instance.CurrentMod.GetCreatedVersion() >= 1;
            }

            return m_currentMod == null || m_currentMod.GetModSettings() == null ||
                   m_currentMod.GetCreatedVersion() >= 1;
        }
    }

    public override System.Collections.Generic.List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        if (m_standardShader == null)
        {
            m_standardShader = Shader.Find("Standard");
        }

        string filePath = file.FullName;
        PummelProp pummelProp = TryCreateOrLoadMetaAsset<PummelProp>(file, false, forceNewGuid);
        ModAsset prop = GetModAsset(pummelProp);
        ModAsset meshModAsset = GetModAsset(pummelProp.MeshAsset);
        String fileData2 = File.ReadAllText(filePath, System.Text.Encoding.UTF8);

        string objMaterialData = "";
        // The material file must share the OBJ's name and folder; without it, an empty string is
        // passed as material data.
        string mtlFilePath = file.Directory + "\\" + Path.GetFileNameWithoutExtension(file.FullName) + ".mtl";
        if (File.Exists(mtlFilePath))
        {
            objMaterialData = File.ReadAllText(mtlFilePath, System.Text.Encoding.UTF8);
        }

        if (ModImport.LoadObjFile(out var objHandle, fileData2, objMaterialData, out var attributes) == false)
        {
            UnityEngine.Debug.LogError($"Failed loading obj file : {filePath}");
            return new System.Collections.Generic.List<ModAssetExternal>();
        }

        if (attributes.numVertices < 3)
        {
            UnityEngine.Debug.LogError($"Failed loading obj file, no triangles : {filePath}");
            return new System.Collections.Generic.List<ModAssetExternal>();
        }

        // The counts from ModImport are numbers of floats, so 24 position floats give 8 vertices
        // and 16 UV floats give 8 texture coordinates.
        int vertexCount = attributes.numVertices / 3;
        int normalCount = attributes.numNormals / 3;
        int texCoordCount = attributes.numTexCoords / 2;

        // An attribute with no data keeps a null array, which GetOrCreateVertex reads as absent
        // and skips.
        tempVertices = null;
        tempNormals = null;
        tempTexCoords = null;
        if (attributes.numVertices >= 1)
        {
            tempVertices = new Vector3[vertexCount];
        }

        if (attributes.numNormals >= 1)
        {
            tempNormals = new Vector3[normalCount];
        }

        if (attributes.numTexCoords >= 1)
        {
            tempTexCoords = new Vector2[texCoordCount];
        }

        ModImport.GetObjAttributes(objHandle, tempVertices, tempNormals, tempTexCoords);

        //Pool these lists
        vertices.Clear();
        normals.Clear();
        texCoords.Clear();
        subMeshes.Clear();
        vertMap.Clear();
        
        Mesh mesh;

        for (int i = 0; i < attributes.shapes; i++)
        {
            ShapeAttributes shapeAttributes;
            ModImport.GetShapeAttributes(objHandle, i, out shapeAttributes);

            tempIndices = new TinyObjIndex[shapeAttributes.numIndices];
            tempMatIDs = new int[shapeAttributes.numMatIDs];
            ModImport.GetShapeData(objHandle, i, tempIndices, tempMatIDs);

            // Each material ID belongs to one triangle, whose three corners sit at indices
            // faceIndex*3 to faceIndex*3+2; face 2 reads indices 6, 7 and 8.
            for (int faceIndex = 0; faceIndex < tempMatIDs.Length; faceIndex++)
            {
                int matIndex = tempMatIDs[faceIndex];
                int indexOffset = faceIndex * 3;

                int v0 = GetOrCreateVertex(faceIndex, indexOffset);
                int v1 = GetOrCreateVertex(faceIndex, indexOffset + 1);
                int v2 = GetOrCreateVertex(faceIndex, indexOffset + 2);

                // Any out-of-range index aborts the whole import with an empty list.
                if (v0 == -1 || v1 == -1 || v2 == -1)
                {
                    UnityEngine.Debug.LogError($"Failed loading obj file: {filePath}. Contained invalid data.");
                    return new System.Collections.Generic.List<ModAssetExternal>();
                }

                var subMesh = GetSubMesh(matIndex);
                subMesh.Add(v0);
                subMesh.Add(v1);
                subMesh.Add(v2);
            }
        }

        // An already registered mesh object is cleared and refilled rather than replaced.
        mesh = meshModAsset == null ? new Mesh() : ((Mesh)meshModAsset.unityObjectAddressable);
        mesh.Clear();
        // The mesh switches to 32-bit indices once the vertex count exceeds 65535, for example at
        // 70000 vertices.
        if (vertices.Count > UInt16.MaxValue)
        {
            mesh.indexFormat = IndexFormat.UInt32;
        }
        mesh.hideFlags = HideFlags.HideAndDontSave;
        mesh.SetVertices(vertices);
        mesh.SetNormals(normals);
        mesh.SetUVs(0, texCoords);
        mesh.subMeshCount = subMeshes.Count;
        mesh.name = file.Name;

        int meshSubCount = 0;
        // Submesh numbers follow the dictionary's enumeration order, not the material ID values.
        foreach (var meshMaterial in subMeshes)
        {
            if (UseLeftHandCorrection)
            {
                // Mirroring X in GetOrCreateVertex flips the facing of every triangle, and
                // reversing restores it: [a,b,c,d,e,f] becomes [f,e,d,c,b,a], which reverses each
                // triangle's winding and keeps the groups of three.
                meshMaterial.Value.Reverse();
            }
            
            mesh.SetTriangles(meshMaterial.Value, meshSubCount);
            meshSubCount++;
        }

        // Normals are rebuilt when the file had none, or when the mesh asset asks for it.
        if (normals.Count == 0)
        {
            mesh.RecalculateNormals();
        }
        if (pummelProp.MeshAsset.RecalculateNormals)
        {
            mesh.RecalculateNormals();
        }

        // One Standard material is shared by every submesh slot.
        Material material = new Material(m_standardShader)
        {
            hideFlags = HideFlags.HideAndDontSave
        };

        // This final name, the file name plus "_mat", replaces the one set above.
        mesh.name = file.Name + "_mat";
        Prop newProp = prop == null
            ? (Prop)ScriptableObject.CreateInstance(typeof(Prop))
            : ((Prop)prop.unityObjectAddressable);
        newProp.mesh = mesh;
        newProp.mats = new Material[mesh.subMeshCount];
        for (int i = 0; i < mesh.subMeshCount; i++)
        {
            newProp.mats[i] = material;
        }

        newProp.collectionName = "Props";

        pummelProp.PropInstance = newProp;
        pummelProp.name = Path.GetFileNameWithoutExtension(file.Name);
        pummelProp.assetFolder = "/Props/";
        pummelProp.AddTag("Props");
        pummelProp.CalculateAndSetSizeTag(newProp.mesh.bounds);

        pummelProp.MeshAsset.Mesh = mesh;
        pummelProp.MeshAsset.name = Path.GetFileNameWithoutExtension(file.Name);
        pummelProp.MeshAsset.AddTag("Meshes");

        return new System.Collections.Generic.List<ModAssetExternal>() { (ModAssetExternal)pummelProp };
    }

    /// <summary>
    /// Returns the index list for a material ID, creating and registering an empty one the first
    /// time.
    /// </summary>
    System.Collections.Generic.List<int> GetSubMesh(int matID)
    {
        System.Collections.Generic.List<int> vertexList;
        if (!subMeshes.TryGetValue(matID, out vertexList))
        {
            vertexList = new System.Collections.Generic.List<int>();
            subMeshes.Add(matID, vertexList);

        }

        return vertexList;
    }

    /// <summary>
    /// Returns the output vertex ID for the corner at tempIndices[index], or -1 when any index is
    /// out of range; a new triple appends its attributes and records its ID, while a repeated
    /// triple returns the stored ID.
    /// </summary>
    int GetOrCreateVertex(int faceID, int index)
    {
        if (index < 0 || index >= tempIndices.Length)
            return -1;

        int vIndex = tempIndices[index].vertexIndex;
        int nIndex = tempIndices[index].normalIndex;
        int tIndex = tempIndices[index].texCoordIndex;

        Tuple<int, int, int> key = new Tuple<int, int, int>(vIndex, nIndex, tIndex);
        int vertID;
        if (!vertMap.TryGetValue(key, out vertID))
        {
            if (tempVertices != null && (vIndex < 0 || vIndex >= tempVertices.Length))
                return -1;
            if (tempNormals != null && (nIndex < 0 || nIndex >= tempNormals.Length))
                return -1;

            // The new ID is the position list's current length, so the first new vertex gets 0 and
            // the next gets 1.
            vertID = vertices.Count;
            if (UseLeftHandCorrection)
            {
                if (tempVertices != null)
                {
                    Vector3 v = tempVertices[vIndex];
                    // Negating X moves the OBJ's coordinates into Unity's left-handed space;
                    // normals get the same mirror.
                    v.Scale(new Vector3(-1f, 1f, 1f));
                    vertices.Add(v);
                }

                if (tempNormals != null)
                {
                    Vector3 n = tempNormals[nIndex];
                    n.Scale(new Vector3(-1f, 1f, 1f));
                    normals.Add(n);
                }
            }
            else
            {
                if (tempVertices != null)
                {
                    vertices.Add(tempVertices[vIndex]);
                }

                if (tempNormals != null)
                {
                    normals.Add(tempNormals[nIndex]);
                }
            }

            if (tempTexCoords != null)
            {
                // Texture coordinate indices are checked only when the file has UVs.
                if (tIndex < 0 || tIndex >= tempTexCoords.Length)
                    return -1;
                texCoords.Add(tempTexCoords[tIndex]);
            }

            vertMap.Add(key, vertID);
        }
        return vertID;
    }
}
