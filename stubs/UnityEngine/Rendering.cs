// Stand-in for the Unity engine (not Unity's code): meshes, materials, textures, cameras, GL and
// Graphics, resources and WWW. Nothing is rasterised; what was drawn in a frame is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>Arrays are copied in and out, as in the engine.</summary>
    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
        Vector4[] tangentArray = new Vector4[0];
        int[] triangleArray = new int[0];

        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])normalArray.Clone(); set => normalArray = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvArray.Clone(); set => uvArray = (Vector2[])value.Clone(); }
        public Vector2[] uv2 { get => (Vector2[])uv2Array.Clone(); set => uv2Array = (Vector2[])value.Clone(); }
        public Vector4[] tangents { get => (Vector4[])tangentArray.Clone(); set => tangentArray = (Vector4[])value.Clone(); }
        public int[] triangles { get => (int[])triangleArray.Clone(); set => triangleArray = (int[])value.Clone(); }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                n[a] = n[a] + face; n[b] = n[b] + face; n[c] = n[c] + face;
            }
            normalArray = n.Select(v => v.normalized).ToArray();
        }

        /// <summary>
        /// Does nothing, so the mesh stays readable; in Unity, passing true makes the mesh data no
        /// longer readable from scripts.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
        internal Mesh Copy() => (Mesh)MemberwiseClone();
    }

    public class MeshFilter : Component
    {
        Mesh current = new Mesh();
        bool own = true;

        /// <summary>A copy of an instantiated object's mesh is made on first use, so each instance has its own.</summary>
        public Mesh mesh
        {
            get { if (!own) { current = current.Copy(); own = true; } return current; }
            set { current = value; own = true; }
        }

        internal override Component CloneComponent()
        {
            var copy = (MeshFilter)base.CloneComponent();
            copy.own = false;
            return copy;
        }
    }

    public class Renderer : Component
    {
        Material current;
        /// <summary>
        /// MemberwiseClone copies this reference, so a cloned renderer shares one Material with its
        /// original; Unity's material getter gives each renderer its own copy of a shared material.
        /// </summary>
        public Material material { get => current ??= new Material(Shader.Find("Standard")); set => current = value; }
        /// <summary>Whether any camera's culling mask takes the object's layer.</summary>
        public bool isVisible { get; internal set; }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        /// <summary>
        /// Any name gives a new Shader, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalVector(string name, Vector4 value) { lock (globals) globals[name] = value; }
        public static Vector4 GetGlobalVector(string name) { lock (globals) return globals.TryGetValue(name, out var v) ? (Vector4)v : default; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { lock (globals) globals[name] = value; }
        public static Matrix4x4 GetGlobalMatrix(string name) { lock (globals) return globals.TryGetValue(name, out var v) ? (Matrix4x4)v : default; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => properties.TryGetValue("_Color", out var c) ? (Color)c : Color.white; set => properties["_Color"] = value; }
        public void SetInt(string name, int value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? (Texture)v : null;

        /// <summary>Makes this the material that the next immediate draws use.</summary>
        public bool SetPass(int pass)
        {
            Graphics.activeMaterial = this;
            return true;
        }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        static int lastId;
        readonly int id = Interlocked.Increment(ref lastId);
        public int width { get; protected set; }
        public int height { get; protected set; }
        /// <summary>
        /// Gives the texture's serial number from id, not a graphics handle as in Unity.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => new IntPtr(id);
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Decodes a PNG or JPEG image and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only width and height are taken from the decoded image; unlike Unity, no pixels
                // are loaded into the texture.
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() => true;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }
        /// <summary>How many times Render was asked for.</summary>
        public int renderCount { get; private set; }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.Where(go => go.tag == "MainCamera")
            .SelectMany(go => go.components.OfType<Camera>()).FirstOrDefault(c => c.isActiveAndEnabled);

        public void Render() => renderCount++;

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * p.x - 1) * tan * aspect * p.z, (2 * p.y - 1) * tan * p.z, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>Immediate-mode drawing: the vertices drawn in the frame are kept with their colours.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public static readonly List<(UnityEngine.Color color, Vector3 position)> drawnVertices = new List<(UnityEngine.Color, Vector3)>();
        static Color current = UnityEngine.Color.white;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        /// <summary>
        /// These matrix calls change nothing here, so Vertex stores points exactly as passed, not
        /// transformed as Unity's GL would.
        /// </summary>
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(UnityEngine.Color c) => current = c;
        public static void Vertex(Vector3 v) => drawnVertices.Add((current, v));
        /// <summary>
        /// No native plugin is called, whereas Unity passes the event ID to the plugin's render
        /// callback on the render thread.
        /// </summary>
        public static void IssuePluginEvent(int eventID) { }
    }

    /// <summary>Meshes drawn in the frame, with where and with which material.</summary>
    public static class Graphics
    {
        internal static Material activeMaterial;
        public static readonly List<(Mesh mesh, Vector3 position, Quaternion rotation, Material material)> drawn =
            new List<(Mesh, Vector3, Quaternion, Material)>();
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) =>
            drawn.Add((mesh, position, rotation, activeMaterial));
    }

    /// <summary>Reads Resources/&lt;name&gt;.prefab beside the assemblies, the name in any case: one engine
    /// component name a line.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"))
                .FirstOrDefault(f => string.Equals(Path.GetFileName(f), path + ".prefab", StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            var prefab = new GameObject(path);
            Engine.objects.Remove(prefab);
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
                prefab.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + line.Trim(), true));
            return prefab;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>Loads file:// URLs at once; a file that cannot be read gives a blank texture.</summary>
    public class WWW : IDisposable
    {
        readonly byte[] bytes;
        public WWW(string url)
        {
            try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
            catch (IOException) { }
        }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }
        public void Dispose() { }
    }

    namespace Rendering
    {
        public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
        public enum CullMode { Off = 0 }
    }
}
