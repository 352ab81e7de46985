/*
 * Exposes project configuration from a GeneralSettings asset under Resources through static
 * properties, so callers never reach the asset itself. Server URLs are built by string
 * concatenation starting from BaseUrl. Logging is the only setting also kept in PlayerPrefs, and a
 * stored value there wins over the asset's field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/GeneralSettings")]
public class GeneralSettings : ScriptableObject
{
    private static GeneralSettings _asset;
    private static GeneralSettings Asset
    {
        get
        {
            // Unity's overloaded null check leaves _asset null after a failed load, so every later
            // access tries Resources.Load again.
            if (_asset == null)
            {
                _asset = Resources.Load<GeneralSettings>("GeneralSettings");
            }
            return _asset;
        }
    }

    [Header("In Editor:")]
    [SerializeField] private bool _logsEnabled;
    [SerializeField] private bool _isServerDisabled;
    [SerializeField] private int _match3LevelOverride;
    [SerializeField] private bool _match3InfinityMoves;
    [SerializeField] private bool _overrideProgress;

    [Header("General:")]
    [SerializeField] private bool _loadBundlesFromStreamingAssets;
    [SerializeField] private string _baseUrl;
    [SerializeField] private string _assetBundlesUrl;
    [SerializeField] private string _pingAddress;

    public static bool IsServerDisabled { get { return Asset._isServerDisabled; } }
    public static bool IsAssetBundlesDisabled { get { return false; } }
    public static int Match3LevelOverride { get { return Asset._match3LevelOverride; } }
    public static bool Match3InfinityMoves { get { return Asset._match3InfinityMoves; } }
    public static bool OverrideProgress { get { return true; } }
    public static bool LoadBundlesFromStreamingAssets { get { return Asset._loadBundlesFromStreamingAssets; } }
    public static string AssetBundlesUrl { get { return Asset._assetBundlesUrl; } }

    /// <summary>
    /// The address that the connection check pings.
    /// </summary>
    public static string PingAddress { get { return Asset._pingAddress; } }
    public static string BaseUrl { get { return Asset._baseUrl; } }
    public static string ApiUrl { get { return Asset._baseUrl + "/api"; } }
    public static string EntryPointUrl { get { return ApiUrl + "/entrypoint"; } }
    public static bool LogsEnabled
    {
        get
        {
            // A stored 1 means enabled and any other stored integer means disabled. The asset
            // field is used only when the key has never been written.
            if (PlayerPrefs.HasKey("unityLogsEnabled"))
                return PlayerPrefs.GetInt("unityLogsEnabled") == 1;
            else
                return Asset._logsEnabled;
        }
        set
        {
            // Updates the live Unity logger, the in-memory asset field and PlayerPrefs together,
            // then saves PlayerPrefs so the choice survives a restart.
            Debug.unityLogger.logEnabled = Asset._logsEnabled = value;
            PlayerPrefs.SetInt("unityLogsEnabled", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private void OnValidate()
    {
        // Runs when the asset is edited in the Inspector. The logger then follows the effective
        // value, which can come from PlayerPrefs rather than the edited field.
        Debug.unityLogger.logEnabled = LogsEnabled;
    }


    
}
