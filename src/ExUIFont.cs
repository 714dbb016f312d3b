/*
 * Holds one state's font settings parsed from a style. Each mDefault flag is true when the
 * matching value was absent. The UIFont is looked up by name through ExUIRichCommon.GetFont on
 * first read and then cached.
 */
using UnityEngine;

//样式中一种状态（普通、悬停、按下）的字体信息
public class ExUIFont
{
	public string mFontName;
	private UIFont mFontObj;

	public Color mFontColor = Color.white;
	public bool mDefaultColor = true;
	public Color mEffectColor = Color.black;
	public bool mDefaultEffectColor = true;
	public float alpha = 1f;
	public bool mDefaultAlpha = true;
	public bool mUnderLine;

	//字体按名字在第一次使用时取得
	public UIFont mFont
	{
		get
		{
			if (mFontObj == null && !string.IsNullOrEmpty(mFontName) && ExUIRichCommon.GetFont != null)
			{
				mFontObj = ExUIRichCommon.GetFont(mFontName);
			}
			return mFontObj;
		}
	}
}
