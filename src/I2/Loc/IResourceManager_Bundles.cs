namespace I2.Loc{
/// <summary>
/// Loads a Unity object of the requested type from a path in a bundle.
/// </summary>
public interface IResourceManager_Bundles{
UnityEngine.Object LoadFromBundle(string path, System.Type assetType);}}
