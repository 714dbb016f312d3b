// Stand-in for NGUI's BMFont: a bitmap font's glyphs by character, as data.
using System.Collections.Generic;

public class BMFont
{
    public int charSize = 16;
    public List<BMGlyph> glyphs = new List<BMGlyph>();

    public BMGlyph GetGlyph(int index)
    {
        for (int i = 0; i < glyphs.Count; i++)
        {
            if (glyphs[i].index == index)
            {
                return glyphs[i];
            }
        }
        return null;
    }
}
