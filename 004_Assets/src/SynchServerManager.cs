/*
 * Runs sign-in as one coroutine chain, in this order: connectivity checks, entry point, token,
 * upload of queued commands, static data version and data, locale, server time, profile, rating
 * and asset bundles. Most steps publish a fresh SynchStateData through SetState with a fixed share
 * of total progress, so OnStateChange listeners see it rise from .05 to 1. Network steps share a
 * pattern: a local isComplete flag starts true, an error callback sets it false, and the closing
 * WaitWhile then holds the chain at that step. Automatic internet checks stay off during the chain
 * and are switched back on when it finishes.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JaltaBex;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.Dto.Response;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.Dto.Response.Ep;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

/// <summary>
/// A snapshot published on each state change. progress defaults to 1 and totalProgress to 0; Info
/// carries the text passed along with asset loading progress.
/// </summary>
public class SynchStateData
{
    public SynchState state { get; set; }

    private float _progress = 1;
    public float progress { get => _progress; set => _progress = value; }

    private float _totalProgress = 0;
    public float totalProgress { get => _totalProgress; set => _totalProgress = value; }

    public string Info;
}

public class SynchServerManager : QueueManager
{
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check even
    /// when nobody has subscribed.
    /// </summary>
    public event EventListener<SynchServerManager, SynchStateData> OnStateChange = (a, b) => { };

    /// <summary>
    /// Starts in DEFAULT with progress 1 until the first SetState replaces it.
    /// </summary>
    private SynchStateData _stateData = new SynchStateData() { state = SynchState.DEFAULT, progress = 1 };
    public SynchStateData stateData => _stateData;
    public event System.Action stateChange = () => { };

    private NetManager _netManager;
    private NetBundleManager _netBundleManager;

    private LocalStaticDataManager _localStaticDataManager;
    private LocalCommandManager _localCommandManager;
    private LocalAssetBundleManager _localBundleManager;

    private GameManager _gameManager;

    private bool _isLoading;

    private Coroutine _queueCoroutine;

    public SynchServerManager(GameManager gameManager, NetManager netManager, LocalManager localManager)
    {
        _gameManager = gameManager;

        _netManager = netManager;
        _localStaticDataManager = localManager.localStaticDataManager;
        _localCommandManager = localManager.localCommandManager;
        _localBundleManager = localManager.localBundleManager;

        // The bundle downloader is built here from the shared NetManager and the local bundle
        // store rather than passed in.
        _netBundleManager = new NetBundleManager(_netManager, _localBundleManager);
    }

    /// <summary>
    /// Stops NetManager's automatic internet checks; the sign-in chain turns them back on at its
    /// end.
    /// </summary>
    public void Desynch()
    {
        _netManager.IsAutoCheckInternet = false;
    }

    public void Retry()
    {

    }


    public bool isLoading => _isLoading;

    private Action _singInSuccessHandler;
    private Action<string> _singInErrorHandler;
    /// <summary>
    /// Stores both handlers in fields, then starts the chain. The Coroutine is kept so QueueError
    /// can stop it. The chain calls success once, after all steps have finished.
    /// </summary>
    public void SignIn(Action success, Action<string> error = null)
    {
        _singInSuccessHandler = success;
        _singInErrorHandler = error;

        _queueCoroutine = StartCoroutine(SignInCoroutine(success));
    }

    IEnumerator SignInCoroutine(Action success)
    {
        StepData data = new StepData();
        // Loop reruns CheckInternet for as long as it sets isRetry. That happens when the
        // connection test failed and the user closed the error window.
        yield return Loop(CheckInternet, data);
        yield return GetEntryPoint();
        yield return GetToken();
        // A failed social sign-in sets this flag; the social token is then refreshed and a token
        // is requested once more.
        if(_needUpdateSocialToken)
        {
            yield return UpdateSocialToken();
            yield return GetToken();
        }
        yield return BulkCommand();
        yield return GetVersion();

        // Static data is fetched from the server only when the server version differs from the
        // version stored for the current data format. Otherwise the cached copy is used, which
        // itself falls back to the server when nothing is cached.
        if(_targetVersion != _localStaticDataManager.GetVersion(_gameManager.localManager.DataFormat))
        {
            yield return GetServerStaticData(_gameManager.localManager.DataFormat);
        }
        else
        {
            yield return GetLocalStaticData(_gameManager.localManager.DataFormat);
        }
        yield return GetLocaleUrl();
        yield return GetLocaleData();
        yield return GetServerTime();
        yield return GetProfileData();
        yield return GetCityInWorldRating();
        // Like GetEntryPoint, bundle manager initialization publishes no state of its own; it runs
        // before asset synchronization.
        yield return InitAssetBundleManager();
        yield return SynchAssets();

        SetState(SynchState.COMPLETE, 1, 1);
        _netManager.IsAutoCheckInternet = true;

        success();
    }

    /// <summary>
    /// Publishes the same final state and sets the same auto-check switch as the end of
    /// SignInCoroutine.
    /// </summary>
    void Complete()
    {
        SetState(SynchState.COMPLETE, 1, 1);

        _netManager.IsAutoCheckInternet = true;
    }

    /// <summary>
    /// _isLoading is changed only by the three queue methods, and each change is announced through
    /// stateChange.
    /// </summary>
    void QueueStart()
    {
        Debug.Log("=====QueueStart");
        _isLoading = true;
        UpdateStates();
    }
    void QueueError()
    {
        Debug.Log("=====QueueError");
        // Stopping the stored coroutine ends the sign-in chain wherever it is currently waiting.
        StopCoroutine(_queueCoroutine);
        _isLoading = false;
        UpdateStates();
    }
    void QueueComplete()
    {
        Debug.Log("=====QueueComplete");
        _isLoading = false;
        UpdateStates();
    }

    void UpdateStates()
    {
        stateChange();
    }

    /// <summary>
    /// Each call creates a new SynchStateData, so a reference taken earlier from stateData keeps
    /// the old values. Omitted arguments give totalProgress 0 and progress 1, which is what every
    /// error state publishes.
    /// </summary>
    private void SetState(SynchState state, float totalProgress = 0, float progress = 1, string info = null)
    {
        _stateData = new SynchStateData() { state = state, totalProgress = totalProgress, progress = progress, Info = info };
        OnStateChange(this, _stateData);
    }

    /// <summary>
    /// Runs the step once with isRetry cleared, then again each time the step leaves isRetry set.
    /// The step must clear the flag itself on success, since it is not reset between runs.
    /// </summary>
    IEnumerator Loop(StepAction e, StepData inData)
    {
        inData.isRetry = false;
        yield return e(inData);
        while (inData.isRetry)
        {
            yield return e(inData);
        }
    }

    /// <summary>
    /// If the nested step asked its parent to retry, marks outData for retry and ends at once;
    /// otherwise it waits one frame.
    /// </summary>
    IEnumerator CheckRetryParent(StepData inData, StepData outData)
    {
        if (inData.isRetryParent)
        {
            outData.isRetry = true;
            yield break;
        }
        yield return null;
    }

    /// <summary>
    /// A fresh inner StepData per run keeps flags from an earlier attempt out. The enable check
    /// loops on its own. A failed connection test instead raises isRetryParent, which is copied to
    /// outData.isRetry so the caller's Loop repeats the whole check.
    /// </summary>
    IEnumerator CheckInternet(StepData outData)
    {
        StepData inData = new StepData();
        yield return Loop(CheckInternetEnable, inData);
        yield return CheckInternetConnection(inData);

        outData.isRetry = inData.isRetryParent;
    }

    IEnumerator CheckInternetEnable(StepData outData)
    {
        // Automatic checks are switched off here and switched back on only when the chain
        // completes.
        _netManager.IsAutoCheckInternet = false;
        SetState(SynchState.CHECK_INTERNET, .05f);
        bool isComplete = false;
        if (!_netManager.CheckInternet())
        {
            SetState(SynchState.CHECK_INTERNET_ERROR);
            outData.isRetry = true;
            // The step stays suspended until the error window's callback runs. Because isRetry is
            // set, Loop then tests again.
            WindowsStorage.OpenWindowErrorInternetUnavailable(() => { isComplete = true;});
        }
        else
        {
            outData.isRetry = false;
            isComplete = true;
        }
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator CheckInternetConnection(StepData outData)
    {
        SetState(SynchState.CHECK_INTERNET_CONNECTION, .1f);
        bool isComplete = false;
        _netManager.CheckInternetConnection(
            new PingListener(ping =>
            {
                // An infinite ping is treated as no connection.
                if(float.IsPositiveInfinity(ping))
                {
                    SetState(SynchState.CHECK_INTERNET_CONNECTION_ERROR);
                    // Only the inner flag is set here; CheckInternet turns it into a retry of the
                    // whole check after the user closes the window.
                    outData.isRetryParent = true;
                    WindowsStorage.OpenWindowErrorInternetUnavailable(() => { isComplete = true; });
                }
                else
                {
                    isComplete = true;
                }
            }));
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetEntryPoint()
    {
        bool isComplete = true;
        // No success callback is passed. Any error callback sets isComplete to false and opens an
        // error window, and nothing sets it back, so the chain stays at this step.
        yield return _netManager.GetEntryPoint(null,
            response =>
            {
                isComplete = false;
                EntryPointOperationState operationState = response.OperationState;
                // The operation state in the parsed response body, when present, overrides the one
                // carried by the transport.
                if (response.ResponseData != null)
                {
                    operationState = response.ResponseData.OperationState;
                }

                Debug.LogError($"GetEntryPointErrorHandler | response: {response.StatusCode} | response.OperationState: {operationState}");

                if (!response.IsError)
                {
                    if (operationState != EntryPointOperationState.Done)
                    {
                        WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.ServerUnavailable);
                    }
                }
                else
                {
                    // For a transport error, the window text depends on whether the device still
                    // reports internet access.
                    if (NetManager.instance.CheckInternet())
                    {
                        WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.Unknown);
                    }
                    else
                    {
                        WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.InternetProblem);
                    }
                }
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    #region GetToken
    bool _needUpdateSocialToken;

    /// <summary>
    /// Waits until the social signer's sign-in callback fires; the returned auth data is not read
    /// here.
    /// </summary>
    IEnumerator UpdateSocialToken()
    {
        bool isComplete = false;

        FacebookSigner s = new FacebookSigner(LocalManager.instance.localStaticDataManager);
        yield return s.SignIn((SocialAuthData data) =>
        {
            isComplete = true;
        });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetToken()
    {
        // Prefers a stored social login. Otherwise it falls back to guest sign-in with the stored
        // guest id, or null when no user data exists.
        SetState(SynchState.GET_TOKEN, .2f);
        _needUpdateSocialToken = false;
        bool isComplete = true;

        LocalSocialData localSocialData = _localStaticDataManager.GetSocialData();
        if (localSocialData != null && localSocialData.socials.Count > 0)
        {
            var firstSocial = localSocialData.socials.ElementAt(0); //берется первый
            yield return _netManager.SignInSocial(
                firstSocial.Key,
                firstSocial.Value.socialId,
                firstSocial.Value.socialToken,
                null,
                response =>
                {
                    // The social path never holds the chain. It only flags the token for refresh,
                    // so SignInCoroutine refreshes it and calls GetToken again.
                    _needUpdateSocialToken = true;
                    Debug.LogError($"getTokenErrorHandler | SignInSocial | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
                });
        }
        else
        {
            LocalUserData localUserData = _localStaticDataManager.GetUserData();
            string guestId = null;
            if(localUserData != null)
            {
                guestId = localUserData.guestId;
            }
            yield return _netManager.SignInGuest(guestId,
            response =>
            {
                // The guest id returned by the server is stored, so later runs sign in as the same
                // guest.
                LocalManager.instance.localStaticDataManager.SetUserDataGuestId(response.ResponseData.GuestId);
            },
            response =>
            {
                // A guest sign-in failure holds the chain; VersionNotSupported additionally asks
                // the user to update the app.
                isComplete = false;
                SetState(SynchState.GET_TOKEN_ERROR);

                if (response.OperationState == GuestSignInOperationState.VersionNotSupported)
                {
                    WindowsStorage.OpenWindowErrorUpdateApp();
                }


                Debug.LogError($"getTokenErrorHandler | SignInGuest | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        }
        yield return new WaitWhile(() => { return !isComplete; });
    }
    #endregion

    IEnumerator BulkCommand()
    {
        SetState(SynchState.BULK_COMMAND, .3f);
        bool isComplete = true;

        // Commands buffered in the temporary store are moved into the main store, and the
        // temporary store is emptied, before the bulk is read, so the upload includes them.
        _localCommandManager.TempToMain();
        _localCommandManager.ClearTemp();
        List<CommandData> commandList = _localCommandManager.GetCommandBulk();
        if (commandList != null && commandList.Count > 0)
        {
            yield return _netManager.BulkCommand(_gameManager.localManager.DataFormat, commandList.ToArray(),
            response =>
            {
                // A successful upload empties the main store so the same commands are not sent
                // again.
                _localCommandManager.ClearMain();
            },
            response =>
            {
                SetState(SynchState.BULK_COMMAND_ERROR);
                // Handling depends on the state. ServerException keeps both stores for a later
                // upload. ClientVersionNotSupported holds the chain and asks for an app update.
                // Any other state drops both stores and lets the chain continue.
                if (response.OperationState != BulkCommandOperationState.ServerException)
                {
                    if(response.OperationState == BulkCommandOperationState.ClientVersionNotSupported)
                    {
                        isComplete = false;
                        WindowsStorage.OpenWindowErrorUpdateApp();
                    }
                    else
                    {
                        _localCommandManager.ClearMain();
                        _localCommandManager.ClearTemp();
                    }
                }
                Debug.LogError($"bulkCommandErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        }
        else
        {
            // With nothing to send, the main store is still emptied.
            _localCommandManager.ClearMain();
        }
        yield return new WaitWhile(() => { return !isComplete; });
    }

    string _targetVersion;

    IEnumerator GetVersion()
    {
        SetState(SynchState.GET_VERSION, .35f);
        bool isComplete = true;
        yield return _netManager.GetVersion(_gameManager.localManager.DataFormat,
            response =>
            {
                _targetVersion = response.ResponseData.Version;
            },
            response =>
            {
                // NotModified arrives through the error callback. It reuses the locally stored
                // version, so the comparison in SignInCoroutine matches and the cached static data
                // is loaded.
                if (response.OperationState == StaticDataGetOperationState.NotModified)
                {
                    _targetVersion = _localStaticDataManager.GetVersion(_gameManager.localManager.DataFormat);
                }
                else
                {
                    isComplete = false;
                    SetState(SynchState.GET_VERSION_ERROR);
                    Debug.LogError($"getVersionErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
                }
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    /// <summary>
    /// XML is parsed and initialized by StaticStorage. JSON is first checked type by type and only
    /// then deserialized with TypeNameHandling.Auto. The resulting storage goes to GameManager, and
    /// its version is saved for the current data format.
    /// </summary>
    void SetStaticData(string dataString, DataFormat dataFormat)
    {
        StaticStorage staticStorage;
        if (dataFormat == DataFormat.Xml)
        {
            staticStorage = StaticStorage.LoadFromStringXml(dataString);
            staticStorage.Init();
        }
        else
        {
            // The check covers the whole token tree before deserialization starts, so one
            // disallowed $type rejects the entire document with JsonSerializationException.
            CheckStaticDataTypeNames(JToken.Parse(dataString), new DefaultSerializationBinder());
            staticStorage = new StaticStorage(JsonConvert.DeserializeObject<StaticData>(dataString, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto }));
        }
        _gameManager.SetStaticData(staticStorage);
        _localStaticDataManager.SetVersion(staticStorage.StaticData.Version, _gameManager.localManager.DataFormat);
    }

    /// <summary>
    /// Walks every token depth first. For each object with a $type property, it splits the value at
    /// the first comma outside square brackets into a type name and an assembly name. For example,
    /// 'System.Collections.Generic.List`1[[A.B, Lib]], mscorlib' skips the comma inside the
    /// brackets, giving the type 'System.Collections.Generic.List`1[[A.B, Lib]]' and the assembly
    /// 'mscorlib'. A value without such a comma gets a null assembly name.
    /// </summary>
    private static void CheckStaticDataTypeNames(JToken token, DefaultSerializationBinder binder)
    {
        if (token.Type == JTokenType.Object)
        {
            JProperty typeProperty = ((JObject)token).Property("$type");
            if (typeProperty != null)
            {
                string fullName = (string)typeProperty.Value;
                int depth = 0;
                int split = -1;
                for (int i = 0; i < fullName.Length; i++)
                {
                    char c = fullName[i];
                    if (c == '[') depth++;
                    else if (c == ']') depth--;
                    else if (c == ',' && depth == 0) { split = i; break; }
                }
                string typeName = split < 0 ? fullName.Trim() : fullName.Substring(0, split).Trim();
                string assemblyName = split < 0 ? null : fullName.Substring(split + 1).Trim();
                Type type = binder.BindToType(assemblyName, typeName);
                // A type the binder resolves to null, or that IsStaticDataType rejects, stops the
                // load.
                if (type == null || !IsStaticDataType(type))
                {
                    throw new JsonSerializationException($"Type '{fullName}' is not allowed in static data.");
                }
            }
        }
        foreach (JToken child in token.Children())
        {
            CheckStaticDataTypeNames(child, binder);
        }
    }

    /// <summary>
    /// Arrays are judged by their element type. Any type from the StaticData assembly passes, as do
    /// primitives and string. Any other type passes only if it is generic and every type argument
    /// passes; for example List&lt;int&gt; passes, while Dictionary&lt;string, object&gt; fails on
    /// object.
    /// </summary>
    private static bool IsStaticDataType(Type type)
    {
        if (type.IsArray) return IsStaticDataType(type.GetElementType());
        if (type.Assembly == typeof(StaticData).Assembly) return true;
        if (type.IsPrimitive || type == typeof(string)) return true;
        return type.IsGenericType && type.GetGenericArguments().All(IsStaticDataType);
    }

    IEnumerator GetLocalStaticData(DataFormat dataFormat)
    {
        SetState(SynchState.GET_STATIC_DATA, .4f);
        string dataString = _localStaticDataManager.GetStaticData(_gameManager.localManager.DataFormat);
        // When nothing is cached for this format, it falls back to downloading from the server.
        if(dataString != null)
        {
            SetStaticData(dataString, dataFormat);
            yield return null;
        }
        else
        {
            yield return GetServerStaticData(dataFormat);
        }

    }



    IEnumerator GetServerStaticData(DataFormat dataFormat)
    {

        SetState(SynchState.GET_STATIC_DATA, .4f);
        bool isComplete = true;
        yield return _netManager.GetStaticData(
            response =>
            {
                string dataString = response.ResponseString;
                // The raw text is cached before it is applied, so a later run with an unchanged
                // version can load it locally.
                _localStaticDataManager.SetStaticData(dataString, _gameManager.localManager.DataFormat);
                SetStaticData(dataString, dataFormat);
            },
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_STATIC_DATA_ERROR);
                Debug.LogError($"getNetStaticDataErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            },
            progress =>
            {
                // Download progress maps onto .4 to .5 of the total; for example, progress .5
                // gives .45.
                SetState(SynchState.GET_STATIC_DATA_LOADING, .4f + .1f * progress, progress);
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetLocaleUrl()
    {
        SetState(SynchState.GET_LOCALE_URL, .5f);
        bool isComplete = true;
        // Requests the locale URL for the current language, passed as its integer value; no
        // success callback is given.
        yield return _netManager.GetLocaleUrl((int)GameManager.Instance.localeManager.language, null,
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_LOCALE_URL_ERROR);
                Debug.LogError($"getLocaleUrlErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetLocaleData()
    {
        SetState(SynchState.GET_LOCALE, .6f);
        bool isComplete = true;
        yield return _netManager.GetLocaleData(
            response =>
            {
               
                // The locale is parsed from the raw response text rather than from ResponseData.
                Locale locale = JsonConvert.DeserializeObject<Locale>(response.ResponseString);
                _gameManager.localeManager.SetStaticData(locale);
            },
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_LOCALE_ERROR);
                Debug.LogError($"getLocaleDataErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetServerTime()
    {
        SetState(SynchState.GET_TIME, .7f);
        bool isComplete = true;
        yield return _netManager.GetServerTime(
            response =>
            {
                // Server time and speed start the game timer before the profile is loaded.
                _gameManager.InitTimer(response.ResponseData.ServerTime, response.ResponseData.Speed);
            },
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_TIME_ERROR);
                Debug.LogError($"getServerTimeErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetProfileData()
    {
        SetState(SynchState.GET_PROFILE, .8f);
        bool isComplete = true;
        yield return _netManager.GetProfileData(
            response =>
            {
                _gameManager.InitDynamicData(response.ResponseData.Profile);

                // The in-app purchase tree is initialized inside the profile success callback,
                // right after the dynamic data.
                GlobalsController.Instance.IapTree.Init();
            },
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_PROFILE_ERROR);
                Debug.LogError($"getProfileDataErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });

        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator GetCityInWorldRating()
    {
        SetState(SynchState.GET_RATING, .85f);
        bool isComplete = true;
        // Only failure is handled here; it holds the chain at the rating step.
        yield return GameManager.Instance.ratingManager.cityInWorldRatingStorage.AddPlaces(1, 10,
            null,
            response =>
            {
                isComplete = false;
                SetState(SynchState.GET_RATING_ERROR);
                Debug.LogError($"GetCityInWorldRatingErrorHandler | response: {response.StatusCode} | response.OperationState: {response.OperationState}");
            });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    IEnumerator SynchAssets()
    {
        SetState(SynchState.SYNCH_ASSETS, .9f);
        bool isComplete = true;
        yield return _netBundleManager.SynchAssetList(null,
        ()=>
        {
            isComplete = false;
            SetState(SynchState.SYNCH_ASSETS_ERROR);
            Debug.LogError($"SynchAssetsErrorHandler");
        },
        (progress, info)=>
        {
            // Asset progress maps onto .9 to 1 of the total, published together with the bundle
            // manager's info text; progress .5 gives .95.
            SetState(SynchState.SYNCH_ASSETS_LOADING, .9f + .1f * progress, progress, info);
        });
        yield return new WaitWhile(() => { return !isComplete; });
    }
    IEnumerator InitAssetBundleManager()
    {
        bool isComplete = true;
        // Unlike the other steps, this one publishes no error state; a failure only logs and holds
        // the chain.
        yield return _localBundleManager.InitAssetBundleManager(null,
        () =>
        {
            isComplete = false;
            Debug.LogError($"InitAssetBundleManagerErrorHandler");
        });
        yield return new WaitWhile(() => { return !isComplete; });
    }

    /// <summary>
    /// Publishes GET_ENTRY_ERROR. When the effective operation state is not Done, it opens the
    /// server-unavailable window with Application.Quit as its close action.
    /// </summary>
    void GetEntryPointErrorHandler(NetManager.GetEntryPointNetResponse response)
    {
        SetState(SynchState.GET_ENTRY_ERROR);
        EntryPointOperationState operationState = response.OperationState;
        if (response.ResponseData != null)
        {
            operationState = response.ResponseData.OperationState;
        }
        if (operationState != EntryPointOperationState.Done)
        {
            WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.ServerUnavailable, Application.Quit);
        }
        Debug.LogError(
            $"GetEntryPointErrorHandler | response: {response.StatusCode} | response.OperationState: {operationState}");
    }
}
