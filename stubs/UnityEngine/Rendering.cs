// Stand-ins for UnityEngine's rendering holders: Light, Material, Mesh, MeshFilter, Renderer, MeshRenderer,
// LineRenderer, Texture, Texture2D, Sprite, Gizmos and StaticBatchingUtility. Nothing is drawn; they keep
// their values, and Renderer.material / MeshFilter.mesh hand out per-renderer copies the way Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public LightShadows shadows = LightShadows.None;
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width, m_Height;
        public virtual int width => m_Width;
        public virtual int height => m_Height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    // Unity makes sprites with Sprite.Create; the stand-in lets the scene builder make blank ones directly.
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh ownMesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        // The first read copies a shared mesh for this filter alone.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_Mesh != ownMesh) m_Mesh = ownMesh = new Mesh { name = m_Mesh.name + " Instance" };
                return m_Mesh;
            }
            set => m_Mesh = ownMesh = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly List<Material> owned = new List<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        // Reading material(s) replaces each shared material with a copy owned by this renderer.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            var m = m_Materials[i];
            if (m != null && !owned.Contains(m))
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                m_Materials[i] = m;
                owned.Add(m);
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;

        // Growing keeps the existing points and adds zeros; shrinking drops the last ones.
        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }

        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        // Copies as many points as positionCount holds.
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
    }

    // Editor drawing helpers: nothing is drawn, the state is kept.
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Static batching only merges meshes for drawing; with no renderer there is nothing to merge.
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
