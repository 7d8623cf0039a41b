// Stand-in for UnityEngine.Gizmos: the editor's scene-view debug drawing. Nothing is drawn.

namespace UnityEngine
{
    public sealed class Gizmos
    {
        private static Color ms_Color = Color.white;

        public static Color color
        {
            get { return ms_Color; }
            set { ms_Color = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
