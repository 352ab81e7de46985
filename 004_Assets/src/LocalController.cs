/*
 * Runs AssetBundleManager operations as coroutines on this MonoBehaviour and reports each outcome
 * through callbacks. InitAssetBundleManager comes first: it points the manager at a local
 * directory or at GeneralSettings.AssetBundlesUrl and loads the manifest. GetAsset then loads one
 * typed asset and GetAssetBundle a whole bundle; each public method returns its Coroutine so
 * callers can yield on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

public class LocalController : MonoBehaviour
{
    public string Url
    {
        get
        {
            return _url;
        }
    }

    /// <summary>
    /// Url returns this fixed value; the class never reassigns it.
    /// </summary>
    string _url = "http://dev.jaltabex.example/api/";
    void Awake()
    {

    }

    public Coroutine InitAssetBundleManager(string directoryPath, System.Action successHandler, System.Action errorHandler)
    {
        return StartCoroutine(InitAssetBundleManagerEnumerator(directoryPath, successHandler, errorHandler));
    }

    public IEnumerator InitAssetBundleManagerEnumerator(string directoryPath, System.Action successHandler, System.Action errorHandler)
    {
        if (GeneralSettings.LoadBundlesFromStreamingAssets)
        {
            AssetBundleManager.SetSourceAssetBundleDirectory(directoryPath);
        }
        else
        {
            AssetBundleManager.SetSourceAssetBundleURL(GeneralSettings.AssetBundlesUrl);
        }

        // A null result from Initialize goes straight to the error handler.
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();

        if (request != null)
        {
            yield return StartCoroutine(request);
            // Success means the finished manifest operation holds a request; both handlers may be
            // null.
            if (request.request != null)
            {
                if (successHandler != null)
                {
                    successHandler();
                }
            }
            else
            {
                if (errorHandler != null)
                {
                    errorHandler();
                }
            }
        }
        else
        {
            if (errorHandler != null)
            {
                errorHandler();
            }
            yield return null;
        }
    }

    public Coroutine GetAsset<TAsset>(string assetBundleName, string assetName, HandlerContainer<TAsset> handlers) where TAsset : UnityEngine.Object
    {
        return StartCoroutine(GetAssetEnumerator<TAsset>(assetBundleName, assetName, handlers));
    }

    /// <summary>
    /// Both handlers in the container are called without null checks, so both must be set.
    /// </summary>
    IEnumerator GetAssetEnumerator<TAsset>(string assetBundleName, string assetName, HandlerContainer<TAsset> handlers) where TAsset : UnityEngine.Object
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TAsset));

        if (request != null)
        {
            yield return StartCoroutine(request);
            TAsset spritePrefab = request.GetAsset<TAsset>();
            if (spritePrefab != null)
            {
                handlers.SuccessHandler(spritePrefab);
            }
            else
            {
                // A Sprite request whose bundle holds only a texture is loaded again as Texture2D
                // and converted with ToSprite.
                if (typeof(TAsset) == typeof(Sprite))
                {
                    Texture2D tx = request.GetAsset<Texture2D>();
                    if (tx != null)
                    {
                        // Goes through object because a Sprite can't be cast straight to the
                        // generic TAsset; here TAsset is Sprite, so the cast keeps it.
                        handlers.SuccessHandler((object)tx.ToSprite() as TAsset);
                        yield break;
                    }
                }
            
                Debug.LogError("[LocalController.GetAssetEnumerator] bundle: " + assetBundleName + " asset: " + assetName + " is Null");
                // Failure passes default(TAsset), which is null.
                handlers.ErrorHandler(default(TAsset));
            }
        }
        else
        {
            Debug.LogError("[LocalController.GetAssetEnumerator] bundle: " + assetBundleName + " asset: " + assetName + " request is null");
            handlers.ErrorHandler(default(TAsset));
        }
    }

    public Coroutine GetAssetBundle(string assetBundleName, HandlerContainer handlers)
    {
        return StartCoroutine(GetAssetBundleEnumerator(assetBundleName, handlers));
    }

    IEnumerator GetAssetBundleEnumerator(string assetBundleName, HandlerContainer handlers)
    {
        AssetBundleLoadBundleOperation request = AssetBundleManager.LoadBundleAsync(assetBundleName, null);
        if (request != null)
        {
            yield return StartCoroutine(request);
            // Any operation that completes counts as success; only ErrorHandler is checked for
            // null.
            handlers.SuccessHandler();
        }
        else
        {
            Debug.LogError("GetAssetBundleEnumerator | " + assetBundleName + " request = null");
            if (handlers.ErrorHandler != null)
            {
                handlers.ErrorHandler();
            }
        }
    }
}
