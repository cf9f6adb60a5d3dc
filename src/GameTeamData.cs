/*
 * Team asset with a translation key, colour cosmetic and emblem; the ID comes from the cosmetic.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Team", menuName = "Teams/Team Data")]
public class GameTeamData : ScriptableObject {
    public string TeamName;
    public byte TeamID => TeamColor.CosmeticUniqueIdentifier.Id;
    public CharacterColorCosmetic TeamColor;
    public Sprite TeamSprite;
}
