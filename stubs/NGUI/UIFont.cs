// Stand-in for NGUI's UIFont: a bitmap or dynamic font as data; nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public BMFont bmFont = new BMFont();
    public Font dynamicFont;
    public FontStyle dynamicFontStyle = FontStyle.Normal;
    public int dynamicFontSize = 16;

    public bool isDynamic { get { return dynamicFont != null; } }

    public int defaultSize { get { return isDynamic ? dynamicFontSize : bmFont.charSize; } }

    /// <summary>Labels would be rebuilt with the font's new glyphs; nothing is drawn here.</summary>
    public void MarkAsChanged() { }
}
