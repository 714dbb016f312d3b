// Stand-in for UnityEngine.Material: a shader and the textures set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public void SetTexture(string propertyName, Texture texture) { mTextures[propertyName] = texture; }
    }
}
