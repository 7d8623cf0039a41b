// Stand-in for Unity's plain asset types: TextAsset (text and bytes of a file), and blank placeholders for art,
// sound and fonts (Texture, Texture2D, Sprite, AudioClip, Material, Shader, Font): a name and the few values
// the game sets and reads back, nothing drawn or played.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_bytes;
        private string m_text;

        public TextAsset()
        {
            m_bytes = new byte[0];
            m_text = "";
        }

        public TextAsset(string text)
        {
            m_text = text ?? "";
            m_bytes = Encoding.UTF8.GetBytes(m_text);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get
            {
                if (m_text == null)
                {
                    // like Unity: UTF-8, a byte order mark dropped
                    m_text = new UTF8Encoding(false).GetString(m_bytes);
                    if (m_text.Length > 0 && m_text[0] == '\uFEFF')
                    {
                        m_text = m_text.Substring(1);
                    }
                }
                return m_text;
            }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }

        public int anisoLevel { get; set; }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, while Unity uses them to pick
        /// the pixel layout and to build mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Any non-null data counts as loaded here and the width and height stay as they were set,
        /// whereas Unity decodes PNG or JPG bytes, resizes the texture to the image and returns
        /// false when the bytes can't be decoded.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return data != null;
        }

        public void Apply()
        {
        }

        /// <summary>
        /// No pixels are stored in this stub, so SetPixel does nothing and GetPixel always gives
        /// Color.clear, while Unity reads back what was set.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public Color GetPixel(int x, int y)
        {
            return Color.clear;
        }

        /// <summary>
        /// Always an empty array in this stub, whereas Unity returns the texture encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        internal Texture2D m_texture;
        internal Rect m_rect;

        public Texture2D texture
        {
            get { return m_texture; }
        }

        public Rect rect
        {
            get { return m_rect; }
        }

        public Rect textureRect
        {
            get { return m_rect; }
        }

        public Vector2 pivot { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.pivot = pivot;
            if (texture != null)
            {
                s.name = texture.name;
            }
            return s;
        }

        /// <summary>
        /// pixelsPerUnit is ignored in this stub, while Unity uses it to size the sprite in world
        /// units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }

        public int samples { get; set; }

        public int channels { get; set; }

        public int frequency { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader that carries that name, so the result is never null, whereas
        /// Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            if (shader != null)
            {
                name = shader.name;
            }
        }

        public Material(Material source)
        {
            if (source != null)
            {
                shader = source.shader;
                name = source.name;
                m_values = new Dictionary<string, object>(source.m_values);
            }
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string propertyName)
        {
            return m_values.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color)
        {
            m_values[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return Get(propertyName, Color.white);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_values[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return Get(propertyName, 0f);
        }

        public void SetInt(string propertyName, int value)
        {
            m_values[propertyName] = value;
        }

        public int GetInt(string propertyName)
        {
            return Get(propertyName, 0);
        }

        public void SetTexture(string propertyName, Texture value)
        {
            m_values[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            return Get<Texture>(propertyName, null);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_values[propertyName + "_ST_offset"] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            return Get(propertyName + "_ST_offset", Vector2.zero);
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_values[propertyName + "_ST_scale"] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            return Get(propertyName + "_ST_scale", Vector2.one);
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public int fontSize { get; set; }
    }
}
