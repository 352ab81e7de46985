// Stand-in for the game server: answers the client's calls over HTTP on 127.0.0.1, keeping its players in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.StaticData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JaltaBex.Server
{
    /// <summary>
    /// GET /api/entrypoint answers at once; every other call is a POST to /api that names its
    /// method in the JaltaBex-method header and carries the player's token in x-JaltaBex-auth. The
    /// operation state goes back in the x-JaltaBex-os header. The static data, the locales and
    /// blank asset bundles are served as files.
    /// </summary>
    public class GameServer
    {
        private readonly string _root;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Api _api;
        private readonly StaticStorage _storage;
        private readonly string _staticXml;
        private readonly string _staticJson;

        public GameServer(string root, int port)
        {
            _root = root;
            BaseUrl = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseUrl + "/");
            _staticXml = File.ReadAllText(Path.Combine(root, "003_JaltaBexSharedStaticData", "data", "StaticData.xml"));
            _storage = StaticStorage.LoadFromStringXml(_staticXml);
            _staticJson = JsonConvert.SerializeObject(_storage.StaticData, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            var countries = JsonConvert.DeserializeObject<List<Countries.Country>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Countries.json")));
            _api = new Api(_storage, BaseUrl, countries);
        }

        public string BaseUrl { get; }

        /// <summary>
        /// The port of the base URL in the client's GeneralSettings.
        /// </summary>
        public static int SettingsPort(string root)
        {
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(root, "004_Assets", "Resources", "GeneralSettings.json")));
            return new Uri((string) settings["_baseUrl"]).Port;
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
            Console.WriteLine($"Game server stand-in listening on {BaseUrl}");
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                try
                {
                    lock (_api)
                        Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"{context.Request.Url}: {e}");
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Write(HttpListenerResponse response, string text, int operationState = 0)
        {
            response.Headers["x-JaltaBex-os"] = operationState.ToString();
            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            if (path == "/api/entrypoint")
            {
                Write(context.Response, "{\"OperationState\":0}");
            }
            else if (path == "/api" && request.HttpMethod == "POST")
            {
                var method = request.Headers["JaltaBex-method"];
                var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                var (state, answer) = _api.Call(method, request.Headers["x-JaltaBex-auth"], body);
                Console.WriteLine($"{method} -> {state}");
                Write(context.Response, JsonConvert.SerializeObject(answer), state);
            }
            else if (path == "/static/StaticData.xml")
            {
                Write(context.Response, _staticXml);
            }
            else if (path == "/static/StaticData.json")
            {
                Write(context.Response, _staticJson);
            }
            else if (path.StartsWith("/locale/") && Enum.TryParse<JaltaBexLanguages>(Path.GetFileNameWithoutExtension(path), out var language))
            {
                Write(context.Response, File.ReadAllText(Path.Combine(_root, "003_JaltaBexSharedStaticData", "data", "Locales", language + ".json")));
            }
            else if (path.StartsWith("/bundles/"))
            {
                Write(context.Response, Api.BlankBundle(path.Substring("/bundles/".Length)));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
    }
}
