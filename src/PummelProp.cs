/*
 * Pairs a Prop object, held in the base unityObjectAddressable, with a nested PummelMesh that
 * shares the prop's source file. Init, OnDestroy and OnRemove forward to that mesh asset. The
 * inspector shows the mesh's counts and edits its recalculate-normals flag.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class PummelProp : ModAssetExternal
{
    public Prop PropInstance
    {
        get => (Prop)unityObjectAddressable; set => unityObjectAddressable = value;
    }
    /// <summary>
    /// Serialized with the prop and created up front, so Init can forward to it.
    /// </summary>
    [SerializeField]
    private PummelMesh m_meshAsset = new PummelMesh();
    public PummelMesh MeshAsset
    {
        get => m_meshAsset; set => m_meshAsset = value;
    }

    public PummelProp() {

    }

    public override void Init(FileInfo sourceFile)
    {
        base.Init(sourceFile);

        m_meshAsset.Init(sourceFile);
    }

    public override void DrawInspector()
    {
        base.DrawInspector();

        // Reads the Mesh straight from the nested asset.
        ImGui.Text($"Tris: {m_meshAsset.Mesh.triangles.Length}");
        ImGui.Text($"Verts: {m_meshAsset.Mesh.vertexCount}");

        ImGui.Separator();

        m_meshAsset.RecalculateNormals = ModEditorGui.InputBool("Recalculate Normals", m_meshAsset.RecalculateNormals);

    }

    public override void OnDestroy(bool isRunTime)
    {
        // The mesh asset is torn down first, then the Prop object is destroyed.
        m_meshAsset.OnDestroy(isRunTime);
        UnityEngine.Object.Destroy(unityObjectAddressable);
    }
    public override void OnRemove(bool isRunTime)
    {
        // Removes only the nested mesh asset from the editor's current mod.
        EditorSystem.Instance.CurrentMod.RemoveAsset(m_meshAsset);
    }
}
