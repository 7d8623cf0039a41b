// Stand-in for Unity's Renderer family (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// LineRenderer), MeshFilter and Mesh: they keep materials, sprites, points and mesh data as set; reading
// .material/.materials gives the renderer its own copies, as in Unity. Nothing is drawn.

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";

        // which slots already hold this renderer's own copy
        [System.NonSerialized]
        private bool[] m_Instanced = new bool[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            // Unlike Unity, where isVisible means some camera sees the renderer, this checks only
            // the enabled switch and the active hierarchy.
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        /// <summary>
        /// Starts false in this stub, while a renderer newly added in Unity receives shadows by
        /// default.
        /// </summary>
        public bool receiveShadows { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                SetInstanced(0, false);
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = new bool[m_Materials.Length];
            }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                return Instance(0);
            }
            set { sharedMaterial = value; SetInstanced(0, true); }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    result[i] = Instance(i);
                }
                return result;
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < m_Instanced.Length; i++)
                {
                    m_Instanced[i] = true;
                }
            }
        }

        private void SetInstanced(int index, bool value)
        {
            if (m_Instanced.Length != m_Materials.Length)
            {
                bool[] grown = new bool[m_Materials.Length];
                for (int i = 0; i < grown.Length && i < m_Instanced.Length; i++)
                {
                    grown[i] = m_Instanced[i];
                }
                m_Instanced = grown;
            }
            m_Instanced[index] = value;
        }

        private Material Instance(int index)
        {
            if (m_Instanced.Length != m_Materials.Length)
            {
                SetInstanced(index, index < m_Instanced.Length && m_Instanced[index]);
            }
            Material shared = m_Materials[index];
            if (shared != null && !m_Instanced[index])
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                m_Materials[index] = copy;
                m_Instanced[index] = true;
            }
            return m_Materials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX { get; set; }

        public bool flipY { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[2];
        [SerializeField]
        private bool m_UseWorldSpace = true;

        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }

        public bool useWorldSpace
        {
            get { return m_UseWorldSpace; }
            set { m_UseWorldSpace = value; }
        }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[Mathf.Max(0, value)];
                for (int i = 0; i < resized.Length && i < m_Positions.Length; i++)
                {
                    resized[i] = m_Positions[i];
                }
                m_Positions = resized;
            }
        }

        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++)
            {
                m_Positions[i] = positions[i];
            }
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;
        [System.NonSerialized]
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Instanced = false; }
        }

        /// <summary>This filter's own copy of the shared mesh, made on first use as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Instanced = true;
                }
                else if (!m_Instanced)
                {
                    Mesh copy = m_Mesh.Copy();
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];

        // Unity hands out copies of the arrays; the same is done here
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // Any indices are kept here, unlike Unity, which refuses triangles that point past the
            // vertex array; RecalculateNormals then skips such triangles.
            set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
        }

        /// <summary>
        /// Does nothing, because this Mesh keeps no bounds; Unity recomputes them from the
        /// vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }

        /// <summary>Face normals averaged per vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                if (a >= normals.Length || b >= normals.Length || c >= normals.Length)
                {
                    continue;
                }
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = normals[i].normalized;
            }
            m_Normals = normals;
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_UV = (Vector2[])m_UV.Clone();
            m.m_Colors = (Color[])m_Colors.Clone();
            m.m_Triangles = (int[])m_Triangles.Clone();
            m.name = name;
            return m;
        }
    }
}
