// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        /// <summary>
        /// A component's name is its game object's name.
        /// </summary>
        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            var xNull = IsNull(x);
            var yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other == null ? IsNull(this) : other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : $"{name} ({GetType().Name})";
        }

        /// <summary>
        /// Destruction happens at the end of the frame, or t seconds of game time later.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Engine.DestroyLater(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        private static IEnumerable<T> Found<T>() where T : Object
        {
            return Engine.SceneObjects().Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<T>().Where(x => !IsNull(x));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Found<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Found<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T) Engine.Clone(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = Instantiate(original, parent, true);
            var transform = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (transform != null)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
            return clone;
        }

        internal Object ShallowCopy()
        {
            return (Object) MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Unlike Unity, where a new game object gets a plain Transform and only UI objects
            // carry a RectTransform, this stub gives every game object a RectTransform, so casting
            // any transform to RectTransform succeeds here.
            var transform = new RectTransform { go = this };
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform => (Transform) components[0];

        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfField)
                return;
            var was = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components that the type requires first; every game object's transform is
        /// already a RectTransform.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transform;

            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in require.types)
                {
                    if (GetComponent(required) == null)
                        AddComponent(required);
                }
            }

            var component = (Component) Activator.CreateInstance(componentType, true);
            component.go = this;
            components.Add(component);
            Engine.Attached(component);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x));
        }

        public T GetComponent<T>()
        {
            return components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return SelfAndDescendants(false).SelectMany(x => x.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }

        /// <summary>
        /// Calls the method of that name on every script of this object that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            Send(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value);
        }

        private void Send(string methodName, params object[] args)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Send(behaviour, methodName, args);
        }

        public static GameObject Find(string name)
        {
            // Only the whole name is matched; Unity's GameObject.Find also accepts a hierarchy
            // path separated by slashes, and such a path finds nothing here unless an object
            // carries that exact name.
            return Engine.SceneObjects().FirstOrDefault(x => x.activeInHierarchy && x.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no active object carries simply gives null here; Unity throws when the
            // tag is not defined in its tag manager.
            return Engine.SceneObjects().FirstOrDefault(x => x.activeInHierarchy && x.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get { return go?.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                // This walk also looks at inactive game objects on the way up, while Unity's
                // GetComponentInParent without includeInactive skips components on inactive game
                // objects.
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField)
                    return;
                enabledField = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield, then once a frame as its yields allow.
        /// An inactive object can't start one.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        /// <summary>
        /// Calls the method of that name after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.After(time, () =>
            {
                if (!IsNull(this))
                    Engine.Send(this, methodName);
            });
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent; world values go through the parent
    /// chain.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform root => parentField == null ? this : parentField.root;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var wasActive = go.activeInHierarchy;

            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScaleField = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.ActiveChanged(go, wasActive);
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationField.eulerAngles; }
            set { localRotationField = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 TransformPoint(Vector3 position)
        {
            var inParent = localRotationField * Vector3.Scale(localScaleField, position) + localPositionField;
            return parentField == null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var inParent = parentField == null ? position : parentField.InverseTransformPoint(position);
            var local = Quaternion.Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Divide(local.x, localScaleField.x), Divide(local.y, localScaleField.y), Divide(local.z, localScaleField.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotationField = localRotationField * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    /// <summary>
    /// The layout values of a UI transform, kept as they are set.
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
        public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }

        public Vector2 anchoredPosition
        {
            // The local x and y are read and written directly, whatever anchorMin, anchorMax and
            // pivot hold; Unity measures anchoredPosition from the anchor reference point, so
            // those layout values change it there but not here.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
