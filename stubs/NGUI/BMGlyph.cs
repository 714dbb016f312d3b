// Stand-in for NGUI's BMGlyph: one glyph of a bitmap font, with its advance and kerning pairs.
using System.Collections.Generic;

public class BMGlyph
{
    public int index;
    public int advance;
    /// <summary>Pairs of (previous character, offset).</summary>
    public List<int> kerning;

    public int GetKerning(int previousChar)
    {
        if (kerning != null)
        {
            for (int i = 0; i + 1 < kerning.Count; i += 2)
            {
                if (kerning[i] == previousChar)
                {
                    return kerning[i + 1];
                }
            }
        }
        return 0;
    }
}
