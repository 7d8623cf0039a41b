// Stand-in for UnityEngine.Input: there is no mouse, touch screen or keyboard (the player delivers taps
// to objects by path), so nothing is ever pressed or touched and the pointer rests at the origin.

namespace UnityEngine
{
    public sealed class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
