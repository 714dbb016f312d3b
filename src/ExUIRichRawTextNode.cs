//解析富文本得到的原始节点：同一参数下的一段文字，或一个图片（<I=类型,宽,高,帧间隔>符号</I>）
public class ExUIRichRawTextNode
{
	public string mText;
	public ExUIRichParam mParam;
	public bool mIsImage;
	/// <summary>
	/// These values are set only for images, and are 0 when the tag omits them.
	/// </summary>
	public int mImageWidth;
	public int mImageHeight;
	public int mImageInterval;
}
