// Stand-in for Dynamic Decals' DynamicDecals system (the package is not here). Nothing is drawn, so a camera holds no
// decal data and cleaning it up does nothing.
using UnityEngine;

namespace LlockhamIndustries.Decals
{
    public partial class DynamicDecals
    {
        private static DynamicDecals s_system;

        public static DynamicDecals System
        {
            get
            {
                if (s_system == null)
                    s_system = new DynamicDecals();
                return s_system;
            }
        }

        // Would release the buffers the decal system made for the camera.
        public void CleanCamera(Camera camera)
        {
        }
    }
}
