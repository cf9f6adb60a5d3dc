/*
 * Cosmetic asset pairing a skin mesh with its material.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CharacterSkin", menuName = "Cosmetic/Create Skin", order = 1)]
public class CharacterSkinCosmetic : CharacterCosmetic
{
    public Mesh mesh;
    public Material mat;
}
