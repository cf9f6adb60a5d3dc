/*
 * Resolves an Addressables asset reference to the address string it was registered under. It waits
 * synchronously for the location lookup, takes the primary key of the first location found,
 * releases the lookup operation on both paths, and returns an empty string when no location
 * exists.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

public static class AddressablesUtility
{
    public static string GetAddressFromAssetReference(AssetReference reference)
    {

        var loadOperation = Addressables.LoadResourceLocationsAsync(reference);
        // WaitForCompletion blocks the calling thread until the locations are loaded.
        var locations = loadOperation.WaitForCompletion();

        if (locations.Count > 0)
        {
            string address = locations[0].PrimaryKey;

            Addressables.Release(loadOperation);

            return address;
        }

        Addressables.Release(loadOperation);

        return string.Empty;
    }
}
