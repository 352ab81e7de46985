// Stand-in for the Unity engine's services: logging, application and screen values, player prefs, resources, JSON, input and ping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }

        LogType filterLogType { get; set; }
    }

    /// <summary>
    /// Writes to the console what its settings let through: exceptions always, other types up to
    /// filterLogType.
    /// </summary>
    internal class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public LogType filterLogType { get; set; } = LogType.Log;

        internal void Write(LogType type, object message)
        {
            if (!logEnabled || type != LogType.Exception && type > filterLogType)
                return;
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"[{type}] {message}");
        }
    }

    public static class Debug
    {
        private static readonly Logger Logger = new Logger();

        public static ILogger unityLogger => Logger;

        public static void Log(object message) => Logger.Write(LogType.Log, message);

        public static void Log(object message, Object context) => Logger.Write(LogType.Log, message);

        public static void LogFormat(string format, params object[] args) => Logger.Write(LogType.Log, string.Format(format, args));

        public static void LogWarning(object message) => Logger.Write(LogType.Warning, message);

        public static void LogError(object message) => Logger.Write(LogType.Error, message);

        public static void LogError(object message, Object context) => Logger.Write(LogType.Error, message);

        public static void LogException(Exception exception) => Logger.Write(LogType.Exception, exception);

        /// <summary>
        /// Pauses the editor; here it only says so.
        /// </summary>
        public static void Break() => Logger.Write(LogType.Log, "Debug.Break");
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath => Path.Combine(Engine.DataPath, "StreamingAssets");

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This stub gives a fixed value, unlike Unity, which reports the device's actual
        /// connection, including NotReachable when it is offline.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// There is no browser here: the address is logged.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"OpenURL {url}");

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// A phone screen in portrait.
    /// </summary>
    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;

        public static float dpi => 320;

        public static Rect safeArea => new Rect(0, 0, width, height);

        public static int sleepTimeout { get; set; }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in the persistent-data folder; Save writes it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        internal static void Reload()
        {
            _values = null;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key) => Values.TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);

        /// <summary>
        /// In this stub only this call writes the file, unlike Unity, which also saves preferences
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        internal byte[] data;

        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Loads from the Resources folder of the data path: a file as a TextAsset, a ScriptableObject
    /// from its serialized fields in JSON, anything else as a blank placeholder, a prefab with the
    /// components that its file names. An asset is
    /// loaded once.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> Loaded = new Dictionary<(string, Type), Object>();

        internal static void Clear()
        {
            Loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T) Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            // This stub asks for a GameObject, unlike Unity, where Load without a type returns the
            // first asset at the path whatever its type.
            return Load(path, typeof(GameObject));
        }

        private static string FindFile(string path)
        {
            var full = Path.Combine(Engine.DataPath, "Resources", path);
            var folder = Path.GetDirectoryName(full);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault(x => !x.EndsWith(".meta"))
                : null;
        }

        private static Object Load(string path, Type type)
        {
            if (Loaded.TryGetValue((path, type), out var asset))
                return asset;

            var file = FindFile(path);
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
                asset = file == null ? null : new TextAsset { name = name, data = File.ReadAllBytes(file) };
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = (Object) Activator.CreateInstance(type, true);
                asset.name = name;
                if (file != null)
                    JsonUtility.Overwrite(asset, JsonDocument.Parse(File.ReadAllText(file)).RootElement);
                Engine.Fill(asset, 0);
            }
            else
                asset = Engine.Placeholder(type, name, file);

            Loaded[(path, type)] = asset;
            return asset;
        }

        /// <summary>
        /// This stub frees nothing and returns an operation that is already done, and the Loaded
        /// cache keeps every asset, unlike Unity, which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true };
        }
    }

    /// <summary>
    /// Reads the public and SerializeField fields of a type from JSON; enums come as numbers or
    /// names, and a null leaves a field that holds an object empty.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            object result = Activator.CreateInstance(typeof(T), true);
            Overwrite(result, JsonDocument.Parse(json).RootElement);
            return (T) result;
        }

        internal static void Overwrite(object target, JsonElement json)
        {
            foreach (var field in Engine.SerializedFields(target.GetType()))
            {
                if (json.TryGetProperty(field.Name, out var value) && (value.ValueKind == JsonValueKind.Null || !typeof(Object).IsAssignableFrom(field.FieldType)))
                    field.SetValue(target, Read(value, field.FieldType));
            }
        }

        private static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return null;
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ToString();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, json.GetInt64()) : Enum.Parse(type, json.GetString());
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(json.GetDecimal(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                var items = json.EnumerateArray().Select(x => Read(x, type.GetElementType())).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                var list = (IList) Activator.CreateInstance(type);
                foreach (var item in json.EnumerateArray())
                    list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            var result = Activator.CreateInstance(type, true);
            Overwrite(result, json);
            return result;
        }
    }

    public enum KeyCode
    {
        None,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        BackQuote,
        Delete,
        Keypad1,
        Keypad2,
        Keypad3,
        Keypad4,
        KeypadMinus,
        KeypadPlus,
        LeftAlt,
        LeftArrow,
        LeftControl,
        LeftShift,
        Minus,
        Plus,
        R,
        RightAlt,
        RightArrow,
        RightControl,
        RightShift,
        T,
        V
    }

    /// <summary>
    /// No keyboard, mouse or touch here: nothing is ever pressed.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => false;

        public static bool GetKeyUp(KeyCode key) => false;

        public static bool GetMouseButtonDown(int button) => false;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This stub holds a plain string that starts empty, unlike Unity, where this property
        /// reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>
    /// A real ping of the address; time is the round trip in milliseconds, or -1 when it failed.
    /// </summary>
    public sealed class Ping
    {
        private readonly System.Net.NetworkInformation.Ping _ping = new System.Net.NetworkInformation.Ping();
        private readonly Task<System.Net.NetworkInformation.PingReply> _reply;

        public Ping(string address)
        {
            _reply = _ping.SendPingAsync(address, 2000);
        }

        public bool isDone => _reply.IsCompleted;

        public int time => _reply.IsCompletedSuccessfully && _reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success ? (int) _reply.Result.RoundtripTime : -1;

        public void DestroyPing() => _ping.Dispose();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the header text, unlike Unity's HeaderAttribute, which keeps it in its
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// This stub drops min and max, unlike Unity's RangeAttribute, which keeps them as fields
        /// for the inspector's slider.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    /// <summary>
    /// AddComponent adds the types named here first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            types = new[] { requiredComponent, requiredComponent2 };
        }
    }
}
