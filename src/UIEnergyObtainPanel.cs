/*
 * Drives the energy panel: on show it fills in the energy bar, VIP level, remaining purchase
 * count, purchase price and button state, the five-minute regeneration countdown, the
 * friend-energy prompt and the count of energy medicine in the bag. Awake looks up each widget by
 * child path and subscribes to energy, VIP, purchase-count, price and item add/remove events, so
 * each section refreshes on its own. OnRemove drops the widget references and unsubscribes the
 * same handlers. Update ticks the countdown once a second, and the buttons start a paid refill,
 * use one medicine or claim friend energy.
 */
using UnityEngine;
using System;
using FenteDex;
using Common;
using T3MsgHandle;
using T3Sheets;
using INVENTORY;


class UIEnergyObtainPanel : GameUIPanelBase
{
    UILabel mBuyPrompt;

    SimpleIcon mMyViplevelIcon;

    ExUIProgressBar mEnergyBar;
    ExUIRichLabel mEnergyValueLabel;
    ExUIRichLabel mPowerPrompt;
    ExUIRichLabel mBuyEnergyPriceLabel;
    ExUIButton mBuyEnergyBtn;
    UILabel mBuyEnergyTimesLabel;

    ExUIRichLabel mAutoRepondLabel;
    ExUIRichLabel mAutoRegainPrompt;
    ExUIRichLabel mAutoRegainText;

    ExUIRichLabel mPowerMedicine;
    ExUIRichLabel mFriendPowerPrompt;
    ExUIRichLabel mUseEnergyLabel;

    /// <summary>
    /// Seconds built up since the countdown label was last refreshed; Update rolls it over after
    /// one second and ShowAutoRegain resets it to zero.
    /// </summary>
    float mTotalTime = 0f;

    /// <summary>
    /// autoTime is seconds left until the next five-minute mark, counted down by one per Update
    /// tick. remainTime is seconds left until the daily hour held in mAutoFlushTimePoint. GetTime
    /// fills both from the local clock.
    /// </summary>
    float autoTime = 0;
    float remainTime = 0;
    float mAutoFlushTimePoint = 0f;

    void Awake()
    {
        GameUIManager.SetUILayer(gameObject, Common.UILayerLevel.Level_1);

        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        ExUIButton exUIButton = ObjectCommon.GetChildExUIButton(window, "lv1/bquit");
        if (exUIButton != null)
        {
            exUIButton.OnButtonClick = OnCloseBtnClick;
        }

        mBuyPrompt = ObjectCommon.GetChildUILabel(window, "lv1/l1");

        mMyViplevelIcon = ObjectCommon.AddChildSimpleIcon(window, "lv1/s1");

        mBuyEnergyTimesLabel = ObjectCommon.GetChildUILabel(window, "lv1/l3");

        mEnergyBar = ObjectCommon.GetChildComponent<ExUIProgressBar>(window, "lv1/pb2");
        mEnergyValueLabel = ObjectCommon.GetChildRichLabel(window, "lv1/pb2/l1");

        mPowerPrompt = ObjectCommon.GetChildRichLabel(window, "lv2/rl1");
        mBuyEnergyPriceLabel = ObjectCommon.GetChildRichLabel(window, "lv2/rl2");
        mBuyEnergyBtn = ObjectCommon.GetChildExUIButton(window, "lv2/b1");
        if (mBuyEnergyBtn != null)
        {
            mBuyEnergyBtn.OnButtonClick = BuyUseEnergy;
        }

        mAutoRepondLabel = ObjectCommon.GetChildRichLabel(window, "lv5/rl3");
        mAutoRegainPrompt = ObjectCommon.GetChildRichLabel(window, "lv5/rl1");
        mAutoRegainText = ObjectCommon.GetChildRichLabel(window, "lv5/rl4");

        mFriendPowerPrompt = ObjectCommon.GetChildRichLabel(window, "lv4/rl1");

        mUseEnergyLabel = ObjectCommon.GetChildRichLabel(window, "lv3/rl2");
        mPowerMedicine = ObjectCommon.GetChildRichLabel(window, "lv3/rl1");

        GameObject obj;
        // These two children are hidden as soon as the panel wakes.
        obj = ObjectCommon.GetChild(window, "lv5/rl2");
        if (obj != null)
        {
            obj.SetActive(false);
        }
        obj = ObjectCommon.GetChild(window, "lv4/rl2");
        if (obj != null)
        {
            obj.SetActive(false);
        }
         exUIButton = ObjectCommon.GetChildExUIButton(window, "lv3/b1");
        if (exUIButton != null)
        {
            exUIButton.OnButtonClick = OnButtonDailyClicked;
        }

        exUIButton = ObjectCommon.GetChildExUIButton(window, "lv4/b1");
        if (exUIButton != null)
        {
            exUIButton.OnButtonClick = OnGetEnergyClick;
        }


        // Each subscription pairs with a removal in OnRemove; C# delegates built over the same
        // method of the same instance compare equal, so the new delegates created there match
        // these.
        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.GEEnergyChanged,
			new ClientEventManager.VoidDelegate(OnEnergyChanged));

        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.GEVipLevelChanged,
            new ClientEventManager.VoidDelegate(OnVipLevelChanged));

        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.GEBugEnergyTimesChanged,
            new ClientEventManager.VoidDelegate(OnBugEnergyTimesChanged));

        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.GEBugEnergyPriceChanged,
            new ClientEventManager.VoidDelegate(OnBugEnergyPriceChanged));

        // Any bag item added or removed re-runs ShowEnergy, which rescans the whole bag for energy
        // medicine.
        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemAdd, OnCountChanged);
        ClientEventManager.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemRemove, OnCountChanged);
    }

    public override void OnShow(object showParam = null)
    {
        // Each section reads the user entity on its own and leaves its widgets unchanged if the
        // entity is missing.
        ShowEnergy();
        ShowVipBuyCount();
        ShowBuyPower();
        ShowAutoRegain();
        ShowFriendPower();
    }

    void ShowFriendPower()
    {
        if (mFriendPowerPrompt != null)
        {
            mFriendPowerPrompt.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("FriendPowerPrompt");
        }
    }

    void ShowVipBuyCount()
    {
        if (mBuyPrompt != null)
        {
            mBuyPrompt.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("BuyTims");
        }

        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if(ue != null)
        {
            if (mMyViplevelIcon != null)
            {
                // The sprite name is the literal VIP followed by the level number, e.g. level 3
                // gives VIP3 from icon_ui_2.
                mMyViplevelIcon.SetIcon("icon_ui_2", "VIP" + ue.GetVipLevelValue());
            }
            if (mBuyEnergyTimesLabel != null)
            {
                // The remaining purchase count is followed directly by the localized Times text,
                // with no separator added.
                mBuyEnergyTimesLabel.text = ue.GetBuyEnergyTimes() + T3StringManager.StringManagerParser.instance().GetStaticStringVal("Times");
            }

            SetEnergyBar();
        }
    }

    void SetEnergyBar()
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue != null )
        {
            if (mEnergyValueLabel != null)
            {
                mEnergyValueLabel.text = string.Format("{0}/{1}", ue.GetEnergy(), ue.GetMaxEnergy());
            }

            if (mEnergyBar != null)
            {
                // Fill is current energy over maximum, e.g. 60 of 120 gives 0.5; both sides are
                // cast to float first, because integer division would floor any partial bar to 0.
                mEnergyBar.sliderValue = (float)ue.GetEnergy() / (float)ue.GetMaxEnergy();
            }
        }
    }

    void ShowBuyPower()
    {
        if (mPowerPrompt != null)
        {
            mPowerPrompt.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PowerPrompt");
        }

        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue == null)
        {
            return;
        }

        if (mBuyEnergyPriceLabel != null)
        {
            // A price of zero or less replaces the cost with the times_over text.
            if (ue.GetBuyEnergyPrice() > 0)
            {
                mBuyEnergyPriceLabel.text = ue.GetBuyEnergyPrice() + "<I=1,30,30>#item_1:red</I>";
            }
            else
            {
                mBuyEnergyPriceLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("times_over");
            }
        }

        // The buy button is enabled only while at least one purchase remains; a count of zero or
        // less disables it. OnBugEnergyTimesChanged repeats this rule.
        if (ue.GetBuyEnergyTimes() <= 0)
        {
            if (mBuyEnergyBtn != null)
            {
                mBuyEnergyBtn.disable = true;
            }
        }
        else
        {
            if (mBuyEnergyBtn != null)
            {
                mBuyEnergyBtn.disable = false;
            }
        }

    }

    void ShowAutoRegain()
    {
        if (mAutoRegainPrompt != null)
        {
            mAutoRegainPrompt.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("AutoRegainPrompt");
        }

        if (mAutoRegainText != null)
        {
            mAutoRegainText.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("AutoRegainText");
        }

        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue == null)
        {
            return;
        }


        // The flush point is an hour of day read from the string table. int.Parse throws if that
        // text is not a whole number, and then the countdown label below is not set.
        mAutoFlushTimePoint = int.Parse(T3StringManager.StringManagerParser.instance().GetStaticStringVal("AutoFlushTimePoint"));
        GetTime();

        if (mAutoRepondLabel != null)
        {
            mAutoRepondLabel.text = string.Format("<S=TextGreen>{0}</S>", CountDownManager.GetInstance().GetSecondMinuteStr(autoTime)) + T3StringManager.StringManagerParser.instance().GetStaticStringVal("FiveAuto");

        }

        // Resetting the tick counter makes the first countdown decrement land one second after the
        // label was drawn.
        mTotalTime = 0;

    }



    public override void OnClose()
    {
    }

     void Update()
    {
        mTotalTime += Time.deltaTime;
        // On each rollover the counter restarts at zero instead of subtracting one second, so the
        // leftover fraction is dropped. The countdown is then resynced from the clock by GetTime
        // whenever it passes zero.
        if (mTotalTime > 1f)
        {
            mTotalTime = 0;

            if (mAutoRepondLabel != null)
            {
                UpdateAutoRepond();
            }
        }
    }

    void GetTime()
    {
        int second = 0;
        int minute = 0;
        int hour = 0;

        DateTime current = DateTime.Now;

        hour = current.Hour;
        minute = current.Minute;
        second = current.Second;

        // Seconds to the next minute that is a multiple of five, e.g. at 10:07:20, minute % 5 is
        // 2, so (4 - 2) * 60 + (60 - 20) = 160 seconds, reaching 10:10:00. At 10:05:00 the result
        // is a full 300.
        autoTime = (4 - minute % 5) * 60 + (60 - second);
        // n is seconds since local midnight.
        float n = hour * 3600 + minute * 60 + second;

        // Past the flush hour, the wait wraps into the next day, e.g. with a flush hour of 5 at
        // 10:00:00, n is 36000, so 86400 - 36000 + 18000 = 68400 seconds. Before it, the wait is
        // the plain difference.
        if (n > mAutoFlushTimePoint * 3600)
        {
            remainTime = 24 * 3600 - n + mAutoFlushTimePoint * 3600;
        }
        else
        {
            remainTime = mAutoFlushTimePoint * 3600 - n;
        }
    }

    void UpdateAutoRepond()
    {
        // The countdown drops by whole seconds. At zero the label shows 0 once; the next tick
        // takes it to -1, and GetTime recomputes the value from the clock.
        autoTime -= 1f;
        if (autoTime < 0)
        {
            GetTime();
        }

        mAutoRepondLabel.text = string.Format("<S=TextGreen>{0}</S>", CountDownManager.GetInstance().GetSecondMinuteStr(autoTime)) + T3StringManager.StringManagerParser.instance().GetStaticStringVal("FiveAuto");
    }

    public override void OnRemove()
    {
        // With the widget references cleared, any event handler that still runs skips its
        // null-checked widgets.
        mBuyPrompt = null;
        mMyViplevelIcon = null;
        mEnergyBar = null;
        mEnergyValueLabel = null;

        mPowerPrompt = null;
        mBuyEnergyPriceLabel = null;
        mBuyEnergyBtn = null;

        mBuyEnergyTimesLabel = null;

        mAutoRepondLabel = null;
        mAutoRegainPrompt = null;
        mAutoRegainText = null;
        mPowerMedicine = null;
        mFriendPowerPrompt = null;
        mUseEnergyLabel = null;

		ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.GEEnergyChanged,
			new ClientEventManager.VoidDelegate(OnEnergyChanged));

		ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.GEVipLevelChanged,
			new ClientEventManager.VoidDelegate(OnVipLevelChanged));

		ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.GEBugEnergyTimesChanged,
			new ClientEventManager.VoidDelegate(OnBugEnergyTimesChanged));

		ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.GEBugEnergyPriceChanged,
			new ClientEventManager.VoidDelegate(OnBugEnergyPriceChanged));

        ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemAdd, OnCountChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemRemove, OnCountChanged);
    }


    //关闭
    void OnCloseBtnClick()
    {
        GameUIManager.instance.ShowWindow("PGP_GainPower", false);
    }

    //确认购买体力
    void ConfirmBuyEnergy()
    {
        MsgEntity.FillEnergy();
    }

    void BuyUseEnergy()
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if(ue != null )
        {
            // Asks the consume manager to spend the current purchase price under the
            // energy-purchase function, and passes ConfirmBuyEnergy as the callback that sends the
            // refill request.
            VItemManager.GetInstance().WantConsume(TConsumeFunction.EnergyValue,
                ue.GetBuyEnergyPrice(), ConfirmBuyEnergy);
        }
    }

    //一键领取好友体力
    void OnGetEnergyClick()
    {
        System.Collections.Generic.List<FriendInfo> list = FriendManager.GetInstance().GetSortFriendList();
        if (list == null)
        {
            return;
        }

        bool getAll = false;
        // Sends one request for each friend with gifts left. getAll turns true on the first one,
        // so the fallback prompt appears only when no friend had any.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                continue;
            }

            FriendInfo ff = list[i];
            if (ff.friendGiveEnergyTimes > 0)
            {
                MsgFriend.GetEnergyFromFriend(ff.fullID);
                getAll = true;
            }
        }
        if (!getAll)
        {
            MessageCodeMgr.GetInstance().ShowClauseText( T3StringManager.StringManagerParser.instance().GetStaticStringVal("GetEnergyFromFriend"));
        }
    }

    //体力药品
    void OnButtonDailyClicked()
    {
        //先查背包里有没有耐力药
        int slot = 268435455;
        // slot starts at a sentinel value that TiLiCount overwrites only when it finds a matching
        // item, so the use request below is sent only for a real bag slot.
        int tiliCount = TiLiCount(ref slot);

        // With no medicine, the player gets the GATILINOT_ENOUGH message code and nothing is used.
        if (tiliCount == 0)
        {
            MessageCodeMgr.GetInstance().ShowMessage("GATILINOT_ENOUGH");
            return;
        }

        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (null != ue && slot != 268435455)
        {
            // One unit is used from the last matching slot TiLiCount visited, even when several
            // slots hold medicine.
            PlayerInvManager.GetInstance().RequireUseItem(slot, 1);
            return;
        }
    }

    void OnEnergyChanged(ClientEvent eve)
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if(ue != null)
        {
            // Only the bar and its value label change here; the other sections wait for their own
            // events.
            SetEnergyBar();
        }
    }

    void OnVipLevelChanged(ClientEvent eve)
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue != null)
        {
            if (mMyViplevelIcon != null)
            {
                mMyViplevelIcon.SetIcon("icon_ui_2", "VIP" + ue.GetVipLevelValue());
            }
        }
    }

    /// <summary>
    /// Applies the purchase-count label and button rule from ShowVipBuyCount and ShowBuyPower
    /// whenever the count changes.
    /// </summary>
    void OnBugEnergyTimesChanged(ClientEvent eve)
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue != null)
        {
            if (mBuyEnergyTimesLabel != null)
            {
                mBuyEnergyTimesLabel.text = ue.GetBuyEnergyTimes() + T3StringManager.StringManagerParser.instance().GetStaticStringVal("Times");
            }

            if (ue.GetBuyEnergyTimes() <= 0)
            {
                if (mBuyEnergyBtn != null)
                {
                    mBuyEnergyBtn.disable = true;
                }
            }
            else
            {
                if (mBuyEnergyBtn != null)
                {
                    mBuyEnergyBtn.disable = false;
                }
            }
        }

    }

    /// <summary>
    /// Applies the same price rule as ShowBuyPower.
    /// </summary>
    void OnBugEnergyPriceChanged(ClientEvent eve)
    {
        UserEntity ue = EntityManager.GetInstance().GetUserEntity();
        if (ue == null)
        {
            return;
        }

        if (mBuyEnergyPriceLabel != null)
        {
            if (ue.GetBuyEnergyPrice() > 0)
            {
                mBuyEnergyPriceLabel.text = ue.GetBuyEnergyPrice() + "<I=1,30,30>#item_1:red</I>";
            }
            else
            {
                mBuyEnergyPriceLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("times_over");
            }
        }
    }

    /// <summary>
    /// Sums the quantity of each bag item whose sheet name is listed in the comma-separated
    /// PowerMedicineSheet setting, and reports through slot the slot of the last such item in the
    /// sorted list. For example, stacks of 3 and 2 give 5 and the second stack's slot.
    /// </summary>
    int TiLiCount(ref int slot)
    {
        int count = 0;

        PlayerInvManager.CItemFilterParam filterParam = PlayerInvManager.GetInstance().GetFilterParam(TItemFilterType.enSheetNameList);
        // The filter narrows the sorted bag list to these sheets, and CheckPowerMedicine then
        // checks each returned item again by name.
        string[] sheetNames = xyjClient.Setting.PowerMedicineSheet.Split(new char[] { ',' });
        if (filterParam != null)
        {
            filterParam.SetParam(TItemFilterType.enSheetNameList, sheetNames);
        }

        var invList = PlayerInvManager.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);
        if (invList == null)
        {
            return 0;
        }

        for (int i = 0; i < invList.Count; i++)
        {
            if (invList[i] == null)
            {
                continue;
            }

            var loc = invList[i];
            var item = PlayerInvManager.GetInstance().GetItem(loc);
            // Null entries, missing items and items whose sheet name is not listed add nothing and
            // leave slot unchanged.
            if (item == null || !CheckPowerMedicine(item.GetSheet().sheetID.Name))
            {
                continue;
            }

            count += item.GetQuantity();
            slot = loc.Slot;

        }

        return count;
    }

    /// <summary>
    /// Splits the setting again on every call and accepts only an exact, case-sensitive match with
    /// one of its entries.
    /// </summary>
    bool CheckPowerMedicine(string sheetName)
    {
        string[] sheetNames = xyjClient.Setting.PowerMedicineSheet.Split(new char[] { ',' });

        if (sheetNames == null)
        {
            return false;
        }

        for (int i = 0; i < sheetNames.Length; i++)
        {
            // Empty entries, such as the one produced by a trailing comma, are skipped.
            if (sheetNames[i] == string.Empty || sheetNames[i]== string.Empty)
            {
                continue;
            }

            if (sheetName == sheetNames[i])
            {
                return true;
            }
        }

        return false;
    }

    void OnCountChanged(ClientEvent eve)
    {
        ShowEnergy();
    }


    void ShowEnergy()
    {
        if (mUseEnergyLabel != null)
        {
            // Only the count is needed here, so the slot result is ignored.
            int slot = 0;
            int tiliCount = TiLiCount(ref slot);
            // A count of zero uses the red text style and any positive count uses green, both
            // placed after the fixed medicine icon and the localized ChengHao text.
            if (tiliCount == 0)
            {
                mUseEnergyLabel.text = "<I=1,30,30>#item_1:p_tl_02_s</I>" + string.Format("<S=TextRed>{0}{1}</S>", 
                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChengHao"), tiliCount);
            }
            else
            {
                mUseEnergyLabel.text = "<I=1,30,30>#item_1:p_tl_02_s</I>" + string.Format("<S=TextGreen>{0}{1}</S>", 
                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChengHao"), tiliCount);
            }
        }

        if (mPowerMedicine != null)
        {
            mPowerMedicine.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MedicinePrompt");
        }
    }
}
