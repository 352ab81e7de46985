// Stand-in for the Unity engine's player loop: the object registry, script messages, coroutines, timers, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The part of the engine that a start or a test drives: it names the data folders and ticks
    /// the frames. Each frame advances game time by FrameTime.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(float time, System.Action action)> Timers = new List<(float, System.Action)>();
        private static readonly List<Object> DestroyQueue = new List<Object>();
        private static readonly List<System.Action> FrameStarts = new List<System.Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> MessageCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static readonly List<System.Action> Updaters = new List<System.Action>();

        /// <summary>
        /// The folder that holds Resources/ and StreamingAssets/: the client's 004_Assets.
        /// </summary>
        public static string DataPath { get; set; } = Environment.GetEnvironmentVariable("JALTABEX_DATA_PATH") ?? "004_Assets";

        /// <summary>
        /// Where Application.persistentDataPath and PlayerPrefs live.
        /// </summary>
        public static string PersistentDataPath { get; set; } = Environment.GetEnvironmentVariable("JALTABEX_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "JaltaBex");

        public static int FrameCount { get; private set; }

        internal static float GameTime { get; private set; }

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Runs one frame: pending scene loads, Start, Update, coroutines, tweens, timers, end of
        /// frame, then the destruction of what was destroyed.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            GameTime += FrameTime;

            foreach (var start in FrameStarts.ToList())
            {
                FrameStarts.Remove(start);
                start();
            }

            foreach (var behaviour in LiveBehaviours().Where(x => x.awoken && !x.started && x.isActiveAndEnabled).ToList())
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            foreach (var behaviour in LiveBehaviours().Where(x => x.started && x.isActiveAndEnabled).ToList())
            {
                if (!behaviour.destroyed && behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");
            }

            foreach (var coroutine in Coroutines.ToList())
            {
                if (!coroutine.done && !(coroutine.waitingFor is WaitForEndOfFrame) && coroutine.IsReady())
                    coroutine.Advance();
            }

            foreach (var updater in Updaters.ToList())
                updater();

            foreach (var timer in Timers.Where(x => x.time <= GameTime).ToList())
            {
                Timers.Remove(timer);
                timer.action();
            }

            foreach (var coroutine in Coroutines.ToList())
            {
                if (!coroutine.done && coroutine.waitingFor is WaitForEndOfFrame)
                    coroutine.Advance();
            }

            Coroutines.RemoveAll(x => x.done);

            foreach (var obj in DestroyQueue.ToList())
            {
                DestroyQueue.Remove(obj);
                DestroyNow(obj);
            }
        }

        /// <summary>
        /// Ticks frames until done says so; false when maxFrames pass first.
        /// </summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                Frame();
            }
            return done();
        }

        /// <summary>
        /// Destroys every object, clears time and seeds Random again, so a test starts from the same
        /// empty engine.
        /// </summary>
        public static void Reset()
        {
            // An object that a teardown handler makes, such as a singleton asked for again, goes
            // down with the rest.
            List<GameObject> roots;
            while ((roots = Objects.Where(x => x.transform.parent == null).ToList()).Count > 0)
                roots.ForEach(DestroyNow);
            Objects.Clear();
            Coroutines.Clear();
            Timers.Clear();
            DestroyQueue.Clear();
            FrameStarts.Clear();
            Updaters.Clear();
            GameTime = 0;
            FrameCount = 0;
            QuitRequested = false;
            SceneManagement.SceneManager.ResetScene();
            Resources.Clear();
            PlayerPrefs.Reload();
            Random.Reset(0);
        }

        internal static void AtNextFrame(System.Action action)
        {
            FrameStarts.Add(action);
        }

        internal static void After(float seconds, System.Action action)
        {
            Timers.Add((GameTime + seconds, action));
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return Objects.Where(x => !x.isAsset && !x.destroyed).ToList();
        }

        private static IEnumerable<Behaviour> LiveBehaviours()
        {
            return SceneObjects().SelectMany(x => x.components).OfType<Behaviour>().Where(x => !x.destroyed);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return SceneObjects().Where(x => x.transform.parent == null);
        }

        /// <summary>
        /// Finds the message on the type or its bases, public or not, and calls it; an exception is
        /// logged, as the engine does, and the frame goes on.
        /// </summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!MessageCache.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                }
                MessageCache[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Attached(Component component)
        {
            if (component.go.isAsset || !component.go.activeInHierarchy || !(component is Behaviour behaviour))
                return;
            Wake(behaviour);
        }

        private static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabledField && !behaviour.destroyed && behaviour.go.activeInHierarchy)
                Send(behaviour, "OnEnable");
        }

        /// <summary>
        /// Sends Awake and OnEnable, or OnDisable, to the scripts whose object became active or
        /// inactive in the hierarchy; an inactive object's coroutines stop.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.activeInHierarchy == wasActive)
                return;
            var objects = go.SelfAndDescendants(true).ToList();
            if (go.activeInHierarchy)
            {
                foreach (var behaviour in objects.Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<Behaviour>().ToList())
                    Wake(behaviour);
            }
            else
            {
                foreach (var behaviour in objects.SelectMany(x => x.components).OfType<Behaviour>().ToList())
                {
                    if (behaviour.awoken && behaviour.enabledField)
                        Send(behaviour, "OnDisable");
                    StopCoroutines(behaviour);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.go == null || behaviour.go.isAsset || !behaviour.go.activeInHierarchy)
                return;
            if (behaviour.enabledField)
                Wake(behaviour);
            else if (behaviour.awoken)
                Send(behaviour, "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in Coroutines.Where(x => x.owner == owner).ToList())
                coroutine.Stop();
        }

        private static void StopCoroutines(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour owner)
                StopCoroutines(owner);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (t > 0)
                After(t, () => DestroyLater(obj, 0));
            else if (!DestroyQueue.Contains(obj))
                DestroyQueue.Add(obj);
        }

        /// <summary>
        /// OnDisable and OnDestroy go to each script of the object and its children, which then
        /// equal null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                go.transform.parentField?.children.Remove(go.transform);
                foreach (var each in go.SelfAndDescendants(true).Reverse().ToList())
                {
                    foreach (var component in each.components.ToList())
                        DestroyComponent(component);
                    each.destroyed = true;
                    Objects.Remove(each);
                }
            }
            else if (obj is Component component && !(component is Transform))
            {
                DestroyComponent(component);
                component.go.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour behaviour && behaviour.awoken)
            {
                if (behaviour.enabledField && behaviour.go.activeInHierarchy)
                    Send(behaviour, "OnDisable");
                Send(behaviour, "OnDestroy");
                StopCoroutines(behaviour);
            }
            component.destroyed = true;
        }

        /// <summary>
        /// A game object or a component's object is copied with its children, each component's
        /// serialized fields copied and references inside the copy pointed at the copy; anything
        /// else is copied as it is.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = original.ShallowCopy();
                copy.destroyed = false;
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(go, map);
            foreach (var pair in map.Where(x => x.Key is Component && !(x.Key is Transform)).ToList())
                CopySerializedFields(pair.Key, pair.Value, map);
            clone.name = go.name + "(Clone)";
            clone.transform.SetParent(parent, worldPositionStays);
            foreach (var behaviour in clone.SelfAndDescendants(false).SelectMany(x => x.components).OfType<Behaviour>().ToList())
                Wake(behaviour);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { activeSelfField = source.activeSelfField, tag = source.tag, layer = source.layer };
            map[source] = clone;
            var transform = (RectTransform) clone.transform;
            map[source.transform] = transform;
            transform.localPositionField = source.transform.localPositionField;
            transform.localRotationField = source.transform.localRotationField;
            transform.localScaleField = source.transform.localScaleField;
            CopySerializedFields(source.transform, transform, map);
            foreach (var component in source.components.Skip(1).Where(x => !x.destroyed))
            {
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                copy.go = clone;
                if (component is Behaviour behaviour)
                    ((Behaviour) copy).enabledField = behaviour.enabledField;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentField = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>
        /// The fields that the engine keeps with an object: public ones and those marked
        /// SerializeField, below Component or ScriptableObject.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                        yield return field;
                }
            }
        }

        private static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                case Events.UnityEventBase _:
                    return Activator.CreateInstance(value.GetType());
                default:
                    var type = value.GetType();
                    if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Type.EmptyTypes) == null)
                        return value;
                    var copy = Activator.CreateInstance(type);
                    CopySerializedFields(value, copy, map);
                    return copy;
            }
        }

        /// <summary>
        /// A blank asset that the art would hold: an object, outside the scene, with the component
        /// asked for; its serialized fields that hold a component or game object get blank child
        /// objects of their own, those that hold an asset a blank asset, lists come empty and
        /// strings blank.
        /// </summary>
        /// <summary>
        /// A blank asset of the type. A prefab's file may name, under "components", the engine or
        /// game types that its object carries beside the one asked for, under "values", field
        /// values of its components, and under "children", by field name, what the objects that
        /// those fields hold carry in turn: a list field gets one child object an entry, and a
        /// name that no field has a child object of that name. Under "prefabs" go the fields that
        /// hold a prefab of their own.
        /// </summary>
        internal static Object Placeholder(Type type, string name, string prefabFile = null)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true);
                Component component = null;
                if (type != typeof(GameObject))
                    Fill(component = go.AddComponent(type), 0);
                if (prefabFile != null)
                    Build(go, JsonDocument.Parse(File.ReadAllText(prefabFile)).RootElement);
                return component ?? (Object) go;
            }
            if (type.IsAbstract)
                return null;
            var obj = (Object) Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }

        private static void Build(GameObject go, JsonElement prefab)
        {
            if (prefab.TryGetProperty("components", out var names))
            {
                foreach (var typeName in names.EnumerateArray().Select(x => x.GetString()))
                    Fill(go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(typeName)).First(x => x != null)), 0);
            }
            if (prefab.TryGetProperty("values", out var values))
            {
                foreach (var component in go.components)
                {
                    // A field that the values clear takes its blank placeholder out of the tree.
                    var cleared = SerializedFields(component.GetType())
                        .Where(f => values.TryGetProperty(f.Name, out var v) && v.ValueKind == JsonValueKind.Null)
                        .Select(f => (f.GetValue(component) as Component)?.gameObject ?? f.GetValue(component) as GameObject)
                        .Where(x => x != null && x.transform.parentField == go.transform).ToList();
                    JsonUtility.Overwrite(component, values);
                    cleared.ForEach(Detach);
                }
            }
            foreach (var key in new[] { "children", "prefabs" })
            {
                if (!prefab.TryGetProperty(key, out var children))
                    continue;
                foreach (var child in children.EnumerateObject())
                    BuildChild(go, child, key == "prefabs");
            }
        }

        private static void BuildChild(GameObject go, JsonProperty child, bool isPrefab)
        {
            var value = go.components.Select(x => SerializedFields(x.GetType()).FirstOrDefault(f => f.Name == child.Name)?.GetValue(x)).FirstOrDefault(x => x != null);
            if (value is IList list && value.GetType().IsGenericType)
            {
                foreach (var entry in child.Value.EnumerateArray())
                {
                    var entryObject = AssetChild(go, child.Name);
                    Build(entryObject, entry);
                    list.Add(entryObject.GetComponent(value.GetType().GetGenericArguments()[0]));
                }
                return;
            }
            var childObject = value as GameObject ?? (value as Component)?.gameObject ?? AssetChild(go, child.Name);
            Build(childObject, child.Value);
            // A prefab that a field names is an asset of its own, outside this one's tree, so an
            // instance of this one holds no copy of it.
            if (isPrefab)
                Detach(childObject);
        }

        private static void Detach(GameObject child)
        {
            child.transform.parentField.children.Remove(child.transform);
            child.transform.parentField = null;
        }

        private static GameObject AssetChild(GameObject owner, string name)
        {
            var child = new GameObject(name, true);
            child.transform.parentField = owner.transform;
            owner.transform.children.Add(child.transform);
            return child;
        }

        private const int PlaceholderDepth = 3;

        internal static void Fill(object target, int depth)
        {
            var owner = (target as Component)?.gameObject;
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                    continue;
                var type = field.FieldType;
                object value = null;
                if (type == typeof(string))
                    value = "";
                else if (type.IsArray)
                    value = Array.CreateInstance(type.GetElementType(), 0);
                else if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType && !type.IsInterface)
                    value = Activator.CreateInstance(type);
                else if (owner != null && depth < PlaceholderDepth && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                {
                    // An abstract type such as TMP_Text gets the first concrete type of its assembly.
                    type = type.IsAbstract ? type.Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && type.IsAssignableFrom(x)) : type;
                    if (type == null)
                        continue;
                    var child = AssetChild(owner, field.Name);
                    if (type == typeof(GameObject))
                        value = child;
                    else
                    {
                        var component = child.AddComponent(type);
                        Fill(component, depth + 1);
                        value = component;
                    }
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                    value = Placeholder(type, field.Name);
                else if (!type.IsValueType && !typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && depth < PlaceholderDepth)
                {
                    value = Activator.CreateInstance(type);
                    Fill(value, depth + 1);
                }
                if (value != null)
                    field.SetValue(target, value);
            }
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running routine and the routines it waits on, innermost on top.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object waitingFor;
        private float _waitUntil;
        private int _waitFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            _stack.Clear();
        }

        internal bool IsReady()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Engine.GameTime >= _waitUntil - 1e-4f;
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return Engine.FrameCount > _waitFrame;
            }
        }

        /// <summary>
        /// Runs until the routine yields something to wait for; a nested routine runs inside it, and
        /// an exception ends it with a log.
        /// </summary>
        internal void Advance()
        {
            while (!done)
            {
                if (Object.IsNull(owner))
                {
                    Stop();
                    return;
                }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                        done = true;
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds wait)
                    _waitUntil = Engine.GameTime + wait.seconds;
                _waitFrame = Engine.FrameCount;
                if (waitingFor is Coroutine other && other.done || waitingFor is AsyncOperation operation && operation.isDone)
                    continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Waits a frame at a time while keepWaiting holds.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool done;

        public bool isDone => done;

        public virtual float progress => done ? 1 : 0;
    }

    public static class Time
    {
        public static float time => Engine.GameTime;

        public static float deltaTime => Engine.FrameTime;

        public static float unscaledTime => Engine.GameTime;

        /// <summary>
        /// Game time too, so frames ticked fast still count as time passed.
        /// </summary>
        public static float realtimeSinceStartup => Engine.GameTime;
    }
}
