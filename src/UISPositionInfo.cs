/*
 * Shows one formation position's name and its coefficient text. setPositionCoef stores the value
 * and redraws at once, so the index must be set through SetIndex before it.
 */
using UnityEngine;

internal class UISPositionInfo : EXUIListItemTest
{
    private int mPositionCoef;
    private int mPositionIndex;

    UILabel mLableCoefDesc;
    UILabel mLablePositionName;

    public override void Init(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        base.Init(obj);

        mLablePositionName = ObjectCommon.GetChildUILabel(obj, "l1");
        mLableCoefDesc = ObjectCommon.GetChildUILabel(obj, "l2");
    }

    /// <summary>
    /// Clears the text only; the stored coefficient and index stay until they are overwritten.
    /// </summary>
    public override void DataClear()
    {
        base.DataClear();

        if (mLableCoefDesc != null)
        {
            mLableCoefDesc.text = string.Empty;
        }

        if (mLablePositionName != null)
        {
            mLablePositionName.text = string.Empty;
        }
    }

    public override void Release()
    {
        mLablePositionName = null;
        mLableCoefDesc = null;

        base.Release();
    }

    public void setPositionCoef(int coef)
    {
        mPositionCoef = coef;
        FlushItem();
    }

    public void SetIndex(int index)
    {
        mPositionIndex = index;
    }

    void FlushItem()
    {
        if (mLableCoefDesc != null)
        {
            string sFormatDesc= T3StringManager.StringManagerParser.instance().GetStaticStringVal("FORMATION_COEF_DESC");
            // Integer division drops the remainder: a coefficient of 250 shows as 2, and anything
            // below 100 shows as 0.
            mLableCoefDesc.text = string.Format(sFormatDesc, (mPositionCoef/100));
        }

        if (mLablePositionName != null)
        {
            // The name comes from the formation manager by the index stored through SetIndex,
            // which never redraws by itself.
            mLablePositionName.text = FenteDex.FormationManager.GetInstance().GetPositionName(mPositionIndex);
        }
    }
}
