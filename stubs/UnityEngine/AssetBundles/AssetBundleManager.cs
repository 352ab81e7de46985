// Stand-in for the asset-bundle manager that the client calls: bundles are really fetched, over HTTP or from a folder, and hold only blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Asset = JaltaBex.Shared.Dto.Entity.Asset;
using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        public static string GetPlatformName()
        {
            // Always Android, whatever the running platform, unlike the Unity sample utility,
            // which names the current one; bundle paths and the manifest bundle name follow from
            // it.
            return "Android";
        }
    }

    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;

        internal LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
        }
    }

    /// <summary>
    /// A routine that waits until the operation is done.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        internal abstract bool IsDone();
    }

    public class AssetBundleLoadBundleOperation : AssetBundleLoadOperation
    {
        private readonly string _bundleName;

        internal AssetBundleLoadBundleOperation(string bundleName)
        {
            _bundleName = bundleName;
        }

        internal override bool IsDone()
        {
            return AssetBundleManager.IsFinished(_bundleName);
        }
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    /// <summary>
    /// Its asset is a blank placeholder of the type asked for, or null when the bundle failed.
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        private readonly string _bundleName;
        private readonly string _assetName;
        public AssetBundleRequest request;

        internal AssetBundleLoadAssetOperationFull(string bundleName, string assetName)
        {
            _bundleName = bundleName;
            _assetName = assetName;
        }

        internal override bool IsDone()
        {
            if (!AssetBundleManager.IsFinished(_bundleName))
                return false;
            if (request == null && AssetBundleManager.GetLoadedAssetBundle(_bundleName, out _) != null)
                request = new AssetBundleRequest();
            return true;
        }

        public override T GetAsset<T>()
        {
            // The asset is a new blank placeholder made on each call, not read from the fetched
            // bytes as the real manager's request gives it.
            return request == null ? null : (T) Engine.Placeholder(typeof(T), _assetName);
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        internal AssetBundleLoadManifestOperation(string bundleName) : base(bundleName, "AssetBundleManifest")
        {
        }
    }

    /// <summary>
    /// Fetches a bundle from the address that SetBundleUrls gave for it, else from the source
    /// folder or address followed by the platform's folder; what was fetched stays loaded until
    /// unloaded.
    /// </summary>
    public static class AssetBundleManager
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private static readonly Dictionary<string, string> Urls = new Dictionary<string, string>();
        private static readonly Dictionary<string, Task> Loading = new Dictionary<string, Task>();
        private static readonly Dictionary<string, LoadedAssetBundle> Loaded = new Dictionary<string, LoadedAssetBundle>();
        private static readonly Dictionary<string, string> Errors = new Dictionary<string, string>();
        private static readonly List<(string name, Action onComplete)> Waiting = new List<(string, Action)>();
        private static string _source = "";

        public static void SetSourceAssetBundleDirectory(string relativePath)
        {
            _source = Path.Combine(Application.streamingAssetsPath, relativePath.TrimStart('/')) + "/";
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            _source = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";
        }

        public static void SetBundleUrls(List<Asset> assets)
        {
            foreach (var asset in assets)
                Urls[asset.Name] = asset.Url;
        }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            var platform = Utility.GetPlatformName();
            Load(platform);
            return new AssetBundleLoadManifestOperation(platform);
        }

        public static AssetBundleLoadBundleOperation LoadBundleAsync(string assetBundleName, Action onComplete)
        {
            Load(assetBundleName);
            if (onComplete != null)
                Waiting.Add((assetBundleName, onComplete));
            return new AssetBundleLoadBundleOperation(assetBundleName);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            Load(assetBundleName);
            return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName);
        }

        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            Errors.TryGetValue(assetBundleName, out error);
            return Loaded.TryGetValue(assetBundleName, out var bundle) ? bundle : null;
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            // Only the entries are dropped: nothing is unloaded with AssetBundle.Unload as in the
            // real manager, and a fetch still running is not cancelled, its result is just never
            // read.
            Loaded.Remove(assetBundleName);
            Loading.Remove(assetBundleName);
        }

        internal static bool IsFinished(string assetBundleName)
        {
            Poll();
            return Loaded.ContainsKey(assetBundleName) || Errors.ContainsKey(assetBundleName);
        }

        private static void Load(string name)
        {
            if (!Engine.Updaters.Contains(Poll))
                Engine.Updaters.Add(Poll);
            if (Loaded.ContainsKey(name) || Loading.ContainsKey(name))
                return;
            Errors.Remove(name);
            var address = Urls.TryGetValue(name, out var url) ? url : _source + Utility.GetPlatformName() + "/" + name;
            Debug.Log($"AssetBundleManager | loading {name} from {address}");
            Loading[name] = address.StartsWith("http://") || address.StartsWith("https://")
                ? Client.GetByteArrayAsync(address)
                : File.ReadAllBytesAsync(address.StartsWith("file://") ? new Uri(address).LocalPath : address);
        }

        /// <summary>
        /// On the frame loop: finished fetches become loaded bundles or errors, and their waiters
        /// are called.
        /// </summary>
        private static void Poll()
        {
            foreach (var pair in Loading.Where(x => x.Value.IsCompleted).ToList())
            {
                Loading.Remove(pair.Key);
                if (pair.Value.IsCompletedSuccessfully)
                    Loaded[pair.Key] = new LoadedAssetBundle(new AssetBundle { name = pair.Key });
                else
                    Errors[pair.Key] = pair.Value.Exception?.GetBaseException().Message ?? "canceled";
            }
            foreach (var waiting in Waiting.Where(x => Loaded.ContainsKey(x.name) || Errors.ContainsKey(x.name)).ToList())
            {
                Waiting.Remove(waiting);
                waiting.onComplete();
            }
        }
    }
}
