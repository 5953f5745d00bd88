// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text) and GraphicRaycaster. Nothing is
// drawn; the state is kept, and the raycaster tests the rectangles of raycast-target graphics.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        /// <summary>
        /// Returns the assigned material, so null when none is set, where Unity falls back to the
        /// default UI material; materialForRendering applies no material modifiers here.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        /// <summary>
        /// Null here, where Unity gives the white texture for a graphic that has none.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Gives the sibling index among the parent's children, where Unity gives the canvas
        /// renderer's absolute depth in the whole canvas.
        /// </summary>
        public int depth { get { return transform.GetSiblingIndex(); } }
        public CanvasRenderer canvasRenderer
        {
            get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        /// <summary>
        /// The dirty calls and Rebuild are empty here; in Unity they queue the graphic for a layout
        /// or graphic rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }

        // A tween with no duration jumps to the end; otherwise the colour is set at once as well (nothing is drawn between).
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, canvasRenderer.GetColor().a));
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            // useRGB is ignored, so the RGB is always set; Unity does nothing when both flags are
            // false and keeps the current RGB when only useRGB is false.
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha);
        }
        /// <summary>
        /// Sets the alpha at once, where Unity fades it over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        // Whether this graphic takes a raycast at the point (the rectangle is tested by the raycaster): when active and enabled.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }

        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] private Sprite m_Sprite;
        [System.NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        /// <summary>
        /// Null without a sprite, where Unity gives the white texture.
        /// </summary>
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }

        // Sizes the rectangle to the sprite's size in pixels (a blank sprite keeps the size it has).
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null || rectTransform == null) return;
            // The size stays in sprite pixels; Unity divides it by the sprite's pixels per unit
            // over the canvas reference pixels per unit.
            Vector2 size = new Vector2(s.rect.width, s.rect.height);
            if (size.x <= 0f || size.y <= 0f) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] protected string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        // A text made in the editor gets the built-in font; so does one made here without a font.
        public Font font { get { return m_Font != null ? m_Font : (m_Font = new Font("Arial")); } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        // Estimated from the text: the character widths of the font (see Font) on the longest line, one font size per line.
        public virtual float preferredWidth
        {
            get
            {
                float w = 0f;
                // Rich-text tags are measured here as plain characters, where Unity leaves them
                // out.
                foreach (string l in m_Text.Split('\n')) { float x = 0f; foreach (char c in l) x += Font.Advance(c, fontSize); w = Mathf.Max(w, x); }
                return w;
            }
        }
        public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        /// <summary>
        /// Only stored: the raycast below never reads either flag, while Unity uses them to skip
        /// back-facing graphics and to stop at 2D or 3D colliders.
        /// </summary>
        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;
        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }

        private Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override int sortOrderPriority
        {
            get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; }
        }
        public override int renderOrderPriority
        {
            get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.renderOrder : base.renderOrderPriority; }
        }
        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        // Raycast-target graphics under the canvas whose rectangle holds the point and that no CanvasGroup hides from
        // raycasts; the ones drawn last (later in hierarchy order) come first. A screen-space canvas spans the screen
        // (centred, divided by its scale factor); a world-space one is hit by the camera ray.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null) return;
            Canvas root = c.rootCanvas;
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            bool screen = root.renderMode != RenderMode.WorldSpace;
            Vector3 world = Vector3.zero;
            if (screen)
            {
                root.UpdateRootRect();
                world = root.transform.TransformPoint((pos - new Vector2(Screen.width, Screen.height) * 0.5f) / root.scaleFactor);
            }
            var hits = new List<KeyValuePair<Graphic, int>>();
            int order = 0;
            Collect(transform, t => screen ? t.rect.Contains((Vector2)t.InverseTransformPoint(world)) : RectTransformUtility.RectangleContainsScreenPoint(t, pos, cam),
                pos, cam, hits, ref order);
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));
            foreach (var h in hits)
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = h.Key.gameObject,
                    module = this,
                    distance = 0f,
                    screenPosition = pos,
                    index = resultAppendList.Count,
                    depth = h.Value,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder,
                });
            }
        }

        private static void Collect(Transform t, System.Func<RectTransform, bool> inside, Vector2 pos, Camera cam, List<KeyValuePair<Graphic, int>> hits, ref int order)
        {
            if (!t.gameObject.activeInHierarchy) return;
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            // A blocking group cuts off its whole subtree, even under a child group that ignores
            // parent groups, which Unity would let through.
            if (g != null && g.enabled && !g.blocksRaycasts) return;
            Graphic gr = t.GetComponent<Graphic>();
            order++;
            if (gr != null && gr.raycastTarget && gr.rectTransform != null && gr.Raycast(pos, cam) && inside(gr.rectTransform))
                hits.Add(new KeyValuePair<Graphic, int>(gr, order));
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), inside, pos, cam, hits, ref order);
        }
    }
}
