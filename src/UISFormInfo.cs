/*
 * Displays one formation row with its name, level and open or closed state, and reports clicks on
 * its tab to the owner as the byte position set through setIndex.
 */
using UnityEngine;

internal class UISFormInfo : EXUIListItemTest
{
    private byte mPositionIndex;
    private ExUITab mTab;
    private ExUIRichLabel mLabeName;
    private UILabel mLabelLevel;
    private UILabel mLableState;
    /// <summary>
    /// The owning panel sets this after each fill. It is invoked with mPositionIndex when the tab
    /// is clicked and is cleared on Release.
    /// </summary>
    public Common.ByteDelegate mClicked;
    public override void Init(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        base.Init(obj);

        mLabeName = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mLabelLevel = ObjectCommon.GetChildUILabel(obj, "l1");
        mLableState = ObjectCommon.GetChildUILabel(obj, "l2");
        mTab = obj.GetComponent<ExUITab>();
        if (mTab != null)
        {
            mTab.OnClickHandler = OnTabClicked;
        }
    }

    public override void Release()
    {
        mTab = null;
        mLabeName = null;
        mLabelLevel = null;
        mLableState = null;
        mClicked = null;
        base.Release();
    }

    public void FlushSFormInfo(string sName, int nLevel, bool nState)
    {
        if (mLabeName != null)
        {
            mLabeName.text = sName;
        }

        if (mLabelLevel != null)
        {
            StringBuilderEx mStrBuilder = new StringBuilderEx();
            // Level 5 renders as "Lv. 5".
            mStrBuilder.AppendFormat("Lv. {0}", nLevel);
            mLabelLevel.text = mStrBuilder.ToString();
        }

        if (mLableState != null)
        {
            // The state text comes from a static-string lookup key chosen by the flag: true gives
            // the open key and false gives the closed one.
            string txt = "OPEN_FORMATION";
            if (!nState)
            {
                txt = "CLOSE_FORMATION";
            }
            mLableState.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(txt);
        }
    }

    public void setIndex(byte nIndex)
    {
        mPositionIndex = nIndex;
    }

    private void OnTabClicked()
    {
        // Clicks that arrive before the owner assigns a handler, or after Release, are ignored.
        if (mClicked != null)
        {
            mClicked(mPositionIndex);
        }
    }

    public void SetTabState(bool active)
    {
        if (mTab != null)
        {
            // This only changes the pressed look and does not call mClicked.
            mTab.pressed = active;
        }
    }

    /// <summary>
    /// Blanks the three labels but keeps the index, the handler and the tab binding, unlike
    /// Release.
    /// </summary>
    public override void DataClear()
    {
        base.DataClear();
        if (mLabeName != null)
        {
            mLabeName.text = string.Empty;
        }
        if (mLabelLevel != null)
        {
            mLabelLevel.text = string.Empty;
        }
        if (mLableState != null)
        {
            mLableState.text = string.Empty;
        }
    }
}
