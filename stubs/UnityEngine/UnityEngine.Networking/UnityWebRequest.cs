// Stand-in for the Unity engine's web requests, sent over HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        internal byte[] body;

        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            body = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>
    /// Sends once SendWebRequest is called; the operation is done when the answer, or the failure
    /// to get one, is in.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// Every request here fails after 30 seconds, while a Unity request has no time limit until
        /// its timeout is set.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string _url;
        private readonly string _method;
        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>();
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError => responseCode >= 400;

        public void SetRequestHeader(string name, string value)
        {
            _requestHeaders[name] = value;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return _responseHeaders;
        }

        /// <summary>
        /// A request may be sent more than once here; Unity throws when SendWebRequest is called
        /// twice on one request.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var request = new HttpRequestMessage(new HttpMethod(_method), _url);
            if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.body ?? new byte[0]);
                if (uploadHandler.contentType != null)
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
            }
            foreach (var header in _requestHeaders)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            Client.SendAsync(request).ContinueWith(task =>
            {
                if (task.IsCompletedSuccessfully)
                {
                    var response = task.Result;
                    var body = response.Content.ReadAsByteArrayAsync().Result;
                    responseCode = (long) response.StatusCode;
                    _responseHeaders = response.Headers.Concat(response.Content.Headers)
                        .ToDictionary(x => x.Key, x => string.Join(", ", x.Value));
                    if (downloadHandler != null)
                        downloadHandler.data = body;
                    if (isHttpError)
                        error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                }
                else
                {
                    isNetworkError = true;
                    error = task.Exception?.GetBaseException().Message ?? "Request canceled";
                }
                operation.done = true;
            });
            return operation;
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose frees the request and, by default, its upload and
        /// download handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
