/*
 * Shows one equipment gem-slot type as a list cell: the item equipped there and up to six gem
 * sockets with their backgrounds. Init binds the child icons and the tab once. FillInfo then sets
 * the slot type and draws each socket from GemSlotManager, and ShowEquipIcon shows the first
 * equipped item whose type fits that slot, or a placeholder. Clicking the tab raises
 * GEClickEquipShowGem with the slot type as an int, and Clear releases all icons.
 */
using Common;
using T3Sheets;
using FenteDex;
using UnityEngine;

public class GemEquipItem : EXUIListItemTest
{
    /// <summary>
    /// Socket count per equipment slot. It sets the length of both icon arrays and the range of
    /// socket indices asked of GemSlotManager.
    /// </summary>
    const int GemMaxNumber = 6;

    /// <summary>
    /// Shared buffer for building child paths in Init, reset to length 0 before each path.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    TGemSlotType mEquipSlotType;
    SimpleIcon mEquipIcon;
    SimpleIcon[] mGemIcon = new SimpleIcon[GemMaxNumber];
    SimpleIcon[] mBackIcon = new SimpleIcon[GemMaxNumber];
    ExUIButton mButton;

    /// <summary>
    /// Taken from the cell's own object in Init. If the object has no ExUITab it stays null, and
    /// clicks raise no event.
    /// </summary>
    public ExUITab tab;

    public GemEquipItem() { }

    public override void Release()
    {
        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mEquipIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss1");
        // Gem icons come from children baoshi/s1 to baoshi/s6. A missing child leaves that entry
        // null, and later loops skip it.
        for(int i = 0; i < mGemIcon.Length; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("baoshi/s{0}", i + 1);
            SimpleIcon curIcon = ObjectCommon.AddChildSimpleIcon(obj, mStrBuilder.ToString());
            if(curIcon != null)
            {
                mGemIcon[i] = curIcon;
            }
        }

        tab = obj.GetComponent<ExUITab>();
        if (tab != null)
        {
            tab.OnTabClick = OnButtonClick;
        }

        if(mBackIcon != null)
        {
            // Background icons come from back/s1 to back/s6 and are stored as returned, null
            // included.
            for(int i = 0; i < mBackIcon.Length; ++i)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("back/s{0}", i + 1);
                SimpleIcon curIcon = ObjectCommon.AddChildSimpleIcon(obj, mStrBuilder.ToString());
                mBackIcon[i] = curIcon;
            }
        }
    }

    /// <summary>
    /// equipSlot is cast straight to TGemSlotType, which drives both the socket lookup and the
    /// equipment match.
    /// </summary>
    public void FillInfo(int equipSlot)
    {
        mEquipSlotType = (TGemSlotType)equipSlot;

        int i = 0;
        for (; i < mGemIcon.Length; ++i)
        {
            if (mGemIcon[i] == null)
                continue;
            mGemIcon[i].gameObject.SetActive(true);
            // The socket index is passed as a byte. When the manager has no slot for an index,
            // that gem icon and its background keep whatever an earlier FillInfo drew.
            GemSlot curGemSlot = Singleton<GemSlotManager>.Instance.GetGemSlot(mEquipSlotType, (byte)i);
            if (curGemSlot == null)
                continue;

            ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(curGemSlot.GetSheetID());
            // Only a sheet of type Gem is drawn. An empty socket or any other item type clears the
            // icon.
            if (item != null && item.m_ItemType == TItemType.Gem)
            {
                mGemIcon[i].SetIcon(item.m_Atlas, item.m_Icon);
            }
            else
            {
                mGemIcon[i].ClearIcon();
            }

            if (mBackIcon[i] == null)
                continue;

            // Enabled sockets show the inlay background. Locked sockets 4 and 5 use a different
            // lock icon from locked sockets 0 to 3.
            if (curGemSlot.Enable)
            {
                mBackIcon[i].SetIcon("icon_ui_2", "xiangqian");
            }
            else
            {
                if(i == 4 || i == 5)
                {
                    mBackIcon[i].SetIcon("icon_ui_2", "jinsuo");
                }
                else
                {
                    mBackIcon[i].SetIcon("icon_ui_2", "yinsuo");
                }
            }
        }

        for(; i < mGemIcon.Length; ++i)
        {
            if (mGemIcon[i] == null)
                continue;

            mGemIcon[i].ClearIcon();
            mGemIcon[i].gameObject.SetActive(false);
        }

        ShowEquipIcon();
    }

    /// <summary>
    /// Scans the equipped items in list order and stops at the first whose type fits
    /// mEquipSlotType. The shield slot accepts a shield or a cuff. Left and right wrist slots both
    /// take the first bracelet found, and left and right finger slots both take the first ring, so
    /// each pair shows the same item.
    /// </summary>
    void ShowEquipIcon()
    {
        UserEntity etPlayer = Singleton<EntityManager>.GetInstance().GetUserEntity();
        string itemIcon = string.Empty;
        if (mEquipIcon == null)
            return;
        ItemSheet itemSheet = null;
        var list = Singleton<PlayerInvManager>.GetInstance().GetAllEquip();
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] == null)
                    continue;
                var item = Singleton<PlayerInvManager>.GetInstance().GetItem(list[i]);
                if (item == null)
                    continue;
                var sheet = item.GetSheet();
                if (sheet == null)
                    continue;

                switch (mEquipSlotType)
                {
                    case TGemSlotType.GemSlotWeapon:
                        if(sheet.m_ItemType == TItemType.Sword || sheet.m_ItemType == TItemType.Bow 
                            || sheet.m_ItemType == TItemType.Staff || sheet.m_ItemType == TItemType.Pestle)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotHead:
                        if(sheet.m_ItemType == TItemType.LtHel || sheet.m_ItemType == TItemType.MiHel || sheet.m_ItemType == TItemType.HeHel)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotShield:
                        if (sheet.m_ItemType == TItemType.Shield)
                        {
                            itemSheet = sheet;
                        }
                        else if(sheet.m_ItemType == TItemType.Cuff)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotNecklace:
                        if(sheet.m_ItemType == TItemType.Necklace)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotChest:
                        if (sheet.m_ItemType == TItemType.LtArm || sheet.m_ItemType == TItemType.MiArm || sheet.m_ItemType== TItemType.HeArm)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotArms:
                        if (sheet.m_ItemType == TItemType.Glove)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotWristL:
                    case TGemSlotType.GemSlotWristR:
                        if (sheet.m_ItemType == TItemType.Bracelet)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotFingerL:
                    case TGemSlotType.GemSlotFingerR:
                        if (sheet.m_ItemType == TItemType.Ring)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotLegs:
                        if (sheet.m_ItemType == TItemType.Belt)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    case TGemSlotType.GemSlotFeet:
                        if (sheet.m_ItemType == TItemType.Boots)
                        {
                            itemSheet = sheet;
                        }
                        break;
                    default:
                        break;
                }

                if (itemSheet != null)
                    break;
            }
        }

        // With no match, a placeholder from icon_ui_4 is shown. For the shield slot it depends on
        // whether the player's role is WuSheng, and its name is left unset when no user entity
        // exists.
        if(itemSheet != null)
        {
            mEquipIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
        }
        else
        {
            switch(mEquipSlotType)
            {
                case TGemSlotType.GemSlotWeapon:
                    itemIcon = "wuqi";
                    break;
                case TGemSlotType.GemSlotHead:
                    itemIcon = "toukui";
                    break;
                case TGemSlotType.GemSlotShield:
                    if(etPlayer != null)
                    {
                        if (etPlayer.mPlayerRole == ERole.WuSheng)
                        {
                            itemIcon = "dunpai";
                        }
                        else
                        {
                            itemIcon = "huwan";
                        }
                    }
                    break;
                case TGemSlotType.GemSlotNecklace:
                    itemIcon = "xianglian";
                    break;
                case TGemSlotType.GemSlotChest:
                    itemIcon = "yifu";
                    break;
                case TGemSlotType.GemSlotArms:
                    itemIcon = "shoutao";
                    break;
                case TGemSlotType.GemSlotWristL:
                case TGemSlotType.GemSlotWristR:
                    itemIcon = "shouzhuo";
                    break;
                case TGemSlotType.GemSlotFingerL:
                case TGemSlotType.GemSlotFingerR:
                    itemIcon = "jiezhi";
                    break;
                case TGemSlotType.GemSlotLegs:
                    itemIcon = "yaodai";
                    break;
                case TGemSlotType.GemSlotFeet:
                    itemIcon = "xuezi";
                    break;
            }
            mEquipIcon.SetIcon("icon_ui_4", itemIcon);
        }
    }

    void OnButtonClick(GameObject obj)
    {
        // The slot type is sent as its int value, the same number FillInfo received.
        int curIndex = (int)mEquipSlotType;
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickEquipShowGem);
        if (eve != null)
        {
            eve.AddParameter(curIndex);
        }

    }

    public TGemSlotType GetTGemSlotType()
    {
        return mEquipSlotType;
    }

    /// <summary>
    /// Clears every icon and drops the references. Afterwards FillInfo skips the null gem icons,
    /// and ShowEquipIcon returns early, so nothing is drawn until Init binds the icons again.
    /// </summary>
    public void Clear()
    {
        mStrBuilder.Length = 0;

        if(mEquipIcon != null)
        {
            mEquipIcon.ClearIcon();
            mEquipIcon = null;
        }

        if(mButton != null)
        {
            mButton.OnButtonClick = null;
            mButton = null;
        }

        for(int i = 0; i < mGemIcon.Length; ++i)
        {
            if (mGemIcon[i] == null)
                continue;
            mGemIcon[i].ClearIcon();
            mGemIcon[i] = null;
        }

        for(int i = 0; i < mBackIcon.Length; ++i)
        {
            if (mBackIcon[i] == null)
                continue;
            mBackIcon[i].ClearIcon();
            mBackIcon[i] = null;
        }
    }
}
