/*
 * Drives one row of a charge reward list. Init finds the row's child widgets by fixed names and
 * hides the button, both markers and the effect. SetIEventBase then fills up to five reward icons,
 * writes the description and sets one of three button states from the present status and the
 * activity's charge sum. ShowInfo picks a tier of the enChargeSum activity by comparing tier
 * values with a charge amount, then forces the button into its Pay state. Clear drops every widget
 * reference and the slot array, so neither fill method works on this row afterward.
 */
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using FenteDex;

/// <summary>
/// 充值每日礼周礼月礼
/// </summary>
class ChargePerDayItem : EXUIListItemTest
{
    /// <summary>
    /// Upper bound on reward slots. It sizes mRewards and limits the it0..it4 lookups in Init, so a
    /// reward list longer than five shows only its first five entries.
    /// </summary>
    private const byte mMaxShowReward = 5;

    /// <summary>
    /// Button b_ok. SetIEventBase and SetButtonClick change its click handler and label, depending
    /// on whether a present can be claimed or more charging is needed.
    /// </summary>
    private ExUIButton mGetAwardButton;

    private ExUIRichLabel mActivityDesc;

    //轩辕真元 灵鹿荣耀 未达标
    private GameObject mNotGiveObj ;
    //妙音商城  限时商城
    private GameObject mGiveObj;

    /// <summary>
    /// Label l2 for the activity period; only ShowActivityTime writes it.
    /// </summary>
    private UILabel mActivityTime;

    //特效组件
    private GameObject meffect;
    
    /// <summary>
    /// Index i holds the component added to child itN. A slot stays null when that child is absent
    /// in Init.
    /// </summary>
    private UIGameItemEx2[] mRewards = new UIGameItemEx2[mMaxShowReward];

    /// <summary>
    ///     临时缓冲区
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    #region 重写方法
    public ChargePerDayItem():base()
    {
    }

    //暂时UIListItemContainer不适应
    public override void Init(GameObject obj)
    {
      
        // For a null root nothing is bound and base.Init is skipped, so every widget field stays
        // null.
        if (obj == null)
        {
            return;
        }

        // The base class runs first. The lookups below search under obj directly.
        base.Init(obj);

        // Each state widget starts hidden here. SetIEventBase or SetButtonClick later shows only
        // the ones that fit the current state.
        mGetAwardButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mGetAwardButton != null)
        {
            mGetAwardButton.gameObject.SetActive(false);
        }
        mActivityDesc = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mNotGiveObj = ObjectCommon.GetChild(obj, "s1", false);
        if (mNotGiveObj != null)
        {
            mNotGiveObj.SetActive(false);
        }
        mGiveObj = ObjectCommon.GetChild(obj, "s2", false);
        if (mGiveObj != null)
        {
            mGiveObj.SetActive(false);
        }

        for (int i = 0; i < mMaxShowReward; ++i)
        {
            // Slot children are named it0 through it4; for example, i = 2 looks up child it2.
            GameObject icon = ObjectCommon.GetChild(obj, string.Format("it{0}", i), false);
            if (icon != null)
            {
                // AddComponent attaches a new component on every call, so each Init on the same
                // row object adds another UIGameItemEx2 to each slot.
                mRewards[i] = icon.AddComponent<UIGameItemEx2>();
                if (mRewards[i] != null)
                {
                    // Each slot reports clicks to OnItemClick, which reads back the sheet that
                    // slot last received.
                    mRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
        mActivityTime = ObjectCommon.GetChildUILabel(obj, "l2");
        meffect = ObjectCommon.GetChild(obj, "effect", false);
        if (meffect != null)
        {
            meffect.SetActive(false);
        }
    }
    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }

        // The tooltip text is built from the slot's current item sheet with the bag tooltip style
        // and opened at enNB placement. A slot with no sheet opens nothing.
        ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            string itemTooltipText = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(itemTooltipText, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }
    #endregion

    /// <summary>
    /// Tears the row down: clears each reward slot, nulls the slot array and all widget references,
    /// and empties the buffer. Afterwards both SetIEventBase overloads stop at their mRewards null
    /// check.
    /// </summary>
    public void Clear()
    {
        this.mGetAwardButton = null;
        if (this.mRewards != null)
        {
            for (int i = 0; i < mRewards.Length; ++i)
            {
                this.mRewards[i].Clear();
            }
        }
        this.mRewards = null;
        this.mActivityDesc = null;

        this.mNotGiveObj = null;
        this.mGiveObj = null;
        this.mActivityTime = null;
        this.meffect = null;

        // Only the length is reset; the buffer object itself is kept.
        this.mStrBuilder.Length = 0;
    }

    
    //暂时UIListItemContainer不适应
    public void SetIEventBase(CChargeActExContent cChargeActExContent, Common.TActivityTypeEx tActivityTypeEx)
    {
        // Needs a content entry and the slot array. After Clear, mRewards is null and the row is
        // left unchanged.
        if (cChargeActExContent == null || mRewards == null)
        {
            return;
        }

        List<SItemInfo> lSItemInfo = cChargeActExContent.mRewardList;
        if (lSItemInfo == null)
        {
            return;
        }

        // i is shared by both loops: the first fills slots 0..min(count,5)-1 and the second clears
        // the rest. Example: three rewards fill slots 0-2, then slots 3 and 4 get SetSheet(null).
        int i = 0;
        for (; i < lSItemInfo.Count ; ++i )
        {
            if(i >= mRewards.Length)
            {
                break;
            }

            SItemInfo itemInfo = lSItemInfo[i];
            // A null entry returns from the whole method. Later slots, the description and the
            // button state all keep their previous content.
            if (itemInfo == null)
            {
                return;
            }

            // An id with no item sheet leaves that slot showing whatever it held before, because
            // neither this loop nor the clearing loop touches it.
            ItemSheet itemSheet = SheetManager.GetInstance().GetItemSheet(itemInfo.itemSheetId);
            if (itemSheet != null)
            {
                if (lSItemInfo[i].isPercentFormat)     // 面值显示为百分比格式时，特殊处理
                {
                    if (mRewards[i] != null)
                    {
                        mRewards[i].SetSheet(itemSheet, itemInfo.count, false);
                    }
                }
                else
                {
                    if (mRewards[i] != null)
                    {
                        mRewards[i].SetSheet(itemSheet, itemInfo.count, false);
                    }
                }
            }
        }

        for (; i < mRewards.Length; ++i)
        {
            mRewards[i].SetSheet(null);	// 清空多余图标
        }

        // This return also skips the button state below, so a row without a description label
        // never gets a button state from this method.
        if (mActivityDesc == null)
        {
            return;
        }

        string ChargeTitle = string.Empty;
        // A non-empty custom description takes priority. Otherwise a title template is chosen by
        // activity type.
        if (cChargeActExContent.mDesc != null && cChargeActExContent.mDesc != string.Empty)
        {
            mActivityDesc.text = cChargeActExContent.mDesc;
        }
        else
        {
            // Types outside these four cases keep ChargeTitle empty, so string.Format produces an
            // empty description.
            switch (tActivityTypeEx)
            {
                case Common.TActivityTypeEx.enChargeFirst:
                    ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeFirstTitle");
                    break;
                case Common.TActivityTypeEx.enChargePerDay:
                    ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargePerDayTitle");
                    break;
                case Common.TActivityTypeEx.enChargeSum:
                    ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeSumTitle");
                    break;
                case Common.TActivityTypeEx.enChargeEach:
                    ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeEachTitle");
                    break;
            }
            // Placeholder {0} receives the tier threshold mValue and {1} a fixed markup string.
            // For example, mValue 100 fills {0} with 100.
            mActivityDesc.text = string.Format(ChargeTitle, cChargeActExContent.mValue, "<I=1,30,30>#item_1:bule</I>");
        }

        // The button state needs the live activity. If no event is registered for this type, or it
        // is not an IChargeActEx, the button and markers keep their current state.
        IEventBase iEvent = Singleton<ClientEventExManager>.GetInstance().GetEvent(tActivityTypeEx);
        if (iEvent != null)
        {
            IChargeActEx iEvenCharge = iEvent as IChargeActEx;
            if (iEvenCharge != null)
            {
                // havePresent means a claimable present exists for this tier's mSubId. IsBurden
                // means the activity's total charge meets the threshold; for example, mChargeSum
                // 300 against mValue 300 counts as reached.
                bool havePresent = Singleton<PresentManager>.GetInstance().HavePresent(cChargeActExContent.mSubId);
                bool IsBurden = iEvenCharge.mChargeSum >= cChargeActExContent.mValue ? true : false;
                // Claimable: the button gets the claim label and opens the award panel, and the
                // effect is shown. This branch and the Pay branch use mGetAwardButton without a
                // null check, so b_ok must exist in the row.
                if (havePresent)
                {
                    mGetAwardButton.gameObject.SetActive(true);
                    mGetAwardButton.OnButtonClick = OnGetAwardClicked;
                    mGetAwardButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("achieve_state_achieve");
                    if (meffect != null)
                    {
                        meffect.SetActive(true);
                    }
                    if (mNotGiveObj != null)
                    {
                        mNotGiveObj.SetActive(false);
                    }
                    if (mGiveObj != null)
                    {
                        mGiveObj.SetActive(false);
                    }
                }
                else if (IsBurden && !havePresent)
                {
                    if (mNotGiveObj != null)
                    {
                        mNotGiveObj.SetActive(false);
                    }
                    if (mGiveObj != null)
                    {
                        mGiveObj.SetActive(true);
                    }
                    if (meffect != null)
                    {
                        meffect.SetActive(false);
                    }
                    if (mGetAwardButton != null)
                    {
                        mGetAwardButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Threshold not reached: the button becomes a Pay button that starts charging.
                    mGetAwardButton.gameObject.SetActive(true);
                    mGetAwardButton.OnButtonClick = OnChargeClick;
                    mGetAwardButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pay");
                    if (meffect != null)
                    {
                        meffect.SetActive(false);
                    }
                    if (mNotGiveObj != null)
                    {
                        mNotGiveObj.SetActive(false);
                    }
                    if (mGiveObj != null)
                    {
                        mGiveObj.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 测试代码
    /// </summary>
    public void ShowInfo(int value = 0, int chargeValue = 0)
    {
        // Only the enChargeSum activity is consulted, whatever the row was filled with before.
        IEventBase iEvent = Singleton<ClientEventExManager>.GetInstance().GetEvent(Common.TActivityTypeEx.enChargeSum);
        if (iEvent == null)
        {
            return;
        }
        IChargeActEx iEvenCharge = iEvent as IChargeActEx;
        if (iEvenCharge == null)
        {
            return;
        }
        int result = 0;
        string ChargeTitle = string.Empty;
        int row = -1;
        // First pass: find the first tier where mValue - chargeValue equals value. Example: tiers
        // 100, 300, 600 with chargeValue 200 and value 100 select the 300 tier (row 1).
        for (int i = 0; i < iEvenCharge.mContent.Count; i++)
        {
            if (iEvenCharge.mContent[i] == null)
            {
                continue;
            }
            result = iEvenCharge.mContent[i].mValue - chargeValue;
            if (result == value)
            {
                row = i;
                break;
            }
        }
        if (row >= 0)
        {
            // The single-argument overload sets only the icons. The description is written here
            // from the ChargePerDayPrompt1 template with value.
            SetIEventBase(iEvenCharge.mContent[row]);
            ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChargePerDayPrompt1");
            mActivityDesc.text = string.Format(ChargeTitle, value, "<I=1,30,30>#item_1:bule</I>");
        }
        else
        {
            // Fallback: show the first tier above chargeValue and state the remaining amount.
            // Example: chargeValue 250 with tiers 100, 300 shows the 300 tier with 50 remaining.
            // If no tier is above chargeValue, icons and text stay as they were.
            for (int i = 0; i < iEvenCharge.mContent.Count; i++)
            {
                if (iEvenCharge.mContent[i] == null)
                {
                    continue;
                }
                if (chargeValue < iEvenCharge.mContent[i].mValue)
                {
                    SetIEventBase(iEvenCharge.mContent[i]);
                    if (mActivityDesc != null)
                    {
                        ChargeTitle = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChargePerDayPrompt2");
                        mActivityDesc.text = string.Format(ChargeTitle, iEvenCharge.mContent[i].mValue - chargeValue, "<I=1,30,30>#item_1:bule</I>");
                    }
                    break;
                }
            }
        }

        // The button ends in the Pay state whichever branch ran, including when no tier was found.
        SetButtonClick();
    }
    /// <summary>
    /// Forces the charge state: a visible Pay button wired to OnChargeClick, with the effect and
    /// both markers hidden. Nothing changes when there is no button.
    /// </summary>
    public void SetButtonClick()
    {
        if (mGetAwardButton == null)
        {
            return;
        }

        mGetAwardButton.gameObject.SetActive(true);
        mGetAwardButton.OnButtonClick = OnChargeClick;
        mGetAwardButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pay");
        if (meffect != null)
        {
            meffect.SetActive(false);
        }
        if (mNotGiveObj != null)
        {
            mNotGiveObj.SetActive(false);
        }
        if (mGiveObj != null)
        {
            mGiveObj.SetActive(false);
        }
    }
    /// <summary>
    /// 设置单个领取内容
    /// </summary>
    public void SetIEventBase(CChargeActExContent cChargeActExContent)
    {
        // Same icon filling as the two-argument overload, with no description or button changes;
        // ShowInfo writes those itself.
        if (cChargeActExContent == null || mRewards == null)
        {
            return;
        }

        List<SItemInfo> lSItemInfo = cChargeActExContent.mRewardList;
        if (lSItemInfo == null)
        {
            return;
        }

        int i = 0;
        for (; i < lSItemInfo.Count; ++i)
        {
            if (i >= mRewards.Length)
            {
                break;
            }

            SItemInfo itemInfo = lSItemInfo[i];
            if (itemInfo == null)
            {
                return;
            }

            ItemSheet itemSheet = SheetManager.GetInstance().GetItemSheet(itemInfo.itemSheetId);
            if (itemSheet != null)
            {
                if (lSItemInfo[i].isPercentFormat)     // 面值显示为百分比格式时，特殊处理
                {
                    mRewards[i].SetSheet(itemSheet, itemInfo.count, false);
                }
                else
                {
                    mRewards[i].SetSheet(itemSheet, itemInfo.count, false);
                }
            }
        }

        for (; i < mRewards.Length; ++i)
        {
            mRewards[i].SetSheet(null);	// 清空多余图标
        }
    }
    //充值
    private void OnChargeClick()
    {
        // Charging starts only when the ChargeManager instance is available.
        if (Singleton<ChargeManager>.GetInstance() != null)
        {
            Singleton<ChargeManager>.GetInstance().Go2Charge();
        }
    }

    //领取
    private void OnGetAwardClicked()
    {
        string panel = xyjClient.Setting.PayAwardPanel;
        // PayAwardPanel must split into exactly two parts at colons, and each part becomes one
        // GEUIOPEN parameter in order. Any other shape sends no event, but the pay panel is still
        // closed.
        string[] keywords = panel.Split(':');
        if(keywords != null && keywords.Length == 2)
        {
            ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUIOPEN);
            if (clientEvent != null)
            {
                clientEvent.AddParameter(keywords[0]);
                clientEvent.AddParameter(keywords[1]);
            }
        }

        HidePayActivity();
    }

    //纽耳运界面
    private void ShowNiuerRunPnnel()
    {
        // Opens PFo_Fortune only if it is not already visible. The pay award panel is closed in
        // both cases.
        if (!GameUIManager.instance.IsPanelVisible("PFo_Fortune"))
        {
             GameUIManager.instance.ShowWindow("PFo_Fortune", true, null, null);
        }

        HidePayActivity();
    }

    //妙音商城  
    private void ShowMystShopPnnel()
    {
        // Opens PMM_MysteriousMall only if it is not already visible, then closes the pay award
        // panel.
        if (!GameUIManager.instance.IsPanelVisible("PMM_MysteriousMall"))
        {   
            GameUIManager.instance.ShowWindow("PMM_MysteriousMall", true, null, null);
        }

        HidePayActivity();
    }

    /// <summary>
    /// Hides PPA_PayAward by calling ShowWindow with false, and only when it is currently visible.
    /// </summary>
    private void HidePayActivity()
    {
        //关闭充值活动界面
        if (GameUIManager.instance.IsPanelVisible("PPA_PayAward"))
        {
            GameUIManager.instance.ShowWindow("PPA_PayAward", false, null, null);
        }
    }

    /// <summary>
    /// Writes the start and end of the given activity into l2. A non-charge activity blanks the
    /// label; an unknown id leaves it unchanged.
    /// </summary>
    private void ShowActivityTime(uint activityId)
    {
        if (mActivityTime == null)
        {
            return;
        }
        IEventBase iEvent = Singleton<ClientEventExManager>.GetInstance().GetEvent(activityId);
        if (iEvent == null)
        {
            return;
        }
		
        IChargeActEx iEvenCharge = iEvent as IChargeActEx;
        if (iEvenCharge == null)
        {
            mActivityTime.text = string.Empty;
            return;
        }
        if (mActivityTime != null)
        {
            // The localized "to" string is passed to GetData as the separator between the start
            // and end times.
            string TStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal("to");
            //纽耳运 妙音阁
            if (iEvent.GetType() == Common.TActivityTypeEx.enActNiuerRun || iEvent.GetType() == Common.TActivityTypeEx.enActMystShop)
            {
                // NiuerRun and MystShop show times only (HH:mm). Every other activity also shows
                // the full date with seconds.
                mActivityTime.text = Singleton<ClientEventExManager>.GetInstance().GetData((uint)iEvenCharge.mStartTime, (uint)iEvenCharge.mEndTime, TStr, "HH:mm");
            }
            else
            {
                mActivityTime.text = Singleton<ClientEventExManager>.GetInstance().GetData((uint)iEvenCharge.mStartTime, (uint)iEvenCharge.mEndTime, TStr, "yyyy-M-d HH:mm:ss");
            }
           
        } 
    }
}
