/*
 * Drives one row of the pay award list. Init binds child widgets by fixed names and hides the
 * button, markers and effect. SetIEventBase then shows a charge tier: reward icons, description,
 * activity period and a claim, reached or pay state. SetItemSheet instead shows an item list for
 * NiuerRun, MystShop or the time-limited shop, with a join button that opens that panel. Each
 * panel-opening handler closes PPA_PayAward afterwards. Release nulls every reference before the
 * base releases, after which both fill methods return at once.
 */
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using FenteDex;

// 充值豪礼
class PayAwardItem : EXUIListItemTest
{
    /// <summary>
    /// Maximum reward slots. It sizes mRewards and the it0..it4 lookups, so rewards beyond the
    /// fifth are not shown.
    /// </summary>
    private const byte mMaxShowReward = 5;

    /// <summary>
    /// Button b_ok. Its handler and label depend on which fill method ran and, for charge tiers, on
    /// the claim state.
    /// </summary>
    private ExUIButton mGetAwardButton;

    private ExUIRichLabel mActivityDesc;

    //轩辕真元 灵鹿荣耀 未达标
    private GameObject mNotGiveObj;
    //妙音商城  限时商城
    private GameObject mGiveObj;

    /// <summary>
    /// Label l1; only the time-limited shop path writes it.
    /// </summary>
    private UILabel mTime;
    /// <summary>
    /// Label l2 for the activity period; it is hidden for the time-limited shop.
    /// </summary>
    private UILabel mActivityTime;

    //特效组件
    private GameObject meffect;

    /// <summary>
    /// A slot stays null when its itN child is missing, so each loop in this class checks a slot
    /// before using it.
    /// </summary>
    private UIGameItemEx2[] mRewards = new UIGameItemEx2[mMaxShowReward];

    public PayAwardItem() : base()
    {
      

    }

    //暂时UIListItemContainer不适应
    public override void Init(GameObject obj)
    {
      
        // For a null root nothing is bound and the base is not initialized.
        if (obj == null)
        {
            return;
        }

        base.Init(obj);
        // These lookups go through mObj after base.Init, while the reward icons below are searched
        // under obj.
        mGetAwardButton = ObjectCommon.GetChildExUIButton(mObj, "b_ok");
        if (mGetAwardButton != null)
        {
            mGetAwardButton.gameObject.SetActive(false);
        }
        mActivityDesc = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        mNotGiveObj = ObjectCommon.GetChild(mObj, "s1", false);
        if (mNotGiveObj != null)
        {
            mNotGiveObj.SetActive(false);
        }
        mGiveObj = ObjectCommon.GetChild(mObj, "s2", false);
        if (mGiveObj != null)
        {
            mGiveObj.SetActive(false);
        }

        for (int i = 0; i < mMaxShowReward; ++i)
        {
            GameObject icon = ObjectCommon.GetChild(obj, string.Format("it{0}", i), false);
            if (icon != null)
            {
                // AddComponent attaches a new component each call, so repeated Init on the same
                // row object adds another UIGameItemEx2 per slot.
                mRewards[i] = icon.AddComponent<UIGameItemEx2>();
                if (mRewards[i] != null)
                {
                    mRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
        mTime = ObjectCommon.GetChildUILabel(mObj, "l1");
        mActivityTime = ObjectCommon.GetChildUILabel(mObj, "l2");
        meffect = ObjectCommon.GetChild(mObj, "effect", false);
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

        // The tooltip uses the slot's current sheet with the bag tooltip style at enNB placement.
        // A slot without a sheet opens nothing.
        ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            string itemTooltipText = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(itemTooltipText, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Clears and drops each non-null slot, then the array and every widget reference, then lets
    /// the base release. Afterwards mRewards is null, so SetIEventBase and SetItemSheet return
    /// immediately.
    /// </summary>
    public override void Release()
    {
        this.mGetAwardButton = null;
        if (this.mRewards != null)
        {
            for (int i = 0; i < mRewards.Length; ++i)
            {
                if (this.mRewards[i] != null)
                {
                    this.mRewards[i].Clear();
                    this.mRewards[i] = null;
                }
            }
        }
        this.mRewards = null;
        this.mActivityDesc = null;
        this.mNotGiveObj = null;
        this.mGiveObj = null;
        this.mTime = null;
        this.mActivityTime = null;
        this.meffect = null;
        base.Release();

    }
    //暂时UIListItemContainer不适应
    public void SetIEventBase(CChargeActExContent cChargeActExContent, Common.TActivityTypeEx tActivityTypeEx)
    {
        // A missing content entry or a released row leaves everything unchanged.
        if (cChargeActExContent == null || mRewards == null)
        {
            return;
        }

        List<SItemInfo> lSItemInfo = cChargeActExContent.mRewardList;
        if (lSItemInfo == null)
        {
            return;
        }

        // i carries over into the clearing loop. Example: two rewards fill slots 0-1 and slots 2-4
        // are cleared; seven rewards fill slots 0-4 and nothing is cleared.
        int i = 0;
        for (; i < lSItemInfo.Count; ++i )
        {
            if (i >= mRewards.Length)
            {
                break;
            }

            SItemInfo itemInfo = lSItemInfo[i];
            if (itemInfo == null)
            {
                // A null entry returns from the whole method, skipping the later slots, the
                // description, the period and the button state.
                return;
            }

            // An unknown sheet id leaves that slot with its previous content, because the clearing
            // loop starts after the list.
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
            if (mRewards[i] != null)
            {
                mRewards[i].SetSheet(null);	// 清空多余图标
            }
        }

        // Without a description label, this return also skips the activity period and the button
        // state.
        if (mActivityDesc == null)
        {
            return;
        }

        string ChargeTitle = string.Empty;
        // A non-empty custom description wins. Otherwise the title template follows the activity
        // type.
        if (cChargeActExContent.mDesc != null && cChargeActExContent.mDesc != string.Empty)
        {
            mActivityDesc.text = cChargeActExContent.mDesc;
        }
        else
        {
            // Any other type leaves ChargeTitle empty, so the formatted description is empty.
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
            // {0} receives the tier threshold mValue and {1} a fixed markup string.
            mActivityDesc.text = string.Format(ChargeTitle, cChargeActExContent.mValue, "<I=1,30,30>#item_1:bule</I>");
        }

        IEventBase iEvent = Singleton<ClientEventExManager>.GetInstance().GetEvent(tActivityTypeEx);
        if (iEvent != null)
        {
            // The period is looked up again by the event's own id. For a non-charge event,
            // ShowActivityTime blanks l2.
            ShowActivityTime(iEvent.GetID());
            IChargeActEx iEvenCharge = iEvent as IChargeActEx;
            if (iEvenCharge != null)
            {
                // havePresent means a present for this tier's mSubId can be claimed. IsBurden
                // means the charge sum meets the threshold; for example, a sum of 500 against
                // mValue 300 counts as reached.
                bool havePresent = Singleton<PresentManager>.GetInstance().HavePresent(cChargeActExContent.mSubId);
                bool IsBurden = iEvenCharge.mChargeSum >= cChargeActExContent.mValue ? true : false;
                // Claim state: the claim label, the award panel handler and a visible effect. This
                // branch and the Pay branch need b_ok to exist, since they do not null-check the
                // button.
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
                else if( IsBurden && !havePresent)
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
                    // Not reached: a Pay button that opens charging.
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
    /// 设置ItemSheet
    /// </summary>
    public void SetItemSheet(List<ItemSheet> itemSheetList, Common.TActivityTypeEx tActivityTypeEx)
    {
        // Fills the icons from ready item sheets instead of reward entries, then configures the
        // row as a shop entry for the given type.
        if (itemSheetList == null || mRewards == null)
        {
            return;
        }

        int i = 0;
        for (; i < itemSheetList.Count; ++i)
        {
            if (i >= mRewards.Length)
            {
                break;
            }

            // A null sheet is skipped, and that slot keeps its earlier content. The for loop still
            // advances i, so later sheets stay in their own slots.
            if (itemSheetList[i] == null)
            {
                continue;
            }

            if (mRewards[i] != null)
            {
                // The one-argument SetSheet is used here, without the count passed by
                // SetIEventBase.
                mRewards[i].SetSheet(itemSheetList[i]);
            }
        }

        for (; i < mRewards.Length; ++i)
        {
            if (mRewards[i] != null)
            {
                mRewards[i].SetSheet(null); // 清空多余图标
            }
        }

        // Each of the three shop types sets its own description and button target. Any other type
        // keeps whatever handler the button already had.
        if (tActivityTypeEx == Common.TActivityTypeEx.enActNiuerRun)
        {
            if (mActivityDesc != null)
            {
                mActivityDesc.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ActNiuerRun");
            }
            if (mGetAwardButton != null)
            {
                mGetAwardButton.OnButtonClick = ShowNiuerRunPnnel;
            }
        }
        else if (tActivityTypeEx == Common.TActivityTypeEx.enActMystShop)
        {
            if (mActivityDesc != null)
            {
                mActivityDesc.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ActMystShop");
            }
            if (mGetAwardButton != null)
            {
                mGetAwardButton.OnButtonClick = ShowMystShopPnnel;
            }
        }
        else if (tActivityTypeEx == Common.TActivityTypeEx.enClientTimeLimitedShop)
        {
            if (mActivityDesc != null)
            {
                mActivityDesc.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("TimeLimitedShopDesc");
            }
            if (mGetAwardButton != null)
            {
                mGetAwardButton.OnButtonClick = ShowTimeLimitedShop;
            }
        }
        // Whenever the button exists it is shown with the pvp_join label and the effect, whatever
        // type was passed.
        if (mGetAwardButton != null)
        {
            mGetAwardButton.gameObject.SetActive(true);
            mGetAwardButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_join");
            if (meffect != null)
            {
                meffect.SetActive(true);
            }
        }

        ////妙音商城  限时商城不继承IChargeActEx 没活动时间
        if (tActivityTypeEx != Common.TActivityTypeEx.enClientTimeLimitedShop)
        {
            // For NiuerRun and MystShop the period comes from the registered event.
            // ShowActivityTime blanks l2 if that event is not a charge activity.
            IEventBase iEvent = Singleton<ClientEventExManager>.GetInstance().GetEvent(tActivityTypeEx);
            if (iEvent != null)
            {
                ShowActivityTime(iEvent.GetID());
            }
        }
        else
        {
            ///限时商城显示“长期开放”
            if (mTime != null)
            {
                // l1 gets the TimeLimitedShop text and l2 is hidden. Nothing in this class
                // reactivates l2 later.
                mTime.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("TimeLimitedShop");
            }
            if (mActivityTime != null)
            {
                mActivityTime.gameObject.SetActive(false);
            }
        }

        // Shop rows never show either marker.
        if (mNotGiveObj != null)
        {
            mNotGiveObj.SetActive(false);
        }
        if (mGiveObj != null)
        {
            mGiveObj.SetActive(false);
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
        // The setting must split into exactly two parts at colons, sent in order as GEUIOPEN
        // parameters. Any other shape sends no event, but the pay panel still closes.
        string[] keywords = panel.Split(':');
        if (keywords != null && keywords.Length == 2)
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
        // Opens PFo_Fortune only if it is not visible yet, then closes the pay award panel either
        // way.
        if (!GameUIManager.instance.IsPanelVisible("PFo_Fortune"))
        {
             GameUIManager.instance.ShowWindow("PFo_Fortune", true, null, null);
        }

        HidePayActivity();
    }

    //妙音商城  
    private void ShowMystShopPnnel()
    {
        // Opens PMM_MysteriousMall only if it is not visible yet, then closes the pay award panel.
        if (!GameUIManager.instance.IsPanelVisible("PMM_MysteriousMall"))
        {
            GameUIManager.instance.ShowWindow("PMM_MysteriousMall", true, null, null);
        }

        HidePayActivity();
    }

    //限时商城
    private void ShowTimeLimitedShop()
    {
        // The mall opens with the configured TimeShopTab as its single parameter. The shop type is
        // then set to TimeLimited before the pay panel is hidden.
        List<string> param = new List<string>() { xyjClient.Setting.TimeShopTab};       
        GameUIManager.instance.ShowWindow("PMl_Mall", true, param, null);

        Singleton<SuperTradeManager>.GetInstance().SetShopType(Common.TShopType.TimeLimited);
       
        HidePayActivity();
    }

    /// <summary>
    /// Hides PPA_PayAward by calling ShowWindow with false, only when it is visible.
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
    /// Writes the given activity's start and end into l2. A non-charge activity blanks the label;
    /// an unknown id leaves it unchanged.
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
            // The localized "to" string goes between the start and end times.
            string TStr = T3StringManager.StringManagerParser.instance().GetStaticStringVal("to");
            //纽耳运
            if (iEvent.GetType() == Common.TActivityTypeEx.enActNiuerRun || iEvent.GetType() == Common.TActivityTypeEx.enActMystShop)
            {
                // Both ends are formatted as local HH:mm and joined as "start to end". The GetData
                // result assigned next replaces this text, so GetData's output is what is shown.
                string StartStr = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iEvenCharge.mStartTime, ClientRTextSupport.TDateTimeType.enTimeHHmm, ref StartStr);
                string EndStr = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iEvenCharge.mEndTime, ClientRTextSupport.TDateTimeType.enTimeHHmm, ref EndStr);
                mActivityTime.text = string.Format("{0} {1} {2}", StartStr, TStr, EndStr);
                mActivityTime.text = Singleton<ClientEventExManager>.GetInstance().GetData((uint)iEvenCharge.mStartTime, (uint)iEvenCharge.mEndTime, TStr,"HH:mm");
            }
            else
            {
                // Other activities show both ends as local date plus HH:mm:ss, joined around the
                // localized "to" string.
                string StartStr = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iEvenCharge.mStartTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref StartStr);
                string EndStr = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iEvenCharge.mEndTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref EndStr);
                mActivityTime.text = string.Format("{0} {1} {2}", StartStr, TStr, EndStr);
            }
           
        } 
    }
}
