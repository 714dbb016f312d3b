/*
 * Runs a consignment trading window with two tabs: a buy side that pages through listings from the
 * server and a sell side that shows the player's own listings and lets them post one bag item at a
 * price. Awake looks up every child control, wires the handlers and registers client events, and
 * sets mInitLized only if every required control was found; OnShow, OnClose and OnRemove check
 * that flag. Button handlers check the input and send requests through MsgTrade. Replies come back
 * as client events that rebuild the lists from ConsignManager in coroutines that add one row per
 * frame. The chosen item's bag slot and quantity stay in mSlot and mQuantity until
 * ClearMyConsignItem resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using FenteDex;
using T3Sheets;
using INVENTORY;
using T3MsgHandle;
using T3StringManager;
using Common;

class ConsignMentPanel : GameUIPanelBase
{
    /// <summary>
    /// Which half of the panel is active; the list event handlers drop events meant for the other
    /// half.
    /// </summary>
    private enum TabState
    {
        Buy,
        Sell,
    }

    /// <summary>
    /// Sentinel value in mSlot meaning no item is chosen; OnButtonSellClicked sends nothing while
    /// it is set.
    /// </summary>
    const int IllegelSlot = -1;
    /// <summary>
    /// Inclusive price bounds: 1 is rejected, 2 and 99999 are accepted, 100000 is rejected.
    /// </summary>
    const int MinPrice = 2;
    const int MaxPrice = 99999;
    /// <summary>
    /// Listing fee in unbound money, checked before a sell request is sent and shown in the fee
    /// label with a coin icon.
    /// </summary>
    const int Fee = 3000;

    /// <summary>
    /// Reused for the fee text; its Length is set to 0 before each use so old text does not carry
    /// over.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    #region UI Controls
    private GameObject mObjBuy;                  // 收购(收购状态show,编辑状态hide)
    private GameObject mObjSell;                 // 出售(收购状态hide,编辑状态show)
    private ExUIListViewTest mBuysList;                                               // 收购列表
    private ExUIListViewTest mSellsList;                                              // 代售列表
    private UILabel mLabelQuantity;              // 道具数量
    private GameObject mBackupObj;               // 作底纹用
    private SimpleIcon mIcon;                    // itemIcon
    private UIInput mInput;                      // 价格输入框
    private UILabel mLabelName;                  // 物品名称
    private ExUIRichLabel mRLabelPrice;          // 物品交易手续费
    /// <summary>
    /// Static, so every instance of the panel shares one selected slot; it holds IllegelSlot
    /// whenever nothing is chosen.
    /// </summary>
    public static int mSlot;                     // 选中背包里面的道具index
    /// <summary>
    /// Quantity to list. It is reset to 1 on each selection and overwritten by OnNBConsign when the
    /// number prompt reports a count.
    /// </summary>
    private int mQuantity;                       // 数量

    private UIInput mSearchInput;                // 搜索框
    private UILabel mPageLabel;                  // 页数标签

    #endregion

    private TabState mTabState;
    /// <summary>
    /// Category of the last category tab clicked; GetKeyWord uses its name as the keyword when the
    /// search box is empty.
    /// </summary>
    TConsignType mConsignType;

    /// <summary>
    /// Page index used to compute the request offset: page 2 with ConsignRequestNb of 10 requests
    /// from offset 20.
    /// </summary>
    private uint mCurPage = 0;                                                   // 当前页数，从0开始

    /// <summary>
    /// True only once Awake has found all required controls and registered the events.
    /// </summary>
    private bool mInitLized = false;

    /// <summary>
    /// OnShow sets pressed on mDefaultOpTab and OnTabBuyClicked sets pressed on mDefaultTypeTab, so
    /// the view returns to the buy tab and the equipment category.
    /// </summary>
    private ExUITab mDefaultOpTab;
    private ExUITab mDefaultTypeTab;

    #region MonoBehaviour Methods
    // Use this for initialization
    private void Awake()
    {
        // Each required lookup returns early if it fails, which leaves mInitLized false so that
        // OnShow closes the window; only the page buttons, page label and backing object are
        // optional.
        GameObject parent = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (null == parent) { return; }
        GameObject tabObj = ObjectCommon.GetChild(parent, "lv0", false);
        if (null == tabObj) { return; }
        ExUIButton BackBtn = ObjectCommon.GetChildExUIButton(tabObj,"back1/b_close");
        if (null == BackBtn) { return; }
        ExUITab btn1 = ObjectCommon.GetChildExUITab(tabObj, "t1");
        if (null == btn1) { return; }
        ExUITab btn2 = ObjectCommon.GetChildExUITab(tabObj, "t2");
        if (null == btn2) { return; }

        // 收购界面
        mObjBuy = ObjectCommon.GetChild(parent, "lv1/goumai", false);
        if (null == mObjBuy) { return; }

        ExUITab eqBtn = ObjectCommon.GetChildExUITab(mObjBuy, "t_equip");
        if (null == eqBtn) { return; }
        ExUITab materialBtn = ObjectCommon.GetChildExUITab(mObjBuy, "t_meterial");
        if (null == materialBtn) { return; }
        ExUITab otherBtn = ObjectCommon.GetChildExUITab(mObjBuy, "t_other");
        if (null == otherBtn) { return; }
        ExUITab petBtn = ObjectCommon.GetChildExUITab(mObjBuy, "t_pet");
        if (null == petBtn) { return; }

        mBuysList = ObjectCommon.GetChildExUIListViewTest(mObjBuy, "sv/ExUIGrid/ExUIDragPanelContents/lv1");
        if (null == mBuysList) { return; }

        mSearchInput = ObjectCommon.GetChildComponent<UIInput>(mObjBuy, "search/ss1");
        if (null == mSearchInput) { return; }

        ExUIButton search = ObjectCommon.GetChildExUIButton(mObjBuy, "b1");
        if (null == search) { return; }

        ExUIButton prePage = ObjectCommon.GetChildExUIButton(mObjBuy, "b2");
        // The page buttons are optional; without them the panel stays on the first page of
        // results.
        if (null != prePage)
        {
            prePage.OnButtonClick = OnButtonPrePageClicked;
        }

        ExUIButton nextPage = ObjectCommon.GetChildExUIButton(mObjBuy, "b3");
        if (null != nextPage)
        {
            nextPage.OnButtonClick = OnButtonNextPageClicked;
        }

        mPageLabel = ObjectCommon.GetChildUILabel(mObjBuy, "l1");

        // 出售界面
        mObjSell = ObjectCommon.GetChild(parent, "lv1/shangjia", false); 
        if (null == mObjSell) { return; }
        ExUIButton b1 = ObjectCommon.GetChildExUIButton(mObjSell, "b1");
        if (null == b1) { return; }
        ExUIButton b2 = ObjectCommon.GetChildExUIButton(mObjSell, "b2");
        if (null == b2) { return; }
        ExUIButton itemButton = ObjectCommon.GetChildExUIButton(mObjSell, "it1/b1");
        if (null == itemButton) { return; }


        mLabelQuantity = ObjectCommon.GetChildUILabel(mObjSell, "it1/l1");
        if (null == mLabelQuantity) { return; }

        mBackupObj = ObjectCommon.GetChild(mObjSell, "it1/l2", false);
        // The backing graphic stays visible while no item is chosen and is hidden once an icon is
        // set.
        if (null != mBackupObj)
        {
            mBackupObj.SetActive(true);
        }

        UISlicedSprite itemIcon = ObjectCommon.GetChildUISlicedSprite(mObjSell, "it1/ss3");
        if (null == itemIcon) { return; }
        mInput = ObjectCommon.GetChildComponent<UIInput>(mObjSell, "jiage/ss1");
        if (null == mInput) { return; }
        mLabelName = ObjectCommon.GetChildUILabel(mObjSell, "l1");
        if (null == mLabelName) { return; }
        mRLabelPrice = ObjectCommon.GetChildRichLabel(mObjSell, "rl3");
        if (null == mRLabelPrice) { return; }
        mSellsList = ObjectCommon.GetChildExUIListViewTest(mObjSell, "sv/ExUIGrid/ExUIDragPanelContents/lv1");
        if (null == mSellsList) { return; }


        // Handlers are attached only after every required lookup has succeeded, so none of them
        // runs with a null control.
        BackBtn.OnButtonClick = OnQuitClicked;
        btn1.OnClickHandler = OnTabBuyClicked;
        btn2.OnClickHandler = OnTabSellClicked;
        eqBtn.OnClickHandler = OnTabEquipClicked;
        petBtn.OnClickHandler = OnTabPetClicked;
        materialBtn.OnClickHandler = OnTabMaterialClicked;
        otherBtn.OnClickHandler = OnTabOtherClicked;
        b1.OnButtonClick = OnButtonSellClicked;
        b2.OnButtonClick = OnButtonSellCancelClicked;
        itemButton.OnButtonClick = OnButonItemClicked;
        search.OnButtonClick = OnButtonSearchClicked;

        // The icon helper is added on the item sprite node and drives that sprite when it sets or
        // clears the icon.
        mIcon = ObjectCommon.AddChildSimpleIcon(mObjSell, "it1/ss3");
        mIcon.mSprite = itemIcon;

        // default conig
        mDefaultOpTab = btn1;
        mDefaultTypeTab = eqBtn;

        // register event
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEConsignListFlush, OnConsignListChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEMyConsignFlus, OnMyConsignListFlush);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEAddMyConsign, OnAddMyConsign);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUpdateMyConsign, OnUpdateMyConsign);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GERemoveMyConsign, OnRemoveMyConsign);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GERemoveConsign, OnRemoveConsign);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GESelectConsign, OnSelectMyConsign);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GENBConsgin, OnNBConsign);
        mInitLized = true;
    }

    public override void OnRemove()
    {
        // If Awake stopped early, no events were registered, so there is nothing to undo.
        if (!mInitLized)
        {
            return;
        }

        mObjBuy = null;
        mObjSell = null;
        mBuysList = null;
        mSellsList = null;
        mLabelQuantity = null;
        mBackupObj = null;
        mIcon = null;
        mInput = null;
        mLabelName = null;
        mRLabelPrice = null;
        mSearchInput = null;
        mPageLabel = null;

        mDefaultOpTab = null;
        mDefaultTypeTab = null;

        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEConsignListFlush, OnConsignListChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEMyConsignFlus, OnMyConsignListFlush);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEAddMyConsign, OnAddMyConsign);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUpdateMyConsign, OnUpdateMyConsign);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GERemoveMyConsign, OnRemoveMyConsign);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GERemoveConsign, OnRemoveConsign);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GESelectConsign, OnSelectMyConsign);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GENBConsgin, OnNBConsign);
    }
    // Update is called once per frame
    void Update()
    {
        // Passes the per-frame update on to each row of the player's listings.
        if (null != mSellsList)
        {
            for (int i = 0; i < mSellsList.GetCount(); ++i)
            {
                UIMyConsignItem item = mSellsList.GetElmBySlot(i) as UIMyConsignItem;
                if (null != item)
                {
                    item.Update();
                }
            }
        }
    }
    #endregion
    #region override
    public override void OnShow(object showParam = null)
    {
        if (!mInitLized)
        {
            Debug.LogError("something wrong with the ui");
            OnQuitClicked();
            return;
        }

        // 每次量依次最好切换到购买界面
        mDefaultOpTab.pressed = true;
        List<System.String> _params = GameUIManager.instance.GetShowArgs("PCn_Consignment") as List<System.String>;
        if (_params != null)
        {
            string Str = string.Empty;
            for (int i = 0; i < _params.Count; i++ )
            {
                Str += _params[i];
            }
            setSearchInput(Str);
        }
        GameUIManager.instance.RemoveShowArgs("PCn_Consignment");
        
        
    }

    public override void OnClose()
    {
        if (!mInitLized)
        {
            return;
        }

        // Stops any sell fill still running so it cannot add rows after the list is cleared.
        StopCoroutine("FillSellList");
        mSellsList.Clear();
        mBuysList.Clear();
        ClearMyConsignItem();
    }
    #endregion

    #region UI event

    #region  共用事件
    void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PCn_Consignment", false);
    }
    #endregion

    #region 右边需要操作的事件
    void OnButtonSellClicked()
    {
        if (mSlot == IllegelSlot)
        {
            return;
        }

        // Checks run in this order: slot, fee, empty text, parse, range, listing capacity. The
        // first check that fails shows its message, and nothing is sent.
        if(!MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, Fee))
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_FEE_NOTENOUGH");
            return;
        }

        if(mInput.text == string.Empty)
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PRICE_INPUT");
            return;
        }
        int price = 0;

        try 
        {
            // Convert.ToInt32 throws for text that is not a number, such as "abc", and for values
            // past int range, such as "9999999999"; both cases clear the input.
            price = Convert.ToInt32(mInput.text);
        }
        catch
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PRICE_ILLEGAL");
            mInput.text = string.Empty;
            return;
        }

        if(price < MinPrice)
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PRICE_TOOMIN");
            return;
        }

        if (price > MaxPrice)
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PRICE_TOOMAX");
            return;
        }

        if (!ConsignManager.GetInstance().CanConsignMore())
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_NB_FULL");
            return;
        }
        // The server's reply arrives as GEAddMyConsign, and OnAddMyConsign then clears the
        // selection.
        MsgTrade.SendAddConsign((uint)mSlot, (uint)mQuantity, price);
    }
    void OnButtonSellCancelClicked()
    {
        ClearMyConsignItem();
    }

    void OnButonItemClicked()
    {
        // The picker offers only unbound bag items, allows one selection, and returns it through
        // OnItemSelected.
        PlayerInvManager.CItemFilterParam filterParam = PlayerInvManager.GetInstance().GetFormulaFilterParam(TItemSelectType.UnBindedItems);
        List<TInvLocation> ItemList = PlayerInvManager.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);
        ItemSelectManager.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon,
                                                        ItemList,
                                                        OnItemSelected,
                                                        1,
                                                       true);

    }

    void OnItemSelected(TInvLocation selectedItem)
    {
        if (selectedItem == null)
        {
            return;
        }
        GameItemSlot selectedItemSlot = PlayerInvManager.GetInstance().GetItem(selectedItem);
        if (selectedItemSlot == null)
        {
            return;
        }
        // The bag slot is recorded before the sheet lookup that follows.
        mSlot = selectedItem.Slot;

        ItemSheet itemSheet = selectedItemSlot.GetSheet();
        if (itemSheet == null)
        {
            return;
        }

        mIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
        if (null != mBackupObj)
        {
            mBackupObj.SetActive(false);
        }
        mLabelName.text = itemSheet.m_Name;

        bool enable = MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY,Fee);
        // Builds the fee followed by the coin icon markup; DrawStrWithEnable formats the text
        // according to whether the fee can be paid.
        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat("{0}{1}", Fee.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
        string Str = mStrBuilder.ToString();
        ClientCommon.DrawStrWithEnable(ref Str, enable);
        mRLabelPrice.text = Str;

        mQuantity = 1;
        // For a stack, a number prompt opens with the stack size as its maximum; 20 items allow up
        // to 20. Its result comes back as GENBConsgin to OnNBConsign. A single item keeps quantity
        // 1 and opens no prompt.
        if (selectedItemSlot.GetQuantity() != 1)
        {
            // 叠加道具需要手动输入要出售的数量
            ConsignNBInputPanel.ItemNBInputParam param = new ConsignNBInputPanel.ItemNBInputParam();
            param.mEventId = GameEventID.GENBConsgin;
            param.mMaxCount = selectedItemSlot.GetQuantity();
            param.mInvLoc = selectedItem;
            GameUIManager.instance.ShowWindow("PIN_InputNum", true, param);
        }
        
    }
    #endregion

    #region 左边事件
    // 搜索
    void OnButtonSearchClicked()
    {
        // A search always restarts at page 0 and clears the page label until the reply arrives.
        mBuysList.Clear();
        mCurPage = 0;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }
    #endregion
    #region 左上标签
    void OnTabBuyClicked()
    {
        // Switching to buy empties the sell list and drops any half-prepared listing.
        mTabState = TabState.Buy;
        mObjBuy.SetActive(true);
        mObjSell.SetActive(false);

        mSellsList.Clear();
        ClearMyConsignItem();

        // 显示在默认的编辑框中,重置页数
        mDefaultTypeTab.pressed = true;
    }

    void OnTabSellClicked()
    {
        mTabState = TabState.Sell;
        mObjSell.SetActive(true);
        mObjBuy.SetActive(false);

        // 清空掉里面的元素
        mBuysList.Clear();

        // The running fill is stopped before the restart so two fills cannot add rows to the same
        // list at once.
        StopCoroutine("FillSellList");
        mSellsList.Clear();
        StartCoroutine("FillSellList");
    }
    #endregion

    #region 右上标签
    void OnTabEquipClicked()
    {
        // All four category tabs run the same sequence and differ only in mConsignType, which
        // changes the fallback keyword.
        mConsignType = TConsignType.Equipment;
        mBuysList.Clear();
        mCurPage = 0;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }
    void OnTabMaterialClicked()
    {
        mConsignType = TConsignType.Material;
        mBuysList.Clear();
        mCurPage = 0;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }
    void OnTabOtherClicked()
    {
        mConsignType = TConsignType.Other;
        mBuysList.Clear();
        mCurPage = 0;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }
    void OnTabPetClicked()
    {
        mConsignType = TConsignType.Pet;
        mBuysList.Clear();
        mCurPage = 0;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }
    #endregion

    #region 翻页
    public void OnButtonPrePageClicked()
    {
        // mCurPage is unsigned, so decrementing from 0 would wrap to a huge page number; this
        // check prevents that.
        if (mCurPage == 0)
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }

        if (null != mBuysList)
        {
            mBuysList.Clear();
        }

        -- mCurPage;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }

    public void OnButtonNextPageClicked()
    {
        // ClearPage sets mEndFlag to 1 before every request, so Next is refused until
        // ConsignManager reports a value other than 1.
        if (ConsignManager.GetInstance().mEndFlag == 1)
        {
            MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }

        if (null != mBuysList)
        {
            mBuysList.Clear();
        }

        ++ mCurPage;
        ClearPage();
        MsgTrade.SendRequestConsignList(GetKeyWord(), mCurPage * Setting.ConsignRequestNb, Setting.ConsignRequestNb);
    }

    void SetPage()
    {
        if (null != mPageLabel)
        {
            uint consignCount = ConsignManager.GetInstance().mConsignCount;
            uint per = Setting.ConsignRequestNb;
            uint totalPage = 0;
            // Ceiling division: 25 listings at 10 per page gives (25-1)/10+1 = 3 pages, and 20
            // gives 2. With 0 listings the label reads page 1 of 0.
            if (consignCount != 0)
            {
                totalPage = (consignCount - 1) / per + 1;
            }
            mPageLabel.text = string.Format("{0}{1}/{2}{3}",
                                            StringManagerParser.instance().GetStaticStringVal("achieve_page_pre"),
                                            mCurPage + 1, totalPage,
                                            StringManagerParser.instance().GetStaticStringVal("achieve_page_page"));
        }
    }
    void ClearPage()
    {         
       if (null != mPageLabel)
        {
            mPageLabel.text = string.Empty;
        }

        // 状态复位
       ConsignManager.GetInstance().mEndFlag = 1;
    }
    #endregion

    #region ProcessEvent
    // 实现ProcessEvent
    void OnConsignListChanged(ClientEvent eve)
    {
        // Ignored while the window is hidden or the sell tab is showing.
        if (!GameUIManager.instance.IsPanelVisible("PCn_Consignment"))
        {
            return;
        }

        if (mTabState != TabState.Buy)
        {
            return;
        }

        SetPage();

        // String-based StopCoroutine only matches coroutines started by the same string, so both
        // calls must spell "FillBuyLIst" exactly as the method name.
        StopCoroutine("FillBuyLIst");
        StartCoroutine("FillBuyLIst");
    }

    void OnMyConsignListFlush(ClientEvent eve)
    {
        if (!GameUIManager.instance.IsPanelVisible("PCn_Consignment"))
        {
            return;
        }

        if (mTabState != TabState.Sell)
        {
            return;
        }

        StopCoroutine("FillSellList");
        mSellsList.Clear();
        StartCoroutine("FillSellList");

    }

    void OnAddMyConsign(ClientEvent eve)
    {
        // The selection is cleared before the tab check, so a successful listing resets the sell
        // form on either tab.
        ClearMyConsignItem();
        if (mTabState != TabState.Sell)
        {
            return;
        }

        MyConsign addItem = new MyConsign();
        // Reads parameter 0 of the event into addItem.
        eve.GetParameter<MyConsign>(ref addItem, 0);

        UIMyConsignItem listElm = mSellsList.AddElmToList<UIMyConsignItem>();
        listElm.FillData(addItem);
        MessageCodeMgr.GetInstance().ShowMessage("CONSIGN_SUCCESS");
    }

    void OnUpdateMyConsign(ClientEvent eve)
    {
        if (mTabState != TabState.Sell)
        {
            return;
        }

        MyConsign changeInfo = new MyConsign();
        eve.GetParameter<MyConsign>(ref changeInfo, 0);
        if (changeInfo == null)
        {
            return;
        }

        // Finds the first row with the same consign id, refills it, and stops.
        for (int i = 0; i < mSellsList.GetCount(); ++i)
        {
            UIMyConsignItem item = mSellsList.GetElmBySlot((byte)i) as UIMyConsignItem;
            if (null != item)
            {
                if (item.mConsginId == changeInfo._ConsignId)
                {
                    item.FillData(changeInfo);
                    break;
                }
            }
        }
    }

    void OnRemoveMyConsign(ClientEvent eve)
    {
        if (mTabState != TabState.Sell)
        {
            return;
        }

        UInt64 removeId = 0;
        eve.GetParameterUInt64(ref removeId, 0);
        // Stops after the first match; removing a row shifts the slots of later rows, so the loop
        // cannot go on with the same index.
        for (int i = 0; i < mSellsList.GetCount(); ++i )
        {
            UIMyConsignItem item = mSellsList.GetElmBySlot((int)i) as UIMyConsignItem;
            if (null != item)
            {
                if (item.mConsginId == removeId)
                {
                    mSellsList.RemoveElmBySlot((int)i);
                    break;
                }
            }
        }

    }

    void OnRemoveConsign(ClientEvent eve)
    {
        if (mTabState != TabState.Buy)
        {
            return;
        }

        UInt64 removeId = 0;
        eve.GetParameterUInt64(ref removeId, 0);
        // Same removal by id, applied to the buy list and the rows' mConsignId.
        for (int i = 0; i < mBuysList.GetCount(); ++i)
        {
            UIConsignItem item = mBuysList.GetElmBySlot((int)i) as UIConsignItem;
            if (null != item)
            {
                if (item.mConsignId == removeId)
                {
                    mBuysList.RemoveElmBySlot((int)i);
                    break;
                }
            }
        }
    }

    void OnSelectMyConsign(ClientEvent eve)
    {
        // The event carries a bag slot index. The display is filled as in OnItemSelected, but here
        // the number prompt gets its event id through show arguments instead of a parameter
        // object.
        int slot = 0;
        eve.GetParameterInt32(ref slot, 0);
        GameItemSlot item = PlayerInvManager.GetInstance().GetItem(TInventory.enBag, slot);
        if (null == item)
        {
            return;
        }

        ItemSheet itemSheet = item.GetSheet();
        if (itemSheet == null)
        {
            return;
        }

        mIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
        if (null != mBackupObj)
        {
            mBackupObj.SetActive(false);
        }
        mLabelName.text = itemSheet.m_Name;

        bool enable = MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY, Fee);

        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat("{0}{1}", Fee.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
        string Str = mStrBuilder.ToString();
        ClientCommon.DrawStrWithEnable(ref Str, enable);
        mRLabelPrice.text = Str;


        mQuantity = 1;
        if (item.GetQuantity() != 1)
        {
            // 叠加道具需要手动输入要出售的数量
            List<string> _param = new List<string>();
            _param.Add(GameEventID.GENBConsgin.ToString());
            GameUIManager.instance.AddShowArgs("PIN_InputNum", _param);
            GameUIManager.instance.ShowWindow("PIN_InputNum", true);
        }
        

    }

    void OnNBConsign(ClientEvent eve)
    {
        // The count from the number prompt is written straight into mQuantity; a quantity of 1
        // leaves the label blank, as it is for a single item.
        eve.GetParameterInt32(ref mQuantity, 0);
        if (mQuantity == 1)
        {
            mLabelQuantity.text = string.Empty;
        }
        else
        {
            mLabelQuantity.text = mQuantity.ToString();
        }
    }

    void ClearMyConsignItem()
    {
        // Fields are used here without null checks, so this must run only after Awake has
        // finished; OnClose checks mInitLized before calling it.
        mSlot = IllegelSlot;
        mIcon.ClearIcon();
        mLabelName.text = string.Empty;
        mRLabelPrice.text = string.Empty;
        mInput.text = string.Empty;
        mLabelQuantity.text = string.Empty;
        if (null != mBackupObj)
        {
            mBackupObj.SetActive(true);
        }

    }
    #endregion

    #endregion


    #region private function
    // 实现填充
    IEnumerator FillBuyLIst() 
    {
        // Clears the list, then adds one row per frame through yield return 0, reading
        // ConsignManager's list each time round.
        if (null == mBuysList) { yield break; }
        mBuysList.Clear();
        List<ConsignGoods> consignList = ConsignManager.GetInstance().mConsignList;
        for (int i = 0; i < consignList.Count; ++i)
        {
            UIConsignItem comItem = mBuysList.AddElmToList<UIConsignItem>();
            comItem.FillData(consignList[i]);
            yield return 0;
        }
    }

    IEnumerator FillSellList()
    {
        if (null == mSellsList) { yield break; }
        // Same one-row-per-frame fill for the player's own listings from mMyConsignList.
        mSellsList.Clear();
        List<MyConsign> myGoodsList = ConsignManager.GetInstance().mMyConsignList;
        for (int i = 0; i < myGoodsList.Count; ++i)
        {
            UIMyConsignItem item = mSellsList.AddElmToList<UIMyConsignItem>();
            item.FillData(myGoodsList[i]);
            yield return 0;
        }
    }

    string GetKeyWord()
    {
        // Returns the search text if there is any; otherwise it returns the category name, such as
        // "Equipment", so the request is still filtered.
        if (null != mSearchInput)
        {
            if (mSearchInput.text != string.Empty)
            {
                return mSearchInput.text;
            }
        }

        // 当搜索框没有关键词时,佩戴强制性的列表
        return mConsignType.ToString();
    }
    #endregion
    public void setSearchInput(string tex)
    {
        // Setting the text also runs a search at once, starting from page 0.
        mSearchInput.text = tex;
        OnButtonSearchClicked();
    }
}
