/*
 * Drives one text run of a rich label through an NGUI UILabel, plus an optional underline label
 * that is built beside it. Every style change goes through currentFontInfo, which rebuilds the
 * underline and then applies font, color, alpha and effect color in that order. OnRichNodeChange
 * selects the first font style. FixedUpdate cycles through the styles when there are several.
 * Hover and press swap in the style's hover or press font info, and release restores the base font
 * info, or only the color when a color info is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExUIRSText : ExUIRSBase
{
    /// <summary>
    /// Starts white, and Clear resets it to white again.
    /// </summary>
    protected UnityEngine.Color mColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public UILabel mLabel;
	protected UIFont mFont;
	protected ExUIRichFontStyle mCurrentFontStyle = null;
	protected bool mMultiStyle = false;
	/// <summary>
	/// Together with mCurrentInterval, this tracks the multi-style animation in FixedUpdate. The
	/// interval counts fixed steps since the last style switch.
	/// </summary>
	protected int mCurrentFontStyleIndex = 0;
	protected int mCurrentInterval = 0;
	protected bool mIsPressed = false;
	protected bool mIsHover = false;
	/// <summary>
	/// Created on demand by ResetUnderLabel as a sibling of this object, because it is parented to
	/// this transform's parent.
	/// </summary>
	protected UILabel mUnderLabel = null;
	protected ExUIFont mCurrentFontInfo = null;
    /// <summary>
    /// When true, the label's alpha follows the rich label. When false, the font info's own alpha
    /// is forced into every color set afterwards.
    /// </summary>
    protected bool mDefaultAlpha = true;
    protected float mAlpha = 1f;

	public float alpha
	{
		get
		{
			return this.mAlpha;
		}
		set
		{
			// The new value reaches the labels only when it differs from the stored one. This
			// keeps both labels on the same alpha.
			if (this.mAlpha != value)
			{
				this.mAlpha = value;
                if (this.mLabel != null)
                {
                    this.mLabel.alpha = this.mAlpha;
                }
                if (this.mUnderLabel != null)
                {
                    this.mUnderLabel.alpha = this.mAlpha;
                }
            }
		}
	}

	public UnityEngine.Color color
	{
		get
		{
			return mColor;
		}
		set
		{
            // Until both the rich label and the label exist, the request is dropped and mColor
            // keeps its old value.
            if (this.mRichLabel == null || this.mLabel == null)
            {
                return;
            }
			if (mColor != value)
			{
				mColor = value;
                // Example: with mDefaultAlpha true, setting an opaque color while the rich label's
                // alpha is 0.5 stores alpha 0.5. A color that is already translucent keeps its own
                // alpha.
                if (!this.mDefaultAlpha)
                {
                    mColor.a = this.mAlpha;
                }
                else if (mColor.a == 1 && this.mRichLabel.alpha != 1)
                {
                    mColor.a = this.mRichLabel.alpha;
                }
                this.mLabel.color = mColor;
                if (this.mUnderLabel != null)
                {
                    mUnderLabel.color = mColor;
                }
			}
		}
	}
	public UIFont font
	{
		get
		{
			return this.mFont;
		}
		set
		{
            if (this.mLabel == null)
            {
                return;
            }
			if (this.mFont != value)
			{
				this.mFont = value;
				this.mLabel.font = this.mFont;
                // The underline label's font is replaced only if it already has one.
                if (mUnderLabel != null && mUnderLabel.font != null)
                {
                    mUnderLabel.font = this.mFont;
                }
			}
		}
	}

    protected ExUIFont currentFontInfo
    {
        get
        {
            return this.mCurrentFontInfo;
        }
        set
        {
            if (this.mCurrentFontInfo != value)
            {
                this.mCurrentFontInfo = value;
                // The field is stored even when nothing can be applied, so a later equal
                // assignment will not reapply it.
                if (this.mRichLabel == null || this.mCurrentFontInfo == null)
                {
                    return;
                }
                // ResetUnderLabel reads mCurrentFontInfo, so the field must be assigned first.
                // Color is set before alpha, and the color setter consults mDefaultAlpha as it
                // stood before the update below.
                ResetUnderLabel();
                this.font = mCurrentFontInfo.mFont;
                if (!this.mCurrentFontInfo.mDefaultColor)
                {
                    this.color = this.mCurrentFontInfo.mFontColor;
                }
                if (!this.mCurrentFontInfo.mDefaultAlpha)
                {
                    // The flag is set before alpha so that later color sets honour this font
                    // info's alpha.
                    this.mDefaultAlpha = false;
                    this.alpha = this.mCurrentFontInfo.alpha;
                }
                else
                {
                    this.mDefaultAlpha = true;
                    this.alpha = this.mRichLabel.alpha;
                }
                if (this.mCurrentFontInfo.mDefaultEffectColor)
                {
                    if (this.mLabel != null)
                    {
                        this.mLabel.effectColor = this.mRichLabel.effectColor;
                    }
                }
                else if (this.mLabel != null)
                {
                    this.mLabel.effectColor = this.mCurrentFontInfo.mEffectColor;
                }
            }
        }
    }

	protected override void UpdateDepth()
	{
		if (this.mLabel == null)
		{
			return;
		}

		// Each call raises the depth by one, so repeated calls accumulate.
		this.mLabel.depth += 1;
	}

	protected override void OnExUIRSDestroy()
	{
		this.mLabel = null;
		this.mFont = null;
		this.mCurrentFontStyle = null;
		this.mUnderLabel = null;
		this.mCurrentFontInfo = null;
		base.OnExUIRSDestroy();
	}

	public override RSType GetRSType()
	{
		return ExUIRSBase.RSType.RSType_Text;
	}

	public override void Clear()
	{
		base.Clear();
		if (this.mLabel != null)
		{
			this.mLabel.text = string.Empty;
		}
		// Every per-run setting is reset, so the component can be reused for another node.
		this.mColor = UnityEngine.Color.white;
		this.mFont = null;
		this.mCurrentFontStyle = null;
		this.mMultiStyle = false;
		this.mCurrentFontStyleIndex = 0;
		this.mCurrentInterval = 0;
		this.mIsPressed = false;
		this.mIsHover = false;
		if (this.mUnderLabel != null)
		{
			// This uses deferred Destroy, while ResetUnderLabel uses DestroyImmediate.
			Object.Destroy(this.mUnderLabel.gameObject);
			this.mUnderLabel = null;
		}
		this.mCurrentFontInfo = null;
        this.mDefaultAlpha = true;
        this.mAlpha = 1f;
	}

	public override void SetAlpha(float alpha)
	{
		// This changes only the main label. mAlpha and the underline are left as they were.
		if (this.mLabel != null)
		{
			this.mLabel.alpha = alpha;
		}
	}

	protected override void OnRichNodeChange()
	{
		// With two or more styles, the animation restarts from the first style. With exactly one,
		// only that style is applied.
		this.mMultiStyle = false;
		if (this.mStyle != null)
		{
			if (this.mStyle.GetCount() > 1)
			{
				this.mMultiStyle = true;
				this.mCurrentFontStyleIndex = 0;
				this.mCurrentInterval = 0;
				this.mCurrentFontStyle = this.mStyle.GetFontStyle(this.mCurrentFontStyleIndex);
				if (this.mCurrentFontStyle != null && this.mCurrentFontStyle.GetFontInfo() != null)
				{
					this.currentFontInfo = this.mCurrentFontStyle.GetFontInfo();
				}
			}
			else if (this.mStyle.GetCount() == 1)
			{
				this.mCurrentFontStyleIndex = 0;
				this.mCurrentFontStyle = this.mStyle.GetFontStyle(this.mCurrentFontStyleIndex);
				if (this.mCurrentFontStyle != null)
				{
                    ExUIFont fontInfo = this.mCurrentFontStyle.GetFontInfo();
                    if (fontInfo != null)
                    {
                        this.currentFontInfo = fontInfo;
                    }
				}
			}
		}

		// The node's color info is applied last, so it overrides any color from the font info.
		if (mFontColorInfo != null)
		{
			this.color = mFontColorInfo.color;
		}
	}

	public override void OnMouseDown()
	{
		mIsPressed = true;
		if (mCurrentFontStyle != null)
		{
            ExUIFont pressFont = mCurrentFontStyle.GetPressFontInfo();
            if (pressFont != null)
            {
                this.currentFontInfo = pressFont;
            }
		}
	}

	public override void OnMouseUp()
	{
		mIsPressed = false;
		if (mCurrentFontStyle != null)
		{
			ExUIFont fontInfo = mCurrentFontStyle.GetFontInfo();
			// When a color info exists, only the color is restored, and the press font info stays
			// current.
			if (mFontColorInfo == null && fontInfo != null)
			{
				this.currentFontInfo = fontInfo;
			}
			else if (mFontColorInfo != null)
			{
				this.color = mFontColorInfo.color;
			}
		}
	}

	/// <summary>
	/// Handles NGUI's hover event. It passes the hover state to every run that shares this node's
	/// event info, so a multi-run link highlights as a whole.
	/// </summary>
	void OnHover(bool isOver)
	{ 
        this.SetHover(isOver);
		if (mRichLabel != null && mRichNode != null && mRichNode.mEventInfo != null)
		{
			List<ExUIRSBase> childList = mRichLabel.GetRSListAtEvent(mRichNode.mEventInfo);
			for (int i = 0; i < childList.Count; i++)
			{
				var child = childList[i];
                child.SetHover(isOver);
			}
		}
	}

	public override void SetHover(bool isHover)
	{
		mIsHover =  isHover;
        if (isHover)
        {
            if (mCurrentFontStyle != null)
            {
                ExUIFont hoverFont = mCurrentFontStyle.GetHoverFontInfo();
                if (hoverFont != null)
                {
                    this.currentFontInfo = hoverFont;
                }
            }
        }
        else
        {
            if (mCurrentFontStyle != null)
            {
                ExUIFont fontInfo = mCurrentFontStyle.GetFontInfo();
                if (mFontColorInfo == null && fontInfo != null)
                {
                    this.currentFontInfo = fontInfo;
                }
                else if (mFontColorInfo != null)
                {
                    this.color = mFontColorInfo.color;
                }
            }
        }
	}

	protected void ResetUnderLabel()
	{
		// With no font info, or one without underline, any existing underline is destroyed
		// immediately.
		if (mCurrentFontInfo == null || !mCurrentFontInfo.mUnderLine)
		{
			if (mUnderLabel != null)
			{
				Object.DestroyImmediate(mUnderLabel.gameObject);
				mUnderLabel = null;
			}
			return;
		}

		if (mUnderLabel == null)
		{
			// The underline starts at zero scale, which hides it until it has been measured and
			// positioned below.
			mUnderLabel = (new GameObject()).AddComponent<UILabel>();
			mUnderLabel.gameObject.name = "Under";
			mUnderLabel.transform.parent = this.transform.parent;
			mUnderLabel.transform.localPosition = new Vector3(0, 0, -1);
			mUnderLabel.transform.localRotation = new Quaternion(0, 0, 0, 0);
			mUnderLabel.transform.localScale = Vector3.zero;
			mUnderLabel.gameObject.layer = NGUIExTools.mUILayer;
		}

		if (this.mRichLabel == null && mCurrentFontInfo.mFont == null)
			return;

		// The font info's font wins, and the rich label's font is the fallback.
		UIFont font = mCurrentFontInfo.mFont != null ? mCurrentFontInfo.mFont : this.mRichLabel.font;

		// The underline is rebuilt only when its font changes. With the same font, a new node
		// width does not resize it.
		if (mUnderLabel == null || mUnderLabel.bitmapFont == font)
			return;

		mUnderLabel.pivot = UIWidget.Pivot.TopLeft;

		if (richNode == null)
			return;
		
		int charWidth = richNode.mNodeWidth;

		if (charWidth <= 0)
			return;

		char underChar = '_';
		int underWidth = 0;

		if (font.isDynamic)
		{
			CharacterInfo info;
			if (!font.dynamicFont.GetCharacterInfo(underChar, out info, font.defaultSize, font.dynamicFontStyle))
				return;
			underWidth = (int)info.width;
		}
		else
		{
			BMGlyph bg = null;
			bg = font.bmFont.GetGlyph(underChar);
			if (bg == null)
				return;
			underWidth = bg.advance;
		}

		// The loop runs for every whole step below underNum, which rounds up. Example: node width
		// 50 and underscore width 12 give 4.17, so 5 underscores.
		float underNum = (float)charWidth / (float)underWidth;
		mUnderLabel.bitmapFont = font;
		mUnderLabel.text = string.Empty;
		for (int i = 0; i < underNum; i++)
		{
			mUnderLabel.text += "_";
		}

		// The underline sits 2 units below this run, uses its x and y scale, and keeps z at -1.
		Vector3 localPos = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - 2, -1);
		Vector3 localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, 1);

		mUnderLabel.transform.localPosition = localPos;
		mUnderLabel.transform.localScale = localScale;

	}
	// Use this for initialization
	void Start()
	{
	
	}
	
	void FixedUpdate()
	{
		if (mMultiStyle== true)
		{
            if (this.mStyle != null)
            {
                // Post-increment compares the old count. With an interval of 3, a switch happens
                // on every fourth fixed step.
                if (this.mCurrentInterval++ >= this.mStyle.GetFrameInterval())
                {
                    this.mCurrentInterval = 0;
                    // Also post-increment. With 3 styles the index moves 0→1, 1→2, then 2 wraps to
                    // 0.
                    if (this.mCurrentFontStyleIndex++ >= this.mStyle.GetCount() - 1)
                    {
                        this.mCurrentFontStyleIndex = 0;
                    }
                    this.mCurrentFontStyle = this.mStyle.GetFontStyle(this.mCurrentFontStyleIndex);
                    // While hovered or pressed, the index still advances, but the hover or press
                    // font info is not overwritten.
                    if (this.mCurrentFontStyle != null && this.mCurrentFontStyle.GetFontInfo() != null && this.mIsHover == false && this.mIsPressed == false)
                    {
                        this.currentFontInfo = this.mCurrentFontStyle.GetFontInfo();
                    }
                }
            }
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
