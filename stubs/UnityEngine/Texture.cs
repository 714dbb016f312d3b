// Stand-in for UnityEngine.Texture: an image's size; no pixels are kept, nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
