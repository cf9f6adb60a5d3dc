using UnityEngine;

/// <summary>
/// Used for associating specific highlevel tags to game objects in the level.
/// These will check their parents to see which tags are up
/// when the mod is exported.
/// </summary>
public class ModAssetTag : MonoBehaviour
{

    /// <summary>
    /// Tags are collected from the object up through its parents when the mod is exported.
    /// </summary>
    [SerializeField]
    private string m_modTag = "Default";
    public string ModTag => m_modTag;
}
