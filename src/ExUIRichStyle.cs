/*
 * Loads named styles from XML into a static table that replaces any earlier load, and returns them
 * to rich text by name. Each style is a list of frames plus an interval. A Font element without
 * State starts a new frame, and one with State fills the hover or press slot of the frame before
 * it. ParseColor is shared with the rich label's color tags.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/*
 * 富文本样式（StyleConfig.xml）：
 * <Style Name="TextRed" Interval="0"><Font Name="ZW_1" Color="ff0000" EffectColor="000000" Alpha="1" UnderLine="1" State="Hover|Press"/></Style>
 * 无State的Font为一帧，多帧时轮流显示；Hover、Press属于前一帧。
 */
public class ExUIRichStyle
{
	private static Dictionary<string, ExUIRichStyle> mStyles = new Dictionary<string, ExUIRichStyle>();

	private List<ExUIRichFontStyle> mFrames = new List<ExUIRichFontStyle>();
	private int mFrameInterval;

	public static void ParserAllFontInfo(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		// The table is cleared only after the XML has loaded, so a document that fails to load
		// leaves the old styles in place.
		mStyles.Clear();
		foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Style"))
		{
			ExUIRichStyle style = new ExUIRichStyle();
			int.TryParse(e.GetAttribute("Interval"), out style.mFrameInterval);
			foreach (XmlElement f in e.GetElementsByTagName("Font"))
			{
				ExUIFont font = ParseFont(f);
				string state = f.GetAttribute("State");
				// A state font that comes before any frame becomes a frame of its own. Any State
				// other than exactly "Hover", including "Hover|Press", fills the press slot.
				if (state.Length > 0 && style.mFrames.Count > 0)
				{
					ExUIRichFontStyle last = style.mFrames[style.mFrames.Count - 1];
					if (state == "Hover") last.mHover = font;
					else last.mPress = font;
				}
				else
				{
					ExUIRichFontStyle frame = new ExUIRichFontStyle();
					frame.mNormal = font;
					style.mFrames.Add(frame);
				}
			}
			// When two styles share a name, the later one wins.
			mStyles[e.GetAttribute("Name")] = style;
		}
	}

	private static ExUIFont ParseFont(XmlElement f)
	{
		ExUIFont font = new ExUIFont();
		font.mFontName = f.GetAttribute("Name");
		font.mDefaultColor = !ParseColor(f.GetAttribute("Color"), ref font.mFontColor);
		font.mDefaultEffectColor = !ParseColor(f.GetAttribute("EffectColor"), ref font.mEffectColor);
		// Invariant culture makes "0.5" read the same on every machine. A missing or unparsable
		// alpha falls back to 1.
		font.mDefaultAlpha = !float.TryParse(f.GetAttribute("Alpha"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out font.alpha);
		if (font.mDefaultAlpha) font.alpha = 1f;
		font.mUnderLine = f.GetAttribute("UnderLine") == "1";
		return font;
	}

	//RRGGBB或RRGGBBAA
	public static bool ParseColor(string hex, ref Color color)
	{
		if (hex == null || (hex.Length != 6 && hex.Length != 8))
		{
			return false;
		}
		uint v;
		if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out v))
		{
			return false;
		}
		// Six digits get an opaque alpha byte appended: "ff0000" becomes 0xff0000ff, which is red
		// with alpha 1, and each byte is then divided by 255.
		if (hex.Length == 6) v = (v << 8) | 0xff;
		color = new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
		return true;
	}

	public static ExUIRichStyle GetStyle(string name)
	{
		ExUIRichStyle style = null;
		if (name != null)
		{
			mStyles.TryGetValue(name, out style);
		}
		return style;
	}

	//样式的第一帧
	public static ExUIRichFontStyle GetFontStyle(string name)
	{
		ExUIRichStyle style = GetStyle(name);
		return style != null ? style.GetFontStyle(0) : null;
	}

	public ExUIRichFontStyle GetFontStyle(int nFrameIndex)
	{
		// An index out of range gives null, as does any index for a style with no frames.
		if (nFrameIndex < 0 || nFrameIndex >= mFrames.Count)
		{
			return null;
		}
		return mFrames[nFrameIndex];
	}

	public int GetCount()
	{
		return mFrames.Count;
	}

	public int GetFrameInterval()
	{
		return mFrameInterval;
	}

	//有悬停或按下状态
	public bool IsMulitiState()
	{
		for (int i = 0; i < mFrames.Count; i++)
		{
			if (mFrames[i].mHover != null || mFrames[i].mPress != null)
			{
				return true;
			}
		}
		return false;
	}
}
