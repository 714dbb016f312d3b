/*
 * Lets the player pick one gem stack from the bag, choose a different gem type of the same level
 * as the output, set how many to convert, and request the conversion. Picking runs through
 * GemSelect, its item-select callback GemTransform, a GETransformGemSelect client event and
 * OnGemSlotTransformSelect, which ends in SetTransformItemSelect filling in the source, count
 * limits and target list. The count lives in mCurrentTransformCount. The input and the +/-
 * handlers keep it between MIN_TRANSFORM_COUNT and the stack quantity, and each of them refreshes
 * the cost labels through FlushTransformLingQiAndPrice. The transform button checks money and
 * hands the lingqi total to VItemManager with SendTransform as callback, and a GETransformGemAns
 * event clears the panel again.
 */
using Common;
using System;
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using UnityEngine;

// 炼气界面彩宝转化界面
class GemTransformPanel : TempPanelBase
{
    /// <summary>
    /// Lowest count the input and decrease button allow; SendTransform sends nothing below it.
    /// </summary>
    private const int MIN_TRANSFORM_COUNT = 1;
  // UI引用
    private UIInput mTransformInput;	               // 彩宝转化数量输入框
    /// <summary>
    /// Multiplied by the rule's lingQi and cost to get the displayed totals and the lingqi amount
    /// passed on consume.
    /// </summary>
    private int mCurrentTransformCount = 0;            // 当前彩宝转化数量
    /// <summary>
    /// Set by FlushTransformLingQiAndPrice from the source gem's level; while null,
    /// OnTransformGemClick does nothing.
    /// </summary>
    private DfnGemTransform mGemTransformRule;         // 当前彩宝转化规则
    /// <summary>
    /// Set only by OnTransformTargetItemClick; OnTransformGemClick and SendTransform send nothing
    /// while it is null.
    /// </summary>
    private ItemSheet mTransformTargetItemSheet;       // 转化目标item
    private ItemSheet mTransformItemSheet;             // 当前转化源item
    /// <summary>
    /// Quantity of the selected bag stack, and 0 when nothing is selected.
    /// </summary>
    private int mMaxTransformCount = 0;                // 最大转化源数量
    private ExUIButton mTransformButton;	           // 彩宝转化按钮
    private ExUIRichLabel mTransformLingqiCostLabel;   // 彩宝转化灵气消耗label
    private ExUIRichLabel mTransformMoneyCostLabel;    // 彩宝转化金钱消耗label
    /// <summary>
    /// Nine entries, bound to children it1 to it9 in Awake.
    /// </summary>
    private TransformTargetItem[] mTransformTargetItemArray = null; // 右侧目标彩宝list
    /// <summary>
    /// Marker moved onto the clicked target entry, or onto the first entry after a new source is
    /// chosen.
    /// </summary>
    private GameObject mTransformSelectObj = null;     // 彩宝选中对象
    private SimpleIcon mTransformIcon = null;          // 彩宝转化transit Icon
    private GameObject mIconTextObj = null;            // 彩宝转化transit Icon显示文本
    private UILabel mTransformItemLabel = null;        // 彩宝转化transit Item数量

  // Mono method & UI event
    void Awake()
    {
        // initlize transform numer input
        mTransformInput = ObjectCommon.GetChildComponent<UIInput>(gameObject, "Input/ss1");
        if (mTransformInput != null)
        {
            mTransformInput.value = string.Empty;
            // Every edit of the input goes through OnTransformNumChange, which may write a clamped
            // value back.
            EventDelegate.Add(mTransformInput.onChange, OnTransformNumChange);
        }

        // initlize transform gem button
        mTransformButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (mTransformButton != null)
        {
            mTransformButton.OnButtonClick = OnTransformGemClick;
            // Stays disabled until SetTransformItemSelect receives a source gem.
            mTransformButton.disable = true;
        }

        // initlize transform ligqi cost label
        mTransformLingqiCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "rl3");
        if (mTransformLingqiCostLabel != null)
        {
            mTransformLingqiCostLabel.text = string.Empty;
        }

        // initlize transform money cost label
        mTransformMoneyCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "rl4");
        if (mTransformMoneyCostLabel != null)
        {
            mTransformMoneyCostLabel.text = string.Empty;
        }

        // initlize target trans gem item
        mTransformTargetItemArray = new TransformTargetItem[9];
        StringBuilderEx AppendBuilder = new StringBuilderEx();
        for (int i = 0, count = mTransformTargetItemArray.Length; i < count; ++i)
        {
            // Resetting Length lets one builder produce both paths for each entry.
            AppendBuilder.Length = 0;
            AppendBuilder.AppendFormat("it{0}", (i + 1));
            mTransformTargetItemArray[i] = new TransformTargetItem();
            mTransformTargetItemArray[i].InitItem(ObjectCommon.GetChild(gameObject, AppendBuilder.ToString()));
            AppendBuilder.Length = 0;
            AppendBuilder.AppendFormat("it{0}/b1", (i + 1));
            UIEventListener buttonLitener = UIEventListener.Get(ObjectCommon.GetChild(gameObject, AppendBuilder.ToString()));
            if (buttonLitener != null)
            {
                buttonLitener.onClick = OnTransformTargetItemButtonClick;
            }
        }

        // initlize target trans gem select object
        mTransformSelectObj = ObjectCommon.GetChild(gameObject, "ss6");

        // initlize transit Icon
        mTransformIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "item/ss3");
        if (mTransformIcon != null)
        {
            mTransformIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "item/ss3");
        }
        mIconTextObj = ObjectCommon.GetChild(gameObject, "item/l1");
        mTransformItemLabel = ObjectCommon.GetChildUILabel(gameObject, "item/l2");
        // The button over the transit icon toggles: it opens gem selection when empty and clears
        // the selection when filled.
        ExUIButton itemLabel = ObjectCommon.GetChildExUIButton(gameObject, "item/b1");
        if (itemLabel != null)
        {
            itemLabel.OnButtonClick = OnPutTransformGemClick;
        }

		// increase / decrease trans count buttons
        ExUIButton btn1 = ObjectCommon.GetChildExUIButton(gameObject,"b+");
		if(btn1 != null)
		{
			btn1.OnButtonClick = OnIncreaseTransformGemNumClick;
		}
		ExUIButton btn2 = ObjectCommon.GetChildExUIButton(gameObject,"b-");
		if(btn2 != null)
		{
			btn2.OnButtonClick = OnDecreaseTransformGemNumClick;
		}

        // Both handlers stay registered for the panel's life and are removed again in OnRemove.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GETransformGemSelect, OnGemSlotTransformSelect);

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GETransformGemAns, OnTransformGemAns);
    }

    /// <summary>
    /// Moves the marker to the clicked button's parent, the itN entry, so it covers the whole
    /// entry; the target sheet itself is chosen in OnTransformTargetItemClick, which ResetItem
    /// hands to each entry.
    /// </summary>
    private void OnTransformTargetItemButtonClick(GameObject go)
    {
        if (go == null || mTransformSelectObj == null)
            return;
        Transform trans = go.transform;
        if (trans == null)
            return;
        trans = trans.parent;
        if (trans == null)
            return;
        mTransformSelectObj.transform.localPosition = trans.localPosition;
    }
    // 输入值改变，修改转换次数
    private void OnTransformNumChange()
    {
        mCurrentTransformCount = 0;
        // TryParse sets the count to 0 when the text is not a number, so the costs then show 0 and
        // the typed text stays. A valid number is clamped: with a stack of 5, typing 0 gives 1 and
        // typing 12 gives 5, written back to the input. With no stack selected the max is 0, so
        // any number ends as 0.
        if (Int32.TryParse(UIInput.current.value, out mCurrentTransformCount))
        {
            if (mCurrentTransformCount < MIN_TRANSFORM_COUNT)
            {
                mCurrentTransformCount = MIN_TRANSFORM_COUNT;
            }
            if (mCurrentTransformCount > mMaxTransformCount)
            {
                mCurrentTransformCount = mMaxTransformCount;
            }
            if (mTransformInput != null)
            {
                mTransformInput.value = mCurrentTransformCount.ToString();
            }
        }
        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }
    /// <summary>
    /// Looks up the rule for the gem's level, stores it in mGemTransformRule, and shows the count
    /// times the rule's per-unit lingqi and money. A total above the player's balance is wrapped in
    /// the TextDecrease style: count 3 with lingQi 10 needs 30, shown plain with 30 or more lingqi
    /// and styled with 25.
    /// </summary>
    private void FlushTransformLingQiAndPrice(ItemSheet itemSheet)
    {
        if (itemSheet == null) 
            return;
        GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
        if (gemRuleSheet == null) 
            return;
        mGemTransformRule = gemRuleSheet.GetDfnGemTransform(itemSheet.gemLevel);
        if (mGemTransformRule == null)
            return;

        if(mTransformLingqiCostLabel != null)
        {
            int lingqi = 0;
            int needLingqi = mCurrentTransformCount * mGemTransformRule.lingQi;
            UserEntity player = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // The lingqi balance stays 0 when there is no user entity, so any positive need is
            // shown as unaffordable.
            if(player != null)
                lingqi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
            if( lingqi >= needLingqi)
                mTransformLingqiCostLabel.text = string.Format("{0}{1}", needLingqi,"<I=1,30,30>#item_1:zhenqi</I>");
            else
                mTransformLingqiCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", needLingqi, "<I=1,30,30>#item_1:zhenqi</I>");
        }
        // 钱不够变色
        if (mTransformMoneyCostLabel != null)
        {
            // Money is compared as unbound money, while the icon shown comes from the rule's
            // moneyType.
            int money = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            int needMoney = mCurrentTransformCount * mGemTransformRule.cost;
            if (money >= needMoney)
            {
                mTransformMoneyCostLabel.text = string.Format("{0}{1}", needMoney, Singleton<GemSlotManager>.Instance.GetMoneyImage(mGemTransformRule.moneyType));
            }
            else
            {
                mTransformMoneyCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", needMoney, Singleton<GemSlotManager>.Instance.GetMoneyImage(mGemTransformRule.moneyType));
            }
        }
    }
    // 彩宝转化按钮事件
    private void OnTransformGemClick()
    {
        // Money is checked first. The lingqi total, per-unit lingQi times count, then goes to
        // VItemManager.WantConsume with SendTransform and OnCanNotAfford as callbacks. Nothing is
        // requested until a target sheet has been chosen.
        if (mGemTransformRule == null)
        {
            return;
        }
        int money = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
        int needMoney = mCurrentTransformCount * mGemTransformRule.cost;
        if (money < needMoney)
        {
            OnCanNotAfford();
            return;
        }

        if (mGemTransformRule != null && mTransformTargetItemSheet != null)
		{
			Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemTransform,
			                                                  mGemTransformRule.lingQi * mCurrentTransformCount,
			                                                  SendTransform,
			                                                  null, OnCanNotAfford, false);
		}
    }
	
	void SendTransform()
	{
       // Rechecks source, target and count range when the callback runs, since the selection can
       // be cleared between the click and this call; then sends source id, target id and count.
       if (mTransformItemSheet == null || mTransformItemSheet.sheetID == null)
       {
            return;
       }
       if (mTransformTargetItemSheet == null || mTransformTargetItemSheet.sheetID == null)
       {
            return;
       }
       if (mCurrentTransformCount > mMaxTransformCount || mCurrentTransformCount < MIN_TRANSFORM_COUNT)
       {
            return;
       }

       T3MsgHandle.MsgGem.SendGemTransform(mTransformItemSheet.sheetID.ID, mTransformTargetItemSheet.sheetID.ID, mCurrentTransformCount);
	}
    /// <summary>
    /// Shared by the money check and the consume callback, so both show the same not-enough-money
    /// message.
    /// </summary>
    private void OnCanNotAfford()
    {
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("TRADE_NOT_ENOUGH_MONEY");
    }
    /// <summary>
    /// A null slot, or one without a sheet, resets selection state, labels, button and target list;
    /// otherwise the stack becomes the source, the count starts at 1 and candidate targets are
    /// listed.
    /// </summary>
    private void SetTransformItemSelect(GameItemSlot gameItem)
    {
        ItemSheet itemSheet = null;
        if (gameItem != null)
        {
            itemSheet = gameItem.GetSheet();
        }
        if (itemSheet == null)
        {
            mMaxTransformCount = 0;
            mCurrentTransformCount = 0;
            mTransformItemSheet = null;
            mTransformTargetItemSheet = null;

            if (mTransformIcon != null)
            {
                mTransformIcon.ClearIcon();
            }
            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(true);
            }
            if (mTransformItemLabel != null)
            {
                mTransformItemLabel.text = string.Empty;
            }
            if (mTransformLingqiCostLabel != null)
            {
                mTransformLingqiCostLabel.text = string.Empty;
            }
            if (mTransformMoneyCostLabel != null)
            {
                mTransformMoneyCostLabel.text = string.Empty;
            }
            mGemTransformRule = null;

            if (mTransformButton != null)
            {
                mTransformButton.disable = true;
            }
            // With no target array the method returns here, before the input text is cleared.
            if (mTransformTargetItemArray == null)
            {
                return;
            }

            for (int i = 0, count = mTransformTargetItemArray.Length; i < count; ++i)
            {
                if (mTransformTargetItemArray[i] != null)
                {
                    mTransformTargetItemArray[i].ClearItem();
                }
            }

            if (mTransformInput != null)
            {
                mTransformInput.value = string.Empty;
            }
        }
        else
        {
            mTransformItemSheet = itemSheet;

            if (mTransformIcon != null)
            {
                mTransformIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
            }
            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(false);
            }

            // The stack quantity caps the count; a stack of 5 allows 1 to 5 conversions.
            mMaxTransformCount = (int)gameItem.GetQuantity();
            if (mTransformItemLabel != null)
            {
                mTransformItemLabel.text = mMaxTransformCount.ToString();
            }

            mCurrentTransformCount = MIN_TRANSFORM_COUNT;
            if (mTransformInput != null)
            {
                mTransformInput.value = mCurrentTransformCount.ToString();
            }

            if (mTransformButton != null)
            {
                mTransformButton.disable = false;
            }

            // This also assigns mGemTransformRule for the gem's level, so the lookup below runs
            // only if that lookup left no rule or a rule of another level.
            FlushTransformLingQiAndPrice(mTransformItemSheet);
            // 当前彩宝转换规则
            if (mGemTransformRule == null || mGemTransformRule.level != itemSheet.gemLevel)
            {
                GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
                if (gemRuleSheet == null) 
                    return;
                mGemTransformRule = gemRuleSheet.GetDfnGemTransform(itemSheet.gemLevel);
            }
            if (mGemTransformRule == null)
            {
                return;
            }
            // 产出的彩宝类型
            if(mTransformTargetItemArray == null)
            {
                return;
            }
            int len = mTransformTargetItemArray.Length;
            int index = 0;
            // Candidates come from the rule's otherGem ids. Only gem items of the source's level
            // and of a different gem type are kept, and they fill the entries from index 0 until
            // all nine are used.
            if (mGemTransformRule.otherGem != null)
            {
                for (int i = 0, count = mGemTransformRule.otherGem.Length; i < count; ++i)
                {
                    string otherItemId = mGemTransformRule.otherGem[i];
                    ItemSheet otherItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(otherItemId);
                    if (otherItemSheet == null || otherItemSheet.m_ItemType != TItemType.Gem || otherItemSheet.gemLevel != itemSheet.gemLevel)
                    {
                        continue;
                    }
                    if (itemSheet.gemType == otherItemSheet.gemType)
                    {
                        continue;
                    }
                    if (index >= len )
                        break; 
                    if(mTransformTargetItemArray[index] != null)
                        mTransformTargetItemArray[index++].ResetItem(otherItemSheet, OnTransformTargetItemClick);
                }
            }
            // The first entry gets SelectItem(false) and the marker moves to its parent position.
            if (len > 0 && mTransformTargetItemArray[0] != null)
            {
                mTransformTargetItemArray[0].SelectItem(false);
                if (mTransformSelectObj != null)
                {
                    mTransformSelectObj.transform.localPosition = mTransformTargetItemArray[0].GetParentObjLocalPosition();
                }
            }
        }
    }
    /// <summary>
    /// Ignores the source's own type; otherwise resolves the gem of the chosen type at the source's
    /// level, which SendTransform later sends as the target.
    /// </summary>
    private void OnTransformTargetItemClick(TGemType type)
    {
        if (mTransformItemSheet == null)
        {
            return;
        }
        if (type == mTransformItemSheet.gemType)
        {
            return;
        }
        mTransformTargetItemSheet = Singleton<GemManager>.GetInstance().GetGemItemSheetByTypeAndLevel(type, mTransformItemSheet.gemLevel);
    }
    /// <summary>
    /// Steps up by one and refreshes costs; does nothing once the count equals the stack quantity.
    /// </summary>
    private void OnIncreaseTransformGemNumClick()
    {
        if (mCurrentTransformCount >= mMaxTransformCount)
        {
            return;
        }
        ++mCurrentTransformCount;
        if (mTransformInput != null)
        {
            mTransformInput.value = mCurrentTransformCount.ToString();
        }
        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }
    /// <summary>
    /// Steps down by one and refreshes costs; never goes below MIN_TRANSFORM_COUNT.
    /// </summary>
    private void OnDecreaseTransformGemNumClick()
    {
        if (mCurrentTransformCount <= MIN_TRANSFORM_COUNT)
        {
            return;
        }
        --mCurrentTransformCount;
        if (mTransformInput != null)
        {
            mTransformInput.value = mCurrentTransformCount.ToString();
        }
        FlushTransformLingQiAndPrice(mTransformItemSheet);
    }

    private void OnGemSlotTransformSelect(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        int refSlot = 0;
        // The first int parameter is the bag slot raised by GemTransform; it is cast to byte for
        // the inventory location.
        eve.GetParameterInt32(ref refSlot, 0);
        INVENTORY.TInvLocation m_TmpInvLocation = new INVENTORY.TInvLocation();
        m_TmpInvLocation.InvType = INVENTORY.TInventory.enBag;
        m_TmpInvLocation.Slot = (byte)refSlot;

        GameItemSlot gameItem = Singleton<PlayerInvManager>.GetInstance().GetItem(m_TmpInvLocation);
        // An empty slot leaves the current selection unchanged.
        if (gameItem == null)
        {
            return;
        }
        SetTransformItemSelect(gameItem);
    }
    /// <summary>
    /// Any transform answer returns the panel to its empty state; the event's content is not read.
    /// </summary>
    private void OnTransformGemAns(ClientEvent eve)
    {
        SetTransformItemSelect(null);
    }
    /// <summary>
    /// Toggles on whether a source sheet is held: empty opens the selector, filled clears it.
    /// </summary>
    private void OnPutTransformGemClick()
    {
        if (mTransformItemSheet == null)
        {
            GemSelect();
        }
        else
        {
            SetTransformItemSelect(null);
        }
    }
	
	/// <summary>
	/// 打开item选择列表
	/// </summary>
	private void GemSelect()
	{
		// Bag slots are filtered with the EnchaseGem filter and sorted; the selector allows one
		// pick and reports it to GemTransform.
		PlayerInvManager.CItemFilterParam param = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchaseGem);
		List<INVENTORY.TInvLocation> slotList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(param, TItemAssemble.enBag);
		Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon,
		                                                                  slotList,
		                                                                  GemTransform,
		                                                                  1,
		                                                                  true);
	}
	
	/// <summary>
	/// 彩宝转换物品选择回调
	/// </summary>
	private void GemTransform(List<INVENTORY.TInvLocation> sLocationList)
	{
		// Only the first chosen location is used. Its slot is raised as a GETransformGemSelect
		// event rather than applied here, so every pick takes the OnGemSlotTransformSelect path.
		if (sLocationList == null) 
		{		
			return;
		}
		if (sLocationList.Count == 0) 
		{
			return;
		}
		INVENTORY.TInvLocation m_TmpInvLocation = sLocationList[0];
        int slot = m_TmpInvLocation.Slot;
        ClientEvent eve1 = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GETransformGemSelect);
        if (eve1 != null)
        {
            eve1.AddParameter(slot);
        }
	}

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Unregisters the two handlers added in Awake; OnShow and OnClose keep no state.
    /// </summary>
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GETransformGemSelect, OnGemSlotTransformSelect);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GETransformGemAns, OnTransformGemAns);
    }
}
