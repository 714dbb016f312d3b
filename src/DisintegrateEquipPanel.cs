/*
 * Runs the equipment break-down screen: up to eight inventory items are placed in slot widgets, a
 * server request breaks them down, and a success reply resets the screen. Items arrive through the
 * green, blue and role auto-fill buttons, or through the selection window opened from an empty
 * slot, which is given FillDisingerateItem as its callback. FillDisingerateItem writes the slot
 * widgets and mCurrentInvList together and raises fillCount. After each change, Flush asks
 * PolishInvManager for the count, cost and yield and redraws the labels. The break-down button
 * sends mCurrentInvList, asking for confirmation first if any item is above Magic class, and the
 * reply arrives through the client event handler registered in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FenteDex;
using Common;
using ProtoTable;
using ZentaRix;
public class DisintegrateEquipPanel : GameUIPanelBase 
{
	/// <summary>
	/// Sizes the slot array and caps fillCount: each auto-fill handler refuses to run once
	/// fillCount equals it.
	/// </summary>
	private const int DISINTEGRATE_EQUIP_NUM = 8;
	private GameObject window;
    private ExUIButton mBtnHelp;
	private ExUIButton mBtnDisGreenItems;
	private ExUIButton mBtnDisBlueItems;
	private ExUIButton mBtnDisRoleDenyItems;
	private ExUIButton mBtnDisintegrate;
	private UIGameItemEx2[] mDisintegrateItems = new UIGameItemEx2 [DISINTEGRATE_EQUIP_NUM];
	private UILabel mDisintegrateItemCount;
	private ExUIRichLabel mCostPrice;
	private ExUIRichLabel mProduceLQ;
	
	/// <summary>
	/// These three fields are scratch outputs of GetDisintegrateCost in Flush: item count, money
	/// cost and produced LingQi amount.
	/// </summary>
	private int disintegrateCount;
	private int totalDisItCount;
	private int totalProduceZQ;
    /// <summary>
    /// Counts the slots filled through FillDisingerateItem and is kept by hand rather than
    /// recounted: it drops by one when a filled slot is clicked and returns to 0 in Clear.
    /// </summary>
    private int fillCount;
	/// <summary>
	/// Holds the locations now placed, in fill order; this exact list is sent to the server, and
	/// the fill handlers pass it into GetSortedList.
	/// </summary>
	private List<INVENTORY.TInvLocation> mCurrentInvList = new List<INVENTORY.TInvLocation>();
		
	private void Awake()
	{
		// Without the Anchor/Window child, Awake stops here, so no buttons, slots or labels are
		// bound and the result handler is not registered.
		window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
		if(window == null)
		{
			return;
		}

        mBtnHelp = ObjectCommon.GetChildExUIButton(window, "fj/b_help");
        if (mBtnHelp != null)
        {
            mBtnHelp.OnButtonClick = OnHelpBtnClick;
        }

		mBtnDisGreenItems = ObjectCommon.GetChildExUIButton(window, "fj/b_lv");
		if(mBtnDisGreenItems != null)
		{
			mBtnDisGreenItems.OnButtonClick = OnBtnDisGreenItemsClicked;
		}
        
		mBtnDisBlueItems = ObjectCommon.GetChildExUIButton(window, "fj/b_lan");
		if(mBtnDisBlueItems != null)
		{
			mBtnDisBlueItems.OnButtonClick = OnBtnDisBlueItemsClicked;
		}
        
		mBtnDisRoleDenyItems = ObjectCommon.GetChildExUIButton(window, "fj/b_zhiye");
		if(mBtnDisRoleDenyItems != null)
		{
			mBtnDisRoleDenyItems.OnButtonClick = OnBtnDisRoleDenyItemsClicked;
		}

		mBtnDisintegrate = ObjectCommon.GetChildExUIButton(window, "fj/b_fenjie");
		if(mBtnDisintegrate != null)
		{
			mBtnDisintegrate.OnButtonClick += OnBtnDisintegrateClicked;
		}
		
		GameObject prefab = null;
		if(mDisintegrateItems == null)
		{
			return;
		}
  
		// Slot i is the child fj/zb/it{i}; a missing child leaves a null entry, which
		// FillDisingerateItem and Clear skip.
		for(int i=0;i<DISINTEGRATE_EQUIP_NUM;i++)
		{
			prefab = ObjectCommon.GetChild(window, string.Format("fj/zb/it{0}", i), false);
			if(prefab == null)
			{
				continue;
			}
			
			mDisintegrateItems[i] = prefab.AddComponent<UIGameItemEx2>();
			if(mDisintegrateItems[i]!=null)
			{
				mDisintegrateItems[i].SetOnClicked(OnDisintegrateItemClicked);
			}
		}
		
		mCostPrice = ObjectCommon.GetChildRichLabel(window,"fj/rl1");
		if(mCostPrice!=null)
		{
			mCostPrice.text = string.Empty;
		}

        mDisintegrateItemCount = ObjectCommon.GetChildUILabel(window, "fj/hj/l2");
		if(mDisintegrateItemCount!=null)
		{
			mDisintegrateItemCount.text = string.Empty;
		}

        mProduceLQ = ObjectCommon.GetChildRichLabel(window, "fj/hj/rl3");
		if(mProduceLQ!=null)
		{
			mProduceLQ.text = string.Empty;
		}

		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemDisRet,OnReceiveServerEvent);
	}
	
    public override void  OnShow(object showParam = null)
	{
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PES_EquipSplit");
	}
	
	public override void  OnClose()
	{
	}
	
	public override void  OnRemove()
	{
        // Unsubscribes the handler added in Awake before dropping references; with
        // mDisintegrateItems null, FillDisingerateItem returns at once and Clear leaves the slots
        // alone.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemDisRet,OnReceiveServerEvent);
		mDisintegrateItems = null;
		mBtnDisintegrate = null;
		mBtnDisGreenItems = null;
		mBtnDisBlueItems = null;
		mBtnDisRoleDenyItems = null;
		mCostPrice = null;
		mDisintegrateItemCount = null;
		mProduceLQ = null;
	}

    private void OnHelpBtnClick()
    {
        Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.lian_hua);
    }
	private void OnBtnDisGreenItemsClicked()
	{
		if(fillCount == DISINTEGRATE_EQUIP_NUM)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("EQUIP_FILL_FULL");
			return;
		}

        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.DisGreen);
		List<INVENTORY.TInvLocation> invLocationList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, mCurrentInvList);
		// There is no early return after the message, because FillDisingerateItem returns by
		// itself on a null or empty list.
		if(invLocationList == null || invLocationList.Count<1)
		{
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FOUND_GREEN");
            
		}
		FillDisingerateItem(invLocationList);
	}

	private void OnBtnDisBlueItemsClicked()
	{
		if(fillCount == DISINTEGRATE_EQUIP_NUM)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("EQUIP_FILL_FULL");
			return;
		}

        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.DisBlue);
        List<INVENTORY.TInvLocation> invLocationList = Singleton<PlayerInvManager>.GetInstance().GetSortedList( filterParam,TItemAssemble.enBag, mCurrentInvList);
		if(invLocationList == null || invLocationList.Count<1)
		{
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FOUND_BLUE");
            
		}
		FillDisingerateItem(invLocationList);
	}

	private void OnBtnDisRoleDenyItemsClicked()
	{
		if(fillCount == DISINTEGRATE_EQUIP_NUM)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("EQUIP_FILL_FULL");
			return;
		}
		PlayerEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
		if(userEntity == null)
		{
			return;
		}
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFilterParam(TItemFilterType.enRole);
		if(filterParam == null)
		{
			return;
		}
		// Works in two passes: first the bag items matching the player's role, then that list plus
		// the current selection, narrowed by the Disintegrate formula filter.
		filterParam.SetParam(TItemFilterType.enRole, userEntity.mPlayerRole);
		List<INVENTORY.TInvLocation> invLocationList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, null);
		// On null, invLocationList becomes the live mCurrentInvList itself, not a copy; otherwise
		// AddRange appends the selection onto the list GetSortedList returned.
		if(invLocationList == null)
		{
			invLocationList = mCurrentInvList;
		}
		else
		{
			invLocationList.AddRange(mCurrentInvList);
		}
        filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Disintegrate);
        List<INVENTORY.TInvLocation> resultLocationList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, invLocationList);
		if(resultLocationList == null || resultLocationList.Count<1)
		{
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FOUND_OTHER");
            
		}
		
		FillDisingerateItem(resultLocationList);
	}

	private void OnDisintegrateItemClicked(UIGameItemEx2 currentSelect)
	{
        // A filled slot is emptied: its location leaves mCurrentInvList, the totals are recomputed
        // from the slot widgets and fillCount drops by one. Flush does not read fillCount, so
        // those last two steps can swap.
        if (currentSelect != null && currentSelect.GetInfo() != null)
        {
            mCurrentInvList.Remove(currentSelect.GetInfo());

            currentSelect.Clear();

            Flush();

            fillCount--;
        }
        else
        {
            // An empty slot or a null sender opens the shared selection window over
            // Disintegrate-filtered bag items, with FillDisingerateItem as its callback and
            // DISINTEGRATE_EQUIP_NUM as its count.
            PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Disintegrate);
            List<INVENTORY.TInvLocation> invLocationList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, mCurrentInvList);
            Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, invLocationList, FillDisingerateItem, DISINTEGRATE_EQUIP_NUM, true);   
        }
	}

	private void OnBtnDisintegrateClicked() 
	{
		// The first selected item whose sheet class is above TEquipClass.Magic opens a
		// confirmation window whose confirm callback sends the request, and the scan stops there.
		// Entries with no location, item or sheet are skipped. With no such item, or an empty
		// list, the request is sent directly.
		if(mCurrentInvList!=null)
		{
			for(int i=0;i<mCurrentInvList.Count;i++)
			{
				INVENTORY.TInvLocation invLocation = mCurrentInvList[i];
                if (invLocation == null)
                {
                    continue;
                }
				GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(invLocation);
				if(item==null)
				{
					continue;
				}
				T3Sheets.ItemSheet sheet = item.GetSheet();
				if(sheet == null)
				{
					continue;
				}
				if(sheet.itemClassValue>(int)TEquipClass.Magic)
				{
					string warning = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_disintegrate");
					Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(warning, OnSendDisintegrate, null);
					return;
				}
			}
		}
		SendDisintegrateRequest();
	}

	public void OnSendDisintegrate()
	{
		SendDisintegrateRequest();
	}
	
	/// <summary>
	/// Returns false and sends nothing for a null or empty selection. The panel is not reset here;
	/// slots and totals stay until a success reply reaches OnReceiveServerEvent.
	/// </summary>
	public bool SendDisintegrateRequest()
	{
		if(mCurrentInvList == null || mCurrentInvList.Count<1)
		{
			return false;
		}
		
		T3MsgHandle.MsgItem.SendDisintegrateItem(mCurrentInvList);
		return true;
	}

	private void OnReceiveServerEvent(ClientEvent eve)
	{
		if(eve == null)
		{
			return;
		}

        PBMsgItemDisResponse response = eve.GetParameter<PBMsgItemDisResponse>((int)GameEventParamID.enGERetParam_MessageData);
		if(response == null)
		{
			return;
		}
		// Only FUNCTION_SUCCESS resets the panel; any other code is shown as a message keyed by
		// its decimal string, and the selection stays as it was.
		if(response.ret_code == (byte)ProtoTable.UnifyResultIDTable.FUNCTION_SUCCESS)
		{
			Clear();
		}
		else
		{
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response.ret_code.ToString());
		}
	}
	
	/// <summary>
	/// Counters are zeroed first, then passing 0 blanks the three labels and cancels the button
	/// emphasis, and finally the selection list and each non-null slot widget are emptied.
	/// </summary>
	private void Clear()
	{
		FlushFillCount();
		FlushCalculateResult();
		FlushDisEquipCount(0);
		FlushCostMoney(0);
		FlushProduceLQ(0);
		
		if(mCurrentInvList!=null)
		{
			mCurrentInvList.Clear();
		}
		if(mDisintegrateItems!=null)
		{
			for(int i=0;i<DISINTEGRATE_EQUIP_NUM;i++)
			{
				UIGameItemEx2 item = mDisintegrateItems[i];
				if(item!=null)
				{
					item.Clear();
				}
			}
		}
	}

	/// <summary>
	/// Each non-null location takes the first empty slot, meaning one with no info or with info
	/// whose Slot is -1, and is appended to mCurrentInvList with fillCount raised. Locations beyond
	/// the free slots are dropped: with 3 slots filled and 7 locations given, the first 5 fill
	/// slots, the last 2 are ignored and fillCount reaches 8.
	/// </summary>
	private void FillDisingerateItem(List<INVENTORY.TInvLocation> sLocationList)
	{
		if(mDisintegrateItems==null)
		{
			return;
		}

		if(sLocationList == null || sLocationList.Count<1)
		{
			return;
		}

		for(int i=0;i<sLocationList.Count;i++)
		{
			INVENTORY.TInvLocation invLocation = sLocationList[i];
			if(invLocation == null)
			{
				continue;
			}
			
			for(int j=0;j<DISINTEGRATE_EQUIP_NUM;j++)
			{
				UIGameItemEx2 item = mDisintegrateItems[j];

				if(item == null)
				{
					continue;
				}
				if(item.GetInfo()!=null && item.GetInfo().Slot != -1)
				{
					continue;
				}
				
				item.SetInfo(invLocation);

				if(mCurrentInvList != null)
				{
					mCurrentInvList.Add(invLocation);
				}
				
				fillCount ++;
				break;
			}
		}
		
		Flush();
	}

	private void Flush()
	{
		// The three totals come back by ref from the slot array and are drawn into the labels
		// before FlushCalculateResult zeroes them; swapping these steps would show blanks.
		PolishInvManager.GetInstance().GetDisintegrateCost(mDisintegrateItems, ref disintegrateCount, ref totalDisItCount, ref totalProduceZQ);
		FlushDisEquipCount(disintegrateCount);
		FlushCostMoney(totalDisItCount); 
		FlushProduceLQ(totalProduceZQ);
		FlushCalculateResult();
	}
	
	private void FlushFillCount()
	{
		if(fillCount!=0)
		{
            fillCount = 0;
		}
	}

	private void FlushCalculateResult()
	{
		if(disintegrateCount!=0)
		{
			disintegrateCount = 0;
		}
		if(totalDisItCount!=0)
		{
			totalDisItCount = 0;
		}
		if(totalProduceZQ!=0)
		{
			totalProduceZQ = 0;
		}
	}
	private void FlushDisEquipCount(int disCount)
	{
		if(mDisintegrateItemCount == null)
		{
			return;
		}
		
		if(disCount<1)
		{
			mDisintegrateItemCount.text = string.Empty;
		}
		else
		{
			mDisintegrateItemCount.text = disCount.ToString();
		}
	}

	private void FlushCostMoney(int costMoney)
	{
		if(mCostPrice == null)
		{
			return;
		}
		
		// Cost also drives the break-down button. A positive cost such as 1500 shows the
		// unbound-money price and emphasizes the button, while 0 or less blanks the price and
		// cancels the emphasis.
		if(costMoney<1)
        {
            mCostPrice.text = string.Empty;
            ButtonEmphasize(false);
        }
		else
        {
            mCostPrice.text = ClientRTextSupport.GetPriceRichTextEx(Common.TConsumeType.UnBoundMoney, costMoney);
            ButtonEmphasize(true);
        }
	}

	private void ButtonEmphasize(bool flag)
	{
        if (mBtnDisintegrate == null)
        {
			return;
        }

       if (flag)
       {
           mBtnDisintegrate.EnableEmphasize();
       }
       else
       {
           mBtnDisintegrate.CancelEmphasize();
       }
	}
	
	private void FlushProduceLQ(int produceLQ)
	{
		if(mProduceLQ == null)
		{
			return;
		}
		
		if(produceLQ<1)
		{
			mProduceLQ.text = string.Empty;
		}
		else
		{
            mProduceLQ.text = ClientRTextSupport.GetMoneyRTextEx(Common.TConsumeType.LingQi, produceLQ);
		}
	}

    // 隐藏
    public void OnHiding()
    {
        // Hides PSI_Sell only when it is visible, hides PES_EquipSplit unconditionally, then
        // deactivates the panel window if Awake found it.
        if (GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false, null);
        }
        GameUIManager.instance.ShowWindow("PES_EquipSplit", false);
        if (window == null)
        {
            return;
        }
        window.SetActive(false);
    }


    // 显示
    public void OnDisplaying()
    {
        // This branch runs only when IsGuideUsed reports true for FenJie; it sends setGuide_Use,
        // opens the zhuanhuan story guide and calls setGuideUse with 18.
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.FenJie))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.FenJie);
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.zhuanhuan);
            Singleton<UIUseFlag>.GetInstance().setGuideUse(18);
        }
        GameUIManager.instance.ShowWindow("PES_EquipSplit", true);
        if (window != null)
        {
            window.SetActive(true);
        }
    }
}
