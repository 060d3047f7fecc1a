// Stand-in for the engine's UI (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): canvases, graphics,
// images, texts, buttons and canvas groups hold their state; EventSystem.IsPointerOverGameObject is a plain
// rect test against active raycast-target graphics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Holds UI state as plain properties with the engine's defaults and draws or lays out nothing;
    /// the pointer test ignores masks and other raycast filters, which in Unity can reject a hit.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
    public class CanvasRenderer : Component
    {
    }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)gameObject.AddComponent<RectTransform>();
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetNativeSize() { }
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        float fill = 1;
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1;
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1;
        /// <summary>The scale the canvas gets on this screen.</summary>
        internal float Scale
        {
            get
            {
                // ConstantPhysicalSize returns scaleFactor here, unlike Unity, which scales by the
                // screen's DPI against the target DPI.
                if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return scaleFactor;
                float lw = Mathf.Log(Screen.width / referenceResolution.x) / Mathf.Log(2), lh = Mathf.Log(Screen.height / referenceResolution.y) / Mathf.Log(2);
                return Mathf.Pow(2, Mathf.Lerp(lw, lh, matchWidthOrHeight));
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : UI.UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { Host.Resetting += systems.Clear; }
        /// <summary>The enabled event system of the scene, null when there is none (as in the engine).</summary>
        public static EventSystem current => systems.LastOrDefault(s => s && s.isActiveAndEnabled);
        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);

        /// <summary>True while this pointer (a finger id; -1 the mouse) is over an active raycast-target graphic.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2? pos = null;
            foreach (var t in Input.touches) if (t.fingerId == pointerId || (pointerId < 0 && t.fingerId == 0)) pos = t.position;
            if (pos == null && pointerId < 0) pos = Input.mousePosition;
            if (pos == null) return false;
            // Any matching graphic counts even on a canvas without a GraphicRaycaster, unlike
            // Unity, where such a canvas is never hit.
            return UI.Graphic.RaycastAll(pos.Value).Any();
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic
    {
        /// <summary>The active, enabled raycast-target graphics whose rect holds this screen point, inside canvas
        /// groups that block raycasts.</summary>
        internal static IEnumerable<Graphic> RaycastAll(Vector2 screen)
        {
            foreach (var g in Host.AllComponents(false).OfType<Graphic>())
            {
                if (!g.enabled || !g.raycastTarget) continue;
                if (g.GetComponentsInParentAll<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) continue;
                if (g.ScreenRect().Contains(screen)) yield return g;
            }
        }
        IEnumerable<T> GetComponentsInParentAll<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent) foreach (var c in t.gameObject.GetComponents<T>()) yield return c;
        }
        /// <summary>The graphic's rect on the screen: an overlay canvas's root stands at the screen's centre with the
        /// scaler's scale; other canvases are projected through their camera.</summary>
        internal Rect ScreenRect()
        {
            var rt = transform as RectTransform;
            var r = rt != null ? rt.rect : new Rect(-50, -50, 100, 100);
            var cv = canvas;
            Transform root = cv != null ? cv.transform : transform.root;
            float scale = cv?.GetComponent<CanvasScaler>()?.Scale ?? 1f;
            var corners = new[] { new Vector3(r.xMin, r.yMin), new Vector3(r.xMax, r.yMax) };
            var pts = corners.Select(c =>
            {
                var w = transform.TransformPoint(c);
                if (cv == null || cv.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    var l = root.InverseTransformPoint(w);
                    return new Vector2(Screen.width / 2f + l.x * scale, Screen.height / 2f + l.y * scale);
                }
                var cam = cv.worldCamera ?? Camera.main;
                return cam != null ? (Vector2)cam.WorldToScreenPoint(w) : (Vector2)w;
            }).ToArray();
            var min = Vector2.Min(pts[0], pts[1]); var max = Vector2.Max(pts[0], pts[1]);
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }
}
