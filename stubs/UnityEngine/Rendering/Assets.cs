// Stands in for the Unity engine: the art assets (shaders, materials, textures, sprites, audio clips); they keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        public static int globalMaximumLOD = 600;

        /// <summary>
        /// Returns a new shader with that name on each call and never null; Unity returns null when
        /// no shader of that name exists.
        /// </summary>
        public static Shader Find(string _name)
        {
            Shader s = new Shader();
            s.name = _name;
            return s;
        }

        /// <summary>
        /// Ids are handed out in order of first use, the same for the whole run.
        /// </summary>
        public static int PropertyToID(string _name)
        {
            int id;
            if (!propertyIds.TryGetValue(_name, out id))
            {
                id = propertyIds.Count + 1;
                propertyIds.Add(_name, id);
            }
            return id;
        }

        /// <summary>
        /// The global setters drop their values; Unity keeps them for every material and shader
        /// that reads the property.
        /// </summary>
        public static void SetGlobalFloat(int _nameID, float _value) { }
        public static void SetGlobalVector(int _nameID, Vector4 _value) { }
        public static void SetGlobalTexture(int _nameID, Texture _value) { }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Shader shader;
        public Vector2 mainTextureOffset;

        public Material()
        {
        }

        public Material(Shader _shader)
        {
            shader = _shader;
        }

        public Material(Material _source)
        {
            shader = _source.shader;
            mainTextureOffset = _source.mainTextureOffset;
            name = _source.name;
            foreach (KeyValuePair<int, object> p in _source.properties) properties[p.Key] = p.Value;
        }

        public void SetFloat(string _name, float _value) { properties[Shader.PropertyToID(_name)] = _value; }
        public void SetFloat(int _nameID, float _value) { properties[_nameID] = _value; }
        public float GetFloat(string _name) { return GetFloat(Shader.PropertyToID(_name)); }

        public float GetFloat(int _nameID)
        {
            object v;
            return properties.TryGetValue(_nameID, out v) && v is float ? (float)v : 0f;
        }

        public void SetVector(string _name, Vector4 _value) { properties[Shader.PropertyToID(_name)] = _value; }

        public Vector4 GetVector(string _name)
        {
            object v;
            return properties.TryGetValue(Shader.PropertyToID(_name), out v) && v is Vector4 ? (Vector4)v : Vector4.zero;
        }

        public void SetColor(string _name, Color _value) { properties[Shader.PropertyToID(_name)] = _value; }

        public Color GetColor(string _name)
        {
            object v;
            return properties.TryGetValue(Shader.PropertyToID(_name), out v) && v is Color ? (Color)v : Color.clear;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        private Color[] pixels = new Color[0];
        public TextureFormat format = TextureFormat.RGBA32;

        public Texture2D()
        {
        }

        public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap, bool _linear)
        {
            width = _width;
            height = _height;
            format = _format;
            pixels = new Color[_width * _height];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        /// <summary>
        /// A block outside the texture throws, as Unity refuses it.
        /// </summary>
        public Color[] GetPixels(int _x, int _y, int _blockWidth, int _blockHeight)
        {
            if (_x < 0 || _y < 0 || _blockWidth < 0 || _blockHeight < 0 || _x + _blockWidth > width || _y + _blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            Color[] block = new Color[_blockWidth * _blockHeight];
            for (int j = 0; j < _blockHeight; j++)
                Array.Copy(pixels, (_y + j) * width + _x, block, j * _blockWidth, _blockWidth);
            return block;
        }

        public void SetPixels(Color[] _colors)
        {
            SetPixels(0, 0, width, height, _colors);
        }

        public void SetPixels(int _x, int _y, int _blockWidth, int _blockHeight, Color[] _colors)
        {
            if (_x < 0 || _y < 0 || _x + _blockWidth > width || _y + _blockHeight > height || _colors.Length < _blockWidth * _blockHeight)
                throw new ArgumentException("Texture rectangle is out of bounds");
            for (int j = 0; j < _blockHeight; j++)
                Array.Copy(_colors, j * _blockWidth, pixels, (_y + j) * width + _x, _blockWidth);
        }

        public void Apply(bool _updateMipmaps, bool _makeNoLongerReadable)
        {
        }
    }

    public class RenderTexture : Texture
    {
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
        public Vector2[] vertices = new Vector2[0];
        public ushort[] triangles = new ushort[0];

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = _texture;
            s.rect = _rect;
            s.pivot = _pivot;
            s.pixelsPerUnit = _pixelsPerUnit;
            // Vertices are in pixels from the rect's corner, ignoring pivot and pixelsPerUnit;
            // Unity gives them in local units relative to the pivot.
            s.vertices = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, _rect.height), new Vector2(_rect.width, _rect.height), new Vector2(_rect.width, 0f) };
            s.triangles = new ushort[] { 0, 1, 2, 2, 3, 0 };
            return s;
        }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit, uint _extrude, SpriteMeshType _meshType, Vector4 _border)
        {
            // Extrude, mesh type and border are ignored, so a Tight mesh is still the full-rect
            // quad and no border is kept, unlike Unity.
            return Create(_texture, _rect, _pivot, _pixelsPerUnit);
        }

        public void OverrideGeometry(Vector2[] _vertices, ushort[] _triangles)
        {
            vertices = _vertices;
            triangles = _triangles;
        }
    }

    public class AudioClip : Object
    {
    }
}
