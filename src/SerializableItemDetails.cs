/*
 * Serializable copy of an item's ItemDetails. ExtractItemDetailsData turns the editor's object
 * references into asset guids. PopulateItemDetailsData resolves those guids back into a texture
 * and prefabs when writing to an ItemDetails, and the plain values are copied as they are in both
 * directions.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableItemDetails
{
    public string ItemNameToken = "Item";
    public string DescriptionToken = "A Mod item";
    public Vector2 IconOffset = Vector2.zero;
    /// <summary>
    /// These defaults hold until data is extracted: a 61 by 61 icon and a held scale of 100 on each
    /// axis.
    /// </summary>
    public Vector2 IconSize = new Vector2(61f, 61f);

    public Vector3 HeldPosition = Vector3.zero;
    public Vector3 HeldRotation = Vector3.zero;
    public Vector3 HeldScale = new Vector3(100f, 100f, 100f);
    public PlayerBone HeldBone = PlayerBone.LeftHand;

    public string PrefabGuid;
    public string ReceivePrefabGuid;
    public string HeldPrefabGuid;

    public string IconTextureGuid;

    public void ExtractItemDetailsData(ItemDetails itemDetails)
    {
        this.ItemNameToken = itemDetails.itemNameToken;
        this.DescriptionToken = itemDetails.descriptionToken;

        this.HeldPosition = itemDetails.heldPosition;
        this.HeldRotation = itemDetails.heldRotation;
        this.HeldScale = itemDetails.heldScale;
        this.HeldBone = itemDetails.heldBone;

        ModAsset iconTexAsset = EditorSystem.Instance.GetAssetWithObject(itemDetails.iconTexture);
        // An icon with no matching editor asset leaves IconTextureGuid null.
        this.IconTextureGuid = iconTexAsset?.guid;
        this.IconOffset = itemDetails.iconOffset;
        this.IconSize = itemDetails.iconSize;

        // The prefabs chosen in the editor are saved by their asset's guid.
        this.PrefabGuid = itemDetails.PummelPrefab != null ? (string)itemDetails.PummelPrefab.guid : itemDetails.prefabGuid;
        // Each prefab falls back to the guid string already on the ItemDetails when no editor
        // asset is assigned.
        this.ReceivePrefabGuid = itemDetails.PummelRecievePrefab != null ? (string)itemDetails.PummelRecievePrefab.guid : itemDetails.recievePrefabGuid;
        this.HeldPrefabGuid = itemDetails.PummelHeldPrefab != null ? (string)itemDetails.PummelHeldPrefab.guid : itemDetails.heldPrefabGuid;
    }

    public void PopulateItemDetailsData(ItemDetails itemDetails)
    {
        itemDetails.itemNameToken = ItemNameToken;
        itemDetails.descriptionToken = DescriptionToken;

        itemDetails.heldPosition = HeldPosition;
        itemDetails.heldRotation = HeldRotation;
        itemDetails.heldScale = HeldScale;
        itemDetails.heldBone = HeldBone;

        // An unknown guid sets iconTexture to null.
        var iconTexAsset = WorkshopController.Instance.GetAssetWithGuid(this.IconTextureGuid);
        itemDetails.iconTexture = iconTexAsset == null ? null : (Texture2D)iconTexAsset.unityObjectAddressable;
        
        itemDetails.iconOffset = IconOffset;
        itemDetails.iconSize = this.IconSize;
        
        // The guid strings are stored alongside the prefabs loaded below.
        itemDetails.prefabGuid = PrefabGuid;
        itemDetails.recievePrefabGuid = ReceivePrefabGuid;
        itemDetails.heldPrefabGuid = HeldPrefabGuid;

        // Each of the three prefabs is loaded from its own guid, in the order main, receive, held.
        itemDetails.prefab = ModDataReaderWriter.LoadGameObjectFromGUID(PrefabGuid);
        itemDetails.recievePrefab = ModDataReaderWriter.LoadGameObjectFromGUID(ReceivePrefabGuid);
        itemDetails.heldPrefab = ModDataReaderWriter.LoadGameObjectFromGUID(HeldPrefabGuid);
    }
}
