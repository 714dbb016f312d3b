/*
 * Shows the first entry of the suggested location list taken from the window's show arguments, as
 * an item widget plus its battle score. The equip button asks for that item to be equipped. Equip
 * and unequip events then drop the entry that moved and show the next one, closing the window when
 * none are left. Event handlers are added in Awake and removed in OnRemove, and the list is
 * emptied on close.
 */
using System.Collections.Generic;
using FenteDex;
using UnityEngine;
using Common;

class UIEquipSuggestionPanel : GameUIPanelBase
{
    private UIGameItemEx2   mUIItem;
    private UILabel         mLabel;
    INVENTORY.TInvLocation tInvLocation = new INVENTORY.TInvLocation();
    List<INVENTORY.TInvLocation> mItemList;
    /// <summary>
    /// b1 closes and b2 equips; it1 gets an item widget whose click shows the bag tooltip, and rl1
    /// holds the battle score text.
    /// </summary>
    void Awake()
    {
        var window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        var b1 = ObjectCommon.GetChild(window, "b1", false);
        if (null != b1)
        {
            var ev = UIEventListener.Get(b1);
            if (null != ev)
            {
                ev.onClick = OnBtnCloseClick;
            }
        }
        b1 = ObjectCommon.GetChild(window, "b2", false);
        if (null != b1)
        {
            var ev = UIEventListener.Get(b1);
            if (null != ev)
            {
                ev.onClick = OnBtnEquipClick;
            }
        }
        var it = ObjectCommon.GetChild(window, "it1", false);
        if (null != it)
        {
            mUIItem = it.AddComponent<UIGameItemEx2>();
            if (null != mUIItem)
            {
                mUIItem.SetOnClicked(OnBagItemClicked);
            }
        }
        b1 = ObjectCommon.GetDirectChild(window, "rl1");
        if (null != b1)
        {
            mLabel = b1.GetComponent<UILabel>();
            if (null != mLabel)
            {
                mLabel.text = string.Empty;
            }
        }
        // 监听物品装备状态改变
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemUnEquip, OnItemSwap);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEquip, OnItemSwap);
        // A dungeon state change only refreshes the item widget.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIDungeonStatChanged, OnFlush);
    }

    /// <summary>
    /// Removes the same three handlers that Awake added and detaches the item click callback, so
    /// events after removal no longer reach this panel.
    /// </summary>
    public override void OnRemove()
    {
        // 移除物品状态改变监听
        if (null != mUIItem)
        {
            mUIItem.SetOnClicked(null);
        }
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemUnEquip, OnItemSwap);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEquip, OnItemSwap);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIDungeonStatChanged, OnFlush);
    }

    public override void OnShow(object showParam = null)
    {
        // 得到当前需要推送的装备inv
        mItemList = GameUIManager.instance.GetShowArgs("PES_EquipSuggestion") as List<INVENTORY.TInvLocation>;
        // With nothing to suggest, the window closes at once.
        if (null == mItemList || 0 == mItemList.Count)
        {
            Close();
            return;
        }
        ShowBetterEquip(mItemList[0]);
    }

    public void ShowBetterEquip(INVENTORY.TInvLocation betterItems)
    {
        if (null == mLabel)
        {
            return;
        }
        // If the location no longer holds an item, the previous score and widget stay on screen.
        GameItemSlot gis = Singleton<PlayerInvManager>.GetInstance().GetItem(betterItems);
        if (null == gis)
        {
            return;
        }
        mLabel.text = gis.GetBattleScore().ToString();
        if (null != mUIItem)
        {
            mUIItem.SetInfo(betterItems);
        }
    }

    private void OnBtnCloseClick(GameObject go)
    {
        Close();
    }

    private void Close()
    {
        GameUIManager.instance.ShowWindow("PES_EquipSuggestion", false);
    }

    public override void OnClose()
    {
        if (null != mItemList)
        {
            // With the list emptied, later equip events find no entry and are ignored until OnShow
            // reads a new list.
            mItemList.Clear();
        }
    }

    private void OnBtnEquipClick(GameObject go)
    {
        if (null == mItemList || 1 > mItemList.Count)
        {
            return;
        }
        if (null == mItemList[0])
        {
            return;
        }
        // Requests equipping of the first suggested entry by its slot; the list is updated when
        // the resulting equip event reaches OnItemSwap.
        Singleton<PlayerInvManager>.GetInstance().RequireEquipItem(mItemList[0].Slot);
    }

    private void OnFlush(ClientEvent eve)
    {
        if (null != mUIItem)
        {
            mUIItem.Flush();
        }
    }
    
    private void OnItemSwap(ClientEvent eve)
    {
        if (null == eve)
        {
            return;
        }
        ZentaRix.PBMsgItemMoveInform obj = null;
        eve.GetParameter<ZentaRix.PBMsgItemMoveInform>(ref obj, 0);
        // The move message in parameter 0 is ignored when nothing is being suggested.
        if (null == mItemList || 1 > mItemList.Count || null == obj)
        {
            return;
        }
        if (null == mItemList[0] || null == obj.src_item)
        {
            return;
        }
        // A bag-to-equipment move whose source slot is the suggested slot means that item was put
        // on. The entry is dropped and the next one is shown, or the window closes if none remain.
        if (obj.src_inv_type == ((uint)INVENTORY.TInventory.enBag) &&
            obj.dst_inv_type == ((uint)INVENTORY.TInventory.enEquipment) &&
            null != obj.src_item &&
            mItemList[0].Slot == obj.src_item.slot)
        {
            if (0 < mItemList.Count)
            {
                mItemList.RemoveAt(0);
            }
            // 如果推送的list没有物品了，则关闭
            if (0 == mItemList.Count)
            {
                Close();
                return;
            }
        }
        // An equipment-to-bag move whose destination slot is the suggested slot drops the entry
        // the same way.
        if (obj.src_inv_type == ((uint)INVENTORY.TInventory.enEquipment) &&
            obj.dst_inv_type == ((uint)INVENTORY.TInventory.enBag) &&
            null != obj.dsc_item &&
            mItemList[0].Slot == obj.dsc_item.slot)
        {
            if (0 < mItemList.Count)
            {
                mItemList.RemoveAt(0);
            }
            // 如果推送的list没有物品了，则关闭
            if (0 == mItemList.Count)
            {
                Close();
                return;
            }
        }
        // Any other move just redraws the current first entry, refreshing its score.
        ShowBetterEquip(mItemList[0]);
    }

    private void OnBagItemClicked(UIGameItemEx2 currentSelect)
    {
        if (null == currentSelect)
        {
            return;
        }
        Singleton<UIToolTipManagerEx>.GetInstance().ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType.enBag, currentSelect.GetInfo());
    }
}
