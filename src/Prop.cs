using UnityEngine;

/// <summary>
/// Prop ModAsset class, which is derived from ScriptableObject.
/// ScriptableObjects are UnityEngine.Objects that are designed for
/// storing data, and can be saved in the Asset Database. Basicaly props
/// are just containers that gather all a need info together (view
/// base asset definition on confluence for more info on an asset base is).
/// </summary>
[CreateAssetMenu(fileName = "Prop", menuName = "ModAssets/Prop")]
public class Prop : ScriptableObject
{
    /// <summary>
    /// Mesh definition, collectionName
    /// and material definitions for this Prop.
    ///
    /// **Note** Material properties such as color, albedo, etc
    ///          are stored inside the mats material slot.
    /// </summary>
    public Mesh mesh;
    /// <summary>
    /// One material per submesh slot of the mesh.
    /// </summary>
    public Material[] mats;
    public string collectionName;
}
