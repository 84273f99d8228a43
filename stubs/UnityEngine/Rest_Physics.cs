// Stand-in for the Unity engine: colliders, Ray, RaycastHit, LayerMask and Physics.
// There is no physics world: colliders are state holders and every raycast misses
// (Physics.Raycast answers false), so the two touch minigames that use it stay inert.
// LayerMask knows Unity's built-in layer names; the project's own layers (the game asks for
// "live2d" and "System") are unknown (-1) until a test or the start names them with
// LayerMask.SetLayerName.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Settable and kept as given here; Unity's bounds is read-only and computed from the
        /// collider's shape and transform in world space.
        /// </summary>
        public Bounds bounds { get; set; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Always misses here; Unity tests the ray against this one collider.
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, float maxDistance) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>Names a layer (8..31 are the project's own layers).</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            lock (s_Names) s_Names[layer] = layerName;
        }

        /// <summary>The layer's number, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Names)
                for (int i = 0; i < 32; i++)
                    if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (s_Names) return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            // A null array gives 0 here, where Unity throws ArgumentNullException.
            if (layerNames == null) return 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
