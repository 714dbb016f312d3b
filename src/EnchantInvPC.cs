/*
 * Runs a panel where the player picks a piece of equipment, asks the server for its enchant info,
 * and shows the current and pending additional properties, the score change and the two costs. A
 * selection comes from the item picker (OnFlushEnChantItemData), from a pre-polish unit when the
 * panel is shown (PushPreItem), or is kept across hide and show. Each selection is stored in
 * mCurrentInv and an info request is sent. Server replies arrive as client events, are cached in
 * mEchInfo and are rendered by FlushAllEnchantInfo, which hands off to per-widget Flush methods
 * that blank their widget when given null. The enchant button goes through a consume check before
 * sending, the replace button sends directly, and an equip event that moves the selected bag slot
 * clears everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using FenteDex;
using ZentaRix;
using Common;

public class EnchantInvPC : GameUIPanelBase
{
    /// <summary>
    /// Sets the size of both property label arrays and both effect arrays. Awake looks up children
    /// suffixed 1 through PropsCountMax, so 10 here maps to names ending in 1 to 10.
    /// </summary>
    const int PropsCountMax = 10;

    /// <summary>
    /// Scratch builder shared by every child-path lookup in Awake. Each use first sets Length to 0
    /// so the previous path does not prefix the next one.
    /// </summary>
    StringBuilderEx builder = new StringBuilderEx(50);

    /// <summary>
    /// Update lowers this by the elapsed frame time while it is positive.
    /// </summary>
    float HasRightToPlayFx = 0;

    /// <summary>
    /// Location of the equipment chosen for enchanting. While it is null, the enchant and replace
    /// buttons do nothing.
    /// </summary>
    INVENTORY.TInvLocation mCurrentInv = null;

    /// <summary>
    /// Last enchant info received for mCurrentInv. OnEnchantClicked reads the cost from it and does
    /// nothing while it is null.
    /// </summary>
    PBMsgEchInfo mEchInfo = null;

    UIGameItemEx2 mCurrentItem = null;

    ExUIButton btnGiveMeNextProp = null;
    ExUIButton btnReplace = null;

    UILabel mLabelItemLevel = null;
    /// <summary>
    /// Element i shows the i-th current property line. An element stays null if its child is
    /// absent, so every use checks each element.
    /// </summary>
    ExUIRichLabel[] mLabelCurrentProps = new ExUIRichLabel[PropsCountMax];
    /// <summary>
    /// Same row layout for the pending property lines shown beside the current ones.
    /// </summary>
    ExUIRichLabel[] mLabelNextProps = new ExUIRichLabel[PropsCountMax];
    ExUIRichLabel mRLEquipScore = null;
    ExUIRichLabel mRLEquipImprove = null;
    ExUIRichLabel mRLCostPrice = null;
    ExUIRichLabel mRLCostLQ = null;

    GameObject mEnchantObj = null;

    /// <summary>
    /// Per-row effect objects. They are active only for rows that hold a property line.
    /// </summary>
    GameObject[] mCurrentEffect = new GameObject[PropsCountMax];
    GameObject[] mNextEffect = new GameObject[PropsCountMax];

    ParticleSystem mSuccessEffect = null;
    AudioSource mSuccessAudio = null;

    /// <summary>
    /// Resolves each widget once, wires the button and item callbacks, blanks the display and
    /// subscribes to three client events. If Anchor/Window or xl is missing, it returns before the
    /// subscriptions, so the panel then never reacts to server replies.
    /// </summary>
    void Awake()
    {
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (anchor == null)
        {
            return;
        }

        mEnchantObj = ObjectCommon.GetChild(anchor, "xl");

        if (mEnchantObj == null)
        {
            return;
        }

        GameObject tmp;
        ExUIButton btnHelp = ObjectCommon.GetChildExUIButton(mEnchantObj, "b_help");

        if (btnHelp != null)
        {
            // Help assigns its handler with =, replacing any earlier one, while the two action
            // buttons add theirs with +=.
            btnHelp.OnButtonClick = OnHelpBtnClick;
        }

        btnGiveMeNextProp = ObjectCommon.GetChildExUIButton(mEnchantObj, "xl/in/b_xilian");

        if (btnGiveMeNextProp != null)
        {
            btnGiveMeNextProp.OnButtonClick += OnEnchantClicked;
        }

        btnReplace = ObjectCommon.GetChildExUIButton(mEnchantObj, "xl/in/b_tihuan");

        if (btnReplace != null)
        {
            btnReplace.OnButtonClick += OnReplaceEnchantClicked;
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // The row number is appended as text, not added: i = 0 gives "xl/in/shuxing/l11" and i
            // = 9 gives "xl/in/shuxing/l110".
            tmp = ObjectCommon.GetChild(mEnchantObj, builder.AppendFormat("xl/in/shuxing/l1{0}", i + 1).ToString());
            if (tmp != null)
            {
                mLabelCurrentProps[i] = tmp.GetComponent<ExUIRichLabel>();
            }
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // Same scheme with the l2 prefix, giving "xl/in/shuxing/l21" through
            // "xl/in/shuxing/l210".
            tmp = ObjectCommon.GetChild(mEnchantObj, builder.AppendFormat("xl/in/shuxing/l2{0}", i + 1).ToString());
            if (tmp != null)
            {
                mLabelNextProps[i] = tmp.GetComponent<ExUIRichLabel>();
            }
        }

        mLabelItemLevel = ObjectCommon.GetChildUILabel(mEnchantObj, "xl/in/equip/l3");
        mRLEquipScore = ObjectCommon.GetChildRichLabel(mEnchantObj, "xl/in/rl4");
        mRLEquipImprove = ObjectCommon.GetChildRichLabel(mEnchantObj, "xl/in/rl6");
        // These two cost labels sit directly under mEnchantObj rather than under xl/in like the
        // other labels.
        mRLCostLQ = ObjectCommon.GetChildRichLabel(mEnchantObj, "l3");
        mRLCostPrice = ObjectCommon.GetChildRichLabel(mEnchantObj, "rl3");

        mSuccessEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mEnchantObj, "xl/in/effect/u_succes");

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // Effects are searched under anchor, not mEnchantObj, as "effect/1" to "effect/10".
            // They start hidden so none shows before data arrives.
            mCurrentEffect[i] = ObjectCommon.GetChild(anchor, builder.AppendFormat("effect/{0}", i + 1).ToString());
            if (mCurrentEffect[i] != null)
            {
                mCurrentEffect[i].SetActive(false);
            }
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // Pending-row effects are named "effect/l1" to "effect/l10", also under anchor.
            mNextEffect[i] = ObjectCommon.GetChild(anchor, builder.AppendFormat("effect/l{0}", i + 1).ToString());
            if (mNextEffect[i] != null)
            {
                mNextEffect[i].SetActive(false);
            }
        }

        mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(anchor, "music/m_monster");
        if (mSuccessAudio != null)
        {
            // Enabled here so that PlayEffectAndMusic can play it later.
            mSuccessAudio.enabled = true;
        }

        tmp = ObjectCommon.GetChild(mEnchantObj, "xl/in/it1");
        if (tmp != null)
        {
            // The icon widget is added at runtime. Clicking it opens the item picker through
            // OnEnChantItemClicked.
            mCurrentItem = tmp.AddComponent<UIGameItemEx2>();

            if (mCurrentItem != null)
            {
                mCurrentItem.SetOnClicked(OnEnChantItemClicked);
            }
        }

        InitUIComponent();

        // OnRemove removes these same three event and handler pairs.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEchInfoRet, OnReceiveEchInfoEvent);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEchRet, OnReceiveEechantEvent);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
    }

    void Update()
    {
        if (HasRightToPlayFx > 0.0f)
        {
            HasRightToPlayFx -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Clears both property label rows and passes null to every single-value Flush method, each of
    /// which then blanks its widget. The effect objects are left unchanged.
    /// </summary>
    public void InitUIComponent()
    {
        if (mLabelCurrentProps != null)
        {
            for (int i = 0; i < mLabelCurrentProps.Length; i++)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }
            }
        }

        if (mLabelNextProps != null)
        {
            for (int i = 0; i < mLabelNextProps.Length; i++)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }
            }
        }

		FlushItemLevel(null);
		FlushEquipScore(null);
		FlushEquipImprove(null);
		FlushCostLQ(null);
		FlushCostPrice(null);
    }

	/// <summary>
	/// Hides the two named windows through AutoHideWindow. Then, only if a pre-polish unit exists,
	/// preselects its item.
	/// </summary>
	public override void OnShow(System.Object showParam = null)
    {
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PEB_EquipBaptize");
        if (UIPolishPcEx.GetNewPrePolishUnit() == null)
        {
            return;
        }

        PushPreItem();
        return;
    }

    public override void OnClose()
    {

    }

    /// <summary>
    /// Unsubscribes the three handlers registered in Awake, then drops the cached widget
    /// references.
    /// </summary>
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEchInfoRet, OnReceiveEchInfoEvent);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEchRet, OnReceiveEechantEvent);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);

        builder.Length = 0;
        builder = null;

        mEnchantObj = null;

        btnGiveMeNextProp = null;
        btnReplace = null;

        mLabelCurrentProps = null;
        mLabelNextProps = null;
        mLabelItemLevel = null;

        mRLEquipScore = null;
        mRLEquipImprove = null;
        mRLCostPrice = null;
        mRLCostLQ = null;

        mSuccessEffect = null;
        mSuccessAudio = null;
        return;
    }

    void OnHelpBtnClick()
    {
        Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xi_lian);
        return;
    }

    /// <summary>
    /// Needs both a selection and cached info, because the cost comes from mEchInfo.cost_lq. It
    /// does not send directly; it hands SendEnchant to VItemManager as the callback for that
    /// consumption.
    /// </summary>
    void OnEnchantClicked()
    {
        if (mCurrentInv == null)
        {
            return;
        }

        if (mEchInfo == null)
        {
            return;
        }

        if (btnGiveMeNextProp != null)
        {
            btnGiveMeNextProp.EnableEmphasize();
        }

        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.Enchant, mEchInfo.cost_lq, SendEnchant, null);
        return;
    }

    void SendEnchant()
    {
        // Sends operation code 1, the same value OnReceiveEechantEvent checks in oper before
        // showing the success message.
        T3MsgHandle.MsgItem.SendEnchantItem(mCurrentInv, 1);
    }

    void OnReplaceEnchantClicked()
    {
        // Replace sends code 2 straight away, with no consume check and no need for mEchInfo.
        if (mCurrentInv != null)
        {
            T3MsgHandle.MsgItem.SendEnchantItem(mCurrentInv, 2);
        }
    }

    void OnEnChantItemClicked(UIGameItemEx2 currentSelect)
    {
        // Builds a sorted list of bag equipment using the Enchant filter. The player's pick comes
        // back through OnFlushEnChantItemData.
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Enchant);
        List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBagEquip);
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, itemList, OnFlushEnChantItemData);
    }

    /// <summary>
    /// A null pick leaves the previous selection and display as they were. Otherwise it records the
    /// pick, passes it to the pre-polish unit with PolishViewType.Count and requests fresh info.
    /// </summary>
    public void OnFlushEnChantItemData(INVENTORY.TInvLocation itemInv)
    {
        if (itemInv == null)
        {
            return;
        }
        mCurrentInv = itemInv;
        UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(mCurrentInv, PolishViewType.Count);
		SendEnchantInfoToServer(mCurrentInv);
    }

	/// <summary>
	/// The parameter shadows the field of the same name, and the method uses the argument. It
	/// refreshes the icon and sends the request; the labels only change when OnReceiveEchInfoEvent
	/// gets the reply. If the icon widget is missing, nothing is sent.
	/// </summary>
	public void SendEnchantInfoToServer(INVENTORY.TInvLocation mCurrentInv)
	{
		if (mCurrentInv == null || mCurrentItem == null)
		{
			return;
		}
		mCurrentItem.SetInfo(mCurrentInv);
		T3MsgHandle.MsgItem.SendEnchantInfoItem(mCurrentInv);
		if (btnGiveMeNextProp != null)
		{
			btnGiveMeNextProp.EnableEmphasize();
		}
		return;
	}

    public void OnReceiveEchInfoEvent(ClientEvent eve)
    {
        PBMsgEchInfoResponse param = eve.GetParameter<PBMsgEchInfoResponse>(0);
        if (param == null)
        {
            return;
        }

        // Only ret_code 1 is accepted. Any other code is ignored silently, so the old mEchInfo and
        // display stay.
        if (param.ret_code == 1)
        {
            mEchInfo = param.ech_info;
            FlushAllEnchantInfo(mEchInfo);
        }
        return;
    }

    public void OnReceiveEechantEvent(ClientEvent eve)
    {
        PBMsgEchResponse param = eve.GetParameter<PBMsgEchResponse>(0);
        if (param == null)
        {
            return;
        }

        // A successful reply to either operation refreshes the display and plays the effect and
        // sound. The extra success message appears only for oper 1.
        if (param.ret_code == 1)
        {
            mEchInfo = param.ech_info;
            FlushAllEnchantInfo(mEchInfo);
            PlayEffectAndMusic();
            if (param.oper == 1)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("ENCHANT_ROLL_SUCCESS");
            }
        }
        else
        {
            // A failure code is shown through the message manager keyed by its decimal text, so
            // ret_code 5 looks up "5".
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(param.ret_code.ToString());
        }

        return;
    }

    void OnItemEquipEvent(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        // Both items must be present, because the source slot is matched against the selection and
        // the destination slot builds invEquip.
        PBMsgItemMoveInform pb = eve.GetParameter<PBMsgItemMoveInform>(0);
        if (pb == null || pb.src_item == null || pb.dsc_item == null)
		{
			return;
		}

		INVENTORY.TInvLocation invBag = new INVENTORY.TInvLocation(INVENTORY.TInventory.enBag, pb.src_item.slot);
		INVENTORY.TInvLocation invEquip = new INVENTORY.TInvLocation(INVENTORY.TInventory.enEquipment, pb.dsc_item.slot);

		if (invBag == null || invEquip == null || mCurrentInv == null)
		{
			return;
		}

		// Only slot numbers are compared. When the moved bag slot equals the selected slot, the
		// selection, cached info and icon are cleared. FlushAllEnchantInfo(null) then blanks every
		// widget, since GetItemSheet(null) returns null.
		if (invBag.Slot == mCurrentInv.Slot)
		{
			mCurrentInv = null;
            mEchInfo = null;
            if (mCurrentItem != null)
            {
                mCurrentItem.Clear();
            }

			FlushAllEnchantInfo(null);
		}

        return;
    }

    /// <summary>
    /// Needs both the info and the selected item's sheet. If either is missing, for example no
    /// selection, the slot now empty, or null info, every label is blanked and every row effect
    /// hidden. Otherwise the level comes from the sheet, the scores and costs from the info, and
    /// the two property lists from pro_cur and pro_ech.
    /// </summary>
    void FlushAllEnchantInfo(PBMsgEchInfo echInfo)
    {
        T3Sheets.ItemSheet itemSheet = GetItemSheet(mCurrentInv);
        if (echInfo == null || itemSheet == null)
        {
			FlushItemLevel(null);
			FlushEquipScore(null);
			FlushEquipImprove(null);
			FlushCostLQ(null);
			FlushCostPrice(null);
            FlushCurrentAddPropChanged(null, null);
            FlushNextAddPropChanged(null, null);
            return;
        }

        FlushItemLevel(itemSheet);
        FlushEquipScore(echInfo);
        FlushEquipImprove(echInfo);
        FlushCostLQ(echInfo);
		FlushCostPrice(echInfo);


		ItemAdditonalProperty currentItemProp = new ItemAdditonalProperty();
        currentItemProp.LoadFromPB(echInfo.pro_cur);
        FlushCurrentAddPropChanged(currentItemProp, itemSheet);

        ItemAdditonalProperty nextPrp = new ItemAdditonalProperty();
        nextPrp.LoadFromPB(echInfo.pro_ech);
        FlushNextAddPropChanged(nextPrp, itemSheet);

        return;
    }

    void FlushItemLevel(T3Sheets.ItemSheet currentItem)
    {
        if (mLabelItemLevel == null)
        {
			return;
		}

		if (currentItem == null)
		{
			mLabelItemLevel.text = string.Empty;
		}
		else
        {
            // Shows the sheet's userMinLevel as the item level.
            mLabelItemLevel.text = currentItem.userMinLevel.ToString();
        }

        return;
    }

    void FlushEquipScore(PBMsgEchInfo echInfo)
    {
        if (mRLEquipScore == null)
        {
            return;
        }

        if (echInfo == null)
        {
            mRLEquipScore.text = string.Empty;
        }
        else
        {
            mRLEquipScore.text = echInfo.score_cur.ToString();
        }

        return;
    }

    void FlushEquipImprove(PBMsgEchInfo echInfo)
    {
        if (mRLEquipImprove == null)
        {
            return;
        }

        if (echInfo == null)
        {
            mRLEquipImprove.text = string.Empty;
        }
        else
        {
            // For example, score_cur 120 and score_ech 135 give 15, shown in green. A score_ech of
            // 110 gives -10, shown in red.
            int improve = echInfo.score_ech - echInfo.score_cur;

            // With no pending properties the difference is forced to 0 and shown in green, so an
            // item with nothing rolled never shows a drop.
            if (echInfo.pro_ech == null || echInfo.pro_ech.Count <= 0)
            {
                improve = 0;
            }

            if (improve >= 0)
            {
                mRLEquipImprove.text = improve.ToString();
                mRLEquipImprove.color = Color.green;
            }
            else
            {
                mRLEquipImprove.text = improve.ToString();	// already has "-" prefix
                mRLEquipImprove.color = Color.red;
            }
        }

        return;
    }

    void FlushCostLQ(PBMsgEchInfo echInfo)
    {
        if (mRLCostLQ == null)
        {
            return;
        }

        if (echInfo == null)
        {
            mRLCostLQ.text = string.Empty;
        }
        else
        {
            // cost_lq is formatted as a LingQi price. FlushCostPrice formats cost_my as
            // UnBoundMoney the same way.
            mRLCostLQ.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.LingQi, echInfo.cost_lq);
        }

        return;
    }

	void FlushCostPrice(PBMsgEchInfo echInfo)
	{
		if (mRLCostPrice == null)
		{
			return;
		}

		if (echInfo == null)
		{
			mRLCostPrice.text = string.Empty;
		}
		else
		{
			mRLCostPrice.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundMoney, echInfo.cost_my);
		}

		return;
	}

    /// <summary>
    /// Both blank branches clear every label and hide every current-row effect. Otherwise row i
    /// takes line i: three lines fill rows 0 to 2 and blank rows 3 to 9. Lines beyond PropsCountMax
    /// are not shown.
    /// </summary>
    void FlushCurrentAddPropChanged(ItemAdditonalProperty current, T3Sheets.ItemSheet itemSheet)
    {
        if (current == null || itemSheet == null)
        {
            if (mLabelCurrentProps != null)
            {
                for (int i = 0, max = mLabelCurrentProps.Length; i < max; i++)
                {
                    if (mLabelCurrentProps[i] != null)
                    {
                        mLabelCurrentProps[i].text = string.Empty;
                    }

                    if (mCurrentEffect[i] != null)
                    {
                        mCurrentEffect[i].SetActive(false);
                    }
                }
            }

            return;
        }

        List<string> currentPropList = current.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);
        if (currentPropList == null || currentPropList.Count == 0)
        {
            if (mLabelCurrentProps != null)
            {
                for (int i = 0, max = mLabelCurrentProps.Length; i < max; i++)
                {
                    if (mLabelCurrentProps[i] != null)
                    {
                        mLabelCurrentProps[i].text = string.Empty;
                    }

                    if (mCurrentEffect[i] != null)
                    {
                        mCurrentEffect[i].SetActive(false);
                    }
                }
            }

            return;
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            if (currentPropList.Count > i)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = currentPropList[i];
                }

                if (mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(true);
                }
            }
            else
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }

                if (mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(false);
                }
            }
        }
    }

    void FlushNextAddPropChanged(ItemAdditonalProperty enchant, T3Sheets.ItemSheet itemSheet)
    {
        if (mLabelNextProps == null)
        {
            return;
        }

        // A null enchant or sheet leaves next null, so nextCount is 0 and every row is blanked.
        List<string> next = null;
        if (enchant != null && itemSheet != null)
        {
            next = enchant.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);
        }
        int nextCount = next == null ? 0 : next.Count;

        int length = mLabelNextProps.Length;
        for (int i = 0; i < length; i++)
        {
            ExUIRichLabel currentLabel = mLabelNextProps[i];
            if (currentLabel == null)
            {
                continue;
            }

            string tmp = string.Empty;
            if (i < nextCount)
            {
                tmp = next[i];
            }

            currentLabel.text = tmp;
        }

        int effectLength = mNextEffect == null ? 0 : mNextEffect.Length;
        // Effect visibility follows the same rule as the labels: row i is active only when i <
        // nextCount, so five pending lines light effects 0 to 4.
        for (int i = 0; i < length; i++)
        {
            GameObject currentEffect = mNextEffect[i];
            if (currentEffect == null)
            {
                continue;
            }

            if (i < nextCount)
            {
                currentEffect.SetActive(true);
            }
            else
            {
                currentEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes PSI_Sell if it is open, hides PEB_EquipBaptize and deactivates the xl object.
    /// mCurrentInv is kept so OnDisplaying can request fresh info for it.
    /// </summary>
    public void OnHiding()
    {
        if (GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false);
        }

        GameUIManager.instance.ShowWindow("PEB_EquipBaptize", false);

        if (mEnchantObj == null)
        {
            return;
        }

        mEnchantObj.SetActive(false);
        return;
    }

    public void OnDisplaying()
    {
        // When IsGuideUsed returns true, it reports guide use to the server, opens the guide
        // window and sets the local flag.
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.Xilian))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.Xilian);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xi_lian);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(16);
        }

        GameUIManager.instance.ShowWindow("PEB_EquipBaptize", true);
        if (mEnchantObj == null)
        {
            return;
        }

        // Asks again for the kept selection, so values that changed while the panel was hidden are
        // refreshed when the reply arrives.
        if (mCurrentInv != null)
        {
            SendEnchantInfoToServer(mCurrentInv);
        }

        mEnchantObj.SetActive(true);
        return;
    }

    /// <summary>
    /// Accepts the pre-polish unit's item only if the inventory holds an item there and its sheet
    /// type is equipment. If the icon widget is missing, the selection is stored but no request is
    /// sent.
    /// </summary>
    private void PushPreItem()
    {
        INVENTORY.TInvLocation item = UIPolishPcEx.GetNewPrePolishUnit().GetTInvLocation();
        if (item == null)
        {
            return;
        }

        GameItemSlot current = Singleton<PlayerInvManager>.GetInstance().GetItem(item);
        if (current == null || current.GetSheet() == null)
        {
            return;
        }

        if (!ItemTypeSupport.IsEquipment(current.GetSheet().m_ItemType))
        {
            return;
        }

        mCurrentInv = item;
        if (mCurrentItem != null)
        {
            mCurrentItem.SetInfo(mCurrentInv);
            SendEnchantInfoToServer(mCurrentInv);

            if (btnGiveMeNextProp != null)
            {
                btnGiveMeNextProp.EnableEmphasize();
            }
        }

        return;
    }

    /// <summary>
    /// Returns null when there is no selection or the slot holds no item. FlushAllEnchantInfo
    /// treats either case as nothing to show.
    /// </summary>
    private T3Sheets.ItemSheet GetItemSheet(INVENTORY.TInvLocation mCurrentInv)
    {
        if (mCurrentInv == null)
        {
            return null;
        }

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(mCurrentInv);
        if (item != null)
        {
            return item.GetSheet();
        }

        return null;
    }

    /// <summary>
    /// Called in this class only after a successful enchant reply. Each of the two parts plays only
    /// if it was found in Awake.
    /// </summary>
    public void PlayEffectAndMusic()
    {
        if (mSuccessEffect != null)
        {
            mSuccessEffect.Play();
        }

        if (mSuccessAudio != null)
        {
            mSuccessAudio.Play();
        }
    }
}
