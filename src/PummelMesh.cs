/*
 * Holds a Unity Mesh as a mod asset, together with a serialized flag for recalculating normals,
 * and always reports HideAndDontSave as true.
 */
using System;
using UnityEngine;

[Serializable]
public class PummelMesh : ModAssetExternal
{
    [SerializeField]
    private bool m_recalculateNormals;

    public bool RecalculateNormals
    {
        get => m_recalculateNormals;
        set => m_recalculateNormals = value;
    }

    public Mesh Mesh
    {
        get => (Mesh)unityObjectAddressable;
        set => unityObjectAddressable = value;
    }

    public override bool HideAndDontSave { get => true; }
}
