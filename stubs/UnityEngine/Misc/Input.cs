// Stand-in for UnityEngine.Input: there is no mouse, touch screen or keyboard (the player delivers taps
// to objects by path), so nothing is touched and the pointer rests at the origin. A mouse button is held
// only while the player says so (SetMouseButton, for its 'hold SECONDS': the middle button held down).

namespace UnityEngine
{
    public sealed class Input
    {
        private static bool[] s_buttons = new bool[3];

        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return button >= 0 && button < s_buttons.Length && s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        /// <summary>Stand-in helper for the player: presses (true) or lets go of (false) a mouse button.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            s_buttons[button] = down;
        }
    }
}
