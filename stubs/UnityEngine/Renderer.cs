// Stand-in for the Unity engine: Renderer, MeshRenderer, SpriteRenderer (nothing is drawn)
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Material;
        bool m_OwnsMaterial;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_OwnsMaterial = false; }
        }

        /// <summary>The first read gives this renderer its own copy of the shared material, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnsMaterial = true; }
        }

        /// <summary>A unit box at the transform, scaled by it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
