/*
 * Provides one shared instance that holds the data root path and separator. In Init it creates the
 * local static data, asset bundle and command managers, each given this instance; they stay null
 * until Init runs. The remaining methods are file helpers: checking a file and optionally creating
 * it empty, writing bytes to a new file, and deleting files and directories when present.
 */
using System.IO;
using JaltaBex.Shared.Dto.Request;
using UnityEngine;

public class LocalManager {
    #region Singleton
    private static LocalManager _instance = new LocalManager();

    public static LocalManager instance {
        get {
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Format sent with bulk commands by CommandManager; it is Json unless changed.
    /// </summary>
    public DataFormat DataFormat = DataFormat.Json;

    private LocalController _localController;

    public LocalController localController {
        get {
            return _localController;
        }
        set {
            _localController = value;
        }
    }

    private string _rootPath;

    public string rootPath {
        get {
            return _rootPath;
        }
    }

    private string _separator;

    public string separator {
        get {
            return _separator;
        }
    }

    private LocalStaticDataManager _localStaticDataManager;

    public LocalStaticDataManager localStaticDataManager {
        get {
            return _localStaticDataManager;
        }
    }

    private LocalAssetBundleManager _localBundleManager;

    public LocalAssetBundleManager localBundleManager {
        get {
            return _localBundleManager;
        }
    }

    private LocalCommandManager _localCommandManager;

    public LocalCommandManager localCommandManager {
        get {
            return _localCommandManager;
        }
    }

    public LocalManager() {
    }

    public void Init(string rootPath, string separator) {
        _rootPath = rootPath;
        _separator = separator;
        _localStaticDataManager = new LocalStaticDataManager(this);
        _localBundleManager = new LocalAssetBundleManager(this);
        _localCommandManager = new LocalCommandManager(this);
        Debug.Log("DATA ROOT PATH: " + _rootPath);
    }

    /// <summary>
    /// Joins directory and name by plain concatenation, so directoryPath must end with a separator.
    /// Returns whether the file existed before the call, so it returns false even when
    /// createIfFalse made the empty file.
    /// </summary>
    public bool CheckPathFile(string directoryPath, string fileName, bool createIfFalse = false) {
        bool Result = true;
        var path = directoryPath + fileName;

        if (File.Exists(path) == false) {
            Result = false;

            if (createIfFalse == true) {
                if (!Directory.Exists(directoryPath)) {
                    Directory.CreateDirectory(directoryPath);
                }

                // The new stream is closed right away, leaving an empty file that isn't held open.
                var stream = File.Create(path);
                stream.Close();
                stream.Dispose();
            }
        }

        return Result;
    }

    /// <summary>
    /// Follows the same result rule as the other overload, but takes the directory from the full
    /// path.
    /// </summary>
    public bool CheckPathFile(string filePath, bool createIfFalse = false) {
        bool Result = true;
        var directoryPath = Path.GetDirectoryName(filePath);

        if (File.Exists(filePath) == false) {
            Result = false;

            if (createIfFalse == true) {
                if (!Directory.Exists(directoryPath)) {
                    Directory.CreateDirectory(directoryPath);
                }

                var stream = File.Create(filePath);
                stream.Close();
                stream.Dispose();
            }
        }

        return Result;
    }

    /// <summary>
    /// Creates missing directories, then writes the bytes into a new file, replacing any existing
    /// file at that path.
    /// </summary>
    public void CreateFile(string filePath, byte[] bytes) {
        var directoryPath = Path.GetDirectoryName(filePath);

        if (Directory.Exists(directoryPath) == false) {
            Directory.CreateDirectory(directoryPath);
        }

        var stream = File.Create(filePath);
        stream.Write(bytes, 0, bytes.Length);
        stream.Close();
        stream.Dispose();
    }

    public void DeleteFile(string filePath) {
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }

    public void DeleteDirectory(string directoryPath) {
        if (Directory.Exists(directoryPath)) {
            Directory.Delete(directoryPath, true);
        }
    }

    /// <summary>
    /// Deletes the directory with all its contents if present, then recreates it empty.
    /// </summary>
    public void ClearDirectory(string directoryPath) {
        DeleteDirectory(directoryPath);
        Directory.CreateDirectory(directoryPath);
    }
}
