// Stand-in for Dynamic Decals' ProjectionRenderer (the package is not here): a projected decal; its settings are kept, nothing is drawn.
using UnityEngine;

namespace LlockhamIndustries.Decals
{
    public partial class ProjectionRenderer : MonoBehaviour
    {
        [SerializeField] private Vector2 tiling = Vector2.one;

        public Vector2 Tiling
        {
            get { return tiling; }
            set { tiling = value; }
        }

        // Would push the settings to the decal's material properties; nothing is drawn here.
        public void UpdateProperties()
        {
        }
    }
}
