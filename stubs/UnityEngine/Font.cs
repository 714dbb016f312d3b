// Stand-in for UnityEngine.Font and CharacterInfo: a dynamic font that measures glyphs, draws none.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CharacterInfo
    {
        public float width;
    }

    public class Font : Object
    {
        public delegate void FontTextureRebuildCallback();

        readonly HashSet<char> mRequested = new HashSet<char>();

        public FontTextureRebuildCallback textureRebuildCallback;

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            bool added = false;
            foreach (char c in characters) added |= mRequested.Add(c);
            if (added && textureRebuildCallback != null) textureRebuildCallback();
        }

        // False for a character not requested first, as in Unity. A glyph is half the size wide,
        // or the full size for wide (CJK) characters.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo();
            if (!mRequested.Contains(ch)) return false;
            info.width = ch >= 0x2E80 ? size : size * 0.5f;
            return true;
        }
    }
}
