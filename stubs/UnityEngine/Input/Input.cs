// Stand-in for UnityEngine's Input (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// The legacy input manager. There is no keyboard or mouse here: no key or button is
    /// pressed, no axis moves, the mouse stays at zero and no text is typed.
    /// </summary>
    public static partial class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return Vector2.zero; }
        }

        public static string inputString
        {
            get { return ""; }
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
