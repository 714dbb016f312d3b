/*
 * Drives one gem-socket widget, whose click action depends on the state last passed to FillGem. A
 * locked socket starts an unlock: earlier sockets are checked, the material cost is confirmed if
 * one is defined, and the unlock message is sent. An open empty socket records itself in
 * GemSlotManager and opens an item selector, and the chosen item is raised as GEEnchaseGemSelect
 * for the panel. A socket holding a gem records itself and the gem, then opens a tooltip with a
 * remove button. Clear drops the button callback and icon resources.
 */
using System.Collections.Generic;
using Common;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UIItemBase;
using UnityEngine;

/// <summary>
/// 镶嵌宝石栏的选择
/// </summary>
public class GemItem : MonoBehaviour
{
    private ExUIButton mButton;

    private UISlicedSprite mLockSprite;

    private UIIconBase mGemIcon;

    private TGemSlotType mGemSlotType;

    private byte mIndex;

    /// <summary>
    /// False means the socket is locked; OnClick checks it before anything else.
    /// </summary>
    private bool mEnable;
    private uint mSheetID;
    /// <summary>
    /// Set only for open sockets; the locked branch of FillGem leaves it as it was, and OnClick
    /// reads it only when mEnable is true.
    /// </summary>
    private ItemSheet mItemSheet;

    private UILabel mGemName;
    private GameObject mIconTextObj;

    #region Event

    //确认开孔
    private void OnCutSlot()
    {
        // Resets the shared confirm window, then sends the unlock with the slot type narrowed to a
        // byte.
        AffrimManager.GetInstance().WarningWords = string.Empty;

        AffrimManager.GetInstance().OnAffirmed = null;

        T3MsgHandle.MsgGem.SendGemUnlock((byte) mGemSlotType, mIndex);
    }

    private void OnClick()
    {
        if (!mEnable)
        {
            //开启孔洞 
            OnCutSlotClick();

            return;
        }
        // An open socket with no gem sheet counts as empty and goes to selection.
        if (mItemSheet == null || mItemSheet.m_ItemType != Common.TItemType.Gem)
        {
            //镶嵌
            OnEnchaseClick();
            return;
        }
        Singleton<GemSlotManager>.Instance.SetCurGemInfo(mGemSlotType, mIndex, mItemSheet);
        // SetCurGemInfo runs first so the panel's remove handler knows which socket and gem the
        // tooltip refers to.
        string strTooltips = mItemSheet.GetTooltip(ItemToolTipCSS.GetInstance().GetBagTPCSS(), true);
        string[] btnRes = new string[] {"RemoveGem"};

        UIToolTipManagerEx.CTipBtnCSS toolTipCSS =
            UIToolTipManagerEx.GetInstance().GetConsumeBtnCSS(btnRes);
        UIToolTipManagerEx.GetInstance().OpenToolTip(strTooltips, (toolTipCSS), null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    private void OnCutSlotClick()
    {
        // Sockets must open in order: clicking socket 3 checks sockets 0, 1 and 2, and any closed
        // one shows GEM_FRONTLOCK and stops.
        for (byte i = 0; i < mIndex; ++i)
        {
            bool bEnable = Singleton<GemSlotManager>.Instance.GemSlotEnable(mGemSlotType, i);

            if (!bEnable)
            {
                MessageCodeMgr.GetInstance().ShowMessage("GEM_FRONTLOCK");

                return;
            }
        }

        GemRuleSheet sheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();

        if (sheet == null)
        {
            return;
        }

        // Excavate rows are 1-based, so socket index 2 uses row 3.
        DfnGemExcavate dfnGemExcavate = sheet.GetDfnGemExcavate(mIndex + 1);

        if (dfnGemExcavate == null)
        {
            return;
        }

        // When the row's material resolves to no item sheet, the unlock is sent at once without a
        // confirm window.
        ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(dfnGemExcavate.strMaterial);

        if (itemSheet == null)
        {
            OnCutSlot();
        }
        else
        {
            AffrimManager.GetInstance().WarningWords = string.Format(
                StringManagerParser.instance().GetStaticStringVal("GemExcavate_ClueOn"), dfnGemExcavate.count,
                itemSheet.GetNameWithColor());

            AffrimManager.GetInstance().OnAffirmed = OnCutSlot;

            GameUIManager.instance.ShowWindow("PAF_Affirm", true, null, null);
        }
    }

    private void OnEnchaseClick()
    {
        // A null sheet marks the socket as the empty target; the panel's OnSendGemEnchase reads
        // its slot type and index from GemSlotManager.
        Singleton<GemSlotManager>.Instance.SetCurGemInfo(mGemSlotType, mIndex, null);

        GemSelect();
    }

    //选择镶嵌宝石
    private void GemSelect()
    {
        PlayerInvManager.CItemFilterParam filterParam =
            Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchaseGem);

        List<INVENTORY.TInvLocation> listItem =
            Singleton<PlayerInvManager>.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag, null);

        // The selector lists bag items passing the EnchaseGem filter; the argument 1 goes with
        // GemInlay receiving one first selection.
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, listItem,
            GemInlay, 1, true);
    }

    private void GemInlay(INVENTORY.TInvLocation firstSelectd)
    {
        if (firstSelectd == null)
        {
            return;
        }

        INVENTORY.TInventory containerID = firstSelectd.InvType;

        int seqID = firstSelectd.Slot;

        ClientEvent ev = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEEnchaseGemSelect);

        if (ev != null)
        {
            // Parameter order must match OnGemSlotEnchase: inventory type first, slot second.
            ev.AddParameter(containerID);
            ev.AddParameter(seqID);
        }
    }

    #endregion Event

    /// <summary>
    /// 每个控件定义一个CSName
    /// </summary>
    private void Awake()
    {
        mButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");

        if (mButton != null)
        {
            mButton.OnButtonClick = OnClick;
        }

        mLockSprite = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, "ss_suo");

        // The icon component is added on this object, with its item and quality sprites added as
        // children.
        mGemIcon = gameObject.AddComponent<UIIconBase>();

        if (mGemIcon != null)
        {
            mGemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(gameObject, "ss_icon");

            mGemIcon.qualityIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(gameObject, "ss_class");
        }
        mIconTextObj = ObjectCommon.GetChild(gameObject, "l_tips");

        mGemName = ObjectCommon.GetChildUILabel(gameObject, "$l1");
        
        if (mGemName != null)
        {
            mGemName.text = string.Empty;
        }
    }

    /// <summary>
    /// 装备一个宝石
    /// </summary>
    public void FillGem(TGemSlotType gemSlotType, byte index, bool enable, bool unLockable, uint sheetID)
    {
        mGemSlotType = gemSlotType;

        mIndex = index;

        mEnable = enable;

        if (mGemIcon != null)
        {
            // Cleared on every fill so a locked or empty socket never shows a previous gem.
            mGemIcon.ClearItem();
        }

        if (!mEnable)
        {
            if (mLockSprite != null)
            {
                mLockSprite.gameObject.SetActive(true);
            }

            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(false);
            }

            if (mGemName != null)
            {
                mGemName.text =  string.Empty;
            }

            mSheetID = 0;

            return;
        }

        if (mLockSprite != null)
        {
            mLockSprite.gameObject.SetActive(false);
        }

        mSheetID = sheetID;

        mItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mSheetID);

        // Open but empty socket: name blank and hint text shown.
        if (mItemSheet == null || mItemSheet.m_ItemType != TItemType.Gem)
        {
            if (mGemName != null)
            {
                mGemName.text = string.Empty;
            }
            
            if (mIconTextObj != null)
            {
                mIconTextObj.SetActive(true);
            }
            
            return;
        }

        if (mIconTextObj != null)
        {
            mIconTextObj.SetActive(false);
        }
        
        if (mGemIcon == null || mGemIcon.spirteIcon == null || mGemIcon.qualityIcon == null)
        {
            return;
        }

        mGemIcon.FlushItemIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon, false);

        // The quality frame is picked by item class from the "icon_ui" atlas.
        string iconBgName = mGemIcon.GetQualityIconName(mItemSheet.ItemClass);

        mGemIcon.FlushQualityIcon("icon_ui", iconBgName, false);
        
        if (mGemName != null)
        {
            mGemName.text = mItemSheet.m_Name;
        }
    }

    public TGemSlotType GetGemSlotType()
    {
        return mGemSlotType;
    }

    public byte GetGemIndex()
    {
        return mIndex;
    }

    public ItemSheet GetItemSheet()
    {
        return mItemSheet;
    }

    public void Clear()
    {
        if (mButton != null)
        {
            mButton.OnButtonClick = null;

            mButton = null;
        }

        mLockSprite = null;

        if (mGemIcon != null)
        {
            mGemIcon.ClearItem();

            mGemIcon.ClearResource();
        }

        mIconTextObj = null;

        mItemSheet = null;
    }
}
