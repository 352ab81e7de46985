/*
 * Carries the client's HTTP traffic as coroutines on this MonoBehaviour. Send posts API calls to
 * urlAPI with version, token and method headers and judges success by a status header; SendGet and
 * GetBytes fetch plain URLs, GetBytes optionally reporting progress. All three hand their result
 * to a callback as a WebResponse together with the caller's data object. DownloadFile saves a file
 * through DownloadManager, restarting on error, then reads it into memory and deletes it. Internet
 * checks go to the PingController on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Versions;
using System.IO;

public class NetController : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds before WaitAutoCheckInternet calls its handler.
    /// </summary>
    public float AutoCheckInternetTime = 10.0f;

    public string urlDefault
    {
        get
        {
            return GeneralSettings.EntryPointUrl;
        }
    }

    public string urlAPI
    {
        // Reads GeneralSettings.ApiUrl on every access, so each Send uses the current setting.
        get
        {
            return GeneralSettings.ApiUrl;
        }
        set
        {
            _urlAPI = value;
        }
    }

    string _urlAPI = "no_url";

    string _token;

    PingController _pingController;

    AsyncContainerController _asyncContainer;

    const string AUTH_KEY = "x-JaltaBex-auth";
    const string CLIENT_VERSION = "client-version";
    const string RESPONSE_HEADER_KEY = "x-JaltaBex-os";

    void Awake()
    {
        // PingController and AsyncContainerController must be on this same GameObject, since they
        // are fetched with GetComponent.
        _pingController = GetComponent<PingController>();
        _asyncContainer = GetComponent<AsyncContainerController>();
    }

    /// <summary>
    /// Counts auto-check waits still pending: raised when a wait starts, lowered just before its
    /// handler runs.
    /// </summary>
    int _count = 0;

    public void WaitAutoCheckInternet(Action handler)
    {
        StartCoroutine(WaitAutoCheckInternetEnumerator(handler));
    }

    IEnumerator WaitAutoCheckInternetEnumerator(Action handler)
    {
        _count++;
        yield return new WaitForSeconds(AutoCheckInternetTime);
        _count--;
        handler();
    }

    public void SetToken(string token)
    {
        _token = token;
    }

    public void CheckInternetConnection(PingListener completeHandler)
    {
        _pingController.Check(completeHandler);
    }

    public Coroutine GetBytes<TData>(string url, Action<WebResponse, TData> completeHandler, Action<float> progressHandler, TData data)
    {
        // Backslashes become forward slashes, so Windows-style paths can be used as URLs.
        url = url.Replace(@"\", @"/");
        return StartCoroutine(GetBytesEnumerator<TData>(url, completeHandler, progressHandler, data));
    }

    IEnumerator GetBytesEnumerator<TData>(string url, Action<WebResponse, TData> completeHandler, Action<float> progressHandler, TData data)
    {
        UnityWebRequest unityWebRequest = new UnityWebRequest(url);
        unityWebRequest.downloadHandler = new DownloadHandlerBuffer();
        UnityWebRequestAsyncOperation unityWebRequestAsyncOperation = unityWebRequest.SendWebRequest();
        // Progress goes through the async container only when a handler is given.
        if (progressHandler != null)
        {
            _asyncContainer.AddOperation(unityWebRequestAsyncOperation, progressHandler);
        }
        yield return unityWebRequestAsyncOperation;

        bool isError = true;
        int statusCode = (int)unityWebRequest.responseCode;
        byte[] responseBytes = null;

        // Unlike SendGet, an HTTP error status fails here too; responseBytes stays null on failure
        // while the status code is kept.
        if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
        {
            Debug.LogWarning("<=! \n" + unityWebRequest.error + " code: " + (System.Net.HttpStatusCode)unityWebRequest.responseCode);
            isError = true;
        }
        else
        {
            isError = false;
            responseBytes = unityWebRequest.downloadHandler.data;
        }

        unityWebRequest.Dispose();
        // GetBytes has no server operation status, so -1 is passed.
        WebResponse webResponse = new WebResponse(isError, statusCode, -1, responseBytes);
        completeHandler(webResponse, data);
    }

    /// <summary>
    /// Handle to the current download or pending retry; DownloadFile stops it first, so only one
    /// download runs at a time.
    /// </summary>
    Coroutine _downloadFileCoroutine;

    public void DownloadFile(string url, string destination, string fileName, Action<byte[]> onComplete, Action<float, string> onProgressChange = null)
    {
        if(_downloadFileCoroutine != null)
        {
            StopCoroutine(_downloadFileCoroutine);
        }
        _downloadFileCoroutine = StartCoroutine(DownloadFileInternal(url, destination, fileName, onComplete, onProgressChange));
    }

    IEnumerator DownloadFileInternal(string url, string destination, string fileName, Action<byte[]> onComplete, Action<float, string> onProgressChange = null)
    {
        DownloadManager downloadManager = new DownloadManager();
        downloadManager.DownloadFileAsync(url, destination, ribit.Utils.DownloadMode.Resumable, fileName, true);
        float progress = 0;
        // Polls once per frame; progress is a percentage, so 45 reaches onProgressChange as 0.45
        // with the speed string, and 0 is not reported.
        while (progress < 100)
        {
            progress = downloadManager.GetCurrentProgress();
            if(onProgressChange != null && progress > 0)
            {
                onProgressChange(progress / 100.0f, downloadManager.GetDownloadSpeedStringFormated());
            }

            // Any error restarts the whole download via RetryDownloadFile, which calls
            // DownloadFile after one second; there is no retry limit.
            if (downloadManager.IsDownloadError)
            {
                _downloadFileCoroutine = StartCoroutine(RetryDownloadFile(url, destination, fileName, onComplete, onProgressChange));
                yield break;
            }

            yield return null;
        }

        if (downloadManager.IsDownloadError)
        {
            _downloadFileCoroutine = StartCoroutine(RetryDownloadFile(url, destination, fileName, onComplete, onProgressChange));
            yield break;
        }

        // Hitting 100 percent is not taken as done; the manager's completion flag must also be set
        // before the file is read.
        while (!downloadManager.IsDownloadComplete)
        {
            yield return null;
        }
        // The saved file is located by joining destination and fileName with '/'.
        ReadFile(destination + "/" + fileName, onComplete);
    }

    IEnumerator RetryDownloadFile(string url, string destination, string fileName, Action<byte[]> onComplete, Action<float, string> onProgressChange = null)
    {
        yield return new WaitForSeconds(1);
        DownloadFile(url, destination, fileName, onComplete, onProgressChange);
    }

    /// <summary>
    /// Reads the whole file, passes it to onComplete, then deletes it.
    /// </summary>
    void ReadFile(string path, Action<byte[]> onComplete)
    {
        try
        {
            byte[] result = File.ReadAllBytes(path);
            if (onComplete != null)
            {
                onComplete(result);
            }

            File.Delete(path);
        }
        catch
        {
            // Any exception retries the read after a second with no limit, including one thrown by
            // onComplete or File.Delete, so onComplete may run again with the same bytes.
            StartCoroutine(RetryReadFile(path, onComplete));
        }
    }

    IEnumerator RetryReadFile(string path, Action<byte[]> onComplete)
    {
        yield return new WaitForSeconds(1);
        ReadFile(path, onComplete);
    }

    public Coroutine SendGet<TData>(string url, Action<WebResponse, TData> completeHandler, TData data)
    {
        return StartCoroutine(SendGetEnumerator<TData>(url, completeHandler, data));
    }

    IEnumerator SendGetEnumerator<TData>(string url, Action<WebResponse, TData> completeHandler, TData data)
    {
        UnityWebRequest unityWebRequest = new UnityWebRequest(url, "GET");
        
        unityWebRequest.downloadHandler = new DownloadHandlerBuffer();

        yield return unityWebRequest.SendWebRequest();

        bool isError = true;
        int statusCode = (int)unityWebRequest.responseCode;
        int operationStatus = -1;
        byte[] responseBytes = null;

        // Only network errors fail here; an HTTP error status such as 404 counts as success, with
        // the error body in responseBytes and the code in statusCode.
        if (unityWebRequest.isNetworkError)
        {
            // This log reads GameManager's game timer, so GameManager must be initialized before a
            // network error is logged.
            Debug.LogWarning("<=! (" + GameManager.Instance.gameTimer.currentDateTime.ToLongTimeString() + ")\nerror: " + unityWebRequest.error + " code: " + (System.Net.HttpStatusCode)unityWebRequest.responseCode);
        }
        else
        {
            isError = false;
            responseBytes = unityWebRequest.downloadHandler.data;
        }
        unityWebRequest.Dispose();
        WebResponse webResponse = new WebResponse(isError, statusCode, operationStatus, responseBytes);
        completeHandler(webResponse, data);
    }

    public Coroutine Send<TData>(WebRequest webRequest, Action<WebResponse, TData> completeHandler, TData data)
    {
        return StartCoroutine(SendEnumerator<TData>(webRequest, completeHandler, data));
    }

    /// <summary>
    /// Every call is a POST to urlAPI. The API method travels in the "JaltaBex-method" header.
    /// </summary>
    IEnumerator SendEnumerator<TData>(WebRequest webRequest, Action<WebResponse, TData> completeHandler, TData data)
    {
        UnityWebRequest unityWebRequest = new UnityWebRequest(urlAPI, UnityWebRequest.kHttpVerbPOST);
        string method = webRequest.method;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        {
            // The client-version header is sent only when the version text is non-empty; the token
            // and method headers follow the same rule.
            string str = VersionManager.ClientVersion.ToString();
            if (!string.IsNullOrEmpty(str))
                headers.Add(CLIENT_VERSION, str);
        }
        if (!string.IsNullOrEmpty(_token))
            headers.Add(AUTH_KEY, _token);
        if (!string.IsNullOrEmpty(method))
            headers.Add("JaltaBex-method", method);
        string s = "";

        foreach (var header in headers)
        {
            unityWebRequest.SetRequestHeader(header.Key, header.Value);
            s += " {" + header.Key + ": " + header.Value + "}";
        }
        string requestBody = webRequest.requestData;
        // requestData must be non-null, since Encoding.GetBytes throws on null; the bytes are
        // labeled form-urlencoded whatever their content.
        UploadHandlerRaw uploadHandlerRaw = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(requestBody));
        uploadHandlerRaw.contentType = "application/x-www-form-urlencoded";
        unityWebRequest.uploadHandler = uploadHandlerRaw;

        unityWebRequest.downloadHandler = new DownloadHandlerBuffer();

        yield return unityWebRequest.SendWebRequest();

        bool isError = true;
        int statusCode = (int)unityWebRequest.responseCode;
        int operationStatus = -1;
        byte[] responseBytes = null;

        // Success needs a non-negative status in the x-JaltaBex-os response header. A missing
        // header gives -1, which counts as an error even with HTTP 200. HTTP status codes are not
        // checked separately.
        if (!unityWebRequest.isNetworkError)
        {
            operationStatus = getOperationState(unityWebRequest);

            if (operationStatus < 0)
            {
                isError = true;
            }
            else
            {
                isError = false;
                responseBytes = unityWebRequest.downloadHandler.data;
            }
        }
        // The request is disposed before the callback, so handlers see only the values read above.
        unityWebRequest.Dispose();
        WebResponse webResponse = new WebResponse(isError, statusCode, operationStatus, responseBytes);
        completeHandler(webResponse, data);
    }

    /// <summary>
    /// Parses the x-JaltaBex-os header as an int, so '0' gives 0 and '-2' gives -2; missing headers
    /// give -1. A non-numeric value makes int.Parse throw inside the coroutine, and the
    /// completeHandler is then never called.
    /// </summary>
    int getOperationState(UnityWebRequest unityWebRequest)
    {
        int operationState = -1;
        Dictionary<string, string> responseHeaders = unityWebRequest.GetResponseHeaders();
        if (responseHeaders != null && responseHeaders.ContainsKey(RESPONSE_HEADER_KEY))
        {
            operationState = int.Parse(unityWebRequest.GetResponseHeaders()[RESPONSE_HEADER_KEY]);
        }
        return operationState;
    }
}
