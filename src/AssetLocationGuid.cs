/// <summary>
/// Fixed GUIDs stored in an asset's assetLocation to mark it as internal, external or runtime.
/// </summary>
public static class AssetLocationGuid
{
    public static SerializableGuid Internal = "4dde710c-fa53-4c44-8bcd-99be6ee28513";
    public static SerializableGuid External = "757b15db-4305-4406-b767-1ec002daa769";
    public static SerializableGuid Runtime = "781e4923-2d66-4d60-b01b-a92d2316b7ce";
}
