/*
 * Persists small per-device data as text files under <rootPath>/StaticData/. A version string and
 * a static data blob each have a binary-format and a JSON-format file, chosen by DataFormat, and
 * user data and linked social accounts each have a JSON file. Versions, user data and social data
 * are cached in fields after the first read, and each setter writes the file before replacing the
 * cache. Static data is read from disk on every call. The user and social getters create and save
 * defaults when nothing usable is stored, so the field-level accessors always get an object back.
 */
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Request;

/// <summary>
/// Token pair kept per SocialType inside LocalSocialData.
/// </summary>
public class SocialAuthData
{
    public string socialId { get; set; }
    public string socialToken { get; set; }
}

public class LocalUserData
{
    public string guestId { get; set; }
    public string signature { get; set; }
    public string language { get; set; }
    public string country { get; set; }
}

public class LocalSocialData
{
    public Dictionary<SocialType, SocialAuthData> socials { get; set; }
}

public class LocalStaticDataManager
{
    private const string DIRECTORY = "StaticData";

    private const string VERSION_FILE_NAME = "version.etgd";
    private const string VERSION_JSON_FILE_NAME = "version_json.etgd";
    private const string STATIC_DATA_FILE_NAME = "static_data.etgd";
    private const string STATIC_DATA_JSON_FILE_NAME = "static_data_json.etgd";
    private const string USER_DATA_FILE_NAME = "user_data.etgd";
    private const string SOCIAL_DATA_FILE_NAME = "social_data.etgd";

    private string _directoryPath;

    private string _versionJsonFilePath;
    private string _versionFilePath;
    private string _staticDataFilePath;
    private string _staticDataJsonFilePath;
    private string _userDataFilePath;
    private string _socialDataFilePath;

    private LocalUserData _localUserData;
    private LocalSocialData _localSocialData;

    private LocalManager _localManager;

    /// <summary>
    /// Cached versions, one per format. Null means not read yet or no file found.
    /// </summary>
    private string _version;
    private string _versionJson;

    public LocalStaticDataManager(LocalManager localManager)
    {
        _localManager = localManager;

        _directoryPath = _localManager.rootPath + _localManager.separator + DIRECTORY + _localManager.separator;
        _versionFilePath = _directoryPath + VERSION_FILE_NAME;
        _versionJsonFilePath = _directoryPath + VERSION_JSON_FILE_NAME;
        _staticDataFilePath = _directoryPath + STATIC_DATA_FILE_NAME;
        _staticDataJsonFilePath = _directoryPath + STATIC_DATA_JSON_FILE_NAME;
        _userDataFilePath = _directoryPath + USER_DATA_FILE_NAME;
        _socialDataFilePath = _directoryPath + SOCIAL_DATA_FILE_NAME;
    }

    /// <summary>
    /// Binary selects version.etgd and any other format selects the JSON file. The cache is only
    /// filled when the file exists, so a missing file is checked again on every call.
    /// </summary>
    public string GetVersion(DataFormat dataFormat)
    {
        if (dataFormat == DataFormat.Binary)
        {
            if (_version == null && _localManager.CheckPathFile(_versionFilePath))
            {
                _version = System.IO.File.ReadAllText(_versionFilePath);
            }

            return _version;
        }
        else
        {
            if (_versionJson == null && _localManager.CheckPathFile(_versionJsonFilePath))
            {
                _versionJson = System.IO.File.ReadAllText(_versionJsonFilePath);
            }

            return _versionJson;
        }
    }

    /// <summary>
    /// Writes the file first and then updates the cache, so a later GetVersion returns the new
    /// value without reading the disk.
    /// </summary>
    public void SetVersion(string version, DataFormat dataFormat)
    {
        if (dataFormat == DataFormat.Binary)
        {
            _localManager.CheckPathFile(_versionFilePath, true);
            System.IO.File.WriteAllText(_versionFilePath, version);
            _version = version;
        }
        else
        {
            _localManager.CheckPathFile(_versionJsonFilePath, true);
            System.IO.File.WriteAllText(_versionJsonFilePath, version);
            _versionJson = version;
        }
    }

    /// <summary>
    /// Not cached: each call reads the whole file again, and null means there is no file for that
    /// format.
    /// </summary>
    public string GetStaticData(DataFormat dataFormat)
    {
        string result = null;

        if (dataFormat == DataFormat.Binary)
        {
            if (_localManager.CheckPathFile(_staticDataFilePath))
            {
                result = System.IO.File.ReadAllText(_staticDataFilePath);
            }
        }
        else
        {
            if (_localManager.CheckPathFile(_staticDataJsonFilePath))
            {
                result = System.IO.File.ReadAllText(_staticDataJsonFilePath);
            }
        }

        return result;
    }

    public void SetStaticData(string staticData, DataFormat dataFormat)
    {
        if (dataFormat == DataFormat.Binary)
        {
            _localManager.CheckPathFile(_staticDataFilePath, true);
            System.IO.File.WriteAllText(_staticDataFilePath, staticData);
        }
        else
        {
            _localManager.CheckPathFile(_staticDataJsonFilePath, true);
            System.IO.File.WriteAllText(_staticDataJsonFilePath, staticData);
        }
    }

    /// <summary>
    /// The first call with no file, or with a file that cannot be parsed or holds a JSON null,
    /// saves an empty LocalUserData.
    /// </summary>
    public LocalUserData GetUserData()
    {
        // Once loaded or defaulted, the cached object is returned as the same instance every time,
        // and edits to it reach the disk only through SetUserData.
        if (_localUserData == null)
        {
            if (_localManager.CheckPathFile(_userDataFilePath))
            {
                string readed = System.IO.File.ReadAllText(_userDataFilePath);

                try
                {
                    _localUserData = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalUserData>(readed);
                }
                catch
                {
                    UnityEngine.Debug.LogError($"LocalUserData DeserializeObject failed");
                }
            }
            // A deserialization that throws leaves the field null, so this branch covers both a
            // parse failure and a stored JSON null.
            if (_localUserData == null)
            {
                SetUserData(new LocalUserData());
            }
        }

        return _localUserData;
    }

    /// <summary>
    /// Replaces the cache with the passed object itself, so later getters hand back that same
    /// instance.
    /// </summary>
    public void SetUserData(LocalUserData data)
    {
        _localManager.CheckPathFile(_userDataFilePath, true);
        System.IO.File.WriteAllText(_userDataFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(data));
        _localUserData = data;
    }

    public string GetUserDataGuestId()
    {
        return GetUserData().guestId;
    }

    /// <summary>
    /// The file is written only when the value differs. For example, setting the same guest id
    /// twice writes once.
    /// </summary>
    public void SetUserDataGuestId(string value)
    {
        LocalUserData userData = GetUserData();
        if (userData.guestId != value)
        {
            userData.guestId = value;
            SetUserData(userData);
        }
    }
    
    public string GetUserDataCountry()
    {
        return GetUserData().country;
    }

    public void SetUserDataCountry(string value)
    {
        LocalUserData userData = GetUserData();
        if (userData.country != value)
        {
            userData.country = value;
            SetUserData(userData);
        }
    }


    /// <summary>
    /// The Token accessors read and write the signature field.
    /// </summary>
    public string GetUserDataToken()
    {
        return GetUserData().signature;
    }

    public void SetUserDataToken(string value)
    {
        LocalUserData userData = GetUserData();
        if (userData.signature != value)
        {
            userData.signature = value;
            SetUserData(userData);
        }
    }

    /// <summary>
    /// Works like GetUserData. The default holds an empty socials dictionary, so callers can look
    /// up entries at once.
    /// </summary>
    public LocalSocialData GetSocialData()
    {
        if (_localSocialData == null)
        {
            if (_localManager.CheckPathFile(_socialDataFilePath))
            {
                string readed = System.IO.File.ReadAllText(_socialDataFilePath);

                try
                {
                    _localSocialData = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalSocialData>(readed);
                }
                catch
                {
                    UnityEngine.Debug.LogError($"LocalSocialData DeserializeObject failed");
                }
            }
            if (_localSocialData == null)
            {
                SetSocialData(new LocalSocialData()
                {
                    socials = new Dictionary<SocialType, SocialAuthData>(),
                });
            }
        }

        return _localSocialData;
    }

    public void SetSocialData(LocalSocialData data)
    {
        _localManager.CheckPathFile(_socialDataFilePath, true);
        System.IO.File.WriteAllText(_socialDataFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(data));
        _localSocialData = data;
    }

    /// <summary>
    /// Returns null when the type has no stored entry.
    /// </summary>
    public SocialAuthData GetSocialDataAuth(SocialType socialType)
    {
        SocialAuthData result = null;

        LocalSocialData socialData = GetSocialData();
        if (socialData.socials.ContainsKey(socialType))
        {
            result = socialData.socials[socialType];
        }

        return result;
    }

    /// <summary>
    /// A non-null value adds or replaces the entry, and null removes it. Passing null for a type
    /// that is not stored changes nothing, yet the file is rewritten in every case.
    /// </summary>
    public void SetSocialDataAuth(SocialType socialType, SocialAuthData socialAuthData)
    {
        LocalSocialData socialData = GetSocialData();

        if (!socialData.socials.ContainsKey(socialType))
        {
            if (socialAuthData != null)
            {
                socialData.socials.Add(socialType, socialAuthData);
            }
        }
        else
        {
            if (socialAuthData != null)
            {
                socialData.socials[socialType] = socialAuthData;
            }
            else
            {
                socialData.socials.Remove(socialType);
            }
        }

        SetSocialData(socialData);
    }
}
