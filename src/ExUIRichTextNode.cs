/*
 * One laid-out run of text on a single line, or one image, with its size, position and parsed
 * parameters.
 */
using UnityEngine;

//排版后的节点：一行里的一段文字或一个图片
public class ExUIRichTextNode
{
	public string mText;
	//图片符号，文字节点为null
	public string mImageSmybol;
	public int mMaxInterval;
	public int mNodeWidth;
	public int mNodeHeight;
	//左上角在富文本中的位置
	public Vector3 mPos;
	public ExUIAlign mAlign;
	public ExUIRichEvent mEventInfo;
	public ExUIRichFont mFontInfo;
	public ExUIRichStyle mStyleInfo;
	public ExUIRichRawTextNode mRawNode;
}
