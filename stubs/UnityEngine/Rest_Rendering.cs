// Stand-in for the Unity engine: rendering types as plain state holders with no output:
// Shader, Material, Mesh, MeshFilter, Renderer, MeshRenderer, SkinnedMeshRenderer, Camera,
// Bounds, GUI. Camera's screen/world conversions use simple camera math (position, rotation,
// orthographicSize or fieldOfView, Screen size).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (there are no shader files: every name is known).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader();
                    s.name = name;
                    s_Shaders[name] = s;
                }
                return s;
            }
        }

        /// <summary>
        /// Unity lets a shader's renderQueue only be read; here it is settable and starts at 2000
        /// for every shader.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in source.m_Vectors) m_Vectors[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        /// <summary>The shader's queue until set.</summary>
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        /// <summary>
        /// These are plain values kept apart from the texture table, whereas Unity reads and writes
        /// the offset and scale of the "_MainTex" texture.
        /// </summary>
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public bool HasProperty(string propertyName)
        {
            // True only for names set on this material or copied into it, unlike Unity, which asks
            // whether the material's shader declares the property.
            return m_Textures.ContainsKey(propertyName) || m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName);
        }

        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return m_Vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (var kv in mat.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (var kv in mat.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in mat.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in mat.m_Vectors) m_Vectors[kv.Key] = kv.Value;
        }
    }

    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
        public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
        public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }
        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }

        public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
        public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
        public override bool Equals(object other) { return other is Bounds && this == (Bounds)other; }
        public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }

    public class Mesh : Object
    {
        public Mesh() { Clear(); }

        /// <summary>
        /// Arrays are stored and handed back as they are, while Unity's getters return copies, so
        /// editing an array read from here changes this mesh.
        /// </summary>
        public Vector3[] vertices { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }
        /// <summary>
        /// There is always one submesh: this setter, the submesh arguments of GetTriangles and
        /// SetTriangles, and keepVertexLayout in Clear are all ignored.
        /// </summary>
        public int subMeshCount { get { return 1; } set { } }

        public void Clear() { Clear(true); }

        public void Clear(bool keepVertexLayout)
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            colors32 = new Color32[0];
            triangles = new int[0];
            bounds = new Bounds();
        }

        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }

        /// <summary>Per-vertex normals: the normalised sum of the face normals around each vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] v = vertices ?? new Vector3[0];
            Vector3[] n = new Vector3[v.Length];
            int[] t = triangles ?? new int[0];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                int a = t[i], b = t[i + 1], c = t[i + 2];
                if (a >= v.Length || b >= v.Length || c >= v.Length) continue;
                Vector3 face = Vector3.Cross(v[b] - v[a], v[c] - v[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void RecalculateBounds()
        {
            Vector3[] v = vertices ?? new Vector3[0];
            if (v.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = v[0], hi = v[0];
            for (int i = 1; i < v.Length; i++) { lo = Vector3.Min(lo, v[i]); hi = Vector3.Max(hi, v[i]); }
            Bounds b = new Bounds();
            b.SetMinMax(lo, hi);
            bounds = b;
        }

        public void Optimize() { }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The filter's mesh; an empty one is made on first use when there is none.</summary>
        public Mesh mesh
        {
            // Unity's getter returns a copy of the shared mesh made for this filter on first read;
            // this returns the shared mesh itself, so edits reach every user of it.
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false; in Unity it is true while some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        public Bounds bounds { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material; a default one is made when the renderer has none.</summary>
        public Material material
        {
            // Unity clones the shared material on first read so that edits touch only this
            // renderer; here the shared material itself comes back.
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material(Shader.Find("Standard"));
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            // A fresh array holding the same Material objects, not the per-renderer copies Unity
            // makes.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<WeakReference<Camera>> s_Cameras = new List<WeakReference<Camera>>();

        public Camera()
        {
            lock (s_Cameras) s_Cameras.Add(new WeakReference<Camera>(this));
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        /// <summary>Viewport rectangle, normalised (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// The setter is ignored; Unity keeps an aspect that was set until ResetAspect is called.
        /// </summary>
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { } }

        static bool Usable(Camera c)
        {
            return c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> live = new List<Camera>();
                lock (s_Cameras)
                {
                    s_Cameras.RemoveAll(w => { Camera c; return !w.TryGetTarget(out c); });
                    foreach (WeakReference<Camera> w in s_Cameras)
                    {
                        Camera c;
                        if (w.TryGetTarget(out c) && Usable(c)) live.Add(c);
                    }
                }
                return live.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        /// <summary>The first enabled camera tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Screen point to the camera's local space at distance z in front of it.</summary>
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            Rect px = pixelRect;
            float nx = px.width > 0f ? (p.x - px.x) / px.width * 2f - 1f : 0f;
            float ny = px.height > 0f ? (p.y - px.y) / px.height * 2f - 1f : 0f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            return t.position + t.rotation * ScreenToLocal(position, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 near = t.position + t.rotation * ScreenToLocal(position, nearClipPlane);
            Vector3 dir = orthographic ? t.rotation * Vector3.forward : near - t.position;
            return new Ray(near, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Rect px = pixelRect;
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
                float z = Math.Abs(local.z) < 1E-06f ? 1E-06f : local.z;
                nx = local.x / (tan * aspect * z);
                ny = local.y / (tan * z);
            }
            return new Vector3(px.x + (nx + 1f) / 2f * px.width, px.y + (ny + 1f) / 2f * px.height, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect px = pixelRect;
            return new Vector3((position.x - px.x) / px.width, (position.y - px.y) / px.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect px = pixelRect;
            return new Vector3(px.x + position.x * px.width, px.y + position.y * px.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public void Render() { }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        /// <summary>
        /// Never reports a click, where Unity returns true when the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }
}
