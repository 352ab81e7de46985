/*
 * Provides one shared client for talking to the game server. It sends named JSON commands, plain
 * GET requests and byte downloads through a NetController, and routes each reply to a success or
 * an error callback. Most request methods build a request object and pack the two callbacks into a
 * HandlerContainer. They pass both to the controller with a private completion handler, which
 * parses the WebResponse and picks a callback from the transport result and the operation state.
 * Sign-in replies refresh the stored auth token, and the version and locale replies save the URLs
 * that the later downloads read. A separate loop checks reachability and pings, and raises an
 * event whenever the connectivity result changes.
 */
using System;
using System.Text;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Versions;
using JaltaBex.Shared.Dto;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.Dto.Response;
using JaltaBex.Shared.Dto.Response.Ep;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// The instance is created eagerly and the constructor is private, so netController starts unset.
/// It must be assigned before any method that reaches the controller: requests, pings and
/// auto-check waits all dereference _netController.
/// </summary>
public class NetManager
{
    /// <summary>
    /// Initialized with the type, so instance never returns null.
    /// </summary>
    static NetManager _instance = new NetManager();

    /// <summary>
    /// Last connectivity result. It starts false and is only changed through the
    /// IsInternetAvailable setter, so every change raises the event.
    /// </summary>
    bool _isInternetAvailable;
    /// <summary>
    /// Backing flag for IsAutoCheckInternet. RestartAutoCheck and PingCompleteHandler read it to
    /// decide whether the loop schedules another round.
    /// </summary>
    bool _isAutoCheckInternet;
    
    /// <summary>
    /// Performs the sending, downloading, pinging and waiting. It is supplied from outside through
    /// the netController property.
    /// </summary>
    NetController _netController;

    /// <summary>
    /// Static data download location. A successful GetVersion reply sets it and GetStaticData reads
    /// it, so it is null until that reply arrives.
    /// </summary>
    private string _staticDataUrl;
    /// <summary>
    /// Locale file location. A successful GetLocaleUrl reply sets it and GetLocaleData reads it, so
    /// it is null until then.
    /// </summary>
    private string _localeDataUrl;

    public bool IsInternetAvailable
    {
        get { return _isInternetAvailable; }
        private set
        {
            // The comparison makes the event fire on real changes only. For example, setting false
            // while already false raises nothing, and false to true raises it once.
            if (_isInternetAvailable != value)
            {
                _isInternetAvailable = value;
                OnInternetAvailableChange(this, _isInternetAvailable);
            }
        }
    }

    /// <summary>
    /// Starts with an empty handler so it can be invoked with no subscribers and no null check.
    /// </summary>
    public event Action<NetManager, bool> OnInternetAvailableChange = (a,b) => {  };

    public bool IsAutoCheckInternet
    {
        get { return _isAutoCheckInternet; }
        set
        {
            if (_isAutoCheckInternet != value)
            {
                _isAutoCheckInternet = value;

                // Only the change from off to on starts the loop. Turning it off just clears the
                // flag, and the loop stops when a queued callback reads it.
                if (_isAutoCheckInternet)
                {
                    StartAutoCheck();
                }
            }
        }
    }

    /// <summary>
    /// Guard that is true while a probe or its wait is pending. StartAutoCheck returns at once
    /// while it is set, so two loops never run side by side.
    /// </summary>
    private bool _isChecking;

    private NetManager()
    {
    }

    /// <summary>
    /// Runs one round of the connectivity loop. When the device reports a network it pings, and
    /// PingCompleteHandler clears the guard and queues the next round. Without a network it marks
    /// the connection down and waits before RestartAutoCheck tries again.
    /// </summary>
    void StartAutoCheck()
    {
        if (!_isChecking)
        {
            _isChecking = true;
            // Reachability only says that a network route exists, so in this branch the ping
            // result, not this check, sets IsInternetAvailable.
            if (CheckInternet())
            {
                _isChecking = true;
                // The result arrives later in PingCompleteHandler, which is what clears
                // _isChecking on this path. A probe runs here even if auto check is off, and then
                // nothing further is queued.
                CheckInternetConnection(PingCompleteHandler);
            }
            else if (_isAutoCheckInternet)
            {
                // Logged only when there is no network and auto check is on.
                Debug.Log("StartAutoCheck no internet");

                // Raises the change event only if the previous result was true.
                IsInternetAvailable = false;
                // _isChecking stays true during the wait, and RestartAutoCheck clears it before
                // retrying, so no other StartAutoCheck can slip in meanwhile.
                _netController.WaitAutoCheckInternet(RestartAutoCheck);
            }
            else
            {
                // With auto check off no probe or wait is queued to clear it.
                _isChecking = false;
            }
        }
    }

    /// <summary>
    /// Callback for the wait in the no-network branch. The guard must be cleared first, or
    /// StartAutoCheck would see it still set and return without doing anything.
    /// </summary>
    void RestartAutoCheck()
    {
        _isChecking = false;

        // If auto check was switched off during the wait, the loop ends here with the guard
        // cleared, so switching it back on can start a fresh loop.
        if (_isAutoCheckInternet)
        {
            StartAutoCheck();
        }
    }

    /// <summary>
    /// Receives the ping time from the controller. Positive infinity counts as no reply and any
    /// finite value counts as online: 0.08 gives true, 0 gives true, +infinity gives false.
    /// </summary>
    void PingCompleteHandler(float pingTime)
    {
        // Cleared before anything is queued, so the StartAutoCheck scheduled below can pass its
        // guard.
        _isChecking = false;

        IsInternetAvailable = !float.IsPositiveInfinity(pingTime);

        if (_isAutoCheckInternet)
        {
            // Closes the loop: StartAutoCheck pings, this handler runs and StartAutoCheck is
            // queued again after the controller's wait. If auto check is off when this handler
            // runs, the loop ends.
            _netController.WaitAutoCheckInternet(StartAutoCheck);
        }
    }

    public static NetManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Each call reads this field afresh, so replacing the controller sends later pings, waits and
    /// requests to the new one.
    /// </summary>
    public NetController netController
    {
        get { return _netController; }
        set { _netController = value; }
    }

    /// <summary>
    /// Uses Unity's reachability flag, which does not contact any server. A true result can still
    /// be followed by a ping that gets no reply.
    /// </summary>
    public bool CheckInternet()
    {
        return  Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Passes the listener straight to the controller. Called directly, outside the loop, it leaves
    /// _isChecking untouched.
    /// </summary>
    public void CheckInternetConnection(PingListener completeHandler)
    {
        _netController.CheckInternetConnection(completeHandler);
    }

    /// <summary>
    /// Keeps the stored token and the controller's token in step. A non-null token that differs
    /// from the stored one replaces it. A null token, which is the default, only re-sends the
    /// stored value.
    /// </summary>
    void UpdateToken(string token = null)
    {
        LocalStaticDataManager localStaticDataManager = LocalManager.instance.localStaticDataManager;

        if (token != null && token != localStaticDataManager.GetUserDataToken())
        {
            localStaticDataManager.SetUserDataToken(token);
        }

        // Runs even when nothing changed, so the controller receives the stored token on every
        // call.
        _netController.SetToken(localStaticDataManager.GetUserDataToken());
    }

//    COMMAND

    public class GetEntryPointNetResponse : NetResponse<EntryPointOperationState, EntryPointResponse>
    {
    }

    /// <summary>
    /// Uses a plain GET instead of a JSON command. The client version goes in the query string, so
    /// the URL is urlDefault followed by ?ver= and the version text.
    /// </summary>
    public Coroutine GetEntryPoint(Action<GetEntryPointNetResponse> successHandler,
        Action<GetEntryPointNetResponse> errorHandler)
    {
        // The container carries both callbacks through the controller to the completion handler,
        // which calls exactly one of them.
        var containers = new HandlerContainer<GetEntryPointNetResponse>(successHandler, errorHandler);

        // netController here is the property, which returns the same _netController field.
        string url = netController.urlDefault + "?ver=" + VersionManager.ClientVersion;

        return _netController.SendGet(url, GetEntryPointCompleteHandler, containers);
    }

    /// <summary>
    /// Unlike the command handlers, this one checks IsError, status 200, non-null data and the Done
    /// state itself instead of calling CheckNetResponse. A 200 reply with no data therefore goes to
    /// the error callback.
    /// </summary>
    private void GetEntryPointCompleteHandler(WebResponse response,
        HandlerContainer<GetEntryPointNetResponse> handlers)
    {
        var ans = new GetEntryPointNetResponse();
        ans.FromData(response);

        // In this log, -1000 only marks a reply without data, so the message can still be built
        // when ResponseData is null.
        Debug.Log($"GetEntryPointCompleteHandler error:{ans.IsError}; status:{ans.StatusCode}; data:{ans.ResponseData}; state:{(ans.ResponseData != null ? (int)ans.ResponseData.OperationState : -1000)}");

        // Order matters: ResponseData is tested for null before OperationState is read from it.
        if (!ans.IsError && ans.StatusCode == System.Net.HttpStatusCode.OK && ans.ResponseData != null &&
            ans.ResponseData.OperationState == EntryPointOperationState.Done)
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    /// <summary>
    /// Each nested class like this one closes NetResponse over an operation-state enum and a
    /// payload type. FromData can then fill a typed OperationState and ResponseData that the
    /// callbacks receive.
    /// </summary>
    public class GetVersionNetResponse : NetResponse<StaticDataGetOperationState, StaticDataGetResponse>
    {
    }

    /// <summary>
    /// Asks about static data for one format and sends the locally stored version for that format,
    /// so the reply can relate to what the client already holds.
    /// </summary>
    public Coroutine GetVersion(DataFormat dataFormat, Action<GetVersionNetResponse> successHandler,
        Action<GetVersionNetResponse> errorHandler)
    {
        var commandName = "StaticDataGet";

        // CurrentVersion is read from local storage at call time, not when the reply arrives.
        var request = new StaticDataGetRequest
        {
            Format = dataFormat,
            CurrentVersion = LocalManager.instance.localStaticDataManager.GetVersion(dataFormat),
        };

        var containers = new HandlerContainer<GetVersionNetResponse>(successHandler, errorHandler);

        // JsonWebRequest pairs the command name with the request object, and the controller sends
        // the pair.
        var net_request = new JsonWebRequest(commandName, request);
        // Returns the controller's coroutine so a caller can yield until the request finishes.
        return _netController.Send(net_request, GetVersionCompleteHandler, containers);
    }

    /// <summary>
    /// A Done reply that passes CheckNetResponse stores the download URL before the success
    /// callback runs, so a GetStaticData started from inside that callback already sees the URL.
    /// </summary>
    private void GetVersionCompleteHandler(WebResponse response, HandlerContainer<GetVersionNetResponse> handlers)
    {
        var ans = new GetVersionNetResponse();
        ans.FromData(response);

        // The state is compared first, and because of the && CheckNetResponse is only evaluated
        // for Done replies.
        if (ans.OperationState == StaticDataGetOperationState.Done && CheckNetResponse(ans))
        {
            _staticDataUrl = ans.ResponseData.Url;

            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetLocaleUrlNetResponse : NetResponse<LocaleDataGetOperationState, LocaleDataGetResponse>
    {
    }

    /// <summary>
    /// Asks for the locale file location of one language id. It pairs with GetLocaleData, which
    /// downloads from the URL this reply stores.
    /// </summary>
    public Coroutine GetLocaleUrl(int languageId, Action<GetLocaleUrlNetResponse> successHandler,
        Action<GetLocaleUrlNetResponse> errorHandler)
    {
        var commandName = "LocaleDataGet";

        var request = new LocaleDataGetRequest
        {
            LanguageId = languageId,
        };

        var containers = new HandlerContainer<GetLocaleUrlNetResponse>(successHandler, errorHandler);

        var netRequest = new JsonWebRequest(commandName, request);
        
        return _netController.Send(netRequest, GetLocaleUrlCompleteHandler, containers);
    }

    private void GetLocaleUrlCompleteHandler(WebResponse response,
        HandlerContainer<GetLocaleUrlNetResponse> handlers)
    {
        var ans = new GetLocaleUrlNetResponse();
        ans.FromData(response);

        // Looser than the other command handlers: any state except FatalNoLocales counts as
        // success, not only Done.
        if (CheckNetResponse(ans) && ans.OperationState != LocaleDataGetOperationState.FatalNoLocales)
        {
            // Stored before the success callback so GetLocaleData can be called from inside it.
            _localeDataUrl = ans.ResponseData.LocaleFileUrl;

            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetLocaleDataNetResponse : NetResponse<DefaultOperationState, string>
    {
    }

    /// <summary>
    /// Downloads the locale file from the URL saved by the last successful GetLocaleUrl, so that
    /// call must succeed first. No progress callback is passed.
    /// </summary>
    public Coroutine GetLocaleData(Action<GetLocaleDataNetResponse> successHandler,
        Action<GetLocaleDataNetResponse> errorHandler)
    {
        var containers = new HandlerContainer<GetLocaleDataNetResponse>(successHandler, errorHandler);

        return _netController.GetBytes(_localeDataUrl, GetLocaleDataCompleteHandler, null, containers);
    }

    /// <summary>
    /// Byte downloads are judged on IsError alone; the handler checks neither the status code nor
    /// an operation state.
    /// </summary>
    private void GetLocaleDataCompleteHandler(WebResponse response, HandlerContainer<GetLocaleDataNetResponse> handlers)
    {
        var ans = new GetLocaleDataNetResponse();
        ans.FromData(response);

        if (ans.IsError)
        {
            handlers.ErrorHandler(ans);
        }
        else
        {
            handlers.SuccessHandler(ans);
        }
    }

    public class GetStaticDataNetResponse : NetResponse<DefaultOperationState, string>
    {
    }

    /// <summary>
    /// Downloads the static data file from the URL saved by the last successful GetVersion, so that
    /// call must succeed first. If a progressHandler is given, it goes to the controller along with
    /// the request.
    /// </summary>
    public Coroutine GetStaticData(Action<GetStaticDataNetResponse> successHandler,
        Action<GetStaticDataNetResponse> errorHandler,
        Action<float> progressHandler = null)
    {
        var containers = new HandlerContainer<GetStaticDataNetResponse>(successHandler, errorHandler);

        return _netController.GetBytes(_staticDataUrl, GetStaticDataCompleteHandler, progressHandler, containers);
    }

    /// <summary>
    /// Downloads any URL and gives the raw WebResponse to the callbacks without wrapping it in a
    /// typed response.
    /// </summary>
    public Coroutine GetFile(string url, Action<WebResponse> successHandler, Action<WebResponse> errorHandler, Action<float> progressHandler = null)
    {
        var containers = new HandlerContainer<WebResponse>(successHandler, errorHandler);

        return _netController.GetBytes(url, GetFileCompleteHandler, progressHandler, containers);
    }

    private void GetFileProgressHandler(WebResponse response, HandlerContainer<WebResponse> handlers)
    {
        if (response.IsError)
        {
            handlers.ErrorHandler(response);
        }
        else
        {
            handlers.SuccessHandler(response);
        }
    }

    /// <summary>
    /// Uses the same test as the other byte downloads: IsError alone picks the callback.
    /// </summary>
    private void GetFileCompleteHandler(WebResponse response, HandlerContainer<WebResponse> handlers)
    {
        if (response.IsError)
        {
            handlers.ErrorHandler(response);
        }
        else
        {
            handlers.SuccessHandler(response);
        }
    }

    /// <summary>
    /// Wraps the raw reply so callers get a GetStaticDataNetResponse. FromData fills it, and only
    /// IsError is examined afterwards.
    /// </summary>
    private void GetStaticDataCompleteHandler(WebResponse response, HandlerContainer<GetStaticDataNetResponse> handlers)
    {
        var ans = new GetStaticDataNetResponse();
        ans.FromData(response);

        if (ans.IsError)
        {
            handlers.ErrorHandler(ans);
        }
        else
        {
            handlers.SuccessHandler(ans);
        }
    }

    public class SignInGuestNetResponse : NetResponse<GuestSignInOperationState, GuestSignInResponse>
    {
    }

    /// <summary>
    /// Signs in as a guest with the given id and sends the client version as text.
    /// </summary>
    public Coroutine SignInGuest(string id, Action<SignInGuestNetResponse> successHandler,
        Action<SignInGuestNetResponse> errorHandler)
    {
        var commandName = "GuestSignIn";
        var request = new GuestSignInRequest
        {
            Id = id,
            ClientVersion = VersionManager.ClientVersion.ToString()
        };
        var containers = new HandlerContainer<SignInGuestNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, SignInGuestCompleteHandler, containers);
    }

    private void SignInGuestCompleteHandler(WebResponse response,
        HandlerContainer<SignInGuestNetResponse> handlers)
    {
        var ans = new SignInGuestNetResponse();
        ans.FromData(response);

        // On success the returned signature becomes the token before the success callback runs, so
        // any request that callback sends already carries it.
        if (ans.OperationState == GuestSignInOperationState.Done && CheckNetResponse(ans))
        {
            UpdateToken(ans.ResponseData.Signature);

            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class SignInSocialNetResponse : NetResponse<SocialSignInOperationState, SocialSignInResponse>
    {
    }

    /// <summary>
    /// Unlike the other commands, both callbacks default to null here. GameCenterAuths is sent
    /// explicitly as null.
    /// </summary>
    public Coroutine SignInSocial(SocialType socialType, string socialId, string socialToken,
        Action<SignInSocialNetResponse> successHandler = null, Action < SignInSocialNetResponse> errorHandler = null)
    {
        var commandName = "SocialSignIn";
        var request = new SocialSignInRequest
        {
            Type = socialType,
            Id = socialId,
            Token = socialToken,
            GameCenterAuths = null
        };
        var containers = new HandlerContainer<SignInSocialNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, SignInSocialCompleteHandler, containers);
    }

    private void SignInSocialCompleteHandler(WebResponse response,
        HandlerContainer<SignInSocialNetResponse> handlers)
    {
        var ans = new SignInSocialNetResponse();
        ans.FromData(response);

        if (ans.OperationState == SocialSignInOperationState.Done && CheckNetResponse(ans))
        {
            // The token is handed over in the same order as for guest sign-in: stored first, then
            // the success callback runs.
            UpdateToken(ans.ResponseData.Signature);

            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class BindSocialNetResponse : NetResponse<SocialBindOperationState, SocialBindResponse>
    {
    }

    /// <summary>
    /// Links a social account with the given type, id and token. The stored token is pushed to the
    /// controller before the request is sent.
    /// </summary>
    public Coroutine BindSocial(SocialType socialType, string socialId, string socialToken,
        Action<BindSocialNetResponse> successHandler, Action<BindSocialNetResponse> errorHandler)
    {
        var commandName = "SocialBind";
        var request = new SocialBindRequest
        {
            Type = socialType,
            Id = socialId,
            Token = socialToken
        };
        var containers = new HandlerContainer<BindSocialNetResponse>(successHandler, errorHandler);
        // Runs before Send so the controller holds the stored token when this request goes out.
        UpdateToken();

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, BindSocialCompleteHandler, containers);
    }

    private void BindSocialCompleteHandler(WebResponse response,
        HandlerContainer<BindSocialNetResponse> handlers)
    {
        var ans = new BindSocialNetResponse();
        ans.FromData(response);

        if (ans.OperationState == SocialBindOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class UnbindSocialNetResponse : NetResponse<SocialUnbindOperationState, SocialUnbindResponse>
    {
    }

    public Coroutine UnbindSocial(SocialType socialType, string socialId, string socialToken,
        Action<UnbindSocialNetResponse> successHandler, Action<UnbindSocialNetResponse> errorHandler)
    {
        var commandName = "SocialUnbind";
        var request = new SocialUnbindRequest
        {
            Type = socialType
        };
        var containers = new HandlerContainer<UnbindSocialNetResponse>(successHandler, errorHandler);

        // As in BindSocial, this re-sends the stored token before Send.
        UpdateToken();

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, UnbindSocialCompleteHandler, containers);
    }

    private void UnbindSocialCompleteHandler(WebResponse response,
        HandlerContainer<UnbindSocialNetResponse> handlers)
    {
        var ans = new UnbindSocialNetResponse();
        ans.FromData(response);

        if (ans.OperationState == SocialUnbindOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetServerTimeNetResponse : NetResponse<ServerTimeOperationState, ServerTimeResponse>
    {
    }

    /// <summary>
    /// Sends an empty ServerTimeRequest. A Done reply that passes CheckNetResponse reaches the
    /// success callback unchanged.
    /// </summary>
    public Coroutine GetServerTime(Action<GetServerTimeNetResponse> successHandler,
        Action<GetServerTimeNetResponse> errorHandler)
    {
        var commandName = "ServerTime";
        var request = new ServerTimeRequest();
        var containers = new HandlerContainer<GetServerTimeNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, GetServerTimeCompleteHandler, containers);
    }

    private void GetServerTimeCompleteHandler(WebResponse response,
        HandlerContainer<GetServerTimeNetResponse> handlers)
    {
        var ans = new GetServerTimeNetResponse();
        ans.FromData(response);

        if (ans.OperationState == ServerTimeOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetProfileDataNetResponse : NetResponse<ProfileGetOperationState, ProfileGetResponse>
    {
    }

    /// <summary>
    /// Sends an empty ProfileGetRequest. The typed reply goes to the callbacks with no state kept
    /// here.
    /// </summary>
    public Coroutine GetProfileData(Action<GetProfileDataNetResponse> successHandler, Action<GetProfileDataNetResponse> errorHandler)
    {
        var commandName = "ProfileGet";
        var request = new ProfileGetRequest();
        var containers = new HandlerContainer<GetProfileDataNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, GetProfileDataCompleteHandler, containers);
    }

    private void GetProfileDataCompleteHandler(WebResponse response, HandlerContainer<GetProfileDataNetResponse> handlers)
    {
        var ans = new GetProfileDataNetResponse();
        ans.FromData(response);

        if (ans.OperationState == ProfileGetOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class BulkCommandNetResponse : NetResponse<BulkCommandOperationState, BulkCommandResponse>
    {
    }

    /// <summary>
    /// Sends a batch of commands together with the stored static data version for the given format
    /// and the client version text, all in one request.
    /// </summary>
    public Coroutine BulkCommand(DataFormat dataFormat, CommandData[] commands,
        Action<BulkCommandNetResponse> successHandler, Action<BulkCommandNetResponse> errorHandler)
    {
        var commandName = "BulkCommand";
        var request = new BulkCommandRequest
        {
            Commands = commands,
            ClientStaticDataVersion = GameManager.Instance.localManager.localStaticDataManager.GetVersion(dataFormat),
            ClientVersion = VersionManager.ClientVersion.ToString()
        };
        var containers = new HandlerContainer<BulkCommandNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, BulkCommandCompleteHandler, containers);
    }

    private void BulkCommandCompleteHandler(WebResponse response,
        HandlerContainer<BulkCommandNetResponse> handlers)
    {
        var ans = new BulkCommandNetResponse();
        ans.FromData(response);

        if (ans.OperationState == BulkCommandOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetAssetListNetResponse : NetResponse<AssetListOperationState, AssetListResponse>
    {
    }

    /// <summary>
    /// Returns void, so unlike the Coroutine methods the caller cannot yield on this request and
    /// sees completion only through the callbacks. The same holds for every void request method
    /// below.
    /// </summary>
    public void GetAssetList(Platform platform, Action<GetAssetListNetResponse> successHandler,
        Action<GetAssetListNetResponse> errorHandler)
    {
        var commandName = "AssetList";
        var request = new AssetListRequest
        {
            Platform = platform,
            Version = VersionManager.ClientVersion.ToString()
        };
        var containers = new HandlerContainer<GetAssetListNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, GetAssetListCompleteHandler, containers);
    }

    private void GetAssetListCompleteHandler(WebResponse response,
        HandlerContainer<GetAssetListNetResponse> handlers)
    {
        var ans = new GetAssetListNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AssetListOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class SetPaymentNetResponse : NetResponse<PaymentOperationState, PaymentResponse>
    {
    }

    /// <summary>
    /// Sends the payment data as given. Only a Done reply that passes CheckNetResponse reaches the
    /// success callback.
    /// </summary>
    public void SetPayment(PaymentData paymentData, Action<SetPaymentNetResponse> successHandler,
        Action<SetPaymentNetResponse> errorHandler)
    {
        var commandName = "Payment";
        var request = new PaymentRequest
        {
            PaymentData = paymentData
        };
        var containers = new HandlerContainer<SetPaymentNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, SetPaymentCompleteHandler, containers);
    }

    private void SetPaymentCompleteHandler(WebResponse response,
        HandlerContainer<SetPaymentNetResponse> handlers)
    {
        var ans = new SetPaymentNetResponse();
        ans.FromData(response);

        if (ans.OperationState == PaymentOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetTreeInWorldRatingStorageNetResponse : NetResponse<PersonalRatingOperationState, PersonalRatingResponse>
    {
    }

    /// <summary>
    /// startPlace and endPlace are sent as given, and nothing here checks their order or sign.
    /// </summary>
    public void GetTreeInWorldRatingStorage(int startPlace, int endPlace,
        Action<GetTreeInWorldRatingStorageNetResponse> successHandler, Action<GetTreeInWorldRatingStorageNetResponse> errorHandler)
    {
        var commandName = "PersonalRating";
        var request = new PersonalRatingRequest()
        {
            StartPlace = startPlace, EndPlace = endPlace
        };
        var containers = new HandlerContainer<GetTreeInWorldRatingStorageNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, GetTreeInWorldRatingStorageCompleteHandler, containers);
    }

    private void GetTreeInWorldRatingStorageCompleteHandler(WebResponse response,
        HandlerContainer<GetTreeInWorldRatingStorageNetResponse> handlers)
    {
        var ans = new GetTreeInWorldRatingStorageNetResponse();
        ans.FromData(response);

        if (ans.OperationState == PersonalRatingOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetTreeInCityRatingStorageNetResponse : NetResponse<CityRatingOperationState, CityRatingResponse>
    {
    }

    /// <summary>
    /// The same place-range request as above, sent under the CityRating command name.
    /// </summary>
    public void GetTreeInCityRatingStorage(int startPlace, int endPlace,
        Action<GetTreeInCityRatingStorageNetResponse> successHandler, Action<GetTreeInCityRatingStorageNetResponse> errorHandler)
    {
        var commandName = "CityRating";
        var request = new CityRatingRequest()
        {
            StartPlace = startPlace, EndPlace = endPlace
        };
        var containers = new HandlerContainer<GetTreeInCityRatingStorageNetResponse>(successHandler, errorHandler);



        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, GetTreeInCityRatingStorageCompleteHandler, containers);
    }

    private void GetTreeInCityRatingStorageCompleteHandler(WebResponse response,
        HandlerContainer<GetTreeInCityRatingStorageNetResponse> handlers)
    {
        var ans = new GetTreeInCityRatingStorageNetResponse();
        ans.FromData(response);

        if (ans.OperationState == CityRatingOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetCityInWorldRatingStorageNetResponse : NetResponse<WorldRatingOperationState, WorldRatingResponse>
    {
    }

    /// <summary>
    /// Same place-range pattern, but it returns the coroutine so the caller can yield on it.
    /// </summary>
    public Coroutine GetCityInWorldRatingStorage(int startPlace, int endPlace,
        Action<GetCityInWorldRatingStorageNetResponse> successHandler, Action<GetCityInWorldRatingStorageNetResponse> errorHandler)
    {
        var commandName = "WorldRating";
        var request = new WorldRatingRequest()
        {
            StartPlace = startPlace, EndPlace = endPlace
        };
        var containers = new HandlerContainer<GetCityInWorldRatingStorageNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        return _netController.Send(net_request, GetCityInWorldRatingStorageCompleteHandler, containers);
    }

    private void GetCityInWorldRatingStorageCompleteHandler(WebResponse response,
        HandlerContainer<GetCityInWorldRatingStorageNetResponse> handlers)
    {
        var ans = new GetCityInWorldRatingStorageNetResponse();
        ans.FromData(response);

        if (ans.OperationState == WorldRatingOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class ChangeNicknameResponseNetResponse : NetResponse<ChangeNicknameOperationState, ChangeNicknameResponse>
    {
    }

    /// <summary>
    /// The nickname is sent unmodified, with no trimming or length check in this method.
    /// </summary>
    public void ChangeNickname(string name, Action<ChangeNicknameResponseNetResponse> successHandler, Action<ChangeNicknameResponseNetResponse> errorHandler)
    {
        var commandName = "ChangeNickname";
        var request = new ChangeNicknameRequest()
        {
            Nickname = name
        };
        var containers = new HandlerContainer<ChangeNicknameResponseNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, ChangeNicknameCompleteHandler, containers);
    }

    private void ChangeNicknameCompleteHandler(WebResponse response,
        HandlerContainer<ChangeNicknameResponseNetResponse> handlers)
    {
        var ans = new ChangeNicknameResponseNetResponse();
        ans.FromData(response);

        if (ans.OperationState == ChangeNicknameOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class ChangeCountryResponseNetResponse : NetResponse<ChangeCountryOperationState,
        ChangeCountryResponse>
    {
    }

    /// <summary>
    /// The country value is sent unmodified under the ChangeCountry command.
    /// </summary>
    public void ChangeCountry(string country, Action<ChangeCountryResponseNetResponse> successHandler, Action<ChangeCountryResponseNetResponse> errorHandler)
    {
        var commandName = "ChangeCountry";
        var request = new ChangeCountryRequest()
        {
            Country = country
        };
        var containers = new HandlerContainer<ChangeCountryResponseNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, ChangeCountryCompleteHandler, containers);
    }

    private void ChangeCountryCompleteHandler(WebResponse response,
        HandlerContainer<ChangeCountryResponseNetResponse> handlers)
    {
        var ans = new ChangeCountryResponseNetResponse();
        ans.FromData(response);

        if (ans.OperationState == ChangeCountryOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class ChangeCityResponseNetResponse : NetResponse<ChangeCityOperationState,
        ChangeCityResponse>
    {
    }

    /// <summary>
    /// The city id is sent unmodified under the ChangeCity command.
    /// </summary>
    public void ChangeCity(string cityId, Action<ChangeCityResponseNetResponse> successHandler, Action<ChangeCityResponseNetResponse> errorHandler)
    {
        var commandName = "ChangeCity";
        var request = new ChangeCityRequest()
        {
            CityId = cityId
        };
        var containers = new HandlerContainer<ChangeCityResponseNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, ChangeCityCompleteHandler, containers);
    }

    private void ChangeCityCompleteHandler(WebResponse response,
        HandlerContainer<ChangeCityResponseNetResponse> handlers)
    {
        var ans = new ChangeCityResponseNetResponse();
        ans.FromData(response);

        if (ans.OperationState == ChangeCityOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetCitiesByCountryResponseNetResponse : NetResponse<CitiesByCountryOperationState,
        CitiesByCountryResponse>
    {
    }

    /// <summary>
    /// Sends the country code with the current locale language cast to its int value, so the
    /// language is read at call time.
    /// </summary>
    public void GetCitiesByCountry(string countryId, Action<GetCitiesByCountryResponseNetResponse> successHandler,
        Action<GetCitiesByCountryResponseNetResponse> errorHandler)
    {
        var commandName = "CitiesByCountry";
        var request = new CitiesByCountryRequest()
        {
            CountryIso3 = countryId, Language = (int)LocaleManager.instance.language
        };
        var containers = new HandlerContainer<GetCitiesByCountryResponseNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, CitiesByCountryCompleteHandler, containers);
    }

    private void CitiesByCountryCompleteHandler(WebResponse response,
        HandlerContainer<GetCitiesByCountryResponseNetResponse> handlers)
    {
        var ans = new GetCitiesByCountryResponseNetResponse();
        ans.FromData(response);

        if (ans.OperationState == CitiesByCountryOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class CountryResponseNetResponse : NetResponse<CountryOperationState,
        CountryResponse>
    {
    }

    /// <summary>
    /// Sends an object with no fields set, under the Country command name.
    /// </summary>
    public void GetCountry(Action<CountryResponseNetResponse> successHandler,
        Action<CountryResponseNetResponse> errorHandler)
    {
        var commandName = "Country";
        var request = new CitiesByCountryRequest()
        {
        };
        var containers = new HandlerContainer<CountryResponseNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, CountryCompleteHandler, containers);
    }

    private void CountryCompleteHandler(WebResponse response,
        HandlerContainer<CountryResponseNetResponse> handlers)
    {
        var ans = new CountryResponseNetResponse();
        ans.FromData(response);

        if (ans.OperationState == CountryOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class GetAdViewNetResponse : NetResponse<AdViewOperationState,
        AdViewResponse>
    {
    }

    /// <summary>
    /// Sends the reward type under the AdView command. Only a Done reply that passes
    /// CheckNetResponse counts as success.
    /// </summary>
    public void GetAdView(AdRewardType rewardType, Action<GetAdViewNetResponse> successHandler,
        Action<GetAdViewNetResponse> errorHandler)
    {
        var commandName = "AdView";
        var request = new AdViewRequest()
        {
            RewardType = rewardType
        };
        var containers = new HandlerContainer<GetAdViewNetResponse>(successHandler, errorHandler);

        var net_request = new JsonWebRequest(commandName, request);
        _netController.Send(net_request, GetAdViewCompleteHandler, containers);
    }

    private void GetAdViewCompleteHandler(WebResponse response,
        HandlerContainer<GetAdViewNetResponse> handlers)
    {
        var ans = new GetAdViewNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AdViewOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }



    //------------------------------------------------------------------------------------
    public class GetAugmentRealityNetResponse : NetResponse<AgumentRealityOperationState, AgumentRealityResponse>
    {
    }

    /// <summary>
    /// This and the next three methods send empty requests under different command names. Each
    /// command string is matched by name, so its spelling must stay exactly as written.
    /// </summary>
    public void GetAugmentReality(Action<GetAugmentRealityNetResponse> successHandler,
        Action<GetAugmentRealityNetResponse> errorHandler)
    {
        var commandName = "AgumentReality";
        var request = new AgumentRealityRequest();
        var containers = new HandlerContainer<GetAugmentRealityNetResponse>(successHandler, errorHandler);

        var netRequest = new JsonWebRequest(commandName, request);
        _netController.Send(netRequest, GetAugmentRealityCompleteHandler, containers);
    }

    private void GetAugmentRealityCompleteHandler(WebResponse response,
        HandlerContainer<GetAugmentRealityNetResponse> handlers)
    {
        var ans = new GetAugmentRealityNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AgumentRealityOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    //------------------------------------------------------------------------------------
    public class TryAugmentRealityNetResponse : NetResponse<AgumentRealityTryOperationState, AgumentRealityTryResponse>
    {
    }

    /// <summary>
    /// Same pattern as GetAugmentReality. Success needs the Done state of this command's own enum
    /// plus a passing CheckNetResponse.
    /// </summary>
    public void TryAugmentReality(Action<TryAugmentRealityNetResponse> successHandler,
        Action<TryAugmentRealityNetResponse> errorHandler)
    {
        var commandName = "AgumentRealityTry";
        var request = new AgumentRealityTryRequest();
        var containers = new HandlerContainer<TryAugmentRealityNetResponse>(successHandler, errorHandler);

        var netRequest = new JsonWebRequest(commandName, request);
        _netController.Send(netRequest, TryAugmentRealityCompleteHandler, containers);
    }

    private void TryAugmentRealityCompleteHandler(WebResponse response,
        HandlerContainer<TryAugmentRealityNetResponse> handlers)
    {
        var ans = new TryAugmentRealityNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AgumentRealityTryOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    //------------------------------------------------------------------------------------
    public class ClaimAugmentRealityNetResponse : NetResponse<AgumentRealityClaimOperationState,
        AgumentRealityClaimResponse>
    {
    }

    /// <summary>
    /// Same empty-request pattern. The success test uses AgumentRealityClaimOperationState.Done.
    /// </summary>
    public void ClaimAugmentReality(Action<ClaimAugmentRealityNetResponse> successHandler,
        Action<ClaimAugmentRealityNetResponse> errorHandler)
    {
        var commandName = "AgumentRealityClaim";
        var request = new AgumentRealityClaimRequest();
        var containers = new HandlerContainer<ClaimAugmentRealityNetResponse>(successHandler, errorHandler);

        var netRequest = new JsonWebRequest(commandName, request);
        _netController.Send(netRequest, ClaimAugmentRealityCompleteHandler, containers);
    }

    private void ClaimAugmentRealityCompleteHandler(WebResponse response,
        HandlerContainer<ClaimAugmentRealityNetResponse> handlers)
    {
        var ans = new ClaimAugmentRealityNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AgumentRealityClaimOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    public class DiscardAugmentRealityNetResponse : NetResponse<AgumentRealityDiscardOperationState,
        AgumentRealityDiscardResponse>
    {
    }

    /// <summary>
    /// Same empty-request pattern. The success test uses AgumentRealityDiscardOperationState.Done.
    /// </summary>
    public void DiscardAugmentReality(Action<DiscardAugmentRealityNetResponse> successHandler,
        Action<DiscardAugmentRealityNetResponse> errorHandler)
    {
        var commandName = "AgumentRealityDiscard";
        var request = new AgumentRealityDiscardRequest();
        var containers = new HandlerContainer<DiscardAugmentRealityNetResponse>(successHandler, errorHandler);

        var netRequest = new JsonWebRequest(commandName, request);
        _netController.Send(netRequest, DiscardAugmentRealityCompleteHandler, containers);
    }

    private void DiscardAugmentRealityCompleteHandler(WebResponse response,
        HandlerContainer<DiscardAugmentRealityNetResponse> handlers)
    {
        var ans = new DiscardAugmentRealityNetResponse();
        ans.FromData(response);

        if (ans.OperationState == AgumentRealityDiscardOperationState.Done && CheckNetResponse(ans))
        {
            handlers.SuccessHandler(ans);
        }
        else
        {
            handlers.ErrorHandler(ans);
        }
    }

    /// <summary>
    /// Transport gate shared by the command handlers: it returns true only when the error flag is
    /// clear and the status is 200 OK. For example, IsError false with 500 gives false, and IsError
    /// false with 200 gives true. It ignores the operation state, which each caller tests itself.
    /// </summary>
    bool CheckNetResponse<TResponseData>(NetResponse<TResponseData> netResponse)
        where TResponseData : ResponseData
    {
        bool ans = true;

        if (netResponse.IsError)
        {
            ans = false;
        }
        else if (netResponse.StatusCode != System.Net.HttpStatusCode.OK)
        {
            // Any status other than OK fails here, so a 204 or a 304 without an error flag is
            // still rejected.
            ans = false;
        }

        return ans;
    }
}
