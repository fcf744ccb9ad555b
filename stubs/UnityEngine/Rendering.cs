// Stands in for the Unity engine's assets, renderers, cameras, particles, audio and animation: nothing is drawn or played, the state the code sets is kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Mesh, materials and animation states are copied for each component, on first read or in
    /// Attached, so changes made through one object do not reach the shared asset.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }

        public TextAsset(byte[] bytes) { _bytes = (byte[])bytes.Clone(); }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        private static readonly HashSet<string> _keywords = new HashSet<string>();

        // Every shader the game names is part of the build.
        public static Shader Find(string name)
        {
            Shader shader;
            // Unlike Unity, where Shader.Find gives null for a name it cannot find, this stub
            // makes and caches a new shader for any name.
            if (!_shaders.TryGetValue(name, out shader)) _shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void EnableKeyword(string keyword) { _keywords.Add(keyword); }

        public static void DisableKeyword(string keyword) { _keywords.Remove(keyword); }

        public static bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }

        internal static void ResetKeywords() { _keywords.Clear(); }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; mainTextureScale = new Vector2(1f, 1f); }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureScale { get; set; }

        public void SetColor(string name, Color value) { _colors[name] = value; }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        public float GetFloat(string name) { float f; _floats.TryGetValue(name, out f); return f; }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// The format and mip flag are ignored and no pixels are allocated, unlike Unity. Only the
        /// width and height are kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }
    }

    // Nothing is drawn here, so an image only gives the texture its size.
    public static class ImageConversion
    {
        // A PNG: the signature, then the IHDR chunk with the width and height.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only PNG data is accepted here, while Unity's LoadImage also takes JPG, which gives
            // false in this stub. The size is read big-endian, so the bytes 0, 0, 1, 0 give 256.
            if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;
            tex.width = ReadInt(data, 16);
            tex.height = ReadInt(data, 20);
            return true;
        }

        private static int ReadInt(byte[] buffer, int offset)
        {
            return buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3];
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Color[] colors { get; set; } = new Color[0];

        internal override Object CloneAsset()
        {
            return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), colors = (Color[])colors.Clone() };
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;
        [NonSerialized] private MeshFilter _meshOwner;

        // As in Unity, the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && _meshOwner != this)
                {
                    _mesh = (Mesh)_mesh.CloneAsset();
                    _meshOwner = this;
                }
                return _mesh;
            }
            set { _mesh = value; _meshOwner = null; }
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];
        [NonSerialized] private Renderer _materialsOwner;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public int lightmapIndex { get; set; } = -1;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { materials = new[] { value }; }
        }

        // As in Unity, the first read gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { var all = materials; return all.Length > 0 ? all[0] : null; }
            set { materials = new[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (_materialsOwner != this)
                {
                    for (int i = 0; i < _materials.Length; i++)
                        if (_materials[i] != null) _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
                    _materialsOwner = this;
                }
                return (Material[])_materials.Clone();
            }
            set { _materials = (Material[])value.Clone(); _materialsOwner = null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        private float _aspect = -1f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public CameraClearFlags clearFlags { get; set; }

        // Width over height of the screen unless set.
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        // The point at the screen position, in camera space, scaled so that z is `depth` (perspective: along the view ray).
        private Vector3 ViewPoint(Vector3 screen, float depth)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, depth);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tan * aspect * depth, ny * tan * depth, depth);
        }

        private Vector3 ToWorld(Vector3 view) { return transform.position + transform.rotation * view; }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ToWorld(ViewPoint(position, position.z)); }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = ToWorld(ViewPoint(pos, nearClipPlane));
            var direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * view.z;
            float nx = view.x / (halfHeight * aspect), ny = view.y / halfHeight;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, view.z);
        }
    }

    public sealed class ParticleSystem : Component
    {
        private float _startTime;

        // The main module's settings, as the prefab gives them.
        public float duration = 5f;
        public bool loop;

        internal override void Attached() { _startTime = Time.time; }

        /// <summary>
        /// Unlike Unity, whose IsAlive stays true while emitted particles still live, this stub
        /// checks only the elapsed time. A non-looping system started at time 2 with duration 5
        /// reads as dead from time 7.
        /// </summary>
        public bool IsAlive() { return loop || Time.time < _startTime + duration; }
    }

    /// <summary>
    /// The body is empty, so none of Unity's AudioSource members, such as clip or Play, exist in
    /// this stub.
    /// </summary>
    public sealed class AudioSource : Behaviour { }

    public sealed class AnimationClip : Object
    {
        // The clip's length in seconds, as its asset gives it.
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; speed = 1f; }

        public string name { get; private set; }

        public AnimationClip clip { get; private set; }

        public float speed { get; set; }

        public float normalizedTime { get; set; }

        public WrapMode wrapMode { get; set; }

        public bool enabled { get; set; }

        internal AnimationState Copy()
        {
            return new AnimationState(name, clip) { speed = speed, normalizedTime = normalizedTime, wrapMode = wrapMode, enabled = enabled };
        }
    }

    // Playback is not simulated: Play and Stop set which state plays.
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> _states = new List<AnimationState>();
        private AnimationClip _clip;

        public AnimationClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in _states) if (s.enabled) return true;
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in _states) if (s.name == name) return s;
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var old = this[newName];
            if (old != null) _states.Remove(old);
            _states.Add(new AnimationState(newName, clip));
        }

        public bool Play() { return _clip != null && Play(_clip.name); }

        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var s in _states) s.enabled = s == state;
            return true;
        }

        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public void Stop()
        {
            foreach (var s in _states)
            {
                s.enabled = false;
                s.normalizedTime = 0f;
            }
        }

        public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }

        internal override void Attached() { _states = _states.ConvertAll(s => s.Copy()); }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
