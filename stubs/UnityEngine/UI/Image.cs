// Stand-in for Unity's UnityEngine.UI.Image and RawImage: keep the sprite/texture and fill settings the
// code sets; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Image does not override SetNativeSize or mainTexture here. SetNativeSize leaves the size
    /// unchanged, and mainTexture stays null. Unity sizes the RectTransform to the sprite and
    /// returns the sprite's texture.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Type m_Type = Type.Simple;
        [SerializeField]
        private bool m_PreserveAspect;
        [SerializeField]
        private bool m_FillCenter = true;
        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField]
        private float m_FillAmount = 1f;
        [SerializeField]
        private bool m_FillClockwise = true;
        [SerializeField]
        private int m_FillOrigin;

        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; }
            set
            {
                if (ReferenceEquals(m_OverrideSprite, value))
                {
                    return;
                }
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// This setter and the other bool/enum setters below always run SetVerticesDirty, even when
        /// the value is unchanged. Unity dirties only on a real change.
        /// </summary>
        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; SetVerticesDirty(); }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; SetVerticesDirty(); }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; SetVerticesDirty(); }
        }

        /// <summary>
        /// Changing the method here leaves fillOrigin as it was. Unity resets fillOrigin to 0 when
        /// fillMethod changes.
        /// </summary>
        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; SetVerticesDirty(); }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v)
                {
                    return;
                }
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; SetVerticesDirty(); }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; SetVerticesDirty(); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;
        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (ReferenceEquals(m_Texture, value))
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                if (m_UVRect == value)
                {
                    return;
                }
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// A RawImage with no texture gives null here. Unity gives the material's texture or a
        /// white texture instead.
        /// </summary>
        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }
}
