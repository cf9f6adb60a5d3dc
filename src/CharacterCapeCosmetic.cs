/*
 * Cosmetic asset that holds a cape prefab, created from the Cosmetic menu.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CharacterCape", menuName = "Cosmetic/Create Cape", order = 3)]
public class CharacterCapeCosmetic : CharacterCosmetic
{
    public GameObject Prefab;
}
