using UnityEngine;

namespace WELLAVIO
{
    /// <summary>
    /// Entry point of the shared game framework. Startup calls Initialize once when the first scene
    /// starts; later calls do nothing.
    /// </summary>
    public static class ZPSystem
    {
        private static bool m_initialized;

        public static void Initialize()
        {
            if (m_initialized)
            {
                return;
            }

            m_initialized = true;
            Debug.Log("ZPSystem initialized");
        }
    }
}
