using UnityEngine;

/// <summary>
/// The details of one board item: its names, icon, the prefabs used when it is used, received and
/// held, and where it sits in the hand.
/// </summary>
public class ItemDetails : ScriptableObject
{
    public string itemNameToken = "Item";
    public string descriptionToken = "A Mod item";

    public Texture2D iconTexture;
    public Vector2 iconOffset = Vector2.zero;
    public Vector2 iconSize = new Vector2(61f, 61f);

    public Vector3 heldPosition = Vector3.zero;
    public Vector3 heldRotation = Vector3.zero;
    public Vector3 heldScale = new Vector3(100f, 100f, 100f);
    public PlayerBone heldBone = PlayerBone.LeftHand;

    public string prefabGuid;
    public string recievePrefabGuid;
    public string heldPrefabGuid;

    /// <summary>
    /// The prefab spawned when the item is used; its Item component runs the item.
    /// </summary>
    public GameObject prefab;
    public GameObject recievePrefab;
    public GameObject heldPrefab;

    /// <summary>
    /// The mod prefabs chosen in the editor; ItemMod copies their objects into the fields above.
    /// </summary>
    public PummelPrefab PummelPrefab;
    public PummelPrefab PummelRecievePrefab;
    public PummelPrefab PummelHeldPrefab;

    /// <summary>
    /// The name under which the use prefab is spawned over the network.
    /// </summary>
    public string netPrefabName;

    /// <summary>
    /// The built-in item this entry stands for.
    /// </summary>
    public Items enumReference;

    /// <summary>
    /// The slot of this item in the players' inventories (its index in the enabled item list).
    /// </summary>
    public int itemIndex;

    public ulong itemID;
    public bool isWorkshop;
    public string workshopFolder;
    public ulong publishedFileId;

    /// <summary>
    /// Whether the item is switched on for play.
    /// </summary>
    public bool isActive = true;

    public bool GetIsActive()
    {
        return isActive;
    }
}
