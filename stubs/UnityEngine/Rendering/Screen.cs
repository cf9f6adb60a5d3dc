// Stand-in for UnityEngine's Screen: a 1920x1080 window that SetResolution can change (the engine is not here).
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public sealed partial class Screen
    {
        private static int s_width = 1920;
        private static int s_height = 1080;

        public static int width => s_width;

        public static int height => s_height;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // Takes effect at once here; Unity applies it after the frame.
            s_width = width;
            s_height = height;
            fullScreenMode = fullscreenMode;
        }
    }
}
