// Stand-in for UnityEngine.GUI: immediate-mode drawing, which draws nothing here.
namespace UnityEngine
{
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
