/*
 * Runs the send-flowers window, which gives either a flower from the bag or a gift bought from the
 * mall to one receiver. OnShow picks the item source in this order: explicit show arguments (bag
 * slot and count), a location already stored in FlowerManager, or a nine-entry gift argument list.
 * The receiver comes from the friends tab, a radio-style list of online friends, or from the
 * search tab, where a role ID is looked up and the answer comes back as an event. OnGiveBtnClick
 * sends a gift-buy message when the send type is Gift and a give-flower message otherwise, then
 * closes the window. ClearData resets the chosen item and gift fields, and the two event handlers
 * added in Awake are removed in OnRemove.
 */
using Common;
using INVENTORY;
using ProtoTable;
using System;
using System.Collections.Generic;
using FenteDex;
using ZenraLix;
using T3Sheets;
using T3StringManager;
using UnityEngine;

public class UIFlowerPanel : GameUIPanelBase
{
    private GameObject mWindow;

    private GameObject mCacheObj;

    private ExUITab mFriendTab;

    private ExUITab mFindTab;

    /// <summary>
    /// Set from the find-friend answer and used as the receiver when the search tab is active.
    /// </summary>
    private ulong mFindReceiverShortId;

    /// <summary>
    /// Starts at, and ClearData resets to, the bag count constant; the show arguments,
    /// FlowerManager or the number-input event overwrite it.
    /// </summary>
    private ushort mFlowerSlot = (ushort)DBNodeCount.INVENTORY_BAG__COUNT;

    private int mFlowerNum = 0;

    private UIFriendPanel.UIFriendItem mFindPlayerItem;

    private UILabel mFindInputLabel;

    private ExUIGrid mFriendGrid;

    private GameObject mFriendPrefab;

    /// <summary>
    /// Rows are kept and reused across tab clicks: AddFriendItem fills inactive rows before it
    /// clones new ones.
    /// </summary>
    private List<UIFriendPanel.UIApproveItem> mOnlineFriendItemList = new List<UIFriendPanel.UIApproveItem>();

    private int mGoodsId = 0;

    private uint mQuantity = 0;

    private int mShopType = 0;

    /// <summary>
    /// Holds the gift buy type as text when the window was opened for a gift; OnGiftSend compares
    /// it to choose gift-buy over give-flower.
    /// </summary>
    private string mSendType = string.Empty;

    private string mPriceImg = string.Empty;

    private ExUIRichLabel mGiftFee;

    private UILabel mGiftRemind;

    private UIGameItemEx2 currentItem;

    private GameObject mL1;
    private GameObject mL2;
    private GameObject mL3;
    private GameObject mBackLabel;

    private T3Sheets.ItemSheet mGoodsSheet = null;

    /// <summary>
    /// The ally panel and its tab are hidden for good. The search result row stays hidden until
    /// OnFindFriend fills it.
    /// </summary>
    private void Awake()
    {
        this.mWindow = ObjectCommon.GetChild(base.gameObject, "Anchor/Window");
        GameObject child = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/ally");
        if (child != null)
        {
            child.SetActive(false);
        }
        child = ObjectCommon.GetChild(this.mWindow, "lv0/tabs/t_ally");
        if (child != null)
        {
            child.SetActive(false);
        }
        ExUIButton childExUIButton = ObjectCommon.GetChildExUIButton(base.gameObject, "Anchor/Window/lv0/bquit");
        if (childExUIButton != null)
        {
            childExUIButton.OnButtonClick = new TmUiEvent(this.OnCloseBtnClick);
        }
        ExUIButton childExUIButton2 = ObjectCommon.GetChildExUIButton(base.gameObject, "Anchor/Window/flower/b_send");
        if (childExUIButton2 != null)
        {
            childExUIButton2.OnButtonClick = new TmUiEvent(this.OnGiveBtnClick);
        }
        this.mFriendTab = ObjectCommon.GetChildExUITab(base.gameObject, "Anchor/Window/lv0/tabs/t_friends");
        if (this.mFriendTab != null)
        {
            this.mFriendTab.relateObject = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/friends");
            this.mFriendTab.OnClickHandler = new ExUITab.VoidDelegate(this.OnFriendTabClick);
        }
        this.mFindTab = ObjectCommon.GetChildExUITab(base.gameObject, "Anchor/Window/lv0/tabs/t_seek");
        if (this.mFindTab != null)
        {
            this.mFindTab.relateObject = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/seek");
            this.mFindTab.OnClickHandler = new ExUITab.VoidDelegate(this.OnFindTabClick);
        }
        this.mFindPlayerItem = new UIFriendPanel.UIFriendItem();
        this.mFindPlayerItem.InitItem(ObjectCommon.GetChild(this.mWindow, "seek/it0"), false);
        ObjectCommon.SetObjActive(this.mFindPlayerItem.parentObj, false);
        this.mFindInputLabel = ObjectCommon.GetChildUILabel(this.mWindow, "seek/Nameinput/l1");
        ExUIButton childExUIButton3 = ObjectCommon.GetChildExUIButton(base.gameObject, "Anchor/Window/seek/b_make");
        if (childExUIButton3 != null)
        {
            childExUIButton3.OnButtonClick = new TmUiEvent(this.OnFindClick);
        }
        GameObject child2 = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/flower/it1");
        if (child2 != null)
        {
            // The flower slot widget is added at runtime; clicking it starts choosing a flower
            // from the bag.
            this.currentItem = child2.AddComponent<UIGameItemEx2>();
            if (this.currentItem != null)
            {
                this.currentItem.SetOnClicked(new UIGameItemEx2.HandleItemClicked(this.OnPutIntoFlowerClick));
            }
        }
        this.mFriendGrid = ObjectCommon.GetChildComponent<ExUIGrid>(base.gameObject, "Anchor/Window/friends/sv/ExUIGrid");
        this.mFriendPrefab = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/friends/sv/ExUIGrid/it0");
        if (this.mFriendPrefab != null)
        {
            this.mFriendPrefab.SetActive(false);
        }
        this.mGiftFee = ObjectCommon.GetChildRichLabel(base.gameObject, "Anchor/Window/flower/rl1");
        if (this.mGiftFee != null)
        {
            this.mGiftFee.Active(false);
        }
        this.mGiftRemind = ObjectCommon.GetChildUILabel(base.gameObject, "Anchor/Window/flower/$l4");
        if (this.mGiftRemind != null)
        {
            this.mGiftRemind.text = string.Empty;
        }
        mL1 = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/flower/$l1");
        mL2 = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/flower/$l2");
        mL3 = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/flower/$l3");
        mBackLabel = ObjectCommon.GetChild(base.gameObject, "Anchor/Window/flower/it1/l1");
        // The number-input window and the find-friend reply both come back as events, so these
        // handlers carry those flows.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESendUseFlower, new ClientEventManager.VoidDelegate(this.SendUseFlower));
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFindFriendAns, new ClientEventManager.VoidDelegate(this.OnFindFriend));
    }

    public override void OnShow(object showParam = null)
    {
        // The item labels are shown first; the preset and gift branches below hide them again.
        setFlowerUI(true);

        if (this.mFriendTab != null)
        {
            // Opens the window on the friends tab each time.
            this.mFriendTab.pressed = true;
        }
        List<object> showArgs = GameUIManager.instance.GetShowArgs("PSF_SendFlowers") as List<object>;
        // Show args are taken off once read, so a later open without new args does not reuse them.
        GameUIManager.instance.RemoveShowArgs("PSF_SendFlowers");
        // Only the first six entries are copied as strings; entries that are not strings, such as
        // the item sheet at index 6, become null here and are read from showArgs directly.
        int nCount = 6;
        string[] args = new string[nCount];
        if (showArgs != null)
        {
            for (int i = 0; i < showArgs.Count && i < nCount; i++)
            {
                if (showArgs[i] == null)
                {
                    continue;
                }
                args[i] = showArgs[i] as string;
            }
        }


        // TryParse writes its out field even when it fails, so a non-numeric args[0] (such as the
        // gift type text) leaves mFlowerSlot at 0; mFlowerNum is then not parsed, because && stops
        // early.
        if (showArgs != null && showArgs.Count > 1 && ushort.TryParse(args[0], out this.mFlowerSlot) && int.TryParse(args[1], out this.mFlowerNum))
        {
            this.SetFlowerItem();
            return;
        }
        // A flower location stored in FlowerManager beforehand is used next; OnClose clears it.
        if (FlowerManager.Instance.FlowerInvLoc != null)
        {
            setFlowerUI(false);
            this.FillFlower();
            return;
        }
        // Gift layout: type, goods id, quantity, unit price, shop type, price image text, item
        // sheet, nine entries in all.
        if (showArgs != null && showArgs.Count == 9 && args[0] == Common.BuyType.Gift.ToString())
        {
            try
            {
                // Convert turns a null string into 0 and throws on malformed text; the catch logs
                // it and the window stays open with whatever fields were set so far.
                setFlowerUI(false);

                this.mSendType = args[0];
                this.mGoodsId = Convert.ToInt32(args[1]);
                this.mQuantity = Convert.ToUInt32(args[2]);
                int price = Convert.ToInt32(args[3]);
                this.mShopType = Convert.ToInt32(args[4]);
                this.mPriceImg = args[5];
                this.mGoodsSheet = showArgs[6] as T3Sheets.ItemSheet;

                SetGiftInfo(price, this.mGoodsSheet, this.mQuantity, mPriceImg);
            }
            catch (System.Exception ExceptionMsg)
            {
                UnityEngine.Debug.LogError("Convert gift info error!!tell Alex! " + ExceptionMsg.ToString());
            }
            
            return;
        }

    }

    public override void OnClose()
    {
        // Clears the FlowerManager preset so the next open does not pick up a stale location.
        FlowerManager.Instance.FlowerInvLoc = null;
        FlowerManager.Instance.FlowerNumber = 0;
        this.ClearData();
    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFindFriendAns, new ClientEventManager.VoidDelegate(this.OnFindFriend));
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESendUseFlower, new ClientEventManager.VoidDelegate(this.SendUseFlower));
    }

    private void OnCloseBtnClick()
    {
        GameUIManager.instance.ShowWindow("PSF_SendFlowers", false);
        this.ClearData();
    }

    /// <summary>
    /// Clears every existing row, then adds one row for each online friend in the friend manager's
    /// list.
    /// </summary>
    private void OnFriendTabClick()
    {
        if (this.mOnlineFriendItemList != null)
        {
            for (int i = 0, imax = mOnlineFriendItemList.Count; i < imax; ++i)
            {
                if (this.mOnlineFriendItemList[i] != null)
                {
                    this.mOnlineFriendItemList[i].ClearItem();
                }
            }
           
        }

        FriendInfo item = null;
        List<FriendInfo> list = FriendManager.GetInstance().mFriendList;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            item = list[i];
            if (item != null && item.isOnline == true)
            {
                this.AddFriendItem(item, true);
            }
        }
    }

    private void OnFindTabClick()
    {
    }

    /// <summary>
    /// Acts on whichever tab's panel is active. On the friends tab, only the first checked row is
    /// sent to. If no row is checked, a message appears and the window stays open. If neither panel
    /// is active, nothing happens.
    /// </summary>
    private void OnGiveBtnClick()
    {
        if (mFriendTab != null && mFriendTab.relateObject != null && this.mFriendTab.relateObject.activeSelf)
        {
            bool hasSelect = false;
            if (this.mOnlineFriendItemList != null)
            {
                UIFriendPanel.UIApproveItem item = null;
                for (int i = 0, imax = mOnlineFriendItemList.Count; i < imax; ++i)
                {
                    item = mOnlineFriendItemList[i];
                    if (item != null && item.uiCheckBox != null && item.uiCheckBox.isChecked)
                    {
                        hasSelect = true;
                        // A true result means the gift path handled it, so no flower message
                        // follows.
                        if (OnGiftSend(mGoodsId, mQuantity, FriendManager.FullIdToShortId(item.fullId), mShopType))
                        {
                            break;
                        }
                        FlowerManager.GetInstance().SendGiveFlowerMsg(mFlowerSlot, (short)mFlowerNum, FriendManager.FullIdToShortId(item.fullId));
                        break;
                    }
                }
            }

            if (!hasSelect)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("must_select_friend"));
                return;
            }

        }
        else if (mFindTab != null && mFindTab.relateObject != null && this.mFindTab.relateObject.activeSelf)
        {
            // The search tab uses the stored role ID, cast to uint for the gift path and kept at
            // full width for the flower message.
            if (!OnGiftSend(mGoodsId, mQuantity, (uint)mFindReceiverShortId, mShopType))
            {
                FlowerManager.GetInstance().SendGiveFlowerMsg(mFlowerSlot, (short)mFlowerNum, mFindReceiverShortId);
            }
        }
        else
        {
            return;
        }

        GameUIManager.instance.ShowWindow("PSF_SendFlowers", false);
        ClearData();
    }

    /// <summary>
    /// The input text must parse as an unsigned 64-bit role ID; otherwise a format-error message is
    /// shown and no request is made.
    /// </summary>
    private void OnFindClick()
    {
        ulong roleID = 0;
        if (mFindInputLabel != null && ulong.TryParse(mFindInputLabel.text, out roleID))
        {
            T3MsgHandle.MsgFriend.FindFriend(roleID);
        }
        else
        {
            MessageCodeMgr.GetInstance().ShowMessage("FRIEND_FIND_FORMAT_ERROR");
        }
    }

    private void OnPutIntoFlowerClick(UIGameItemEx2 current)
    {
        PlayerInvManager.CItemFilterParam param = PlayerInvManager.Instance.GetFormulaFilterParam(TItemSelectType.Flower);
        List<TInvLocation> list = Singleton<PlayerInvManager>.GetInstance().GetSortedList(param, TItemAssemble.enBag, null);
        // With no flowers in the bag, a confirm dialog is offered whose accept action opens the
        // mall.
        if (list == null || list.Count <= 0)
        {
            AffrimManager.Instance.ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("FlowerNotEnough"), new VoidDelegate(this.OnFlowerBuy), null);
        }
        else
        {
            Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, list, new ItemSelectManager.HandleItemOneSelected(this.OnFlowerSelected), 1, true);
        }
    }

    /// <summary>
    /// Starts the count step: the number-input window gets GESendUseFlower as its event id, which
    /// is the event SendUseFlower listens for, and the quantity held in the slot as its maximum.
    /// </summary>
    private void OnFlowerSelected(TInvLocation firstSelectd)
    {
        if (firstSelectd == null)
        {
            return;
        }
        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(firstSelectd);
        if (item == null)
        {
            return;
        }

        FlowerManager.Instance.IsGiveFriend = false;

        ConsignNBInputPanel.ItemNBInputParam param = new ConsignNBInputPanel.ItemNBInputParam();
        param.mEventId = GameEventID.GESendUseFlower;
        param.mMaxCount = item.GetQuantity();
        param.mInvLoc = firstSelectd;
        GameUIManager.instance.ShowWindow("PIN_InputNum", true, param);
    }

    /// <summary>
    /// Expects exactly two parameters: the chosen count at index 0 and the inventory location at
    /// index 1. IsGiveFriend is set back to true before any check, so it is restored even when the
    /// event is rejected.
    /// </summary>
    private void SendUseFlower(ClientEvent eve)
    {
        FlowerManager.Instance.IsGiveFriend = true;

        if (eve == null || eve.GetParametersCout() != 2)
        {
            return;
        }
        TInvLocation flower = null;
        int id = 0;
        eve.GetParameterInt32(ref id, 0);
        eve.GetParameter<TInvLocation>(ref flower, 1);
        // A count of zero or less, or no location, leaves the current choice unchanged.
        if (flower == null || id <= 0)
        {
            return;
        }
        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(flower);
        if (item == null || item.GetSheet() == null)
        {
            return;
        }
        if (this.currentItem != null)
        {
            mFlowerSlot = (ushort)flower.Slot;
            mFlowerNum = id;
            this.currentItem.SetSheet(item.GetSheet(), id, false);
        }
    }

    private void OnFlowerBuy()
    {
        GameUIManager.instance.ShowWindow("PMl_Mall", true);
        SuperTradeManager.Instance.SetShopType(Common.TShopType.ShopBegin);
    }

    /// <summary>
    /// Answers that arrive while the panel is inactive are dropped. Otherwise the found role
    /// becomes the search tab's receiver and its row is shown.
    /// </summary>
    private void OnFindFriend(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        FriendInfo fdInfo = eve.GetParameter<FriendInfo>(0);
        mFindReceiverShortId = fdInfo.roleID;

        if (mFindPlayerItem != null)
        {
            ObjectCommon.SetObjActive(mFindPlayerItem.parentObj, true);
            mFindPlayerItem.SetValue(fdInfo, false);
        }
    }

    /// <summary>
    /// Looks up the bag slot in mFlowerSlot and shows its item with mFlowerNum as the count; an
    /// empty slot leaves the widget unchanged.
    /// </summary>
    private void SetFlowerItem()
    {
        GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, (int)mFlowerSlot);
        if (item != null && item.GetSheet() != null)
        {
            this.currentItem.SetSheet(item.GetSheet(), mFlowerNum, false);
        }
    }

    /// <summary>
    /// Needs FlowerManager.FlowerInvLoc to be set; OnShow calls this only after checking it.
    /// </summary>
    private void FillFlower()
    {
        mFlowerSlot = (ushort)FlowerManager.Instance.FlowerInvLoc.Slot;
        mFlowerNum = FlowerManager.Instance.FlowerNumber;
        this.SetFlowerItem();
    }

    /// <summary>
    /// Resets the item and gift fields to their start values and empties and hides the fee labels.
    /// </summary>
    private void ClearData()
    {
        this.mFlowerNum = 0;
        this.mFlowerSlot = (ushort)DBNodeCount.INVENTORY_BAG__COUNT;
        this.mSendType = string.Empty;
        this.mGoodsId = 0;
        this.mQuantity = 0;
        this.mShopType = 0;
        this.mPriceImg = string.Empty;
        
        if (this.mGiftFee != null)
        {
            this.mGiftFee.text = string.Empty;
            this.mGiftFee.Active(false);
        }
        if (this.mGiftRemind != null)
        {
            this.mGiftRemind.text = string.Empty;
        }
    }

    /// <summary>
    /// An inactive row is reused first; only when none is free is the prefab cloned under the grid
    /// and added to the list. Each row's checkbox is set up as a radio box rooted at the grid, so
    /// it works as a single choice.
    /// </summary>
    private void AddFriendItem(FriendInfo info, bool isReposition = true)
    {
        if (this.mFriendGrid == null || info == null || this.mOnlineFriendItemList == null)
        {
            return;
        }
        UIFriendPanel.UIApproveItem item = null;
        bool hasEmpty = false;
        for (int i = 0, imax = mOnlineFriendItemList.Count; i < imax; ++i)
        {
            item = mOnlineFriendItemList[i];
            if (item != null && item.parentObj != null && !item.parentObj.activeSelf)
            {
                hasEmpty = true;
                item.SetValue(info, true);
                item.SetCheckBoxRoot(mFriendGrid.gameObject, ExUICheckbox.CheckboxType.Type_Radiobox, false);

                if (isReposition)
                {
                    mFriendGrid.Reposition();
                }
                break;
            }
        }

        if (!hasEmpty)
        {
            if (mFriendPrefab != null)
            {
                mCacheObj = NGUITools.AddChild(mFriendGrid.gameObject, mFriendPrefab);
                if (mCacheObj != null)
                {
                    item = new UIFriendPanel.UIApproveItem();
                    item.InitItem(mCacheObj);
                    item.SetValue(info, true);
                    item.SetCheckBoxRoot(mFriendGrid.gameObject, ExUICheckbox.CheckboxType.Type_Radiobox, false);
                    // New rows start unchecked, so sending needs an explicit choice.
                    item.uiCheckBox.isChecked = false;

                    mOnlineFriendItemList.Add(item);
                    if (isReposition)
                    {
                        mFriendGrid.Reposition();
                    }
                }
            }    
        }
    }

    private void SetGiftInfo(int price, T3Sheets.ItemSheet giftSheets, uint quantity, string priceImg)
    {
        if (this.mGiftFee != null)
        {
            this.mGiftFee.Active(true);
            // Reads unit price, image, multiply sign, quantity, then the total; price 20 with
            // quantity 3 shows 20, ×, 3 and = 60. int times uint widens to long, so the total does
            // not overflow 32 bits.
            this.mGiftFee.text = price.ToString() + priceImg + StringManagerParser.instance().GetStaticStringVal("multiplication") + quantity.ToString() + " = " + (price * quantity).ToString() + priceImg;
        }
        if (this.mGiftRemind != null)
        {
            this.mGiftRemind.text = StringManagerParser.instance().GetStaticStringVal("GiftBuy");
        }
        if (this.currentItem != null)
        {
            this.currentItem.SetSheet(giftSheets, (int)quantity, false);
        }

    }
    /// <summary>
    /// Returns true whenever the send type is Gift, even when goodsId or quantity is 0 and no
    /// message is sent; false means the caller should send flowers instead.
    /// </summary>
    private bool OnGiftSend(int goodsId, uint quantity, uint recieverId, int shopType)
    {
        if (mSendType == Common.BuyType.Gift.ToString())
        {
            if (goodsId != 0 && quantity != 0)
            {
                T3MsgHandle.MsgTrade.SendGiftBuy(goodsId, quantity, recieverId, shopType);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Shows or hides the three flower labels and the item widget's own label as one group.
    /// </summary>
    private void setFlowerUI(bool active)
    {
        if (null != mL1)
        {
            mL1.SetActive(active);
        }
        if (null != mL2)
        {
            mL2.SetActive(active);
        }
        if (null != mL3)
        {
            mL3.SetActive(active);
        }
        if (null != mBackLabel)
        {
            mBackLabel.SetActive(active);
        }
    }
}
