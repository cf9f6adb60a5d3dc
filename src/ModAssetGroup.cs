using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Basic ModAsset archetype. 
/// Every archetype should extend from this class, and implement the virtual methods.
/// </summary>
public class ModAssetGroup : MonoBehaviour
{
    /// <summary>
    /// Order matters: specific prefixes come before the bare "SM_", otherwise "SM_" would strip
    /// first and leave e.g. "Prop_" behind.
    /// </summary>
    private static readonly string[] prefixesToRemove = new[]
    {
        "SM_Prop_",
        "SM_Bld_",
        "SM_Env_",
        "SM_Item_",
        "SM_Wep_",
        "SM_Veh",
        "SM_Generic",
        "SM_"
    };

    /// <summary>
    /// The group name this Archetype belongs to.
    /// </summary>
    [SerializeField]
    protected string m_modGroupName = "Default";
    public string GroupName => m_modGroupName;

    /// <summary>
    /// Primitive type that all assets inside this group use.
    /// </summary>
    public virtual System.Type TargetType => null;

    /// <summary>
    /// Returns all the ModAssets that this Archetype generates.
    /// </summary>
    /// <returns></returns>
    public virtual List<ModAsset> GetAssets(ModAssetList assetList) { return null; }

    /// <summary>
    /// Removes common prefixes from object names for prettier names.
    /// </summary>
    protected string GetCleanName(string name)
    {
        string cleanName = name;
        foreach (string prefix in prefixesToRemove)
        {
            // Replace removes every occurrence, not just a leading one, so a prefix inside the
            // name is also removed.
            cleanName = cleanName.Replace(prefix, "");
        }

        // Example: "SM_Prop_Wooden_Crate" becomes "Wooden Crate".
        cleanName = cleanName.Replace("_", " ");

        return cleanName;
    }

    /// <summary>
    /// Return all the active GameObjects directly under this one.
    /// </summary>
    /// <returns></returns>
    protected List<GameObject> GetActiveGameObjects()
    {
        List<GameObject> gameObjects = new List<GameObject>();

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject childGameObject = transform.GetChild(i).gameObject;
            if (childGameObject.activeSelf)
            {
                gameObjects.Add(childGameObject);
            }
        }

        return gameObjects;
    }

    /// <summary>
    /// Gets all the tags in a hierarchy, from child to root.
    /// </summary>
    /// <param name="g"></param>
    /// <returns></returns>
    protected List<string> GetHierarchyTags(GameObject g)
    {
        List<string> tags = new List<string>();
        // Includes inactive parents, and the order runs from the object itself up to the root.
        var assetTags = g.GetComponentsInParent<ModAssetTag>(true);
        foreach (var tag in assetTags)
        {
            tags.Add(tag.ModTag);
        }

        return tags;
    }

    /// <summary>
    /// Gets the file path for an object from its position in the hierarchy.
    /// </summary>
    /// <param name="g"></param>
    /// <returns></returns>
    public static string GetHierarchyPath(GameObject g)
    {
        // The object's own name is excluded; the path covers its parents, each followed by "/".
        Transform currentTransform = g.transform.parent;
        string path = "";
        while (currentTransform != null && currentTransform != currentTransform.root)
        {
            path = currentTransform.name + "/" + path;

            // Stops before adding the root, so for Root/A/B/obj the result is "A/B/".
            if (currentTransform.parent == currentTransform.root)
                break;

            currentTransform = currentTransform.parent;
        }

        return path;
    }
}
