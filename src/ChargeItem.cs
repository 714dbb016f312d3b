/*
 * A selectable list row for one charge option. Init binds the row's tab, labels and icon and
 * subscribes OnChargeSelect to GEChargeSelect. LoginInit then fills the row from a ChargeInfo. A
 * click on the tab raises GEChargeSelect carrying that ChargeInfo, and every subscribed row whose
 * entry differs un-presses itself, so the clicked row stays the selected one. Release unsubscribes
 * and drops the references.
 */
using Common;
using FenteDex;
using T3StringManager;
using UnityEngine;

internal class ChargeItem : EXUIListItemTest
{
    /// <summary>
    /// The pressed state of this tab marks the row as selected; LoginInit, Select and
    /// OnChargeSelect all write it.
    /// </summary>
    ExUITab mTab;
    ExUIRichLabel mRLabelName;
    ExUIRichLabel mRLabelPrice;
    SimpleIcon mIcon;
    /// <summary>
    /// Set by LoginInit, sent as the event parameter on click, and compared by reference in
    /// OnChargeSelect.
    /// </summary>
    ChargeInfo mChargeInfo;

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mTab = ObjectCommon.GetChildExUITab(obj, "b1");
        if (null != mTab)
        {
            mTab.OnClickHandler = OnTabClicked;
            mTab.pressed = false;
        }

        mRLabelName = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mRLabelPrice = ObjectCommon.GetChildRichLabel(obj, "rl2");
        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss3");

        // Release removes this same handler; the two calls must stay paired.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEChargeSelect, OnChargeSelect);
    }

    public override void Reset(GameObject parent)
    {
        base.Reset(parent);
    }

    public override void Select()
    {
        if (null != mTab)
        {
            mTab.pressed = true;
        }
    }

    /// <summary>
    /// Needs Init to have run first, because it writes into the controls Init looked up. A null
    /// chargeInfo logs an error and leaves the row unchanged.
    /// </summary>
    public void LoginInit(ChargeInfo chargeInfo, bool defaultPress = false)
    {
        if (chargeInfo == null)
        {
            Debug.LogError("empty charge info while init");
            return;
        }

        mChargeInfo = chargeInfo;

        // For GameID "1316" the row shows the entry's Name and an empty price; every other game
        // builds both texts below.
        if (xyjClient.mADIDConfg.GameID == "1316")
        {
            if (null != mRLabelName)
            {
                mRLabelName.text = mChargeInfo.Name;
            }

            if (null != mRLabelPrice)
            {
                mRLabelPrice.text = string.Empty;
            }
        }
        else
        {
            if (null != mRLabelName)
            {
                // The shared builder is cleared before each use. For BlueDiamond 60 the name reads
                // as the two looked-up strings followed by "60".
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("{0}{1}{2}",
                    StringManagerParser.instance().GetStaticStringVal("money_text_yuanbao"),
                    StringManagerParser.instance().GetStaticStringVal("ChengHao"),
                    mChargeInfo.BlueDiamond.ToString());
                mRLabelName.text = mStrBuilder.ToString();
            }

            if (null != mRLabelPrice)
            {
                mStrBuilder.Length = 0;
                // For RMB 6 the price reads "6" followed by the "Yuan" string.
                mStrBuilder.AppendFormat("{0}{1}",
                    mChargeInfo.RMB.ToString(),
                    StringManagerParser.instance().GetStaticStringVal("Yuan"));
                mRLabelPrice.text = mStrBuilder.ToString();
            }
        }

        if (null != mIcon)
        {
            mIcon.SetIcon("item_1", "blue_1");
        }

        if (null != mTab)
        {
            // Lets the caller preselect this row when it fills the list.
            mTab.pressed = defaultPress;
        }
    }

    public override void Release()
    {
        mIcon = null;
        mChargeInfo = null;
        mTab = null;
        mRLabelName = null;
        mRLabelPrice = null;

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEChargeSelect, OnChargeSelect);

        base.Release();
    }

    void OnTabClicked()
    {
        // AddEvent hands back an event for this code to fill; when it returns null, nothing is
        // sent.
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChargeSelect);
        if (null != eve)
        {
            eve.SetID(GameEventID.GEChargeSelect);
            eve.AddParameter(mChargeInfo);
        }
    }

    void OnChargeSelect(ClientEvent eve)
    {
        ChargeInfo selected = eve.GetParameter<ChargeInfo>(0);
        // The comparison is by reference. The row that sent the event keeps its pressed tab, while
        // other pressed rows release theirs.
        if (mChargeInfo != selected && null != mTab && mTab.pressed)
        {
            mTab.pressed = false;
        }
    }
}
