// Stand-in of the Unity engine: Screen, a window on a fixed portrait display (1080 x 1920).
namespace UnityEngine
{
    public struct Resolution
    {
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 440f;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        // As in Unity: in full screen the resolution of its mode, else the display's, which a window's size leaves alone.
        public static Resolution currentResolution => new Resolution { height = fullScreen ? height : 1920 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
