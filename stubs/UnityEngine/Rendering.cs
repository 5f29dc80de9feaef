// Stand-in for the Unity engine's rendering types: Sprite, Mesh, MeshFilter, Renderer,
// MeshRenderer, SpriteRenderer, Material, Shader, Camera and Canvas. Plain data; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>A sprite showing the rect of texture (in pixels, from the bottom left).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }

        // Normals and bounds serve the renderer only; there is none here.
        public void RecalculateNormals()
        { }

        public void RecalculateBounds()
        { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>Every shader name is found: a shader is only its name here.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;

        public Material()
        { }

        public Material(Shader shader)
        { }
    }

    /// <summary>Materials are shared as they are set: material and sharedMaterial are the first of materials.</summary>
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public Material[] materials
        {
            get { return m_Materials.ToArray(); }
            set { m_Materials = value == null ? new Material[0] : value.ToArray(); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class MeshRenderer : Renderer
    { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>Layers drawn, one bit a layer; all by default.</summary>
        public int cullingMask { get; set; } = -1;

        /// <summary>The first enabled camera on an object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera")
                    .Select(go => go.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.isActiveAndEnabled);
            }
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }
    }
}
