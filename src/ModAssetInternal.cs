using System;
using UnityEngine;

/// <summary>
/// An interal ModAsset represents an asset that is saved through unity, NOT an external .asset file.
/// There is not supported 'save' or 'open' functionality.
/// </summary>
[Serializable]
public class ModAssetInternal : ModAsset
{
}
