/*
 * Lets the player pick a gem, shows the cost and material count for raising it one level, and
 * sends single or batch compose requests. The gem grid is rebuilt on every show and on every item
 * add or remove event. A pick from the item selector goes back through a GEComposeGemSelect client
 * event to OnGemSlotComposeSelect, which stores the inventory slot and calls SetComposeItemSelect.
 * That method loads the next-level rule and refreshes the cost labels, and ShowGemCount turns both
 * compose buttons on or off. Handlers registered in Awake are removed in OnRemove.
 */
using System.Collections.Generic;
using T3MsgHandle;
using T3Sheets;
using FenteDex;
using UnityEngine;
using Common;

class GemComposePanel : TempPanelBase
{
    /// <summary>
    /// Minimum number of cells in the gem grid (one page). ShowAllGem pads with empty cells up to
    /// this count, but it adds cells beyond it when more gems exist.
    /// </summary>
    const int GemShowNumber = 16;             //一页16个

    ExUIRichLabel mLingqiCostLabel;
    ExUIRichLabel mMoneyCostLabel;

    DfnGemCompose mGemCompose;
    ItemSheet mComposeItem;

    UIIconBase mGemIcon;
    ExUIButton mComposeButton;
    ExUIButton mComposeBatchButton;
    UILabel mComposeLabel;

    ExUIListViewTest mGemViewList;

    /// <summary>
    /// Inventory slot of the picked gem, kept so that item add and remove events can read its sheet
    /// again. It is dropped in OnClose.
    /// </summary>
    GameItemSlot mCurrentGem;

    /// <summary>
    /// Both compose buttons start disabled here, and only ShowGemCount enables them, once a picked
    /// gem has enough material.
    /// </summary>
    void Awake()
    {
        mGemViewList = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv1/ExUIGrid/ExUIDragPanelContents/list_quest");

        mComposeButton = ObjectCommon.GetChildExUIButton(gameObject, "b2");
        if (mComposeButton != null)
        {
            mComposeButton.OnButtonClick = OnComposeClick;
            mComposeButton.disable = true;
        }

        mComposeBatchButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (mComposeBatchButton != null)
        {
            mComposeBatchButton.OnButtonClick = OnComposeBatchClick;
            mComposeBatchButton.disable = true;
        }

        mLingqiCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "l1");
        mMoneyCostLabel = ObjectCommon.GetChildRichLabel(gameObject, "l2");

        if (mLingqiCostLabel != null)
            mLingqiCostLabel.text = string.Empty;
        if (mMoneyCostLabel != null)
            mMoneyCostLabel.text = string.Empty;

        GameObject it1 = ObjectCommon.GetChild(gameObject, "it1");
        if(it1 != null)
        {
            mGemIcon = it1.AddComponent<PetItemIcon>();
            if(mGemIcon != null)
            {
                mGemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(it1, "ss_icon");
                mGemIcon.qualityIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(it1, "ss_class");
            }
        }

        ExUIButton it1Button = ObjectCommon.GetChildComponent<ExUIButton>(it1, "b1");
        if (it1Button != null)
        {
            it1Button.OnButtonClick = OnComposeGemClick;
        }

        mComposeLabel = ObjectCommon.GetChildUILabel(it1, "l_num");
        if (mComposeLabel != null)
            mComposeLabel.text = string.Empty;

        // Each registration is matched by a removal in OnRemove with the same event ID and method.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEComposeGemSelect, OnGemSlotComposeSelect);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, OnCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemRemove, OnCountChanged);
    }

    void OnGemSlotComposeSelect(ClientEvent eve)
    {
        int slotID = 0;
        INVENTORY.TInventory invType = INVENTORY.TInventory.enBag;

        // Parameter order matches GemCompose, which adds the inventory type first and the slot
        // number second.
        eve.GetParameter<INVENTORY.TInventory>(ref invType, 0);
        eve.GetParameterInt32(ref slotID, 1);
        INVENTORY.TInvLocation invLoc = new INVENTORY.TInvLocation();
        invLoc.Slot = slotID;
        invLoc.InvType = invType;
        // If that slot holds no item, the previous pick and its labels stay as they were.
        mCurrentGem = Singleton<PlayerInvManager>.GetInstance().GetItem(invLoc);
        if (mCurrentGem != null)
            SetComposeItemSelect(mCurrentGem.GetSheet());
    }

    /// <summary>
    /// A null sheet clears the pick and blanks the icon and all three labels. Otherwise the rule is
    /// looked up for the gem's level plus one, so a level 3 gem uses the rule keyed 4. If no rule
    /// sheet or rule is found, the icon is still updated but the cost labels, count and buttons
    /// keep their previous state.
    /// </summary>
    void SetComposeItemSelect(ItemSheet itemSheet)
    {
        if (itemSheet == null)
        {
            mComposeItem = null;
            mGemCompose = null;

            if (mGemIcon != null)
            {
                mGemIcon.ClearItem();
                mGemIcon.ClearResource();
            }
            
            if (mLingqiCostLabel != null)
                mLingqiCostLabel.text = string.Empty;
            if (mMoneyCostLabel != null)
                mMoneyCostLabel.text = string.Empty;
            if(mComposeLabel != null)
                mComposeLabel.text = string.Empty;
        }
        else
        {
            mComposeItem = itemSheet;
            if ((mGemIcon != null) || (mGemIcon.spirteIcon != null) || (mGemIcon.qualityIcon != null))
            {
                mGemIcon.FlushItemIcon(itemSheet.m_Atlas, itemSheet.m_Icon, false);
                string iconName = mGemIcon.GetQualityIconName(itemSheet.ItemClass);
                mGemIcon.FlushQualityIcon("icon_ui", iconName, false);
            }

            GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
            if (gemRuleSheet == null)
                return;

            mGemCompose = gemRuleSheet.GetGemCompose(mComposeItem.gemLevel + 1);
            if (mGemCompose == null)
                return;

            FlushLingQiAndPrice();

            ShowGemCount();
        }
    }

    void ShowGemCount()
    {
        if (mGemCompose == null)
            return;

        if (mComposeItem == null)
            return;

        // Counts gems with this sheet name in bag and equipped slots together. With materialCount
        // 5 and 3 owned, the label reads 3/5 in red and both buttons lose their click handlers.
        // With 5 or more owned it turns green and the handlers come back.
        int curCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(mComposeItem.sheetID.Name, TItemAssemble.enBagEquip);
        if(mComposeLabel != null)
        {
            mComposeLabel.text = string.Format("{0}/{1}", curCount, mGemCompose.materialCount);
            if (curCount < mGemCompose.materialCount)
            {
                mComposeLabel.color = new Color(255, 0, 0);
                if (mComposeButton != null)
                {
                    mComposeButton.disable = true;
                    mComposeButton.OnButtonClick = null;
                }

                if (mComposeBatchButton != null)
                {
                    mComposeBatchButton.disable = true;
                    mComposeBatchButton.OnButtonClick = null;
                }
            }
            else
            {
                mComposeLabel.color = new Color(0, 255, 0);

                if (mComposeButton != null)
                {
                    mComposeButton.disable = false;
                    mComposeButton.OnButtonClick = OnComposeClick;
                }

                if (mComposeBatchButton != null)
                {
                    mComposeBatchButton.disable = false;
                    mComposeBatchButton.OnButtonClick = OnComposeBatchClick;
                }
            }
        }
    }

    /// <summary>
    /// Only the lingqi label is compared with what the player owns. If entity 0 is not a
    /// UserEntity, the current amount stays 0, so any positive cost gets the TextDecrease style.
    /// The money label shows the rule's cost and money icon without checking the balance.
    /// </summary>
    void FlushLingQiAndPrice()
    {
        int curLingQi = 0;
        UserEntity etPlayer = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (etPlayer != null)
        {
            curLingQi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
        }

        if (mGemCompose == null)
            return;

        if (mLingqiCostLabel != null)
        {
            if (curLingQi >= mGemCompose.lingQi)
            {
                mLingqiCostLabel.text = string.Format("{0}{1}", mGemCompose.lingQi.ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            }
            else
            {
                mLingqiCostLabel.text = string.Format("<S=TextDecrease>{0}</S>{1}", mGemCompose.lingQi.ToString(), "<I=1,30,30>#item_1:zhenqi</I>");
            }
        }
        if (mMoneyCostLabel != null)
        {
            mMoneyCostLabel.text = string.Format("{0}{1}", mGemCompose.cost, Singleton<GemSlotManager>.Instance.GetMoneyImage(mGemCompose.moneyType));
        }
    }

    /// <summary>
    /// The icon button toggles: with no gem picked it opens the selector, otherwise it clears the
    /// current pick.
    /// </summary>
    void OnComposeGemClick()
    {
        if (mComposeItem == null)
            GemSelect();
        else
            SetComposeItemSelect(null);
    }

    /// <summary>
    /// Offers bag items that pass the EnchaseGem filter, and GemCompose receives the chosen
    /// locations.
    /// </summary>
    void GemSelect() 
    {
        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchaseGem);
        List<INVENTORY.TInvLocation> cList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, cList, GemCompose);
    }

    /// <summary>
    /// Only the first chosen location is used, and a null or empty list is ignored. The pick is
    /// raised as an event, so it is applied in OnGemSlotComposeSelect rather than here.
    /// </summary>
    void GemCompose(List<INVENTORY.TInvLocation> sLocationList)
    {
        if ((sLocationList == null) || (sLocationList.Count == 0))
            return;

        INVENTORY.TInvLocation curLoc = sLocationList[0];
        INVENTORY.TInventory invType = curLoc.InvType;
        int slotID = curLoc.Slot;

        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEComposeGemSelect);
        if (eve != null)
        {
            eve.AddParameter(invType);
            eve.AddParameter(slotID);
        }
    }

    void OnComposeClick()
    {
        if (mComposeItem == null || mGemCompose == null)
            return;

        // WantConsume gets the lingqi cost of one compose, with SendCompose as the callback, which
        // requests exactly one compose by sheet ID.
        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemCompose, mGemCompose.lingQi, SendCompose);
    }

    void SendCompose()
    {
        if (mComposeItem == null)
            return;
        MsgGem.SendGemCompose(mComposeItem.sheetID.ID, 1);
    }

    /// <summary>
    /// The batch size is the number of full material sets owned: 11 gems with materialCount 3 give
    /// 11 / 3 = 3, and three times the single lingqi cost goes to WantConsume. A materialCount of
    /// 0, or fewer gems than one set, sends nothing.
    /// </summary>
    void OnComposeBatchClick()
    {
        if (mComposeItem == null)
            return;

        int curCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(mComposeItem.sheetID.Name, TItemAssemble.enBagEquip);
        int batchCount = 0;
        if (mGemCompose != null)
        {
            if (mGemCompose.materialCount != 0)
                batchCount = curCount / mGemCompose.materialCount;
        }

        if (batchCount >= 1)
        {
            Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.GemCompose, mGemCompose.lingQi * batchCount, SendBatchCompose);
        }
    }

    /// <summary>
    /// Works out the batch size again from the counts at the time the callback runs, rather than
    /// reusing the value computed on click.
    /// </summary>
    void SendBatchCompose()
    {
        int curCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(mComposeItem.sheetID.Name, TItemAssemble.enBagEquip);
        int batchCount = 0;
        if (mGemCompose != null)
        {
            if (mGemCompose.materialCount != 0)
                batchCount = curCount / mGemCompose.materialCount;
        }
        MsgGem.SendGemCompose(mComposeItem.sheetID.ID, batchCount);
    }

    public override void OnShow(object showParam = null)
    {
        ShowAllGem();
    }

    /// <summary>
    /// Rebuilds the grid from scratch: one cell per bag gem in sorted order, then empty cells
    /// filled with null until GemShowNumber is reached. For example, 5 gems give 5 filled cells and
    /// 11 empty ones.
    /// </summary>
    void ShowAllGem()
    {
        if (mGemViewList == null)
            return;

        mGemViewList.Clear();

        PlayerInvManager.CItemFilterParam filterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.BagGem);
        var cList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag);

        int invCount = cList == null ? 0 : cList.Count;

        int i = 0;
        for (; i < invCount; ++i)
        {
            var invLoc = cList[i];

            var cell = mGemViewList.AddElmToList<GemCell>();
            if (cell != null)
            {
                cell.FillGem(invLoc);
            }
        }

        for (; i < GemShowNumber; ++i)
        {
            var cell = mGemViewList.AddElmToList<GemCell>();
            if (cell != null)
            {
                cell.FillGem(null);
            }
        }
    }

    /// <summary>
    /// Re-applying the stored slot's sheet refreshes the count, labels and button state after the
    /// inventory changes.
    /// </summary>
    void OnCountChanged(ClientEvent eve)
    {
        ShowAllGem();
        if (mCurrentGem != null)
            SetComposeItemSelect(mCurrentGem.GetSheet());
    }

    public override void OnClose()
    {
        // Only the slot reference is dropped here, so later item events no longer re-apply the
        // pick. mComposeItem and the labels keep their values.
        mCurrentGem = null;
    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEComposeGemSelect, OnGemSlotComposeSelect);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemAdd, OnCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemRemove, OnCountChanged);
    }
}
