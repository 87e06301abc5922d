// Stand-in for Unity's built-in components and assets: renderers, materials, meshes, lights, particles, camera, GUIText, textures, text assets, render settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field here, unlike Unity, where reading material first gives the renderer its
        /// own copy of a shared material.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader of that name, unlike Unity, which returns null for a name it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // Named properties: "_Color" is color, "_MainTex" is mainTexture.
    public class Material : Object
    {
        internal readonly SortedDictionary<string, Color> colors = new SortedDictionary<string, Color>();
        internal readonly SortedDictionary<string, Texture> textures = new SortedDictionary<string, Texture>();
        internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
            foreach (var p in source.scales) scales[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; } set { textures["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { offsets["_MainTex"] = value; } }
        public Vector2 mainTextureScale { get { Vector2 v; return scales.TryGetValue("_MainTex", out v) ? v : new Vector2(1f, 1f); } set { scales["_MainTex"] = value; } }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
    }

    // Getters hand out copies, as Unity does.
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }

        /// <summary>
        /// Does nothing here; Unity recomputes the mesh's bounding box from its vertices.
        /// </summary>
        public void RecalculateBounds() { }

        // Face normals summed on each vertex, then normalised.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        internal Mesh Copy()
        {
            Mesh m = (Mesh)ShallowCopy();
            m._vertices = (Vector3[])_vertices.Clone();
            m._normals = (Vector3[])_normals.Clone();
            m._uv = (Vector2[])_uv.Clone();
            m._triangles = (int[])_triangles.Clone();
            return m;
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain field here, unlike Unity, where reading mesh first gives the filter its own copy
        /// of a shared mesh.
        /// </summary>
        public Mesh mesh;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float minEmission;
        public float maxEmission;
    }

    public class Camera : Behaviour { }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class Texture : Object
    {
        internal int w = 1, h = 1;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        internal bool HasPixels { get { return pixels != null; } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// Format and mipmap are ignored here.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null) pixels = new Color[w * h];
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels == null ? new Color(0f, 0f, 0f, 0f) : pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }

        /// <summary>
        /// Does nothing here; Unity uploads the set pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class TextAsset : Object
    {
        string _text = string.Empty;
        public TextAsset() { }
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Material skybox;
        public static float fogEndDistance;
        public static Color fogColor;

        internal static void Reset()
        {
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            skybox = null;
            fogEndDistance = 300f;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }
}
