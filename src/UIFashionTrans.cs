/*
 * Runs the fashion transfer panel. The player picks a main and a vice fashion from the bag through
 * the item select dialog. Each pick stores the inventory location, shows any reason
 * FashionTransManager.CanTrans gives against the pair, and redraws the three item cells and the
 * price. The target cell and the price both come from FashionTransManager. The transfer button is
 * emphasized only when the pair passes the local checks and the player has enough unbound money.
 * Pressing it sends both slots, and the success event redraws the panel and replays the success
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;
using T3Sheets;

class UIFashionTrans : GameUIPanelBase
{
    private ExUIRichLabel mLabPrice;
    private UIGameItemEx2 mItmMain;
    private UIGameItemEx2 mItmVice;
    private UIGameItemEx2 mItmTarget;
    private ExUIButton mBtnTrans;

    private GameItemEx mMainObservedItem; // 由于主时装和附时装可能为空, 记录观察的道具
    private GameItemEx mViceObservedItem;
    private AudioSource mSuccessAudio;

    //窗口元素
    public INVENTORY.TInvLocation mMainInvLoc = null;
    public INVENTORY.TInvLocation mViceInvLoc = null;

    void Awake()
    {
		{
			GameObject winObj = ObjectCommon.GetChild(this.gameObject, @"Anchor/Window", false);
			// If the window is missing, nothing is bound and the success handler is never
			// registered.
			if( winObj == null ) return;

			ExUIButton btnClose = ObjectCommon.GetChildExUIButton(winObj, @"lv0/b1");
			if( btnClose != null )
				btnClose.OnButtonClick = onClickClose;

			mBtnTrans = ObjectCommon.GetChildExUIButton(winObj, @"jc/b_ok");
			if( mBtnTrans != null )
				mBtnTrans.OnButtonClick = onClickTrans;

			mItmMain = ObjectCommon.AddChildComponent<UIGameItemEx2>(winObj, @"jc/zb/it0");

			ExUIButton btnMainSel = ObjectCommon.GetChildExUIButton(winObj, @"jc/zb/it0/b1");
			if( btnMainSel != null ) 
				btnMainSel.OnButtonClick = OnSelectMainFashionClick;

			mItmVice = ObjectCommon.AddChildComponent<UIGameItemEx2>(winObj, @"jc/zb/it1");

			ExUIButton btnViceSel = ObjectCommon.GetChildExUIButton(winObj, @"jc/zb/it1/b1");
			if( btnViceSel != null ) 
				btnViceSel.OnButtonClick = OnSelectViceFashionClick;

			mItmTarget = ObjectCommon.AddChildComponent<UIGameItemEx2>(winObj, @"jc/zb/it3");
			ExUIButton btnViewTarget = ObjectCommon.GetChildExUIButton(winObj, @"jc/zb/it3/b1");
			if (btnViewTarget != null )
				btnViewTarget.OnButtonClick = OnShowTipClick;
			
			mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(winObj, @"music/m_monster");
			if (mSuccessAudio != null) mSuccessAudio.enabled = true;

			mLabPrice = ObjectCommon.GetChildRichLabel(winObj, @"jc/rl1");

			//监听事件
			RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFahsTransSuccess, OnFashTransSuccess);
		}
    }

    public override void OnShow(object showParam = null)
    {
        FlushItems();
        FlushTargeItem();
        FlushPrice();

        // Redraws from the stored locations, then stops any success sound still playing.
        if (mSuccessAudio != null) mSuccessAudio.Stop();
    }

    void OnShowTipClick()
    {
        // Needs both picks. The tooltip shows the sheet the pair would turn into, and nothing
        // opens when FashionTransManager finds no target.
        if ((mMainInvLoc==null) || (mViceInvLoc==null)) return;
        
        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem == null || viceItem == null) return;

        ItemSheet TransResult = Singleton<FashionTransManager>.GetInstance().GetTransTarget(mainItem, viceItem);

        if (TransResult == null) return;

        if (TransResult != null)
        {
            string toolTip = TransResult.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(toolTip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    public override void OnClose()
    {
        FlushItems();
        FlushTargeItem();
        FlushPrice();
    }

    public override void OnRemove()
    {
        //删除事件
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFahsTransSuccess, OnFashTransSuccess);
    }

    private void FlushMainItem()
    {
        if (mItmMain == null) return;

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);

        // An unset main location or a slot without a sheet clears the main cell.
        if (item == null || item.GetSheet() == null) 
        {
            mItmMain.Clear();
            return;	
        }

        mItmMain.SetSheet(item.GetSheet());
    }

    private void FlushViceItem()
    {
        if (mItmVice == null ) return;

        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        // Unlike the main cell, a missing vice item leaves the cell showing its last sheet.
        if (item == null || item.GetSheet() == null) return;

        mItmVice.SetSheet(item.GetSheet());
    }

    /// <summary>
    /// 显示目标时装
    /// </summary>
    private void FlushTargeItem()
    {
        if (mItmTarget == null) return;

        // A missing input or target returns without clearing, so the target cell keeps its
        // previous content.
        if ( (mMainInvLoc==null) || (mViceInvLoc==null) ) return;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem == null || viceItem == null) return;

        ItemSheet TransResult = Singleton<FashionTransManager>.GetInstance().GetTransTarget(mainItem, viceItem);

        if (TransResult == null) return;

        mItmTarget.SetSheet(TransResult);
    }

    //刷新
    private void FlushItems()
    {
        FlushMainItem();
        FlushViceItem();
        FlushTargeItem();
    }

    //刷新价格
    void FlushPrice()
    {
        if (mLabPrice == null) return;

        // The label is blanked unless both locations resolve to items and ComputeTransPrice
        // succeeds. Only then is the price written in unbound money and the button state updated,
        // so in the blank cases the emphasis stays as it was.
        if (mMainInvLoc == null || mViceInvLoc == null)
        {
            mLabPrice.text = string.Empty;
            return;
        }
        int price = 0;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem == null || viceItem == null)
        {
            mLabPrice.text = string.Empty;
            return;
        }

        if(!Singleton<FashionTransManager>.GetInstance().ComputeTransPrice(mainItem, viceItem, out price))
        {
            mLabPrice.text = string.Empty;
            return;
        }

        mLabPrice.text = Singleton<MoneyManger>.GetInstance().GetPriceText(FenteDex.T3MoneyType.UNBOUND_MONEY, price);
        EmphasizeButton();
    }

    //检查是否可以转换，允许则拨亮
    void EmphasizeButton()
    {
        if (mBtnTrans == null) return;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem == null || viceItem == null)
        {
            if (mLabPrice != null) mLabPrice.text = string.Empty;

            mBtnTrans.CancelEmphasize();
            return;
        }

        // The pair must be two different slots whose sheets share an item type; otherwise the
        // button is dimmed whatever the money.
        if (mainItem.GetSlot() == viceItem.GetSlot() || 
            mainItem.GetSheet() == null || viceItem.GetSheet()==null ||
            mainItem.GetSheet().m_ItemType != viceItem.GetSheet().m_ItemType)
        {
            mBtnTrans.CancelEmphasize();
            return;
        }
        
        int price=0;

        // With a price of 500 and 300 unbound money the button is dimmed; with 500 or more money
        // it is emphasized. The price is recomputed here, and its success flag is ignored.
        Singleton<FashionTransManager>.GetInstance().ComputeTransPrice(mainItem, viceItem, out price);
        int playerMoney = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);

        if (playerMoney >= price)
        {
            mBtnTrans.EnableEmphasize();
        }
        else
        {
            mBtnTrans.CancelEmphasize();
        }    
    }

    private void OnSelectMainItem(ClientEvent eve)
    {
        // Does nothing while the panel is inactive or the event is null; otherwise runs the same
        // check and redraw as FlushGameItem.
        if (!gameObject.activeSelf) return;

        if (eve == null) return;

        string res = string.Empty;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem != null && viceItem != null)
        {
            if (!Singleton<FashionTransManager>.GetInstance().CanTrans(mainItem, viceItem, out res))
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage(res);
            }
        }
        FlushItems();
        FlushPrice();
    }

    private void OnSelectViceItem(ClientEvent eve)
    {
        // Same as OnSelectMainItem; both locations are checked whichever one changed.
        if (!gameObject.activeSelf) return;

        if (eve == null) return;

        string res = string.Empty;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem != null && viceItem != null)
        {
            if (!Singleton<FashionTransManager>.GetInstance().CanTrans(mainItem, viceItem, out res))
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage(res);
            }
        }

        FlushItems();
        FlushPrice();
    }

    //转换成功响应
    void OnFashTransSuccess(ClientEvent eve)
    {
        // FlushItems already redraws the target. The sound is stopped before playing so it
        // restarts from the beginning on each success.
        if (eve == null) return;

        FlushItems();
        FlushTargeItem();
        FlushPrice();

        // 播放声音
        if (mSuccessAudio != null)
        {
            mSuccessAudio.Stop();
            mSuccessAudio.Play();
        }
    }

    private void onClickClose()
    {
        GameUIManager.instance.ShowWindow("PFC_FashionChange", false);
    }

    private void onClickTrans()
    {
        // Only checks that both picks exist. No CanTrans or money check happens here, and the slot
        // numbers are sent as unsigned values.
        if ((mMainInvLoc == null) ||( mViceInvLoc==null) )
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("FASHION_TRANS_EMPTY");
            return;
        }

        Singleton<FashionTransManager>.GetInstance().SendFashionTrans((uint)mMainInvLoc.Slot, (uint)mViceInvLoc.Slot);
    }

    private void OnSelectMainFashionClick()
    {
        // Lists bag items that match the FashTransMain filter, sorted, and opens the common select
        // dialog with OnMainFashSelectd as the callback.
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.FashTransMain);

        System.Collections.Generic.List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(
            ItemSelectManager.TSelectUIType.enCommon,
            itemList,
            OnMainFashSelectd,                    // 处理选择了道具
            1);
    }

    //主装选择时装
    public void OnMainFashSelectd(INVENTORY.TInvLocation invLoc)
    {
        // A null location leaves the previous main pick in place.
        if (invLoc == null)
        {
            return;
        }

        mMainInvLoc = invLoc;
        FlushGameItem();
    }

    private void OnSelectViceFashionClick()
    {
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.FashTransVice);

        System.Collections.Generic.List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);

        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(
            ItemSelectManager.TSelectUIType.enCommon,
            itemList,
            OnViceFashSelectd,                    // 处理选择了道具
            1);
    }

    //附装时装选择
    public void OnViceFashSelectd(INVENTORY.TInvLocation invLoc)
    {
        // A null location leaves the previous vice pick in place.
        if (invLoc == null)
        {
            return;
        }

        mViceInvLoc = invLoc;
        FlushGameItem();
    }

    //刷新时装显示和文字提示
    void FlushGameItem()
    {
        // Shows the CanTrans message when both picks resolve but cannot be combined, then redraws
        // the cells and the price either way, so a rejected pair stays selected.
        string res = string.Empty;

        GameItemSlot mainItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mMainInvLoc);
        GameItemSlot viceItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mViceInvLoc);

        if (mainItem != null && viceItem != null)
        {
            if (!Singleton<FashionTransManager>.GetInstance().CanTrans(mainItem, viceItem, out res))
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage(res);
            }
        }

        FlushItems();
        FlushPrice();
    }
}
