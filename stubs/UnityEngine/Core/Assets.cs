// Stand-in for Unity's asset types: TextAsset, ScriptableObject, Sprite, Texture(2D), Material, Shader, AudioClip, Mesh,
// RuntimeAnimatorController. Art assets are blank objects that keep the values set on them.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AssetFiles.FindType(className, typeof(ScriptableObject));
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        internal int m_Width = 2, m_Height = 2;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height; format = textureFormat;
        }
        internal Texture2D() : this(2, 2) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { m_Width = w; m_Height = h; return true; }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
        public byte[] EncodeToPNG() => new byte[0];
    }

    public sealed class Sprite : Object
    {
        internal Texture2D m_Texture;
        internal Rect m_Rect = new Rect(0, 0, 2, 2);
        internal Vector2 m_Pivot = new Vector2(1, 1);
        internal float m_PPU = 100f;
        internal Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PPU = pixelsPerUnit, name = texture != null ? texture.name : "" };
        public Texture2D texture => m_Texture ?? (m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name });
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PPU;
        public Bounds bounds => new Bounds(new Vector3((m_Rect.width / 2 - m_Pivot.x) / m_PPU, (m_Rect.height / 2 - m_Pivot.y) / m_PPU, 0), new Vector3(m_Rect.width / m_PPU, m_Rect.height / m_PPU, 0));
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Props = new System.Collections.Generic.Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; } }
        internal Material() { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(string n, T d) => m_Props.TryGetValue(n, out var v) && v is T t ? t : d;
        public bool HasProperty(string n) => m_Props.ContainsKey(n);
        public void SetColor(string n, Color c) => m_Props[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetFloat(string n, float v) => m_Props[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetVector(string n, Vector4 v) => m_Props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture t) => m_Props[n] = t;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
    }

    public sealed class AudioClip : Object
    {
        internal float m_Length = 1f;
        internal AudioClip() { }
        public float length => m_Length;
        public int samples => (int)(m_Length * frequency);
        public int channels => 2;
        public int frequency => 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, m_Length = lengthSamples / (float)frequency };
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
    }

    // The controller asset: holds the controller file's JSON text (parsed by Animator).
    public class RuntimeAnimatorController : Object
    {
        internal string m_Json = "";
        public string text => m_Json;
        public AnimationClip[] animationClips => new AnimationClip[0];
    }
}
