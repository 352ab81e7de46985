/*
 * Loads sprites for the UI by first looking in Resources at "bundle/objectId" and, if nothing is
 * found there, requesting the asset from the local asset bundle manager. Its static state is set
 * up lazily on the first call: the bundle manager is taken from GameManager, and a
 * "preloader_image" sprite is kept as a placeholder. The Image overload shows the placeholder
 * while the bundle request is pending and logs failures. The callback overload shows nothing in
 * the meantime and ignores failures.
 */
using System.Security.Policy;
using JaltaBex.Client;
using UnityEngine;
using UnityEngine.UI;

public class SpriteLoader
{
    public const string DefaultIcons = "common/icons/objectsicons";
    public const string SubTypesIcons = "common/icons/subtypesicons";
    public const string TechnologiesIcons = "common/icons/technologiesicons";
    public const string WorkerIconsBig = "common/icons/workericonsbig";
    public const string WorkerIconsSmall = "common/icons/workericonssmall";
    public const string BuildingIconsBig = "common/icons/building_icons_big";
    public const string ArPhotoIcons = "common/icons/arphotoicons";
    public const string AlleyIcons = "AlleyIcons";

    private static LocalAssetBundleManager _bundleManager;
    private static bool _inited = false;

    private static Sprite _defaultSprite;

    public static void Init()
    {
        _bundleManager = GameManager.Instance.localManager.localBundleManager;
        _defaultSprite = Resources.Load<Sprite>("preloader_image");
        _inited = true;
    }

    public static void GetSprite(string objectId, System.Action<Sprite> successHandler, string bundleName = DefaultIcons, System.Action<Sprite> errorHandler = null)
    {
        if (!_inited) Init();
        _bundleManager.LoadAssetToMemory(bundleName, objectId, successHandler, errorHandler);
    }

    public static void SetSprite(string objectId, Image image, string bundleName = DefaultIcons)
    {
        if (!_inited) Init();
        // For objectId "hero" and WorkerIconsBig this is "common/icons/workericonsbig/hero".
        var filePath = bundleName + "/" + objectId;
        var tempSprite = Resources.Load<Sprite>(filePath);
        if (tempSprite != null)
        {
            Debug.Log("[SpriteLoader.SetSprite] success load res: " + filePath);
            image.sprite = tempSprite;
        }
        else
        {
            image.sprite = _defaultSprite;
            var localImage = image;
            // Bundle and asset names are lowercased, so AlleyIcons is requested as "alleyicons".
            _bundleManager.LoadAssetToMemory<Sprite>(bundleName.ToLower(), objectId.ToLower(),
                //success
                (sprite) =>
                {
                    Debug.Log("[SpriteLoader.SetSprite] success load bundle asset: " + filePath);
                    // The load completes later, so the sprite is assigned only if
                    // localImage.IsDestroyed() is false at that point.
                    if (!localImage.IsDestroyed())
                    {
                        localImage.sprite = sprite;
                    }
                },
                //fail
                (sprite) =>
                {
                    Debug.LogError("[SpriteLoader.SetSprite] fail load bundle asset: " + filePath);
                }
            );
        }
    }

    public static void SetSprite(string objectId, System.Action<Sprite> setAction, string bundleName = DefaultIcons)
    {
        if (!_inited) Init();
        var sprite = Resources.Load<Sprite>(bundleName + "/" + objectId);
        if (sprite != null)
        {
            // setAction may be null, in which case the loaded sprite is simply dropped.
            if (setAction != null) setAction(sprite);
        }
        else
        {
            _bundleManager.LoadAssetToMemory<Sprite>(bundleName.ToLower(), objectId.ToLower(),
               //success
               (s) =>
               {
                   if (setAction != null) setAction(s);
               },
               //fail
               (s) =>
               {
               }
            );
        }
    }

}
