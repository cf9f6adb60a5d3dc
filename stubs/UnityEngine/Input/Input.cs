// Stand-in for UnityEngine's Input (the engine is not here).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The legacy input manager. There is no keyboard or mouse here: no key or button is
    /// pressed unless a test holds a key with SetKey, no axis moves, the mouse stays at zero and
    /// no text is typed.
    /// </summary>
    public static partial class Input
    {
        // The frame on which each held key went down.
        private static readonly Dictionary<KeyCode, int> s_keysDown = new Dictionary<KeyCode, int>();

        // ---- set by tests ----

        // Holds (or releases) the key. It counts as pressed down on the frame that follows.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed)
                s_keysDown.Remove(key);
            else if (!s_keysDown.ContainsKey(key))
                s_keysDown[key] = Time.frameCount + 1;
        }

        // ---- read by the game ----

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
            return s_keysDown.ContainsKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return s_keysDown.TryGetValue(key, out frame) && Time.frameCount == frame;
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
