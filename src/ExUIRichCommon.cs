/*
 * Resolves the UIFont for a rich-text run and measures text width in pixels, using either the
 * dynamic font's character info or the bitmap font's glyph advances with kerning. Two static
 * delegate slots, null until assigned, hold a font lookup by name and a rich-text event click
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExUIRichCommon
{
    public delegate void OnEventClick(int eventID, List<string> param);
    public delegate UIFont DelegateGetFont(string name);
    public static ExUIRichCommon.DelegateGetFont GetFont = null;
    public static ExUIRichCommon.OnEventClick RichEventClickHandler = null;
    /// <summary>
    /// The style's font for this frame takes precedence and the ExUIRichFont's font is the
    /// fallback. Null is returned when neither yields a font.
    /// </summary>
    public static UIFont GetFontInfo(ExUIRichStyle richStyle, ExUIRichFont fontInfo, int nFrameIndex)
    {
        if (richStyle != null)
        {
            ExUIRichFontStyle curFontStyle = richStyle.GetFontStyle(nFrameIndex);
            if (curFontStyle != null)
            {
                return curFontStyle.GetFont();
            }
        }
        if (fontInfo != null)
        {
            return fontInfo.mFont;
        }

        return null;
    }

    /// <summary>
    /// Measures only the first nTextLen characters, clamped to the text length. A null font, null
    /// text or empty text gives 0.
    /// </summary>
    public static int GetStringWidth(string text, int nTextLen, UIFont font)
    {
        int retWidth = 0;
        int prevDrawX = 0;
        if (font == null || text == null || text.Length < 1)
        {
            return 0;
        }

        if (nTextLen > text.Length)
        {
            nTextLen = text.Length;
        }

        if (font.isDynamic && font.dynamicFont != null)
        {
            // Characters must be in the font texture before GetCharacterInfo reports them. If no
            // rebuild callback is set, MarkAsChanged is installed just for this request and then
            // cleared.
            if (font.dynamicFont.textureRebuildCallback != null)
            {
                font.dynamicFont.RequestCharactersInTexture(text, font.defaultSize, font.dynamicFontStyle);
            }
            else
            {
                font.dynamicFont.textureRebuildCallback = new Font.FontTextureRebuildCallback(font.MarkAsChanged);
                font.dynamicFont.RequestCharactersInTexture(text, font.defaultSize, font.dynamicFontStyle);
                font.dynamicFont.textureRebuildCallback = null;
            }
        }


        for (int i = 0; i < nTextLen; ++i)
        {
            char ch = text[i];
            if (font.isDynamic)
            {
                CharacterInfo info;
                if (font.dynamicFont.GetCharacterInfo(ch, out info, font.defaultSize, font.dynamicFontStyle))
                {
                    if (ch == '\t')
                    {
                        retWidth += (2 * font.defaultSize);
                        continue;
                    }
                    else if (ch == '\\' && nTextLen > i + 1 && text[i + 1] == 't')
                    {
                        // A backslash followed by 't' counts as one tab. With defaultSize 20 it
                        // adds 40 and the 't' is skipped.
                        i++;
                        retWidth += 2 * font.defaultSize;
                        continue;
                    }
                    {
                        retWidth += Mathf.RoundToInt(info.width);
                    }
                }
            }
            else
            {
                BMGlyph symbol = null;

                symbol = font.bmFont.GetGlyph(ch);
                if (symbol == null)
                {
                    continue;
                }

                if (ch == '\t')
                {
                    retWidth += 2 * font.defaultSize;
                    prevDrawX = 0;
                }

                // prevDrawX is the previous character code, used for kerning: advances of 10 and 9
                // with a kerning of -1 give 18. Glyphs missing from the bitmap font add nothing.
                int advance = prevDrawX != 0 ? symbol.advance + symbol.GetKerning(prevDrawX) : symbol.advance;
                retWidth += advance;
            }

            prevDrawX = ch;
        }

        return retWidth;
    }
}
