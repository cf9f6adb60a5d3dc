/*
 * Asset describing one achievement: its string and numeric ids, localization term keys for its
 * name and description, and an icon.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "Achievement", menuName = "Achievement", order = 0)]
public class AchievementData : ScriptableObject{
    public string Id;
    public int NumericId;
    public string NameLocalizationTerm;
    public string DescriptionLocalizationTerm;
    public Sprite Icon;
}
