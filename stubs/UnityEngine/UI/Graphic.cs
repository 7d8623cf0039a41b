// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic, Text, Image and RawImage: they keep what
// the code sets (text, sprite, colour, fill ...) and nothing is drawn; the player prints Text contents.
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // as in Unity: a UI graphic lives on a RectTransform (new GameObject(name, typeof(Image)) gets one)
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        private UnityAction m_OnDirtyLayoutCallback;
        private UnityAction m_OnDirtyVertsCallback;
        private UnityAction m_OnDirtyMaterialCallback;
        [System.NonSerialized]
        private Coroutine m_ColorTween;

        /// <summary>
        /// The material is built here from Shader.Find("UI/Default") and cached in s_DefaultUI.
        /// Unity takes it from Canvas.GetDefaultCanvasMaterial instead.
        /// </summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// This stub returns material unchanged. Unity first passes it through the
        /// IMaterialModifier components on the object, such as masks.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return material; }
        }

        /// <summary>
        /// This stub returns null. Unity's Graphic returns a white texture here, and any code that
        /// reads the result has to allow for null.
        /// </summary>
        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                if (cr == null)
                {
                    // Unity's Graphic requires a CanvasRenderer on its object
                    cr = gameObject.AddComponent<CanvasRenderer>();
                }
                return cr;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// These three methods only run the registered callback. Unity's versions also queue the
        /// graphic for a layout or graphic rebuild, and in this stub nothing else is marked or
        /// rebuilt.
        /// </summary>
        public virtual void SetLayoutDirty()
        {
            if (m_OnDirtyLayoutCallback != null)
            {
                m_OnDirtyLayoutCallback();
            }
        }

        public virtual void SetVerticesDirty()
        {
            if (m_OnDirtyVertsCallback != null)
            {
                m_OnDirtyVertsCallback();
            }
        }

        public virtual void SetMaterialDirty()
        {
            if (m_OnDirtyMaterialCallback != null)
            {
                m_OnDirtyMaterialCallback();
            }
        }

        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            m_OnDirtyLayoutCallback += action;
        }

        public void UnregisterDirtyLayoutCallback(UnityAction action)
        {
            m_OnDirtyLayoutCallback -= action;
        }

        public void RegisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback += action;
        }

        public void UnregisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback -= action;
        }

        public void RegisterDirtyMaterialCallback(UnityAction action)
        {
            m_OnDirtyMaterialCallback += action;
        }

        public void UnregisterDirtyMaterialCallback(UnityAction action)
        {
            m_OnDirtyMaterialCallback -= action;
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// Fades the CanvasRenderer's alpha to alpha over duration seconds, frame by frame, as Unity's
        /// tween runner does; on an inactive object the end value is set at once.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        private void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer cr = canvasRenderer;
            Color start = cr.GetColor();
            Color target = targetColor;
            if (!useRGB)
            {
                target.r = start.r;
                target.g = start.g;
                target.b = start.b;
            }
            if (!useAlpha)
            {
                target.a = start.a;
            }
            if (m_ColorTween != null)
            {
                StopCoroutine(m_ColorTween);
                m_ColorTween = null;
            }
            if (!gameObject.activeInHierarchy || duration <= 0f)
            {
                cr.SetColor(target);
                return;
            }
            m_ColorTween = StartCoroutine(ColorTween(cr, start, target, duration, ignoreTimeScale));
        }

        private IEnumerator ColorTween(CanvasRenderer cr, Color start, Color target, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / duration);
                if (cr != null)
                {
                    cr.SetColor(Color.Lerp(start, target, t));
                }
                yield return null;
            }
            if (cr != null)
            {
                cr.SetColor(target);
            }
            m_ColorTween = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        /// <summary>
        /// The setter only stores the value. Unity's setter also recalculates stencil masking and
        /// marks the material dirty when the value changes.
        /// </summary>
        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
