/*
 * Cosmetic asset that holds one player colour, created from the Cosmetic menu.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "CharacterColor", menuName = "Cosmetic/Create Player Color", order = 1)]
public class CharacterColorCosmetic : CharacterCosmetic
{
    public PlayerColor Color;
}
