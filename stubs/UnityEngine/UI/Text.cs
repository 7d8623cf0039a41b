// Stand-in for Unity's UnityEngine.UI.Text: keeps its string and font settings; preferredWidth/Height
// are a plain estimate (CJK and full-width characters one em wide, others half an em, line height
// fontSize * lineSpacing, wrapping at the rect's width), since nothing is laid out for real.
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Each setter marks the graphic's vertices dirty, and most also mark its layout dirty. The
    /// size estimates read visibleText, which removes only the listed rich-text tag names, and only
    /// when rich text is on.
    /// </summary>
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_RichTextTags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        private bool m_RichText = true;
        [SerializeField]
        private float m_LineSpacing = 1f;
        [SerializeField]
        private bool m_BestFit;
        [SerializeField]
        private int m_MinSize = 10;
        [SerializeField]
        private int m_MaxSize = 40;
        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField]
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                    {
                        return;
                    }
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value)
                {
                    return;
                }
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                {
                    return;
                }
                m_FontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set
            {
                if (m_RichText == value)
                {
                    return;
                }
                m_RichText = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set
            {
                if (m_LineSpacing == value)
                {
                    return;
                }
                m_LineSpacing = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// These setters mark the graphic dirty even when the value does not change, whereas
        /// Unity's return early.
        /// </summary>
        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public int resizeTextMinSize
        {
            get { return m_MinSize; }
            set { m_MinSize = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        /// <summary>
        /// Always null here, unlike Unity, which gives the font's texture or falls back to a
        /// default one.
        /// </summary>
        public override Texture mainTexture
        {
            get { return null; }
        }

        /// <summary>The text without rich-text tags when they are on: what a person reads.</summary>
        public string visibleText
        {
            get { return m_RichText ? s_RichTextTags.Replace(m_Text ?? "", "") : (m_Text ?? ""); }
        }

        public virtual float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (string line in visibleText.Split('\n'))
                {
                    width = Mathf.Max(width, LineWidth(line));
                }
                return width;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float wrapWidth = 0f;
                if (m_HorizontalOverflow == HorizontalWrapMode.Wrap)
                {
                    RectTransform rt = rectTransform;
                    if (rt != null)
                    {
                        wrapWidth = rt.rect.width;
                    }
                }
                int lines = 0;
                foreach (string line in visibleText.Split('\n'))
                {
                    lines += CountWrappedLines(line, wrapWidth);
                }
                return lines * m_FontSize * m_LineSpacing;
            }
        }

        private float CharWidth(char c)
        {
            return c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
        }

        private float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line)
            {
                w += CharWidth(c);
            }
            return w;
        }

        private int CountWrappedLines(string line, float wrapWidth)
        {
            if (wrapWidth <= 0f)
            {
                return 1;
            }
            int lines = 1;
            float x = 0f;
            foreach (char c in line)
            {
                float w = CharWidth(c);
                if (x > 0f && x + w > wrapWidth)
                {
                    lines++;
                    x = 0f;
                }
                x += w;
            }
            return lines;
        }
    }
}
