/*
 * Cosmetic asset for a hat prefab named by string and placed on a bone, which is the head by
 * default.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CharacterHat", menuName = "Cosmetic/Create Hat", order = 1)]
public class CharacterHatCosmetic : CharacterCosmetic
{
    [Header("Hat Prefab")]
    public string prefabName;
    public Vector3 position;
    public Vector3 rotation;

    [Header("Placement")]
    public PlayerBone bone = PlayerBone.Head;
    /// <summary>
    /// The default scale is 100 on each axis.
    /// </summary>
    public Vector3 scale = new Vector3(100, 100, 100);
}
