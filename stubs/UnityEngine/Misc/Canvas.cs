// Stand-in for UnityEngine's Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility and sorting layer names.
// Nothing is drawn; the settings are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // Sorting layer names and ids: "Default" is 0, other names get the next id the first time they are used.
    internal static class SortingLayers
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };
        internal static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = s_Names.IndexOf(name);
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }
        internal static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "Default"; }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private bool m_PixelPerfect;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private float m_ScaleFactor = 1f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayers.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayers.NameToID(value); } }
        /// <summary>
        /// Always 0 here, whereas Unity reports the canvas's place in the rendering order.
        /// </summary>
        public int renderOrder { get { return 0; } }

        // A root canvas with a CanvasScaler takes the scaler's factor for the current screen size.
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = isRootCanvas ? GetComponent<UI.CanvasScaler>() : null;
                return scaler != null && scaler.enabled ? scaler.ComputeScaleFactor() : (isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor);
            }
            set { m_ScaleFactor = value; }
        }

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) return false;
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) root = c;
                }
                return root;
            }
        }

        /// <summary>
        /// Empty in this stub, where Unity updates the layout and geometry of every canvas at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }

        // A root screen-space canvas spans the screen: its rectangle is the screen size divided by the scale factor.
        internal void UpdateRootRect()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = scaleFactor;
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
        }

        internal override void OnEngineUpdate() { UpdateRootRect(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        public bool cull { get; set; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void Clear() { }
    }

    public sealed class RectTransformUtility
    {
        private RectTransformUtility() { }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        // The screen point mapped onto the rectangle's plane, in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // With a camera, the point is placed at the rect's depth along the camera's forward
            // axis instead of where the camera ray meets the rect's plane, as in Unity, so the two
            // agree only for a rect that faces the camera.
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward)));
            localPoint = rect.InverseTransformPoint(world);
            // Always true here, while Unity returns false when the ray does not reach the rect's
            // plane.
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
    }
}
