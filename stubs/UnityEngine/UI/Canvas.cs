// Stand-in for UnityEngine's Canvas (the engine is not here). Nothing is drawn; the settings are kept.
namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        // Layout is not computed, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
