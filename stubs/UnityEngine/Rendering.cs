// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures, meshes, lights and render settings.
// They hold their state; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum ShadowCastingMode { Off, On }
    public enum DefaultReflectionMode { Skybox, Custom }
}

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, RGB565 = 4, Default = 7, ARGBInt = 12, R8 = 16 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

    public class Camera : Behaviour
    {
        public static Camera main => StandIn.AllObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Empty body: in Unity this renders the camera's view at once, to targetTexture when one
        /// is set; here nothing is drawn or written.
        /// </summary>
        public void Render() { }

        float PixelWidth => (targetTexture != null ? targetTexture.width : Screen.width) * rect.width;
        float PixelHeight => (targetTexture != null ? targetTexture.height : Screen.height) * rect.height;
        float Aspect => PixelHeight == 0f ? 1f : PixelWidth / PixelHeight;
        // Half the view's height at distance d.
        float HalfHeight(float d) => d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (p - t.position);
            float h = HalfHeight(v.z);
            return h == 0f ? new Vector3(0.5f, 0.5f, v.z) : new Vector3(v.x / (h * Aspect) * 0.5f + 0.5f, v.y / h * 0.5f + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var v = new Vector3((p.x - 0.5f) * 2f * h * Aspect, (p.y - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * v;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * PixelWidth + rect.x * Screen.width, v.y * PixelHeight + rect.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewport(p));
        Vector3 ScreenToViewport(Vector3 p) => new Vector3((p.x - rect.x * Screen.width) / PixelWidth, (p.y - rect.y * Screen.height) / PixelHeight, p.z);
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 v = ScreenToViewport(p);
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public Material sharedMaterial { get => shared.FirstOrDefault(); set => shared = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
        public Material material { get => materials.FirstOrDefault(); set { shared = new[] { value }; instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; set; }
        public Mesh sharedMesh { get; set; }
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        static string Key(int id) => Shader.names[id];
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Key(nameID), value);
        public Color GetColor(string name) => props.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Key(nameID), value);
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetVector(int nameID, Vector4 value) => SetVector(Key(nameID), value);
        public void SetTexture(string name, Texture value) => props[name] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(Key(nameID), value);
        public Texture GetTexture(string name) => props.TryGetValue(name, out object v) ? (Texture)v : null;
        public Texture GetTexture(int nameID) => GetTexture(Key(nameID));
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
        /// <summary>
        /// Always returns true and activates nothing, while Unity binds the pass for rendering and
        /// returns false when it can't.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Shader : Object
    {
        internal static readonly List<string> names = new List<string>();
        internal Shader() { }
        public static Shader Find(string name)
        {
            Object s = Resources.Missing(typeof(Shader), "shader " + name);
            s.name = name;
            return (Shader)s;
        }
        public static int PropertyToID(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) { i = names.Count; names.Add(name); }
            return i;
        }
        /// <summary>
        /// Empty body, unlike Unity, which loads every shader variant up front.
        /// </summary>
        public static void WarmupAllShaders() { }
        /// <summary>
        /// Fixed at true, unlike Unity, which reports whether the shader can run on the current
        /// graphics hardware.
        /// </summary>
        public bool isSupported => true;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
        void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        /// <summary>
        /// Empty body: Unity uploads the changed pixels to the GPU here, and that is never needed
        /// in this stub.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Empty body, so the pixels don't change, while Unity copies the given rectangle of the
        /// active render target into this texture at destX, destY.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        // Reads the image size from a PNG or JPEG header; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    if (data[i] != 0xFF) break;
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) { Resize(data[i + 7] << 8 | data[i + 8], data[i + 5] << 8 | data[i + 6]); return true; }
                }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        bool created;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool generateMips { get; set; }
        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() => created = false;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; boneWeights = new BoneWeight[0]; }
        public void RecalculateBounds() { }
        /// <summary>
        /// Empty body; Mesh here has no normals to compute, while Unity rebuilds the normals from
        /// the triangles and vertices.
        /// </summary>
        public void RecalculateNormals() { }
        public void Optimize() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        /// <summary>
        /// mergeSubMeshes is ignored and all triangles go into one list as if it were true, whereas
        /// Unity gives each instance its own submesh when it is false; bindposes are not combined.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>(); var weights = new List<BoneWeight>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                tris.AddRange(ci.mesh.triangles.Select(t => t + verts.Count));
                verts.AddRange(useMatrices ? ci.mesh.vertices.Select(ci.transform.MultiplyPoint3x4) : ci.mesh.vertices);
                uvs.AddRange(ci.mesh.uv);
                weights.AddRange(ci.mesh.boneWeights);
            }
            vertices = verts.ToArray(); uv = uvs.ToArray(); triangles = tris.ToArray(); boneWeights = weights.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh sharedMesh { get => shared; set { shared = value; instanced = false; } }
        public Mesh mesh
        {
            get
            {
                if (!instanced && shared != null) { shared = (Mesh)Instantiate(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
    public class Projector : Behaviour { }
    public class Font : Object { internal Font() { } }

    public static class RenderSettings
    {
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientLight { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
        public static int defaultReflectionResolution { get; set; } = 128;
        public static float flareFadeSpeed { get; set; } = 3f;
        public static float flareStrength { get; set; } = 1f;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static int reflectionBounces { get; set; } = 1;
        public static float reflectionIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
    }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty body, so dest keeps its contents, whereas Unity copies source into dest through
        /// the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1) { }
        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
    }
}
