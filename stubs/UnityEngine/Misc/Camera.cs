// Stand-in for UnityEngine.Camera, RenderTexture, Graphics and Ray. Nothing is rendered; the projection math (orthographic or
// perspective, camera looking along its transform's forward) maps between screen, viewport and world points.

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private float m_Depth;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private RenderTexture m_TargetTexture;

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        /// <summary>
        /// Uses the screen size times the viewport rect even when a targetTexture is set, whereas
        /// Unity sizes a camera that renders into a texture by that texture.
        /// </summary>
        public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * m_Rect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * m_Rect.height); } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // The first enabled camera tagged "MainCamera" in the loaded scenes.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        // Half extents of the view at distance z along the forward axis.
        private Vector2 HalfExtents(float z)
        {
            float h = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector2 half = HalfExtents(p.z);
            Vector3 local = new Vector3((p.x * 2f - 1f) * half.x, (p.y * 2f - 1f) * half.y, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            Vector2 half = HalfExtents(local.z);
            float hx = half.x != 0f ? half.x : 1f, hy = half.y != 0f ? half.y : 1f;
            return new Vector3((local.x / hx + 1f) * 0.5f, (local.y / hy + 1f) * 0.5f, local.z);
        }

        /// <summary>
        /// The rect's x and y offsets are ignored here, while Unity measures viewport coordinates
        /// from the camera's pixel rect, so the two differ for a camera whose rect does not start
        /// at the screen corner.
        /// </summary>
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }

        public Ray ViewportPointToRay(Vector3 p)
        {
            if (m_Orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, m_NearClipPlane)), transform.forward);
            // The perspective ray starts at the camera position, unlike Unity, whose ray starts on
            // the near clip plane; the direction through the viewport point is the same.
            Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    // Only named by image-effect signatures (OnRenderImage); nothing renders into it.
    public class RenderTexture : Texture
    {
    }

    // Image-effect copies: nothing is rendered, so a blit does nothing.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public struct Ray
    {
        private Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }
    }
}
