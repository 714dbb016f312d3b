//样式的一帧：普通、悬停、按下三种状态的字体
public class ExUIRichFontStyle
{
	public ExUIFont mNormal;
	public ExUIFont mHover;
	public ExUIFont mPress;

	public UIFont GetFont()
	{
		// Only the normal state's font is returned; null when there is no normal entry.
		return mNormal != null ? mNormal.mFont : null;
	}

	public ExUIFont GetFontInfo()
	{
		return mNormal;
	}

	public ExUIFont GetHoverFontInfo()
	{
		return mHover;
	}

	public ExUIFont GetPressFontInfo()
	{
		return mPress;
	}
}
