// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUIStyle, GUIStyleState, GUISkin).
// Nothing is drawn and nobody clicks an OnGUI button: buttons answer false, windows keep their rect,
// scroll views keep their position; styles only hold their values.

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public bool wordWrap;
        public bool richText = true;
        public bool stretchHeight;
        public bool stretchWidth;
        public float fixedWidth;
        public float fixedHeight;
        public int fontSize;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState();
            normal.background = other.normal.background;
            normal.textColor = other.normal.textColor;
            wordWrap = other.wordWrap;
            richText = other.richText;
            stretchHeight = other.stretchHeight;
            stretchWidth = other.stretchWidth;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            fontSize = other.fontSize;
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle();
        public GUIStyle horizontalScrollbarThumb = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle window = new GUIStyle();
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin ms_Skin = new GUISkin();

        /// <summary>
        /// Here the skin can be read and set at any time, while Unity throws when GUI.skin is used
        /// outside OnGUI. Setting null stores a fresh empty GUISkin, while Unity falls back to its
        /// built-in default skin.
        /// </summary>
        public static GUISkin skin
        {
            get { return ms_Skin; }
            set { ms_Skin = value ?? new GUISkin(); }
        }

        /// <summary>
        /// This can be called at any time here. Unity's GUI functions throw an ArgumentException
        /// when they are called outside OnGUI.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }

        /// The window's contents are never laid out, so its function is not called.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return clientRect;
        }
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }
}
