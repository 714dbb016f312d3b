// Stand-in for UnityEngine.RenderTexture and RenderTextureFormat: a target that cameras keep; nothing renders into it.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGB4444 = 5,
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.ARGB32;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }
}
