using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The menus' prefabs: the unlock shop's listing, the loadout window's inventory item, the standing
/// character of the cosmetic previews, and the blank art of the cosmetics (hats, body extras,
/// capes), each under the key that the cosmetic's data names.
/// </summary>
public static partial class Prefabs
{
    public const string ShopListingKey = "Menus/ShopListing";
    public const string LoadoutInventoryItemKey = "Menus/LoadoutInventoryItem";
    public const string ScoreScreenPlayerKey = "Menus/ScoreScreenPlayer";
    public const string PlayerNameKey = "Menus/PlayerName";
    public const string PlayerNameWorldSpaceKey = "Menus/PlayerNameWorldSpace";

    private static void RegisterMenus()
    {
        foreach (CharacterHatCosmetic hat in Resources.LoadAll<CharacterHatCosmetic>(Scenes.CosmeticsFolder + "Hats"))
        {
            Runtime.RegisterAsset(hat.prefabName, new GameObject(hat.name));
        }
        foreach (CharacterBodyExtraCosmetic bodyExtra in Resources.LoadAll<CharacterBodyExtraCosmetic>(Scenes.CosmeticsFolder + "BodyExtras"))
        {
            Runtime.RegisterAsset(bodyExtra.prefabName, new GameObject(bodyExtra.name));
        }
        foreach (CharacterCapeCosmetic cape in Resources.LoadAll<CharacterCapeCosmetic>(Scenes.CosmeticsFolder + "Capes"))
        {
            Runtime.RegisterAsset(Scenes.CapePrefabFolder + cape.name, new GameObject(cape.name));
        }

        // The shop's listing: its unlock button (with the animator of its prompt) and its texts.
        GameObject listing = Scenes.UIObject("ShopListing", null, typeof(ShopListingUI));
        GameObject unlockButton = Scenes.UIObject("UnlockButton", listing.transform, typeof(Button), typeof(BasicButtonBase), typeof(Animator));
        ShopListingUI shopListing = listing.GetComponent<ShopListingUI>();
        Scenes.SetField(shopListing, "m_unlockButton", unlockButton.GetComponent<BasicButtonBase>());
        Scenes.SetField(shopListing, "m_currencyImage", Scenes.UIObject("CurrencyImage", listing.transform, typeof(Image), typeof(UIGradient)).GetComponent<Image>());
        Scenes.FillChildren(shopListing, "m_purchaseConfirmationWindow");
        Runtime.RegisterAsset(ShopListingKey, listing);

        GameObject inventoryItem = Scenes.UIObject("LoadoutInventoryItem", null, typeof(LoadoutInventoryItemUI));
        Scenes.FillChildren(inventoryItem.GetComponent<LoadoutInventoryItemUI>());
        Runtime.RegisterAsset(LoadoutInventoryItemKey, inventoryItem);

        // The standing character: a skinned body with the bones that cosmetics attach to.
        GameObject player = new GameObject("ScoreScreenPlayer", typeof(ScoreScreenPlayer));
        GameObject body = new GameObject("Character", typeof(SkinnedMeshRenderer), typeof(PlayerAnimation));
        body.transform.SetParent(player.transform, false);
        PlayerAnimation animation = body.GetComponent<PlayerAnimation>();
        animation.skinnedRenderer = body.GetComponent<SkinnedMeshRenderer>();
        animation.skinnedRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        string[] boneNames = System.Enum.GetNames(typeof(PlayerBone));
        Transform[] bones = new Transform[boneNames.Length];
        for (int i = 0; i < bones.Length; i++)
        {
            bones[i] = new GameObject(boneNames[i]).transform;
            bones[i].SetParent(body.transform, false);
        }
        Scenes.SetField(animation, "m_bones", bones);
        Runtime.RegisterAsset(ScoreScreenPlayerKey, player);

        // The name tags, in screen space and in world space.
        foreach (string key in new[] { PlayerNameKey, PlayerNameWorldSpaceKey })
        {
            GameObject nameTag = Scenes.UIObject("PlayerName", null, typeof(CanvasGroup), typeof(UIPlayerName));
            UIPlayerName playerName = nameTag.GetComponent<UIPlayerName>();
            Scenes.SetField(playerName, "m_rectTransform", nameTag.GetComponent<RectTransform>());
            Scenes.SetField(playerName, "m_canvasGroup", nameTag.GetComponent<CanvasGroup>());
            Scenes.SetField(playerName, "m_tagType", key == PlayerNameKey ? UIPlayerNameTagType.ScreenSpace : UIPlayerNameTagType.WorldSpaceWorldSize);
            // A world-space tag's mask material, by the player's slot.
            Scenes.SetField(playerName, "m_worldSpaceMaskMaterials", System.Array.ConvertAll(new int[8], i => new Material(Shader.Find("Standard")) { name = "NameTagMask" }));
            // A mask material per player id, for the world-space tags.
            Material[] masks = new Material[8];
            for (int i = 0; i < masks.Length; i++)
            {
                masks[i] = new Material(Shader.Find("Standard")) { name = "PlayerNameMask" + i };
            }
            Scenes.SetField(playerName, "m_worldSpaceMaskMaterials", masks);
            Scenes.FillChildren(playerName);
            Runtime.RegisterAsset(key, nameTag);
        }
    }
}
