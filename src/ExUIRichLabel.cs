/*
 * Parses tagged text into raw nodes, each carrying the style, color, alignment and event in force
 * at that point. It then wraps them into lines no wider than the widget width and shows each
 * laid-out node as a pooled child label or animated sprite. Every property setter calls Rebuild,
 * which returns all pieces to the pools before laying out again, so pieces are reused rather than
 * recreated. Tags nest through a stack of parameter sets that closing tags pop. mLineList keeps
 * line sizes for measuring.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*
 * 图文混排文本。标记：<S=样式名>…</S> 样式，<E=事件id,参数…>…</E> 可点击的事件，<A=n>…</A> 行对齐，
 * <I=类型,宽,高[,帧间隔]>图片符号</I> 图片，[rrggbb]…[-] 颜色。解析为节点后按宽度排版成行，每个节点一个ExUIRSText或ExUIRSImage子物体。
 */
[AddComponentMenu("NGUIEx/UI/RichLabel")]
public class ExUIRichLabel : ExUIWidget
{
	public delegate void VoidDelegate();

	//关闭时改变depth不影响已生成的节点
	public static bool mChangeDepth = true;

	public bool hasCollider = true;
	public ExUIAlign align = ExUIAlign.ExUIAlign_AtLeft;

	[SerializeField] private string mText = string.Empty;
	[SerializeField] private UIFont mFont;
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private Color mEffectColor = Color.black;
	[SerializeField] private int mDepth;
	[SerializeField] private int mLineInterval;
	[SerializeField] private bool mMultiLine = true;
	private float mAlpha = 1f;
	private bool mDisable;

	//字体和图片符号从UIResourceManager取：符号"#图集:图片"直接指定，其他在符号表里查
	static ExUIRichLabel()
	{
		// Each handler is assigned only when still null, so a handler set elsewhere before this
		// class is first used is kept.
		if (ExUIRichCommon.GetFont == null) ExUIRichCommon.GetFont = delegate(string name) { return UIResourceManager.instance.GetResource<UIFont>(name); };
		if (ExUIRSImage.GetSpriteHandler == null) ExUIRSImage.GetSpriteHandler = GetSprites;
		if (UIExFrameASprite.ReduceAtlasCountHandler == null) UIExFrameASprite.ReduceAtlasCountHandler = UIResourceManager.instance.ReduceAtlasCount;
	}

	/// <summary>
	/// Fills sprites with one frame per sprite set, and an unknown symbol leaves the list empty.
	/// Only the first atlas request receives the target sprite. Frames whose atlas could not be
	/// obtained are dropped.
	/// </summary>
	private static void GetSprites(string symbol, ref List<UIExFrameASprite.FASprite> sprites, UISprite sprite, VoidDelegate fun)
	{
		sprites.Clear();
		List<UIResourceManager.SpriteSet> sets = null;
		// A symbol like "#a:b" splits into exactly two parts. A symbol like "#a" or "#a:b:c" does
		// not, so it falls through to the map lookup with the full symbol.
		string[] direct = symbol.StartsWith("#") ? symbol.Substring(1).Split(':') : null;
		if (direct != null && direct.Length == 2)
		{
			sets = new List<UIResourceManager.SpriteSet>();
			sets.Add(new UIResourceManager.SpriteSet(direct[0], direct[1]));
		}
		else if (!UIResourceManager.instance.mSpriteMap.TryGetValue(symbol, out sets))
		{
			return;
		}
		for (int i = 0; i < sets.Count; i++)
		{
			UIExFrameASprite.FASprite frame;
			frame.atlas = UIResourceManager.instance.GetAtlasResource(sets[i].mAtlas, i == 0 ? sprite : null, null);
			frame.spriteName = sets[i].mSprite;
			if (frame.atlas != null) sprites.Add(frame);
		}
	}

	private ExUIRichLineList mLineList = new ExUIRichLineList();
	private List<ExUIRichTextNode> mNodes = new List<ExUIRichTextNode>();
	private List<ExUIRSBase> mPieces = new List<ExUIRSBase>();
	private List<ExUIRSText> mTextPool = new List<ExUIRSText>();
	private List<ExUIRSImage> mImagePool = new List<ExUIRSImage>();
	private List<ExUIRSBase> mEventPieces = new List<ExUIRSBase>();

	public string text
	{
		get { return mText; }
		// A null value is stored as an empty string, so Rebuild can call Replace on it.
		set { mText = value == null ? string.Empty : value; Rebuild(); }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; Rebuild(); }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; Rebuild(); }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; Rebuild(); }
	}

	public int lineInterval
	{
		get { return mLineInterval; }
		set { mLineInterval = value; Rebuild(); }
	}

	public bool multiLine
	{
		get { return mMultiLine; }
		set { mMultiLine = value; Rebuild(); }
	}

	//变灰显示
	public bool Disable
	{
		get { return mDisable; }
		set { mDisable = value; Rebuild(); }
	}

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			// Alpha is pushed to existing pieces without rebuilding. Pieces made later receive it
			// in ShowText or ShowImage.
			mAlpha = value;
			for (int i = 0; i < mPieces.Count; i++)
			{
				mPieces[i].SetAlpha(mAlpha);
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			mDepth = value;
			// With depth changes switched off, only the stored value changes. Pieces made by a
			// later Rebuild still take the new depth.
			if (!mChangeDepth)
			{
				return;
			}
			for (int i = 0; i < mPieces.Count; i++)
			{
				UIWidget w = mPieces[i].GetComponent<UIWidget>();
				if (w != null) w.depth = mDepth;
			}
		}
	}

	void Start()
	{
		Rebuild();
	}

	public void Clear()
	{
		text = string.Empty;
	}

	public ExUIRichLineList GetRichLineList()
	{
		return mLineList;
	}

	public int GetShowWidth()
	{
		return mLineList.GetMaxWidth();
	}

	public int GetShowHeight()
	{
		// This spans all lines including intervals. With no lines the end index is -1 and the
		// height is 0.
		return mLineList.GetHeight(0, mLineList.GetLineCount() - 1);
	}

	//同一事件的所有节点
	public List<ExUIRSBase> GetRSListAtEvent(ExUIRichEvent richEvent)
	{
		// The same list is reused, so the next call overwrites what was returned. A null event
		// gives an empty list.
		mEventPieces.Clear();
		for (int i = 0; richEvent != null && i < mPieces.Count; i++)
		{
			if (mPieces[i].richNode != null && mPieces[i].richNode.mEventInfo == richEvent)
			{
				mEventPieces.Add(mPieces[i]);
			}
		}
		return mEventPieces;
	}

	//滚动所在的面板到最后
	public void Move2End()
	{
		ExUIDraggablePanel panel = NGUITools.FindInParents<ExUIDraggablePanel>(gameObject);
		if (panel != null)
		{
			panel.MoveToBottom();
		}
	}

	private void Rebuild()
	{
		// Each piece is cleared and pooled by its type; anything that is not a text piece goes to
		// the image pool.
		for (int i = 0; i < mPieces.Count; i++)
		{
			ExUIRSBase rs = mPieces[i];
			rs.Clear();
			if (rs is ExUIRSText) mTextPool.Add((ExUIRSText)rs);
			else mImagePool.Add((ExUIRSImage)rs);
		}
		mPieces.Clear();
		// Line endings are normalised so that Layout only has to break on '\n'.
		Layout(Parse(mText.Replace("\r\n", "\n")));
		for (int i = 0; i < mNodes.Count; i++)
		{
			// Pieces are kept in the same order as mNodes, one for each node. A node with an image
			// symbol becomes a sprite and the rest become labels.
			mPieces.Add(mNodes[i].mImageSmybol != null ? (ExUIRSBase)ShowImage(mNodes[i]) : ShowText(mNodes[i]));
		}
	}

	/// <summary>
	/// Scans left to right, copying ordinary characters into sb. Whenever a recognised tag starts
	/// or ends, the buffer is flushed as a raw node, so every raw node has exactly one parameter
	/// set. Brackets that match no tag form are kept as text.
	/// </summary>
	private List<ExUIRichRawTextNode> Parse(string s)
	{
		List<ExUIRichRawTextNode> raws = new List<ExUIRichRawTextNode>();
		List<ExUIRichParam> stack = new List<ExUIRichParam>();
		ExUIRichParam cur = new ExUIRichParam();
		StringBuilder sb = new StringBuilder();
		int i = 0;
		while (i < s.Length)
		{
			// close is the index of the matching bracket, or -1. For "<S=Red>" at i, tag is
			// "S=Red".
			int close = s[i] == '<' ? s.IndexOf('>', i) : s[i] == '[' ? s.IndexOf(']', i) : -1;
			string tag = close > i ? s.Substring(i + 1, close - i - 1) : null;
			Color c = Color.white;
			bool open = tag != null && s[i] == '<' && tag.Length > 1 && tag[1] == '=' && "SEAI".IndexOf(tag[0]) >= 0;
			bool end = tag != null && (s[i] == '<' ? tag.Length == 2 && tag[0] == '/' && "SEA".IndexOf(tag[1]) >= 0 : tag == "-");
			bool colour = tag != null && s[i] == '[' && tag.Length == 6 && ExUIRichStyle.ParseColor(tag, ref c);
			if (!open && !end && !colour)
			{
				sb.Append(s[i++]);
				continue;
			}
			AddRaw(raws, sb, cur);
			if (end)
			{
				// Any closing tag pops the most recent opening tag, whatever its letter. A close
				// with nothing open is dropped and leaves cur unchanged.
				if (stack.Count > 0)
				{
					cur = stack[stack.Count - 1];
					stack.RemoveAt(stack.Count - 1);
				}
				i = close + 1;
				continue;
			}
			string[] args = colour ? null : tag.Substring(2).Split(',');
			if (open && tag[0] == 'I')
			{
				// The image symbol is all text up to </I>, or to the end when there is none. Its
				// arguments are type, width, height and frame interval, and the type is not read.
				// Setting i past the four characters of </I> also ends the loop when there was no
				// close tag.
				int imgEnd = s.IndexOf("</I>", close, System.StringComparison.Ordinal);
				if (imgEnd < 0) imgEnd = s.Length;
				ExUIRichRawTextNode img = new ExUIRichRawTextNode();
				img.mIsImage = true;
				// An image uses the current parameters but pushes nothing, so it opens no scope.
				img.mParam = cur;
				img.mText = s.Substring(close + 1, imgEnd - close - 1);
				img.mImageWidth = args.Length > 1 ? ToInt(args[1]) : 0;
				img.mImageHeight = args.Length > 2 ? ToInt(args[2]) : 0;
				img.mImageInterval = args.Length > 3 ? ToInt(args[3]) : 0;
				raws.Add(img);
				i = imgEnd + 4;
				continue;
			}
			// The new set copies the current one and overrides a single field, so nested tags
			// combine. For example, <S=a>[ff0000]x[-]</S> gives x both style a and red.
			stack.Add(cur);
			ExUIRichParam p = new ExUIRichParam();
			p.mRichAlign = cur.mRichAlign;
			p.mRichFont = cur.mRichFont;
			p.mRichStyle = cur.mRichStyle;
			p.mRichEvent = cur.mRichEvent;
			if (colour)
			{
				p.mRichFont = new ExUIRichFont();
				p.mRichFont.color = c;
				// The tag bounds are positions in the text after line endings were normalised.
				p.mRichFont.mTagStart = i;
				p.mRichFont.mTagEnd = close;
			}
			else if (tag[0] == 'S')
			{
				p.mRichStyle = ExUIRichStyle.GetStyle(tag.Substring(2));
			}
			else if (tag[0] == 'A')
			{
				// The first argument is cast straight to ExUIAlign; text that is not a number
				// gives 0.
				p.mRichAlign = (ExUIAlign)ToInt(args[0]);
			}
			else
			{
				p.mRichEvent = new ExUIRichEvent();
				p.mRichEvent.mEventID = ToInt(args[0]);
				p.mRichEvent.mTagStart = i;
				// The length covers the whole tag including its brackets. "<E=5,a>" gives event id
				// 5, length 7 and the parameter "a".
				p.mRichEvent.mTagLength = close + 1 - i;
				for (int k = 1; k < args.Length; k++)
				{
					p.mRichEvent.mAcParam.Add(args[k].Trim());
				}
			}
			cur = p;
			i = close + 1;
		}
		// This flushes any text after the last tag.
		AddRaw(raws, sb, cur);
		return raws;
	}

	private static int ToInt(string s)
	{
		int v;
		// A failed parse leaves v at 0, so bad input reads as 0.
		int.TryParse(s.Trim(), out v);
		return v;
	}

	private static void AddRaw(List<ExUIRichRawTextNode> raws, StringBuilder sb, ExUIRichParam param)
	{
		// An empty buffer adds nothing, so adjacent tags produce no empty nodes.
		if (sb.Length == 0)
		{
			return;
		}
		ExUIRichRawTextNode raw = new ExUIRichRawTextNode();
		raw.mText = sb.ToString();
		raw.mParam = param;
		raws.Add(raw);
		// The buffer is reset so it can collect the next run.
		sb.Length = 0;
	}

	private UIFont GetNodeFont(ExUIRichStyle style)
	{
		UIFont f = ExUIRichCommon.GetFontInfo(style, null, 0);
		// The label font is used when the style gives no font.
		return f != null ? f : mFont;
	}

	private void Layout(List<ExUIRichRawTextNode> raws)
	{
		mNodes.Clear();
		mLineList.Clear(mLineInterval);
		// With multi-line off, or without a positive width, lines break only at '\n'.
		int maxWidth = mMultiLine && width > 0 ? width : int.MaxValue;
		int x = 0, y = 0, lineStart = 0;
		for (int r = 0; r < raws.Count; r++)
		{
			ExUIRichRawTextNode raw = raws[r];
			if (raw.mIsImage)
			{
				// An image wraps only when something is already on the line, so an image wider
				// than the limit still gets a line of its own.
				if (x > 0 && x + raw.mImageWidth > maxWidth) NewLine(ref x, ref y, ref lineStart);
				AddNode(raw, null, raw.mImageWidth, raw.mImageHeight, ref x);
				continue;
			}
			UIFont f = GetNodeFont(raw.mParam.mRichStyle);
			// A text node's height is its font's defaultSize, or 0 without a font.
			int h = f != null ? f.defaultSize : 0;
			string s = raw.mText;
			int start = 0, segWidth = 0;
			for (int k = 0; k < s.Length; k++)
			{
				// Each character is measured on its own, so a segment's width is the sum of
				// single-character widths. A newline counts as zero width.
				int cw = s[k] == '\n' ? 0 : ExUIRichCommon.GetStringWidth(s.Substring(k, 1), 1, f);
				// Breaks before character k when it would overflow and the line already has
				// content, so a single over-wide character is still placed. For example, with
				// limit 100, x 80 and 10-pixel characters, the third character breaks after a
				// 20-wide segment.
				if (s[k] == '\n' || (x + segWidth + cw > maxWidth && x + segWidth > 0))
				{
					AddNode(raw, s.Substring(start, k - start), segWidth, h, ref x);
					NewLine(ref x, ref y, ref lineStart);
					// A newline is skipped, while on an overflow break character k starts the next
					// line.
					start = s[k] == '\n' ? k + 1 : k;
					segWidth = 0;
				}
				segWidth += cw;
			}
			AddNode(raw, s.Substring(start), segWidth, h, ref x);
		}
		// Closes a final line that holds nodes or width. Text ending in '\n' has already closed
		// its line, so no extra empty line is added.
		if (mNodes.Count > lineStart || x > 0)
		{
			NewLine(ref x, ref y, ref lineStart);
		}
	}

	private void AddNode(ExUIRichRawTextNode raw, string nodeText, int nodeWidth, int nodeHeight, ref int x)
	{
		// A null text marks an image and is kept; an empty text segment is dropped.
		if (nodeText != null && nodeText.Length == 0)
		{
			return;
		}
		ExUIRichTextNode node = new ExUIRichTextNode();
		node.mRawNode = raw;
		node.mText = nodeText;
		node.mImageSmybol = nodeText == null ? raw.mText : null;
		node.mMaxInterval = raw.mImageInterval;
		node.mNodeWidth = nodeWidth;
		node.mNodeHeight = nodeHeight;
		node.mPos.x = x;
		node.mAlign = raw.mParam.mRichAlign;
		node.mEventInfo = raw.mParam.mRichEvent;
		node.mFontInfo = raw.mParam.mRichFont;
		node.mStyleInfo = raw.mParam.mRichStyle;
		mNodes.Add(node);
		x += nodeWidth;
	}

	//结束一行：行高取最高的节点，节点底部对齐，按对齐方式平移
	private void NewLine(ref int x, ref int y, ref int lineStart)
	{
		// A line is never shorter than the label font's defaultSize, even when all its nodes are.
		int lineHeight = mFont != null ? mFont.defaultSize : 0;
		for (int i = lineStart; i < mNodes.Count; i++)
		{
			lineHeight = Mathf.Max(lineHeight, mNodes[i].mNodeHeight);
		}
		// The line takes its first node's alignment unless that is the default, in which case the
		// label's own alignment applies.
		ExUIAlign lineAlign = lineStart < mNodes.Count && mNodes[lineStart].mAlign != ExUIAlign.ExUIAlign_AtDefault ? mNodes[lineStart].mAlign : align;
		// Center shifts the line by half the free space and any other non-left value by all of it.
		// For example, width 200 and a 120-wide centred line gives a shift of 40. A line at least
		// as wide as the widget is not shifted.
		int shift = lineAlign == ExUIAlign.ExUIAlign_AtLeft || width <= x ? 0 : (width - x) / (lineAlign == ExUIAlign.ExUIAlign_AtCenter ? 2 : 1);
		for (int i = lineStart; i < mNodes.Count; i++)
		{
			mNodes[i].mPos.x += shift;
			// y is the line's top. Shorter nodes move down so that bottoms line up: in a 30-high
			// line, a 20-high node starts 10 lower.
			mNodes[i].mPos.y = y - (lineHeight - mNodes[i].mNodeHeight);
		}
		mLineList.AddLine(x, lineHeight);
		// Lines run downward, each separated by the interval.
		y -= lineHeight + mLineInterval;
		x = 0;
		lineStart = mNodes.Count;
	}

	private void PlacePiece(ExUIRSBase rs, ExUIRichTextNode node)
	{
		rs.mRichLabel = this;
		rs.transform.localPosition = node.mPos;
		// Reused pieces are repositioned and rescaled each time.
		rs.transform.localScale = Vector3.one;
	}

	private ExUIRSText ShowText(ExUIRichTextNode node)
	{
		ExUIRSText rs;
		if (mTextPool.Count > 0)
		{
			rs = mTextPool[0];
			mTextPool.RemoveAt(0);
		}
		else
		{
			GameObject go = NGUITools.AddChild(gameObject);
			go.name = "rt" + mPieces.Count;
			rs = go.AddComponent<ExUIRSText>();
			rs.mLabel = go.AddComponent<UILabel>();
		}
		PlacePiece(rs, node);
		// A disabled label is drawn gray whatever its color setting.
		Color c = mDisable ? Color.gray : mColor;
		rs.mLabel.pivot = UIWidget.Pivot.TopLeft;
		rs.mLabel.depth = mDepth;
		rs.mLabel.color = c;
		rs.mLabel.effectColor = mEffectColor;
		rs.mLabel.text = node.mText;
		rs.font = GetNodeFont(node.mStyleInfo);
		rs.color = c;
		rs.richNode = node;
		// A label that is not fully opaque also applies its alpha to each new piece.
		if (mAlpha != 1f) rs.SetAlpha(mAlpha);
		return rs;
	}

	private ExUIRSImage ShowImage(ExUIRichTextNode node)
	{
		ExUIRSImage rs;
		if (mImagePool.Count > 0)
		{
			rs = mImagePool[0];
			mImagePool.RemoveAt(0);
		}
		else
		{
			GameObject go = NGUITools.AddChild(gameObject);
			go.name = "ri" + mPieces.Count;
			rs = go.AddComponent<ExUIRSImage>();
			rs.mFrameASprite = go.AddComponent<UIExFrameASprite>();
		}
		PlacePiece(rs, node);
		UIExFrameASprite sprite = rs.mFrameASprite;
		sprite.pivot = UIWidget.Pivot.TopLeft;
		sprite.depth = mDepth;
		sprite.width = node.mNodeWidth;
		sprite.height = node.mNodeHeight;
		rs.richNode = node;
		// The frame interval comes from the image tag's fourth argument, and is 0 when that
		// argument is absent.
		sprite.SetIntervalFrame(node.mMaxInterval);
		sprite.Play();
		if (mAlpha != 1f) rs.SetAlpha(mAlpha);
		return rs;
	}
}
