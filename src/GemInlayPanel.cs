/*
 * Runs a gem-inlay panel with twelve equipment entries, six gem-socket widgets, a summed attribute
 * text and the player's battle score. Awake builds the widgets and registers five client-event
 * handlers, and OnRemove unregisters the same five. Inlaying happens in steps. A
 * GEEnchaseGemSelect event names an inventory slot, and the item there is held in mCurrentGemItem.
 * A confirm window then shows the cost, and on confirmation the enchase message is sent for the
 * socket that GemSlotManager marks as current. Removal uses the same confirm-then-send path,
 * starting from GEGemClick.
 */
using System.Collections.Generic;
using Common;
using INVENTORY;
using FenteDex;
using T3MsgHandle;
using T3Sheets;
using T3StringManager;
using UIItemBase;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 宝石镶嵌面板
/// 
/// </summary>
class GemInlayPanel : TempPanelBase
{
    /// <summary>
    /// Used both as the number of equipment entries created and as the range of TGemSlotType values
    /// that ShowAttribute scans, so entry index i is treated as slot type i.
    /// </summary>
    private const int EquipNumber = 12;
    /// <summary>
    /// Sizes the socket widget array; ShowAttribute separately loops over socket indexes 0 to 5 for
    /// every equipment.
    /// </summary>
    private const int GemNumber = 6;
    private UILabel mBattleScore;
    private ExUIRichLabel mAttribute;
    private ExUIListViewTest mEquipList;
    /// <summary>
    /// Filled by Awake in list order, so element i is the i-th entry created and FillInfo is called
    /// with i.
    /// </summary>
    private GemEquipItem[] mGemEquipItem = new GemEquipItem[EquipNumber];

    //宝石
    private GemItem[] mGenItem = new GemItem[GemNumber];

    /// <summary>
    /// Set by OnGemSlotEnchase and read after confirmation by OnSendGemEnchase, which nulls it once
    /// the message is sent; a newer selection before confirming replaces it.
    /// </summary>
    private GameItemSlot mCurrentGemItem; //当前正在嵌入的宝石装备缓冲区

    /// <summary>
    /// Scratch builder shared by Awake (child paths) and ShowAttribute (attribute text); each user
    /// resets Length to 0 before appending.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    private int mCurItemSeqID;

    /// <summary>
    /// 每个控件定义一个CSName
    /// </summary>
    private void Awake()
    {
        mBattleScore = ObjectCommon.GetChildUILabel(gameObject, "left/$l2");

        if (mBattleScore != null)
        {
            mBattleScore.text = string.Empty;
        }

        mAttribute = ObjectCommon.GetChildRichLabel(gameObject, "left/tips");

        if (mAttribute != null)
        {
            mAttribute.text = string.Empty;
        }

        mEquipList = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv1/ExUIGrid/ExUIDragPanelContents/list_quest");

        if (mEquipList != null)
        {
            // Creates EquipNumber entries through the list view; if the list is not found, the
            // array stays all null and later loops skip null elements.
            for (int index = 0; index < EquipNumber; ++index)
            {
                GemEquipItem item = mEquipList.AddElmToList<GemEquipItem>();
                mGemEquipItem[index] = item;
            }
        }

        for (int i = 0; i < GemNumber; i++)
        {
            mStrBuilder.Length = 0;
            // Child names are 1-based: i = 0 gives "middle/it1" and i = 5 gives "middle/it6".
            mStrBuilder.AppendFormat("middle/it{0}", i + 1);
            mGenItem[i] = ObjectCommon.AddChildComponent<GemItem>(gameObject, mStrBuilder.ToString());
        }

        // The handlers registered here must be removed in OnRemove, otherwise the event manager
        // keeps references to this panel's methods.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGemSlotChanged,
            OnGemSlotChanged);


        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEClickEquipShowGem,
            OnShowGem);

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEEnchaseGemSelect, OnGemSlotEnchase);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGemStateChange, OnStateChanged);
        //	点击“摘除” 按钮
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGemClick, OnRemoveGemClick);
    }
    #region Event

    private void OnStateChanged(ClientEvent eve)
    {
        // A state change redraws every part of the panel through RefreshAll.
        RefreshAll();
    }
    #endregion Event

    //展示任然存在 有宝石的装备标签
    void ShowEquipGemFlag()
    {
        for (int i = 0; i < mGemEquipItem.Length && i < EquipNumber; i++)
        {
            if (mGemEquipItem[i] != null)
            {
                mGemEquipItem[i].FillInfo(i);
            }
        }
    }
    /// <summary>
    /// 展示宝石
    /// </summary>
    private void ShowEquipGem(int gemSlotType)
    {
        // The event's int is cast straight to the slot type, so RefreshAll's ShowEquipGem(0) shows
        // the sockets of the first equipment.
        TGemSlotType type = (TGemSlotType)gemSlotType;

        for (byte index = 0; index < mGenItem.Length; ++index)
        {
            if (mGenItem[index] != null)
            {
                GemSlot slot = Singleton<GemSlotManager>.Instance.GetGemSlot(type, index);

                // A socket unknown to the manager is drawn as disabled and unlockable with sheet
                // 0, so its widget shows the lock sprite.
                if (slot == null)
                {
                    mGenItem[index].FillGem(type, index, false, true, 0);
                }
                else
                {
                    mGenItem[index].FillGem(slot.GetGemSlotType(), slot.GetIndex(), slot.GetEnable(), slot.GetUnLockable(),
                        slot.GetSheetID());
                }
            }
        }
    }

    //展示人物信息
    private void ShowBattleScore()
    {
        if (mBattleScore == null)
        {
            return;
        }

        // Entity 0 is read as the player; if it is missing or not a UserEntity the label keeps its
        // previous text.
        UserEntity userEnity = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;

        if (userEnity == null)
        {
            return;
        }

        mBattleScore.text = userEnity.GetBatScoreStr();
    }

    /// <summary>
    ///  展示总属性信息
    /// </summary>
    private void ShowAttribute()
    {
        // Ten buckets indexed by gem type value; the zeroing loop repeats what the new array
        // already holds.
        uint[] attributeArry = new uint[10];

        for (int i = 0; i < 10; ++i)
        {
            attributeArry[i] = 0;
        }

        // Sums over every equipment type 0 to 11 and socket 0 to 5, not only the equipment
        // currently shown.
        for (int i = 0; i < EquipNumber; ++i)
        {
            TGemSlotType équipType = (TGemSlotType) i;

            for (byte index = 0; index < 6; ++index)
            {
                GemSlot gemSlot = Singleton<GemSlotManager>.Instance.GetGemSlot((TGemSlotType) i, index);

                if (gemSlot == null)
                {
                    continue;
                }

                uint sheetId = gemSlot.GetSheetID();

                ItemSheet itemSheet = Singleton<SheetManager>.Instance.GetItemSheet(sheetId);

                if (itemSheet == null)
                {
                    continue;
                }

                if (itemSheet.m_ItemType != TItemType.Gem)
                {
                    continue;
                }

                // Gem types 10 and above have no bucket and are skipped to stay inside the array.
                if ((byte) itemSheet.gemType >= 10)
                {
                    continue;
                }

                // Example: two sockets holding type-2 gems with values 15 and 20 leave
                // attributeArry[2] at 35.
                attributeArry[(byte) itemSheet.gemType] += (uint) itemSheet.gemValue;
            }
        }

        mStrBuilder.Length = 0;

        // Label i describes bucket i; the loop stops at the shorter list, and null labels or zero
        // sums add no line.
        List<string> atrText = Singleton<GemSlotManager>.Instance.GetGemAttributeText();

        for (int i = 0; i < attributeArry.Length && i < atrText.Count; ++i)
        {
            if (atrText[i] == null)
            {
                continue;
            }

            if (attributeArry[i] <= 0)
            {
                continue;;
            }

            // Each line is the label, a space, the "JiaHao" static string, then the sum, ended
            // with a newline.
            mStrBuilder.AppendFormat("{0} {1}{2}\n", atrText[i], StringManagerParser.instance().GetStaticStringVal("JiaHao"), attributeArry[i]);
        }

        if (mAttribute != null)
        {
            mAttribute.text = mStrBuilder.ToString();
        }
    }

    //显示当前装备上镶嵌的宝石
    private void OnShowGem(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        // Starts at EquipNumber; whatever GetParameterInt32 writes from parameter 0 selects the
        // equipment whose sockets are drawn.
        int slotNum = EquipNumber;

        eve.GetParameterInt32(ref slotNum, 0);

        //展示所有宝石插槽
        ShowEquipGem(slotNum);
    }

    //刷新宝石插槽
    private void OnGemSlotChanged(ClientEvent eve)
    {
        //最基本的信息，索引id  
        Common.TGemSlotType slotType = TGemSlotType.GemSlotNum;
        byte index = 128;
        bool sloteEnabel = false;
        uint sheetId = 0;
        bool unLockable = false;

        // Parameters are read by position (0 slot type, 1 socket index, 2 enabled, 3 unlockable, 4
        // sheet id), so the sender must add them in this order.
        eve.GetParameter<TGemSlotType>(ref slotType, 0);
        eve.GetParameterByte(ref index, 1);
        eve.GetParameterBool(ref sloteEnabel, 2);
        eve.GetParameterBool(ref unLockable, 3);
        eve.GetParameterUInt32(ref sheetId, 4);

        //刷新装备信息
        RefreshEquip((int)slotType);

        //刷新宝石信息 
        RefreshGem(slotType, index, sloteEnabel, unLockable, sheetId);

        // Totals and score are recomputed after every socket change because any socket on any
        // equipment feeds them.
        ShowAttribute();
        ShowBattleScore();
    }

    //刷新一个装备上的全部宝石
    private void RefreshEquip(int index)
    {
        // Indexes past the end of the array are ignored.
        if (mGemEquipItem == null || index >= mGemEquipItem.Length)
        {
            return;
        }

        if (mGemEquipItem[index] != null)
        {
            mGemEquipItem[index].FillInfo(index);
        }
    }

    //刷新一个装备上的一个宝石   slotType 装备的 孔洞位
    private void RefreshGem(TGemSlotType slotType, byte index, bool slotEnable, bool unLockable, uint sheetId)
    {
        for (int i = 0; i < mGenItem.Length; i++)
        {
            if (mGenItem[i] == null)
            {
                continue;
            }

            // Only a widget currently showing that equipment and socket matches; if another
            // equipment is on display, no socket widget changes.
            if (mGenItem[i].GetGemSlotType() != slotType || mGenItem[i].GetGemIndex() != index)
            {
                continue;
            }

            mGenItem[i].FillGem(slotType, index, slotEnable, unLockable, sheetId);

            break;
        }
    }

    private void OnGemSlotEnchase(ClientEvent eve)
    {
        int seqid = 0;

        TInventory invType = TInventory.enBag;

        // Parameter 0 is the inventory type and parameter 1 the slot, in the order
        // GemItem.GemInlay adds them.
        eve.GetParameter<INVENTORY.TInventory>(ref invType, 0);

        eve.GetParameterInt32(ref seqid, 1);

        TInvLocation invLoc = new TInvLocation();

        invLoc.Slot = seqid;

        invLoc.InvType = invType;

        mCurrentGemItem = Singleton<PlayerInvManager>.GetInstance().GetItem(invLoc);

        OnGemInlay();
    }

    // 宝石镶嵌
    private void OnGemInlay()
    {
        // Empty or non-gem selections stop here and leave mCurrentGemItem set until the next
        // selection.
        if (mCurrentGemItem == null || mCurrentGemItem.GetSheet() == null || mCurrentGemItem.GetSheet().m_ItemType != TItemType.Gem)
        {
            return;
        }

        GemRuleSheet sheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();

        if (sheet == null)
        {
            return;
        }

        // The cost row is chosen by the selected gem's level.
        DfnGemEnchase dfnGemEnchase = sheet.GetDfnGemEnchase(mCurrentGemItem.GetSheet().gemLevel);

        if (dfnGemEnchase == null)
        {
            return;
        }

        // Format arguments in order: colored gem name, cost, money icon, lingQi amount and an
        // inline icon markup.
        Singleton<AffrimManager>.GetInstance().WarningWords = string.Format(StringManagerParser.instance().GetStaticStringVal("GemExcavate_ClueOnInfo"),
            mCurrentGemItem.GetSheet().GetNameWithColor(), dfnGemEnchase.cost,
            Singleton<GemSlotManager>.Instance.GetMoneyImage(dfnGemEnchase.moneyType), dfnGemEnchase.lingQi,
            "<I=1,30,30>#item_1:zhenqi</I>");

        // The confirm window is shared, so this assignment replaces any earlier callback and
        // decides what confirmation does.
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnSendGemEnchase;

        GameUIManager.instance.ShowWindow("PAF_Affirm", true, null, null);
    }

    private void OnSendGemEnchase()
    {
        if (mCurrentGemItem == null)
        {
            return;
        }

        // The target socket comes from GemSlotManager's current selection, which
        // GemItem.OnEnchaseClick set when the empty socket was clicked.
        byte slotType = Singleton<GemSlotManager>.Instance.GetCurGemSlotType();
        byte index = Singleton<GemSlotManager>.Instance.GetCurGemIndex();

        MsgGem.SendGemEnchase(slotType, index, mCurrentGemItem.GetSheet().sheetID.ID);

        // Cleared so a repeated confirmation without a new selection sends nothing.
        mCurrentGemItem = null;
    }

    private void RefreshAll()
    {
        // Equipment entries, attribute totals, battle score, then the first equipment's sockets.
        ShowEquipGemFlag();
        ShowAttribute();
        ShowBattleScore();
        ShowEquipGem(0);
    }

    #region 宝石拆卸

    private void OnRemoveGemClick(ClientEvent eve)
    {
        // The gem to remove is the one GemItem stored through SetCurGemInfo before it opened the
        // gem tooltip.
        ItemSheet itemSheet = Singleton<GemSlotManager>.Instance.GetCurGemItemSheet();

        if (itemSheet == null)
        {
            return;
        }

        GemRuleSheet sheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();

        if (sheet == null)
        {
            return;
        }

        DfnGemRemove dfnGemRemove = sheet.GetDfnGemRemove(itemSheet.gemLevel);

        if (dfnGemRemove == null)
        {
            return;
        }

        Singleton<AffrimManager>.GetInstance().WarningWords = string.Format(StringManagerParser.instance().GetStaticStringVal("GemRemove_ClueOnInfo"),
            itemSheet.GetNameWithColor(), dfnGemRemove.cost,
            Singleton<GemSlotManager>.Instance.GetMoneyImage(dfnGemRemove.moneyType), dfnGemRemove.lingQi,
            "<I=1,30,30>#item_1:zhenqi</I>");

        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRemoveGem;

        GameUIManager.instance.ShowWindow("PAF_Affirm", true, null, null);
    }

    private void OnRemoveGem()
    {
        // Clears the confirm window's text and callback before sending, so this removal callback
        // cannot be run again from that window.
        Singleton<AffrimManager>.GetInstance().WarningWords = string.Empty;

        Singleton<AffrimManager>.GetInstance().OnAffirmed = null;

        byte slotType = Singleton<GemSlotManager>.Instance.GetCurGemSlotType();
        byte index = Singleton<GemSlotManager>.Instance.GetCurGemIndex();

        MsgGem.SendGemRemove(slotType, index);
    }

    #endregion

    #region overrides

    public override void OnShow(object showParam = null)
    {
        // Presses the first equipment tab on every show, matching the first equipment's sockets
        // that RefreshAll draws.
        if (mGemEquipItem != null && mGemEquipItem.Length > 0 && mGemEquipItem[0] != null)
        {
            mGemEquipItem[0].tab.pressed = true;
        }

        // Until GemSlotManager reports mInited, showing the panel draws no slot data.
        if (!Singleton<GemSlotManager>.GetInstance().mInited)
        {
            return;
        }

        RefreshAll();
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Drops widget references and callbacks; after this the panel's widgets and handlers are no
    /// longer usable.
    /// </summary>
    public override void OnRemove()
    {
        mBattleScore = null;
        mAttribute = null;

        if (mEquipList != null)
        {
            mEquipList.Clear();

            mEquipList = null;
        }

        for (int i = 0; i < mGemEquipItem.Length; ++i)
        {
            if (mGemEquipItem[i] != null)
            {
                mGemEquipItem[i].Clear();
            }
        }

        for (int i = 0; i < mGenItem.Length; ++i)
        {
            if (mGenItem[i] != null)
            {
                mGenItem[i].Clear();
            }
        }

        mStrBuilder.Length = 0;

        if (mCurrentGemItem != null)
        {
            mCurrentGemItem.Clear();

            mCurrentGemItem = null;
        }

        // Mirrors the registrations made in Awake, one removal per event.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGemSlotChanged,
            OnGemSlotChanged);
        
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEClickEquipShowGem,
            OnShowGem);
        
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEEnchaseGemSelect, OnGemSlotEnchase);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGemStateChange, OnStateChanged);
        //点击“摘除” 按钮
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGemClick, OnRemoveGemClick);
        
    }

    #endregion
}
