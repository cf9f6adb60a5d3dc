/*
 * Cosmetic asset for an extra prefab, named by string and attached to a bone, which is the hips at
 * unit scale by default.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CharacterBodyExtra", menuName = "Cosmetic/Create Body Extra", order = 1)]
public class CharacterBodyExtraCosmetic : CharacterCosmetic
{
    [Header("Prefab")]
    public string prefabName;
    public Vector3 position;
    public Vector3 rotation;

    [Header("Placement")]
    public PlayerBone bone = PlayerBone.Hips;
    public Vector3 scale = new Vector3(1, 1, 1);
}
