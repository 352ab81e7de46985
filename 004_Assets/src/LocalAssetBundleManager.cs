/*
 * Keeps the local asset bundle cache on disk under <rootPath>/AssetBundles/. It holds a JSON asset
 * list, a JSON zip list, bundle files in a platform subfolder and downloaded archives in a Zip
 * subfolder. All paths are built once in the constructor from LocalManager's rootPath and
 * separator, and file work goes through LocalManager helpers or System.IO. Archives are stored
 * with SetZipFile and then unpacked by UnzipZipFile. Loading bundles and assets into memory is
 * handed to LocalManager's localController as coroutines, with callbacks wrapped in
 * HandlerContainer objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Tools;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;
using Action = System.Action;

public class LocalAssetBundleManager
{
    private const string ROOT_DIRECTORY = "AssetBundles";
    private const string ZIP_DIRECTORY = "Zip";

    private const string ASSET_LIST_FILE_NAME = "asset_list.etgd";
    private const string ZIP_LIST_FILE_NAME = "zip_list.etgd";

    /// <summary>
    /// Absolute paths, set once in the constructor and not changed afterwards.
    /// </summary>
    private string _rootDirectoryPath;
    private string _assetsDirectoryPath;
    private string _zipDirectoryPath;

    private string _assetListFilePath;
    private string _zipListFilePath;

    private LocalManager _localManager;

    private bool _inited = false;

    /// <summary>
    /// The platform-specific bundle folder, e.g. R/AssetBundles/&lt;platform name&gt;/.
    /// </summary>
    public string platformDirectoryPath => _assetsDirectoryPath;

    public LocalAssetBundleManager(LocalManager localManager)
    {
        _localManager = localManager;

        // With rootPath "R" and separator "/", this gives "R/AssetBundles/", the asset folder
        // "R/AssetBundles/<platform name>/", the Zip folder "R/AssetBundles/Zip/" and both list
        // files directly under "R/AssetBundles/".
        _rootDirectoryPath = _localManager.rootPath + _localManager.separator + ROOT_DIRECTORY + _localManager.separator;
        _assetsDirectoryPath = _rootDirectoryPath + Utility.GetPlatformName() + _localManager.separator;
        _assetListFilePath = _rootDirectoryPath + ASSET_LIST_FILE_NAME;
        
        _zipDirectoryPath = _rootDirectoryPath + ZIP_DIRECTORY + _localManager.separator;
        _zipListFilePath = _rootDirectoryPath + ZIP_LIST_FILE_NAME;
    }

    public UnityEngine.Coroutine InitAssetBundleManager(Action successHandler, Action errorHandler)
    {
        // Only the root folder is passed; the work and both callbacks belong to localController,
        // and its coroutine is returned so callers can yield on it.
        return _localManager.localController.InitAssetBundleManager(_rootDirectoryPath, successHandler, errorHandler);
    }

    /// <summary>
    /// Returns null when no list file exists. A file whose JSON is null or fails to parse is
    /// deleted and also yields null, so the next call sees no file.
    /// </summary>
    public List<Asset> GetAssetList()
    {
        List<Asset> assets = null;

        if (_localManager.CheckPathFile(_rootDirectoryPath, ASSET_LIST_FILE_NAME))
        {
            StreamReader sr = File.OpenText(_assetListFilePath);
            string readed = sr.ReadToEnd();
            // Closed before the file may be deleted below.
            sr.Close();
            sr.Dispose();

            try
            {
                List<Asset> deserializedList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Asset>>(readed);
                if (deserializedList != null)
                {
                    assets = deserializedList;
                }
                else
                {
                    _localManager.DeleteFile(_assetListFilePath);
                }
            }
            catch
            {
                Debug.LogError("GetAssetList | AssetList DeserializeObject failed");
                _localManager.DeleteFile(_assetListFilePath);
            }
        }

        return assets;
    }

    /// <summary>
    /// Builds the list of bundles shipped in StreamingAssets from two Resources text assets: the
    /// full asset list and a list of names. Only assets whose Name appears in the name list are
    /// kept.
    /// </summary>
    public List<Asset> GetStreamingAssetList()
    {
        List<Asset> assets = null;

        try
        {
            // If either resource is missing, Resources.Load returns null and .text throws, which
            // the catch turns into a null result.
            string strmAssetData = Resources.Load<TextAsset>("strm_list").text;
            string streamingAssetData = Resources.Load<TextAsset>("asset_list").text;

            var strmAssetList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(strmAssetData);
            List<Asset> deserializedList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Asset>>(streamingAssetData);
            if (deserializedList != null && strmAssetList != null)
            {
                assets = deserializedList.FindAll(x => strmAssetList.Contains(x.Name));
            }
        }
        catch
        {
            Debug.LogError("GetStreamingAssetList | AssetList DeserializeObject failed");
        }

        if (assets != null)
        {
            foreach (var asset in assets)
            {
                // Stored Urls are relative and get the StreamingAssets root prepended with no
                // separator added, e.g. "/a.bundle" becomes streamingAssetsPath + "/a.bundle".
                asset.Url = Application.streamingAssetsPath + asset.Url;
            }
        }

        return assets;
    }

    public void SetAssetList(List<Asset> assets)
    {
        // Called with true before writing, and its return value is ignored. If serialization
        // throws, the old file is left as is and the error is only logged.
        _localManager.CheckPathFile(_rootDirectoryPath, ASSET_LIST_FILE_NAME, true);
        try
        {
            string text = Newtonsoft.Json.JsonConvert.SerializeObject(assets);
            if (text != null)
            {
                File.WriteAllText(_assetListFilePath, text);
            }
        }
        catch
        {
            Debug.LogError("SetAssetList | AssetList SerializeObject failed");
        }
    }

    public void RemoveAssetList()
    {
        _localManager.DeleteFile(_assetListFilePath);
    }

    public void SetAssetFile(string fileName, byte[] fileBytes)
    {
        // The name is passed through AssetFileNameConverter.Decode with the separator, and the
        // result is appended to the platform folder, so Set and Remove resolve a given name to the
        // same path.
        string path = AssetFileNameConverter.Decode(fileName, _localManager.separator);
        string filePath = _assetsDirectoryPath + path;

        _localManager.CreateFile(filePath, fileBytes);
    }

    public void RemoveAssetFile(string assetBundleName)
    {
        string path = AssetFileNameConverter.Decode(assetBundleName, _localManager.separator);
        string filePath = _assetsDirectoryPath + path;
        _localManager.DeleteFile(filePath);
    }

    public void RemoveAssetDirectory()
    {
        _localManager.DeleteDirectory(_assetsDirectoryPath);
    }


    /// <summary>
    /// Unlike GetAssetList, this returns an empty list rather than null when there is no file or
    /// the file is bad. Bad files are still deleted.
    /// </summary>
    public List<Asset> GetZipList()
    {
        List<Asset> assets = new List<Asset>();

        if (_localManager.CheckPathFile(_rootDirectoryPath, ZIP_LIST_FILE_NAME))
        {
            StreamReader sr = File.OpenText(_zipListFilePath);
            string readed = sr.ReadToEnd();
            // Closed before the file may be deleted below.
            sr.Close();
            sr.Dispose();

            try
            {
                List<Asset> deserializedList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Asset>>(readed);
                if (deserializedList != null)
                {
                    assets = deserializedList;
                }
                else
                {
                    _localManager.DeleteFile(_zipListFilePath);
                }
            }
            catch
            {
                Debug.LogError("GetZipList | ZipList DeserializeObject failed");
                _localManager.DeleteFile(_zipListFilePath);
            }
        }

        return assets;
    }

    public void SetZipList(List<Asset> assets)
    {
        _localManager.CheckPathFile(_rootDirectoryPath, ZIP_LIST_FILE_NAME, true);

        try
        {
            string serialized = Newtonsoft.Json.JsonConvert.SerializeObject(assets);
            if (serialized != null)
            {
                Debug.Log($"SetZipList | serialized: {serialized}");
                File.WriteAllText(_zipListFilePath, serialized);
            }
        }
        catch
        {
            Debug.LogError("SetZipList | ZipList SerializeObject failed");
        }
    }

    public void RemoveZipList()
    {
        _localManager.DeleteFile(_zipListFilePath);
    }

    /// <summary>
    /// The file name is used as is, with no decoding, directly under the Zip folder.
    /// </summary>
    public void SetZipFile(string fileName, byte[] fileBytes)
    {
        string filePath = _zipDirectoryPath + fileName;
        Debug.Log($"Create ZipFile: {fileName}| filePath: {filePath}");
        _localManager.CreateFile(filePath, fileBytes);
    }

    /// <summary>
    /// Returns false when the archive is not in the Zip folder or Bundler.Unpack throws; otherwise
    /// it returns true.
    /// </summary>
    public bool UnzipZipFile(string fileName)
    {
        bool result = true;
        string filePath = _zipDirectoryPath + fileName;
        Debug.Log($"UnzipZipFile: {fileName}| filePath: {filePath}");

        if (_localManager.CheckPathFile(_zipDirectoryPath, fileName))
        {
            // The unpack target is the AssetBundles root, not the Zip folder.
            string containerDirectoryPath = _rootDirectoryPath;

            try
            {
                Bundler.Unpack(filePath, containerDirectoryPath);
            }
            catch
            {
                result = false;
                Debug.LogError($"UnzipZipFile | CANT UNZIP file: {filePath}");
            }
        }
        else
        {
            result = false;
            Debug.LogError($"UnzipZipFile | no file: {filePath}");
        }

        return result;
    }

    public void RemoveZipFile(string fileName)
    {
        string filePath = _zipDirectoryPath + fileName;
        Debug.Log($"RemoveZipFile: {fileName}" + $"filePath: {filePath}");
        _localManager.DeleteFile(filePath);
    }

    public void RemoveZipDirectory()
    {
        _localManager.DeleteDirectory(_zipDirectoryPath);
    }


    /// <summary>
    /// Wraps both callbacks, either of which may be null, in a HandlerContainer and returns the
    /// controller's coroutine. The type argument selects the asset type to load.
    /// </summary>
    public UnityEngine.Coroutine LoadAssetToMemory<TAsset>(string assetBundleName, string assetName, Action<TAsset> successHandler = null, Action<TAsset> errorHandler = null) where TAsset : UnityEngine.Object
    {
        HandlerContainer<TAsset> handlerContainer = new HandlerContainer<TAsset>(successHandler, errorHandler);

        return _localManager.localController.GetAsset<TAsset>(assetBundleName, assetName, handlerContainer);
    }

    public UnityEngine.Coroutine LoadAssetBundleToMemory(string assetBundleName, Action successHandler = null, Action errorHandler = null)
    {
        HandlerContainer handlerContainer = new HandlerContainer(successHandler, errorHandler);

        return _localManager.localController.GetAssetBundle(assetBundleName, handlerContainer);
    }

    /// <summary>
    /// Unloading goes straight to the static AssetBundleManager, not through localController.
    /// </summary>
    public void UnloadAssetBundleFromMemory(string assetBundleName)
    {
        AssetBundleManager.UnloadAssetBundle(assetBundleName);
    }
}
