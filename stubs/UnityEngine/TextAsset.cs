// Stand-in for UnityEngine.TextAsset: a text or binary file asset.

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return AssetFiles.Text(m_Bytes); } }
    }
}
