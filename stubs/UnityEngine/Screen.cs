// Stand-in for UnityEngine.Screen: a screen of fixed size (1280x720 until SetResolution changes it); nothing is shown.
namespace UnityEngine
{
    public static class Screen
    {
        static int sWidth = 1280;
        static int sHeight = 720;

        public static int width { get { return sWidth; } }
        public static int height { get { return sHeight; } }
        public static bool showCursor = true;

        // The Player (or a test) sets the screen size here.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            sWidth = width;
            sHeight = height;
        }
    }
}
