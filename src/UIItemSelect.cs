/*
 * Drives an item-picking panel. On show it reads the shared parameters from ItemSelectManager,
 * builds one UIGameItemEx2 per listed inventory location and wires each element's check event to
 * OnItemClicked. A click updates a first-in-first-out queue capped at the maximum select count,
 * refreshes the "selected/total" label, the sell-price sum and the confirm button, and asks
 * PlayerInvManager for that item's tooltip. Tooltip replies are accepted only when they match the
 * latest request's sequence ID. Confirm passes the checked locations to whichever handler the
 * manager stored, and closes the window when the parameters ask for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemSelect : GameUIPanelBase
{
    /// <summary>
    /// Unused by the methods here; selection state lives in each element's check flag and in
    /// mSelectQueue.
    /// </summary>
    private int mCurSelectedIndex = 0;
    private int mMaxSelectedItemCount;
    private List<UIGameItemEx2> mUIItemList;

    private ExUIButton mBtnClose;
    private ExUIButton mBtnConfirm;
    private ExUIButton mBtnWhiteItems;
    private ExUIListViewTest mListItem;
    private UILabel mLabCount;
    private ExUIRichLabel mRLabTip;
    private UILabel mLabStatPrice;
    private ExUIRichLabel mRLabPrompt;
    private ExUIRichLabel mRLabPrice;
   
    private ItemSelectManager.SelectUIShowParam mShowParam;
    /// <summary>
    /// Sequence ID of the newest tooltip request; HandleItemInfo drops replies carrying any other
    /// ID.
    /// </summary>
    private int mCurItemSeqID;
    private INVENTORY.TInvLocation mCurShowInvLoc;

    /// <summary>
    /// Checked locations in the order they were checked, oldest first, used to evict the oldest
    /// choice once the cap is passed.
    /// </summary>
    private List<INVENTORY.TInvLocation> mSelectQueue;

    void Awake()
    {
        mUIItemList = new List<UIGameItemEx2>();

        GameObject objectWindowAnchor = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        // If the window root is missing, every control stays null, which is why each method below
        // checks its controls before use.
        if (null == objectWindowAnchor)
            return;

        //按钮
        mBtnClose = ObjectCommon.GetChildExUIButton(objectWindowAnchor, "b_close");
        if (null != mBtnClose)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }
        mBtnConfirm = ObjectCommon.GetChildExUIButton(objectWindowAnchor, "b2");
        if (null != mBtnConfirm)
        {
            mBtnConfirm.OnButtonClick = OnBtnConfirmClicked;
        }

        mBtnWhiteItems = ObjectCommon.GetChildExUIButton(objectWindowAnchor, "b1");
        if (null != mBtnWhiteItems)
        {
            mBtnWhiteItems.OnButtonClick = OnBtnWhiteClicked;
        }

        //标签
        mLabCount = ObjectCommon.GetChildUILabel(objectWindowAnchor, "lv1/l1");
        mListItem = ObjectCommon.GetChildComponent<ExUIListViewTest>(objectWindowAnchor, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list");
        mRLabTip = ObjectCommon.GetChildRichLabel(objectWindowAnchor, "tips");
        mRLabPrompt = ObjectCommon.GetChildRichLabel(objectWindowAnchor, "prompt");
        mLabStatPrice = ObjectCommon.GetChildUILabel(objectWindowAnchor, "l3");
        mRLabPrice = ObjectCommon.GetChildRichLabel(objectWindowAnchor, "rl1");
    }

    /// <summary>
    /// Shows the tooltip for the first non-null location in the list without checking it, then
    /// refreshes the count label.
    /// </summary>
    void SelectDefaultItem() 
    {
        if (null == mShowParam)
            return;

        List<INVENTORY.TInvLocation> itemList = mShowParam.mItemList;
        if (null == itemList || itemList.Count<1)
        {
            return;
        }

        
        INVENTORY.TInvLocation tLoc = null;
        for (int i = 0; i <itemList.Count; i++)
        {
            tLoc = itemList[i];
            if(null == tLoc)
                continue;

            break;
        }

        // When every entry is null, the loop leaves tLoc null, so no tooltip is requested.
        if (null == tLoc)
            return;

        RequireTip(tLoc);
        FlushItemCount();
    }
    /// <summary>
    /// Returns null only when the element list was never created; otherwise it returns a new list,
    /// empty when nothing is checked.
    /// </summary>
    List<INVENTORY.TInvLocation> GetSelectedList()
    {
        if (null == mUIItemList)
            return null;
        List<INVENTORY.TInvLocation> selectedList = new List<INVENTORY.TInvLocation>();

        for (int i = 0,count = mUIItemList.Count; i < count; i++)
        {
            UIGameItemEx2 uiItem = mUIItemList[i];
            if(null == uiItem)
                continue;

            if(uiItem.IsChecked())
            {
                selectedList.Add(uiItem.GetInfo());
            }

        }
        return selectedList;
    }

    /// <summary>
    /// Checks every element whose inventory item has the White class. Items of other classes keep
    /// their current check state, and entries missing from PlayerInvManager or lacking a sheet are
    /// skipped.
    /// </summary>
    void SelectWhiteItem()
    {
        GameItemSlot tSlot = null;
        T3Sheets.ItemSheet item = null;
        if (null == mUIItemList)
            return;
        for (int i = 0, count = mUIItemList.Count; i < count; i++)
        {
            UIGameItemEx2 uiItem = mUIItemList[i];
            if (null == uiItem)
                continue;

            tSlot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(uiItem.GetInfo());
            if (null == tSlot)
                continue;

            item = tSlot.GetSheet();
            if (null == item)
                continue;

            if (item.ItemClass == Common.TItemClass.White) {
                uiItem.SetCheck(true);
            }
           
        }     
    }

    void OnItemSelected(INVENTORY.TInvLocation tIncLoc)
    {
        if (null == tIncLoc)
            return;
    }

    /// <summary>
    /// Keeps mSelectQueue within mMaxSelectCount. Unchecking removes the location; checking a
    /// location already queued does nothing. A new check is appended, then the oldest entries are
    /// removed and their elements unchecked until the cap holds. Example with a cap of 2: checking
    /// A, B and C gives [A,B,C], then A is dropped and unchecked, leaving [B,C].
    /// </summary>
    void MaintainMaxSelect(INVENTORY.TInvLocation tInvLoc,bool bChecked)
    {
        if (null == mSelectQueue)
            mSelectQueue = new List<INVENTORY.TInvLocation>();

        //find repeated
        int i = 0;
        for (i = 0; i < mSelectQueue.Count; i++)
        {
            var item = mSelectQueue[i];
            // Matching uses IsEqual, not reference equality, so a separate location object for the
            // same slot counts as a repeat.
            if (tInvLoc.IsEqual(item))
            {
                if(!bChecked)
                    mSelectQueue.RemoveAt(i);
                return;
            }
        }

        if (!bChecked)
            return;
        mSelectQueue.Add(tInvLoc);
        // Without parameters there is no cap, so the queue keeps growing.
        if (null == mShowParam)
            return;
        while (mSelectQueue.Count>mShowParam.mMaxSelectCount) 
        {
            // Stops the loop when the cap is negative: with a cap of -1, an empty queue still
            // satisfies Count > cap.
            if (mSelectQueue.Count <= 0)
                break;

            var selectItem = mSelectQueue[0];
            mSelectQueue.RemoveAt(0);

            if (null == selectItem)
                continue;

            if (null == mUIItemList)
                continue;
            // Only the first element matching the evicted location is unchecked.
            for  (i = 0;i<mUIItemList.Count;i++)
            {
                var itemUI = mUIItemList[i];
                if (null == itemUI)
                    continue;

                if (!selectItem.IsEqual(itemUI.GetInfo()))
                    continue;
                itemUI.SetCheck(false);
                break;
            }
        }
    }


    /// <summary>
    /// The tooltip request goes out before the cap is applied, so the clicked item's tip is shown
    /// even when the click unchecks it.
    /// </summary>
    void OnItemClicked(UIGameItemEx2 currentSelect , bool bChecked)
    {
        if (null == currentSelect)
            return;

        if (null == currentSelect.GetInfo())
            return;
        
        mCurItemSeqID = FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireItem(currentSelect.GetInfo(), HandleItemInfo);

        MaintainMaxSelect(currentSelect.GetInfo(),bChecked);

        FlushItemCount();
        UpdatePrice();
    }

    void OnBtnWhiteClicked()
    {
        SelectWhiteItem();
        FlushItemCount();
        UpdatePrice();
    }

    //点击确定
    void OnBtnConfirmClicked()
    {
        if (null == mShowParam)
            return;
        // The first checked location becomes the single result, so with several checked only the
        // earliest in display order reaches the one-item handler.
        List<INVENTORY.TInvLocation> selectList = GetSelectedList();
        INVENTORY.TInvLocation mSelectSlot = null;
        if(null != selectList && selectList.Count>0)
            mSelectSlot = selectList[0];

        if (null != mShowParam.mHandleItemSelected)
        {
            mShowParam.mHandleItemSelected(selectList);
        }

        if(null!= mShowParam.mHandleItemOneSelected )
        {
            mShowParam.mHandleItemOneSelected(mSelectSlot);
        }
        
        if (mShowParam.mCloseConfirm)
            CloseWindow();
    }

    void OnBtnCloseClicked()
    {
        CloseWindow();
    }

    /// <summary>
    /// Shows a price only in sell mode. It sums quantity times sell price over the checked slots
    /// that PlayerInvManager still finds. For example, 3 items at 20 plus 1 at 50 give 110, shown
    /// as unbound money; a total below 1 clears the label.
    /// </summary>
    void UpdatePrice()
    {
        int iValue = 0;
        if (null == mRLabPrice)
            return;
        if (null == mShowParam)
        {
            mRLabPrice.text = string.Empty;
            return;
        }

        // Outside sell mode, this path clears the static price label and leaves the rich price
        // text unchanged.
        if (mShowParam.mShowType != ItemSelectManager.TSelectUIType.enSell)
        {
            if (null != mLabStatPrice)
                mLabStatPrice.text = string.Empty;
            return;
        }

        List<INVENTORY.TInvLocation> selectList = GetSelectedList();
        if (null == selectList)
        {
            if (null != mLabStatPrice)
                mLabStatPrice.text = string.Empty;
            return;
        }

        for(int i = 0;i<selectList.Count;i++)
        {
            INVENTORY.TInvLocation tLoc = selectList[i];
            GameItemSlot mSlot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tLoc);
            if(null == mSlot)
                continue;
            int imPrice = mSlot.GetQuantity()*mSlot.GetSellPrice();
            iValue += imPrice;
        }

        if (iValue < 1)
        {
            mRLabPrice.text = string.Empty;
            return;
        }
        mRLabPrice.text = ClientRTextSupport.GetMoneyRTextEx(Common.TConsumeType.UnBoundMoney, iValue);

    }

    /// <summary>
    /// Writes "selected/total". The total counts every entry in the parameter list, null ones
    /// included, so 2 checked out of 5 entries reads "2/5". The confirm button is enabled only
    /// while at least one item is checked.
    /// </summary>
    void FlushItemCount()
    {
        if (null == mLabCount)
            return;
        if (null == mShowParam)
        {
            mLabCount.text = string.Empty;
            return;
        }

        List<INVENTORY.TInvLocation> selectList = GetSelectedList();
        int iTotalCount = ((null == mShowParam.mItemList) ? 0 : mShowParam.mItemList.Count);
        int iSelectedCount = ((null == selectList) ? 0 : selectList.Count);

        mLabCount.text = string.Format("{0}/{1}", iSelectedCount, iTotalCount);

        FlushButtonState(iSelectedCount > 0);

    }

    void FlushButtonState(bool isSelect)
    {
        if (null == mBtnConfirm)
            return;
        if (isSelect)
        {
            mBtnConfirm.disable = false;
        }
        else
        {
            mBtnConfirm.disable = true;
        }

    }

    /// <summary>
    /// Remembers the location and records the request ID so that only this request's reply updates
    /// the tip.
    /// </summary>
    void RequireTip(INVENTORY.TInvLocation tLoc)
    {
        if (null == tLoc)
            return;
        mCurShowInvLoc = tLoc;
        mCurItemSeqID = FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireItem(tLoc, HandleItemInfo);
    }

    /// <summary>
    /// Sell mode labels the confirm button with the "Sell" string key and shows the white-item
    /// button and the price label; every other mode uses "Button_OK" and hides both. The price text
    /// is blanked so a previous window's sum is not shown.
    /// </summary>
    void FlushUIType(ItemSelectManager.TSelectUIType tUIType)
    {
        if (null != mBtnConfirm)
        {
            string strConfirmText = "Button_OK";
            if (tUIType == ItemSelectManager.TSelectUIType.enSell)
            {
                strConfirmText = "Sell";
            }

            mBtnConfirm.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(strConfirmText);
        }

        if (null != mBtnWhiteItems)    
        {
            if (tUIType == ItemSelectManager.TSelectUIType.enSell)
            {
                mBtnWhiteItems.gameObject.SetActive(true);
            }
            else 
            {
                mBtnWhiteItems.gameObject.SetActive(false);
            }
        }

        if (null != mRLabPrice)
        {
            mRLabPrice.text = string.Empty;
        }

        if (null != mLabStatPrice)
        {
            if (tUIType == ItemSelectManager.TSelectUIType.enSell)
            {
                mLabStatPrice.gameObject.SetActive(true);
            }
            else
            {
                mLabStatPrice.gameObject.SetActive(false);
            }
        }
    }

    void FlushStaticTip(string tip)
    {
        if (null == mRLabPrompt)
            return;

        if (string.IsNullOrEmpty(tip))
        {
            mRLabPrompt.text = string.Empty;
            return;
        }

        mRLabPrompt.text = tip;
    }

    void FlushTip(string tip)
    {
        if (null == mRLabTip)
            return;

        mRLabTip.text = tip;
    }

    /// <summary>
    /// The tip is cleared before the list checks, so an empty reply to the current request leaves
    /// no earlier tooltip on screen. Otherwise the first item's tooltip is built with the bag
    /// tooltip style.
    /// </summary>
    void HandleItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
    {
        if (seqID != mCurItemSeqID)
            return;
        FlushTip(string.Empty);
        if (null == itemList)
            return;
        if (itemList.Count < 1)
            return;
        GameItemEx mItemEx = itemList[0];
        if (null == mItemEx)
            return;
        var tipViewBlock = FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS();
        string tip = mItemEx.GetTooltip(tipViewBlock);
        FlushTip(tip);
    }

    /// <summary>
    /// Rebuilds the elements from the parameter list. Old components are cleared, the list view is
    /// resized to the entry count, and a new UIGameItemEx2 is attached to the view slot with the
    /// same index as each non-null entry. Because null entries are skipped, mUIItemList positions
    /// can differ from list indices.
    /// </summary>
    void FlushItemList()
    {
        if (null == mShowParam)
            return;
        if (null == mListItem)
            return;
        if (null == mUIItemList)
            mUIItemList = new List<UIGameItemEx2>();

        var itemList = mShowParam.mItemList;

        if (null != mUIItemList)
        {
            for (int i = 0, count = mUIItemList.Count; i < count; i++)
            {
                UIGameItemEx2 uiItem = mUIItemList[i];
                if (null == uiItem)
                    continue;

                uiItem.Clear();
            }
        }
        mUIItemList.Clear();
        
        int iConunt = (null == itemList) ? 0 : itemList.Count;

        // The list view creates its slots from Tota in UpdateItem, and GetElmBySlot reads them in
        // the loop below, so Tota must be set first.
        mListItem.Tota = (byte)iConunt;
        mListItem.UpdateItem();
        for (int i = 0; i < iConunt; i++)
        {
            INVENTORY.TInvLocation tInvLoc = itemList[i];
            if (null == tInvLoc)
                continue;
          
            EXUIListItemTest mElm = mListItem.GetElmBySlot(i);
            if (null == mElm)
                continue;
            GameObject obj = mElm.GetMObj();
            if (null == obj)
                continue;
            UIGameItemEx2 uiItem = obj.AddComponent<UIGameItemEx2>();
            if (null == uiItem)
                continue;
            uiItem.SetInfo(tInvLoc);
            uiItem.SetOnChecked(OnItemClicked);
            mUIItemList.Add(uiItem);
        }

        
    }
   

    /// <summary>
    /// Drops the element references without destroying their components and leaves the selection
    /// queue as it is.
    /// </summary>
    void Clear()
    {
        FlushTip(string.Empty);
        if (null != mRLabPrice)
            mRLabPrice.text = string.Empty;
        if (null != mUIItemList)
        {
            mUIItemList.Clear();
        }
    }

    void CloseWindow()
    {
        Clear();
        GameUIManager.instance.ShowWindow("PSI_Sell", false);
    }
    /// <summary>
    /// The steps run in this order: mode-dependent controls, then the elements, then the count
    /// label, which disables confirm because nothing is checked yet, then the default tooltip.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        //ini data;
        mShowParam = FenteDex.Singleton<ItemSelectManager>.GetInstance().FetchShowParam();
        // No parameters means ShowItemSelect was never called, so the window closes itself at
        // once.
        if (null == mShowParam)
        {
            Clear();
            CloseWindow();
            return;
        }

        FlushUIType(mShowParam.mShowType);
        FlushStaticTip(string.Empty);
        //itemList
        FlushItemList();
        FlushItemCount();

        SelectDefaultItem();

    }

    public override void OnClose()
    {
        // With the parameters dropped, later callbacks such as UpdatePrice or OnBtnConfirmClicked
        // exit early or clear their labels.
        mShowParam = null;
        Clear();
    }
    public override void OnRemove()
    {
        Clear();
    }

    /// <summary>
    /// Returns the GameObject of the first built element, or null when no elements exist.
    /// </summary>
    public GameObject getTheFuckingObj()
    {
        if (null ==  mUIItemList )
              return null;

         if(  mUIItemList.Count < 1 )
              return null;

        var first_uiGameItemEx = mUIItemList[0];
        return first_uiGameItemEx.gameObject;
    }
}
