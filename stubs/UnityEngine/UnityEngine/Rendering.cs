// Stand-in for the Unity engine's cameras, renderers, materials, textures, canvases, animators, audio and 2D physics: they keep what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum SpriteDrawMode
    {
        Simple,
        Sliced,
        Tiled
    }

    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public enum SpriteTileMode
    {
        Continuous,
        Adaptive
    }

    /// <summary>
    /// Screen and world coincide: a screen pixel is a world unit.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.SceneObjects()
            .Where(x => x.activeInHierarchy && x.tag == "MainCamera")
            .Select(x => x.GetComponent<Camera>())
            .FirstOrDefault(x => x != null && x.enabled);

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        /// <summary>
        /// The ray always points along +z from the given point in this stub, whatever the camera's
        /// rotation, unlike Unity, where it runs from the camera through that screen point along
        /// its view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(pos), new Vector3(0, 0, 1));
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with the requested name, unlike Unity, which
        /// returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        [SerializeField] private Shader _shader;
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        /// <summary>
        /// This stub copies only the name, the shader, values set through SetFloat and the main
        /// texture offset, so the copy's alpha starts at 1 whatever the source's, unlike Unity,
        /// whose copy constructor takes every property of the source material, colour included.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            _shader = source._shader;
            _floats = new Dictionary<string, float>(source._floats);
            mainTextureOffset = source.mainTextureOffset;
        }

        internal Material()
        {
        }

        public Shader shader
        {
            get => _shader;
            set => _shader = value;
        }

        public Vector2 mainTextureOffset { get; set; }

        /// <summary>
        /// The colour's alpha, which tweens fade.
        /// </summary>
        internal float alpha { get; set; } = 1;

        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out var value) ? value : default;
    }

    public class Texture : Object
    {
        public virtual int width { get; internal set; }

        public virtual int height { get; internal set; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[]) _pixels.Clone();

        /// <summary>
        /// The block's rows from the bottom up, each from left to right.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (var row = 0; row < blockHeight; row++)
                Array.Copy(_pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        /// <summary>
        /// The part of the block that lies outside the texture is left out.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            var left = Math.Max(0, -x);
            var copied = Math.Min(blockWidth, width - x) - left;
            for (var row = Math.Max(0, -y); row < Math.Min(blockHeight, height - y) && copied > 0; row++)
                Array.Copy(colors, row * blockWidth + left, _pixels, (y + row) * width + x + left, copied);
        }

        public void SetPixels(Color[] colors) => _pixels = (Color[]) colors.Clone();

        public void SetPixels32(Color32[] colors) => _pixels = colors.Select(x => (Color) x).ToArray();

        /// <summary>
        /// Uploads to the graphics card; there is none here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect textureRect { get; private set; }

        /// <summary>
        /// This stub ignores pivot and pixelsPerUnit, unlike Unity, where the sprite keeps them and
        /// they fix its origin and its size in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, textureRect = rect };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material _sharedMaterial;
        private Material _material;
        private MaterialPropertyBlock _properties = new MaterialPropertyBlock();

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (_material == null)
                    _material = _sharedMaterial == null ? new Material() : new Material(_sharedMaterial);
                return _material;
            }
            set => _material = value;
        }

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set => _sharedMaterial = value;
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _properties = new MaterialPropertyBlock { floats = new Dictionary<string, float>(properties.floats), colors = new Dictionary<string, Color>(properties.colors) };
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.floats = new Dictionary<string, float>(_properties.floats);
            properties.colors = new Dictionary<string, Color>(_properties.colors);
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _color = Color.white;

        public Sprite sprite { get => _sprite; set => _sprite = value; }

        public Color color { get => _color; set => _color = value; }

        public Vector2 size { get; set; }

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        public SpriteDrawMode drawMode { get; set; }

        public SpriteMaskInteraction maskInteraction { get; set; }

        public SpriteTileMode tileMode { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1;

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public Vector3 GetPosition(int index) => _positions[index];

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>
    /// Keeps its parameters and the state last played; there are no clips to run.
    /// </summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        internal string state;

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name) => parameters[name] = true;

        public void Play(string stateName) => state = stateName;

        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// A curve through its keys, eased between each pair.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Vector2[] _keys = new Vector2[0];

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _keys = new[] { new Vector2(timeStart, valueStart), new Vector2(timeEnd, valueEnd) } };
        }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
                return 0;
            if (time <= _keys[0].x)
                return _keys[0].y;
            for (var i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].x)
                {
                    var t = (time - _keys[i - 1].x) / (_keys[i].x - _keys[i - 1].x);
                    // Every segment eases with smoothstep in this stub, unlike Unity, where each
                    // key's tangents shape the segment; for EaseInOut, whose tangents are zero,
                    // the two agree, e.g. halfway from (0,0) to (1,10) gives 5 in both.
                    return Mathf.Lerp(_keys[i - 1].y, _keys[i].y, t * t * (3 - 2 * t));
                }
            }
            return _keys[_keys.Length - 1].y;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// There is no sound device here: a source keeps its clip and plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }

        public float volume { get; set; } = 1;

        public AudioClip clip { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Stop()
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest active circle collider on the ray, or a hit with no transform.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var dir = direction.normalized;
            var best = float.MaxValue;
            var hit = new RaycastHit2D();
            foreach (var collider in Engine.SceneObjects().Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<CircleCollider2D>().Where(x => x.enabled))
            {
                var scale = collider.transform.lossyScale;
                var center = (Vector2) collider.transform.position + new Vector2(collider.offset.x * scale.x, collider.offset.y * scale.y);
                var radius = collider.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                var toCenter = center - origin;
                var along = toCenter.x * dir.x + toCenter.y * dir.y;
                var squared = toCenter.x * toCenter.x + toCenter.y * toCenter.y - along * along;
                if (squared > radius * radius)
                    continue;
                var distance = along - (float) Math.Sqrt(radius * radius - squared);
                if (distance < 0)
                    distance = toCenter.magnitude <= radius ? 0 : float.MaxValue;
                if (distance < best)
                {
                    best = distance;
                    hit.transform = collider.transform;
                }
            }
            return hit;
        }
    }

    public class AssetBundle : Object
    {
    }

    public class AssetBundleRequest : AsyncOperation
    {
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        Unknown
    }
}
