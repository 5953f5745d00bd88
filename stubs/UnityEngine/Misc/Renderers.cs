// Stand-in for UnityEngine renderers (Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer,
// TrailRenderer). Nothing is drawn; materials, sprites, colours and sorting are kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Here this is true whenever the renderer is enabled and its object is active, whatever
        /// the cameras see, unlike Unity, where it is true only while some camera renders the
        /// object.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayers.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayers.NameToID(value); } }
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; } }
        // Unity gives each renderer its own copy on first access; the stand-in hands out the shared one.
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        /// <summary>
        /// This gives a zero-size box at the transform's position, unlike Unity, which gives the
        /// world-space box around the drawn geometry.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // OnBecameVisible/OnBecameInvisible to the object's scripts when its position enters/leaves the view of an enabled camera.
        private bool m_Seen;
        private static Camera[] s_Cameras = new Camera[0];
        private static int s_CamerasFrame = -1;
        internal override void OnEngineUpdate()
        {
            if (s_CamerasFrame != Time.frameCount) { s_Cameras = Object.FindObjectsOfType<Camera>(); s_CamerasFrame = Time.frameCount; }
            bool seen = false;
            foreach (Camera c in s_Cameras)
            {
                if (!m_Enabled || c == null || !c.isActiveAndEnabled) continue;
                Vector3 v = c.WorldToViewportPoint(transform.position);
                // There is no far-plane test, so a point beyond a camera's far clip plane still
                // counts as seen, unlike Unity's frustum check.
                seen |= v.z >= c.nearClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
            }
            if (seen == m_Seen) return;
            m_Seen = seen;
            gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX, m_FlipY;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        public float time { get { return m_Time; } set { m_Time = value; } }
        /// <summary>
        /// The empty body keeps every trail point, unlike Unity, which removes them all.
        /// </summary>
        public void Clear() { }
    }
}
