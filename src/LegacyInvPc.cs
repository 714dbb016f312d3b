/*
 * Drives the equipment legacy panel. The player picks an old item and then a new item, each
 * through the shared item selector. Each choice stores an inventory location in a slot widget and
 * asks PlayerInvManager for full item data asynchronously. The replies fill the name, property and
 * vitalize labels. Once both items are known, the cost comes from PolishInvManager. The legacy
 * button sends the two locations to the server, and the enGEItemLegacyRet event, registered in
 * Awake and removed in OnRemove, refreshes both sides from the items the server returns.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using INVENTORY;
using Common;
using T3Sheets;
using ZentaRix;
using T3MsgHandle;

public class LegacyInvPc : GameUIPanelBase
{
    #region[Vairable]

    /// <summary>
    /// {0} receives the sheet's itemClassValue inside the style tag, {1} the item name, and {2} the
    /// enchant level shown as "+N". FlushItemName uses this format only when the enchant level is
    /// above zero.
    /// </summary>
    private const string styNameWithQuality = "<S=TipNameLv{0}>{1} +{2}</S>";
    private const string styNameNoQuality = "<S=TipNameLv{0}>{1}</S>";

    //攻击：物理攻击 xxx-xxx(zz+x%)
    private const string styAtkPropWithQuality = "{0} {1}-{2}<S=TextAscend>({3}+{4}%)</S>";
    //防御：物理防御 xxx(zz+x%)
    private const string styComPropWithQuality = "{0} {1}<S=TextAscend>({2}+{3}%)</S>";
    //攻击：物理攻击 xxx-xxx
    private const string styAtkPropNoQuality = "{0} {1}-{2}";
    //防御：物理防御 xxx
    private const string styComPropNoQuality = "{0} {1}";

    private ExUIButton mBtnLegacy = null;
    private ExUIButton mBtnHelp = null;

    /// <summary>
    /// Sizes both property label arrays and the string array built by GetStaticPropStrings. Awake
    /// binds the labels rl1 to rl4 by index plus one.
    /// </summary>
    private const int MAX_ATTRIBUTE_NUM = 4;

    //传承消耗
    private ExUIRichLabel mLabelCost = null;

    //旧装备属性描述（当前包裹里的装备）
    private ExUIRichLabel[] mLabelOldItemProps = new ExUIRichLabel[MAX_ATTRIBUTE_NUM];

    //新装备属性描述（需要传承进行考察的装备）
    private ExUIRichLabel[] mLabelNewItemProps = new ExUIRichLabel[MAX_ATTRIBUTE_NUM];

    //旧装备名称（当前包裹里的装备）
    private ExUIRichLabel mOldItemName = null;

    //新装备名称（需要传承进行考察的装备）
    private ExUIRichLabel mNewItemName = null;

    //旧装备 淬锻属性
    private ExUIRichLabel mOldItemVitalize = null;

    //新装备 淬锻属性
    private ExUIRichLabel mNewItemVitalize = null;

    /// <summary>
    /// Slot widgets added in Awake. A non-null GetInfo() marks a slot as occupied, so clicking it
    /// clears that side instead of opening the selector.
    /// </summary>
    private UIGameItemEx2 mOldItem = null;
    private UIGameItemEx2 mNewItem = null;

    /// <summary>
    /// Static cache of the localized vitalize caption, shared by all instances and filled on first
    /// use in FlushVitalize.
    /// </summary>
    private static string mVitalizeStaticString;

    /// <summary>
    /// Sequence ids of the latest RequireItem calls. A reply carrying any other id is ignored, so a
    /// slow reply for an earlier selection cannot overwrite a later one.
    /// </summary>
    private int mOldItemSeqID = 0;
    private int mNewItemSeqID = 0;

    private GameObject mParent = null;

    private ParticleSystem mNewItemEffect = null;
    private ParticleSystem mOldItemEffect = null;
    private AudioSource mSuccessAudio = null;

    /// <summary>
    /// Full item data from the RequireItem replies. The cost is computed only when both are set.
    /// </summary>
    private GameItemEx oldGameItem = null;
    private GameItemEx newGameItem = null;

    #endregion

    #region[Init]

    public LegacyInvPc()
	{

	}


	/// <summary>
	/// All lookups hang off "Anchor/Window" and its "jc" child. If either is missing, Awake returns
	/// early, leaving every control null and the legacy event unregistered, which is why each later
	/// method null-checks its fields.
	/// </summary>
	void Awake()
	{
        //############################################
        GameObject bkObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (bkObj == null)
        {
            return;
        }

        mParent = ObjectCommon.GetChild(gameObject, "Anchor/Window/jc", false);
        if (mParent == null)
        {
            return;
        }

        //帮助
        mBtnHelp = ObjectCommon.GetChildExUIButton(bkObj, "sm/b_help");
        if (mBtnHelp != null)
        {
            mBtnHelp.OnButtonClick += OnBtnHelpClicked;
        }

        //传承按钮
        mBtnLegacy = ObjectCommon.GetChildExUIButton(mParent, "b_jicheng");
        if (mBtnLegacy != null)
        {
            mBtnLegacy.OnButtonClick += OnBtnLegacyClicked;
        }

        //传承灵力消耗
        mLabelCost = ObjectCommon.GetChildRichLabel(mParent, "rl1");
        if (mLabelCost != null)
        {
            mLabelCost.text = string.Empty;
        }

        //旧装备名字
        mOldItemName = ObjectCommon.GetChildRichLabel(mParent, "zb/equip0/rl1");
        if (mOldItemName != null)
        {
            mOldItemName.text = string.Empty;
        }

        //新装备名字
        mNewItemName = ObjectCommon.GetChildRichLabel(mParent, "zb/equip1/rl1");
        if (mNewItemName != null)
        {
            mNewItemName.text = string.Empty;
        }


        //属性描述
        for (int i = 0; i < MAX_ATTRIBUTE_NUM; ++i)
        {
            // Each side's rl1 to rl4 hold property lines; rl5 under the same parent is the
            // vitalize label bound below.
            mLabelOldItemProps[i] = ObjectCommon.GetChildRichLabel(mParent, string.Format("lv1/equip1/rl{0}", (i + 1)));
            if (mLabelOldItemProps[i] != null)
            {
                mLabelOldItemProps[i].text = string.Empty;
            }

            mLabelNewItemProps[i] = ObjectCommon.GetChildRichLabel(mParent, string.Format("lv1/equip2/rl{0}", (i+1)));
            if (mLabelNewItemProps[i] != null)
            {
                mLabelNewItemProps[i].text = string.Empty;
            }
        }

        //旧装备淬锻
        mOldItemVitalize = ObjectCommon.GetChildRichLabel(mParent, "lv1/equip1/rl5");
        if (mOldItemVitalize != null)
        {
            mOldItemVitalize.text = string.Empty;
        }

        //新装备淬锻
        mNewItemVitalize = ObjectCommon.GetChildRichLabel(mParent, "lv1/equip2/rl5");
        if (mNewItemVitalize != null)
        {
            mNewItemVitalize.text = string.Empty;
        }


        //新旧装备
        GameObject go = ObjectCommon.GetChild(mParent, "zb/it0", false);
        if (go != null)
        {
            // The slot widget is added at runtime, and its click callback is what starts selection
            // for that side.
            mOldItem = go.AddComponent<UIGameItemEx2>();       
            if (mOldItem != null)
            {
                mOldItem.SetOnClicked(OnOldLegacyItemClicked);
            }
        }

        go = ObjectCommon.GetChild(mParent, "zb/it1", false);
        if (go != null)
        {
            mNewItem = go.AddComponent<UIGameItemEx2>();
            if (mNewItem != null)
            {
                mNewItem.SetOnClicked(OnNewLegacyItemClicked);
            }
        }


        //相关特效
        mOldItemEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mParent, "zb/it0/effect/u_succes");
        if (mOldItemEffect != null)
        {
            // Stopped at startup so the effect does not show until Play is called.
            mOldItemEffect.Stop();
        }
         
        mNewItemEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mParent, "zb/it1/effect/u_succes");
        if (mNewItemEffect != null)
        {
            mNewItemEffect.Stop();
        }


        mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(gameObject, "Anchor/Window/music/m_monster");
        if (mSuccessAudio != null)
        {
            mSuccessAudio.enabled = true;
        }

        // Paired with the RemoveProcessFunction call in OnRemove; the same method reference must
        // be used for removal to match.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemLegacyRet, OnReceiveLegacyEvent);

    }

    public override void OnShow(object showParam = null)
    {
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PEI_EquipInherit");
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Unregistered before the fields are nulled so that a late legacy event cannot reach a
        // torn-down panel.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemLegacyRet, OnReceiveLegacyEvent);

        mParent = null;
        mBtnLegacy = null;
        mBtnHelp = null;
        mLabelCost = null;
        mLabelOldItemProps = null;
        mLabelNewItemProps = null;
        mOldItemName = null;
        mNewItemName = null;
        mOldItemVitalize = null;
        mNewItemVitalize = null;
    }


    #endregion

    #region[Event Handlers]
    private void OnBtnHelpClicked()
    {
        Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.ji_cheng);
    }

    /// <summary>
    /// Needs a chosen inventory location in both slots; otherwise a message is shown. Only the
    /// locations are sent, and the outcome arrives later through OnReceiveLegacyEvent.
    /// </summary>
    private void OnBtnLegacyClicked()
    {
        if (mOldItem == null || mNewItem == null)
        {
            return;
        }

        if (mOldItem.GetInfo() == null || mNewItem.GetInfo() == null)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("LEGACY_RELODA");
            return;
        }

        //发送传承请求
        MsgItem.SendLegacyRequest(mOldItem.GetInfo(), mNewItem.GetInfo());
    }

    //传承回包
    public void OnReceiveLegacyEvent(ClientEvent eve)
    {
        if (eve == null)
        {
            return ;
        }

        // The response is the event's first parameter. A ret_code of 1 means success, and any
        // other code is shown using its number as the message key.
        PBMsgLegacyResponse resmsg = eve.GetParameter<PBMsgLegacyResponse>(0);
        if (resmsg == null)
        {
            return;
        }

        //传承失败
        if (resmsg.ret_code != 1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(resmsg.ret_code.ToString());
            return ;
        }


        PBMsgItem pbOldItem = resmsg.old_item;
        PBMsgItem pbNewItem = resmsg.new_item;
        if (pbOldItem == null || pbNewItem == null)
        {
            return;
        }

        // Both items are rebuilt from the server's copies, so the labels and slot widgets show the
        // state after the legacy rather than the cached oldGameItem and newGameItem.
        GameItemEx oldGameItemEx = LoadItem(pbOldItem);
        FlushOldItem(oldGameItemEx);

        GameItemEx newGameItemEx = LoadItem(pbNewItem);
        FlushNewItem(newGameItemEx);

        //清空并刷新结果信息
        FlushGameItem(oldGameItemEx, newGameItemEx);
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("LEGACY_SUCCESS");
    }

    /// <summary>
    /// Clicking an occupied old slot clears every display and drops the button emphasis. Otherwise
    /// it opens the selector over bag equipment using the Legacy filter.
    /// </summary>
    private void OnOldLegacyItemClicked(UIGameItemEx2 currentSelect)
    {
        if (mOldItem != null && mOldItem.GetInfo() != null && mOldItem.GetInfo() != null)
        {
            ClearAllInfo();
            ButtonEmphasize(false);
            return;
        }

        PlayerInvManager.CItemFilterParam param = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Legacy);

        List<TInvLocation> list = Singleton<PlayerInvManager>.GetInstance().GetSortedList(param, TItemAssemble.enBagEquip);

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, list, OnFlushOldLegacyItemData, 1, true);

    }

    /// <summary>
    /// The location is stored first because RequireItem reads it back from the slot. The returned
    /// id lets HandleOldItemInfo reject stale replies.
    /// </summary>
    public void OnFlushOldLegacyItemData(TInvLocation selectItemInv)
    {
        if (selectItemInv == null)
        {
            return;
        }

        if(mOldItem != null)
        {
            mOldItem.SetInfo(selectItemInv);
            mOldItemSeqID = Singleton<PlayerInvManager>.GetInstance().RequireItem(mOldItem.GetInfo(), HandleOldItemInfo);
        }
    }

    /// <summary>
    /// Failed or stale replies are dropped silently, and only the first returned item is used. The
    /// cost is not recalculated here; only HandleNewItemInfo calls FlushCalculateResult with items.
    /// </summary>
    void HandleOldItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
    {
        if (retCode != 1)
        {
            return;
        }

        if (seqID != mOldItemSeqID)
        {
            return;
        }

        if (itemList != null && itemList.Count > 0)
        {
            oldGameItem = itemList[0];
            FlushOldItem(oldGameItem);
        }
    }

    /// <summary>
    /// Clicking an occupied new slot clears only the new side and the cost. Otherwise the
    /// candidates are filtered by the old slot's item, so that item must still be found in the
    /// inventory.
    /// </summary>
    private void OnNewLegacyItemClicked(UIGameItemEx2 currentSelect)
    {
        if (mNewItem != null && mNewItem.GetInfo() != null)
        {
            mNewItem.Clear();
            FlushNewItem(null);
            FlushCalculateResult(null, null);
            ButtonEmphasize(false);
            return;
        }

        if(mOldItem == null)
        {
            return ;
        }

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(mOldItem.GetInfo());
        if(item == null)
        {
            return;
        }

        ItemSheet sheet = item.GetSheet();
        if (sheet == null)
        {
            return;
        }

        TItemType typ = sheet.m_ItemType;
        TItemClass clazz = sheet.ItemClass;
        // One below the old item's enchant level, passed as the enVitalizeMax value: enchant 3
        // gives 2, and enchant 0 gives -1.
        int quality = item.GetEnchantLv() - 1;
        int reqLvMin = sheet.userMinLevel;

        TItemFilterType filter = TItemFilterType.enType | TItemFilterType.enClassList | TItemFilterType.enVitalizeMax | TItemFilterType.enLvMin;
        PlayerInvManager.CItemFilterParam param = Singleton<PlayerInvManager>.GetInstance().GetFilterParam(filter);
        if (param != null)
        {
            List<TItemClass> list = new List<TItemClass>();
            // Collects the old item's class and every class value above it below 5: class 2 gives
            // [2, 3, 4], and a class of 5 or more gives an empty list.
            for (int i = (int)clazz; i < 5; ++i)
            {
                list.Add((TItemClass)i);
            }

            param.SetParam(TItemFilterType.enType, typ);
            param.SetParam(TItemFilterType.enClassList, list);


            param.SetParam(TItemFilterType.enVitalizeMax, quality);
            param.SetParam(TItemFilterType.enLvMin, reqLvMin);
        }

        List<TInvLocation> invList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(param, TItemAssemble.enBagEquip);

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, invList, OnFlushNewLegacyItemData, 1 , true);
    }

    public void OnFlushNewLegacyItemData(TInvLocation selectItemInv)
    {
        if (selectItemInv == null)
        {
            return;
        }

        if (mNewItem != null)
        {
            mNewItem.SetInfo(selectItemInv);
            mNewItemSeqID = Singleton<PlayerInvManager>.GetInstance().RequireItem(mNewItem.GetInfo(), HandleNewItemInfo);

            // The button is emphasized as soon as a location is chosen, before the item data reply
            // arrives.
            ButtonEmphasize(true);
        }
    }

    void HandleNewItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
    {
        // Unlike the old side, a failure here shows the code as a message and logs an error.
        if (retCode != 1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(retCode.ToString());
            Debug.LogError("请求物品信息失败！");
            return;
        }

        if (seqID != mNewItemSeqID)
        {
            return;
        }
        
        if(itemList != null && itemList.Count > 0)
        {
            newGameItem = itemList[0];
            FlushNewItem(newGameItem);
        }
       
        // Uses oldGameItem from the last accepted old-side reply, so the cost appears only when
        // both replies have arrived.
        if(oldGameItem != null && newGameItem != null)
        {
            FlushCalculateResult(oldGameItem , newGameItem);
        }
    }

    #endregion

    #region[FlushContent]

    /// <summary>
    /// Resets the slot widgets, both label sets and the cost label; ButtonEmphasize is left to the
    /// caller.
    /// </summary>
    private void ClearAllInfo()
    {
        FlushGameItem(null, null);
        FlushNewItem(null);
        FlushOldItem(null);
        FlushCalculateResult(null, null);
    }

    /// <summary>
    /// A price of -1 from GetLegacyCostValue covers every failure and leaves the label blank; other
    /// prices are rendered as unbound money.
    /// </summary>
    private void FlushCalculateResult(GameItemEx oldItem, GameItemEx newItem)
    {
        if(mLabelCost == null)
        {
            return ;
        }

        if (oldItem == null || newItem == null)
        {
            mLabelCost.text = string.Empty;
            return;
        }

        int price = Singleton<PolishInvManager>.GetInstance().GetLegacyCostValue(oldItem, newItem);
        if(price == -1)
        {
            mLabelCost.text = string.Empty ;
        }else
        {
            mLabelCost.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundMoney, price);
        }
    }

    private void FlushOldItem(GameItemEx item)
    {
        FlushItemName(mOldItemName, item);
        FlushPropLabel(mLabelOldItemProps , item);
        FlushVitalize(mOldItemVitalize, item);
    }

    private void FlushNewItem(GameItemEx item)
    {
        FlushItemName(mNewItemName, item);
        FlushPropLabel(mLabelNewItemProps, item);
        FlushVitalize(mNewItemVitalize, item);
    }

    /// <summary>
    /// ClearAllInfo passes null for both items to reset the two widgets.
    /// </summary>
    private void FlushGameItem(GameItemEx oldItem, GameItemEx newItem)
    {
        if(mOldItem != null)
        {
            mOldItem.SetGameItemEx(oldItem);
        }

        if(mNewItem != null)
        {
            mNewItem.SetGameItemEx(newItem);
        }
    }

    private void FlushVitalize(ExUIRichLabel label , GameItemEx item)
    {
        if (label == null)
        {
            return;
        }

        if (item == null)
        {
            label.text = string.Empty;
            return ;
        }

        // A zero improvement shows nothing. Otherwise, for example, 15 gives the cached caption
        // followed by "+15%" in the TextAscend style.
        if (item.GetVitalizeImprove() == 0)
        {
            label.text = string.Empty;
            return ;
        }

        if(string.IsNullOrEmpty(mVitalizeStaticString))
        {
            mVitalizeStaticString = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Vitalize");
        }

        label.text = string.Format("<S=TextAscend>{0} +{1}%</S>", mVitalizeStaticString , item.GetVitalizeImprove());
    }

    /// <summary>
    /// GetStaticPropStrings always returns MAX_ATTRIBUTE_NUM entries, so each label gets one entry;
    /// any labels beyond that count are blanked. A null item yields all-empty strings, which clears
    /// the labels.
    /// </summary>
    private void FlushPropLabel(ExUIRichLabel[] label, GameItemEx item)
    {
        if (label == null)
        {
            return;
        }

        string[] textArray = GetStaticPropStrings(item);
        if(textArray != null)
        {
            for (int i = 0; i < label.Length; ++i)
            {
                if(i < textArray.Length)
                {
                    label[i].text = textArray[i];
                }else
                {
                    label[i].text = string.Empty;
                }
            }
        }      
    }

    private void FlushItemName(ExUIRichLabel label, GameItemEx item)
    {
        if (label == null)
        {
            return;
        }

        if (item == null)
        {
            label.text = string.Empty;
            return;
        }

        if(item.GetItemSheet() == null)
        {
            label.text = string.Empty;
            return;
        }

        ItemSheet sheet = item.GetItemSheet();
        // A level of 0 or below shows the name alone; level 5 appends "+5".
        if (item.GetEnchantLv() <= 0)
        {
            label.text = string.Format(styNameNoQuality, sheet.itemClassValue, sheet.m_Name);
        }
        else
        {
            label.text = string.Format(styNameWithQuality, sheet.itemClassValue, sheet.m_Name, item.GetEnchantLv());
        }
    }

    #endregion

	#region[ FlushDisplay]
	/// <summary>
	/// When IsGuideUsed returns true, the guide window is shown and setGuideUse is called with 22
	/// before the panel itself is shown and its content root activated.
	/// </summary>
	public void OnDisplaying()
	{
		if(Singleton<global::UIUseFlag>.GetInstance().IsGuideUsed(Common.GuideType.JiCheng) ==true)
		{
			MsgDebug.setGuide_Use(GuideType.JiCheng);
			Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.ji_cheng);
			Singleton<global::UIUseFlag>.GetInstance().setGuideUse(22);
		}
		GameUIManager.instance.ShowWindow("PEI_EquipInherit", true);

		if(mParent != null)
			mParent.SetActive(true);
	}
	
		
	/// <summary>
	/// Closes PSI_Sell if it is open, then hides this window and deactivates the content root.
	/// </summary>
	public void OnHidding()
	{
        if(GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false);
        }

        GameUIManager.instance.ShowWindow("PEI_EquipInherit", false);

		if(mParent != null)
			mParent.SetActive(false);
	}

    #endregion

    #region[ButtonFX]

    /// <summary>
    /// The legacy button is emphasized once a new item is chosen and de-emphasized whenever a side
    /// is cleared.
    /// </summary>
    private void ButtonEmphasize(bool flag)
    {
        if(mBtnLegacy == null)
        {
            return ;
        }

        if(flag)
        {
            mBtnLegacy.EnableEmphasize();
        }else
        {
            mBtnLegacy.CancelEmphasize();
        }
    }

    #endregion

    #region[Support methods]

    //获取静态属性描述文字
    private string[] GetStaticPropStrings(GameItemEx item)
    {
        // Pre-filled with empty strings so that every early return, and any slot not written
        // below, still gives the caller a blank line.
        string[] textArray = new string[MAX_ATTRIBUTE_NUM];
        for (int i = 0; i < MAX_ATTRIBUTE_NUM; ++i)
        {
            textArray[i] = string.Empty;
        }

        if (item == null)
        {
            return textArray;
        }

        if (item.GetItemSheet() == null)
        {
            return textArray;
        }

        ItemSheet sheet = item.GetItemSheet();
        if (sheet == null)
        {
            return textArray;
        }

        ItemStaticProperty staticPropVal = item.GetItemStaticProperty();
        if (staticPropVal == null)
        {
            return textArray;
        }

        StringBuilderEx sb = new StringBuilderEx(256);
        sb.Length = 0;

        //武器
        if (ItemTypeSupport.IsWeapon(sheet.m_ItemType) || sheet.m_ItemType == TItemType.Ring)
        {
            ItemStaticProperty.AtkValue phyAtkValue = staticPropVal.GetPhyAtkValue();
            ItemStaticProperty.AtkValue magAtkValue = staticPropVal.GetMagAtkValue();

            if (phyAtkValue != ItemStaticProperty.EmptyAtkValue)
            {
                sb.AppendFormat(styAtkPropNoQuality,
                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyAtk"),
                    phyAtkValue.Min,
                    phyAtkValue.Max);

                textArray[0] = sb.ToString();
                sb.Length = 0;
            }

            if (magAtkValue != ItemStaticProperty.EmptyAtkValue)
            {
                sb.AppendFormat(styAtkPropNoQuality,
                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagAtk"),
                    magAtkValue.Min,
                    magAtkValue.Max);

                if (!string.IsNullOrEmpty(textArray[0]))
                {
                    textArray[1] = sb.ToString();
                }
                else
                {
                    textArray[0] = sb.ToString();
                }

                sb.Length = 0;
            }
        }
        else if (ItemTypeSupport.IsEquipment(sheet.m_ItemType))
        {
            // Other equipment gets one "name value" line per static property, up to the property
            // count. Slots at or beyond the count are blanked, and null entries keep their empty
            // string.
            int num = staticPropVal.Count;
            for (int i = 0; i < ItemStaticProperty.StaticPropertyNumMax; ++i)
            {
                if (i >= num)
                {
                    textArray[i] = string.Empty;
                    continue;
                }

                if (staticPropVal[i] == null || staticPropVal[i].mModifierValue == null)
                {
                    continue;
                }

                sb.Length = 0;
                ItemStaticPropertyModifierValue pv = staticPropVal[i];
                sb.AppendFormat(styComPropNoQuality, pv.TranslateIDToShowName(), pv.mModifierValue.Modifier);

                textArray[i] = sb.ToString();
            }

        }

        return textArray;
    }

    /// <summary>
    /// A null message gives null, which the flush methods treat as a request to clear.
    /// </summary>
    private GameItemEx LoadItem(PBMsgItem pbItem)
    {
        if (pbItem == null)
        {
            return null;
        }

        GameItemEx newItemEx = new GameItemEx();
        newItemEx.LoadFromPB(pbItem);
        return newItemEx;
    }

    /// <summary>
    /// Plays only when both effects were found, and reports whether it did.
    /// </summary>
    private bool PlaySuccessEffect()
    {
        if (mOldItemEffect != null && mNewItemEffect != null)
        {
            mOldItemEffect.Play();
            mNewItemEffect.Play();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports whether the success audio source was found and played.
    /// </summary>
    private bool PlaySuccessMusic()
    {
        if (mSuccessAudio != null)
        {
            mSuccessAudio.Play();
            return true;
        }

        return false;
    }

    #endregion
}
