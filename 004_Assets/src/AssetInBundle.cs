using System;

/// <summary>
/// An asset that a scene loads from a bundle, and whether the bundle is unloaded when the scene
/// goes.
/// </summary>
[Serializable]
public class AssetInBundle
{
    public string bundle;
    public string asset;
    public bool needToUnload;
}
