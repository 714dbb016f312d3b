/*
 * Bundles the alignment, font, style, event, raw info and location name that apply to a rich-text
 * run. It picks the run's font with the same precedence as ExUIRichCommon.GetFontInfo.
 */
using UnityEngine;

public class ExUIRichParam
{
    public ExUIAlign mRichAlign = ExUIAlign.ExUIAlign_AtDefault;
    public ExUIRichFont mRichFont = null;
    public ExUIRichStyle mRichStyle = null;
    public ExUIRichEvent mRichEvent = null;
    public ExUIRichRawInfo mRichRawInfo = null;
    public string mLocation = null;

    public ExUIRichFont richFont
    {
        get { return mRichFont; }
        set { mRichFont = value; }
    }

    public ExUIRichStyle richStyle
    {
        get { return mRichStyle; }
        set { mRichStyle = value; }
    }

    public ExUIRichEvent richEvent
    {
        get { return mRichEvent; }
        set { mRichEvent = value; }
    }

    public ExUIRichRawInfo richRawInfo
    {
        get { return mRichRawInfo; }
        set { mRichRawInfo = value; }
    }

    public string location
    {
        get { return mLocation; }
        set { mLocation = value; }
    }

    public ExUIRichParam()
    {

    }

    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// Resets every field to its initial value so the object can be reused.
    /// </summary>
    public void Free()
    {
        mRichFont = null;
        mRichStyle = null;
        mRichEvent = null;
        mRichRawInfo = null;
        mRichAlign = ExUIAlign.ExUIAlign_AtDefault;
        mLocation = null;
    }

    /// <summary>
    /// True only when neither a style nor a font is set. It can be false while GetFont still
    /// returns null: this happens when the style has no font style for the frame and no font is
    /// set.
    /// </summary>
    public bool IsUseDefaultFont()
    {
        if ( mRichStyle != null || mRichFont != null )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// nFrameIndex is passed through to the style's GetFontStyle.
    /// </summary>
    public UIFont GetFont(int nFrameIndex)
    {
        if ( mRichStyle != null )
        {
            ExUIRichFontStyle curFontStyle = mRichStyle.GetFontStyle(nFrameIndex);
            if ( curFontStyle != null )
            {
                return curFontStyle.GetFont();
            }
        }
        if ( mRichFont != null )
        {
            return mRichFont.mFont;
        }

        return null;
    }
}
