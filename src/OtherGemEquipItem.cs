/*
 * Shows one equipment slot of another character in the gem list: the equipped item's icon and six
 * gem sockets. The owning panel calls FillInfo with a slot number, which stores it as the slot
 * type, reads each socket's state from OtherCharManager and picks a sprite for it, then draws the
 * equipment icon. Clicking the tab raises a GEClickEquipShowGem event that carries the slot
 * number, and the gem panel handles it by showing that slot's six gems. Init must run before
 * FillInfo, because Init finds the child icons that FillInfo draws into.
 */
using UnityEngine;
using T3Sheets;
using Common;
using FenteDex;
using ZentaRix;

public class OtherGemEquipItem : EXUIListItemTest
{
    /// <summary>
    /// Sockets per equipment slot; this sizes both the gem icon array and the back icon array, and
    /// it matches GemNumber in UIOtherGemPanel.
    /// </summary>
    private const int GemMaxNumber = 6;

    /// <summary>
    /// Slot shown by this item; FillInfo sets it, and ShowEquipIcon, OnButtonClick and
    /// GetTGemSlotType read it.
    /// </summary>
    private TGemSlotType mEquipSlotType;

    private SimpleIcon mEquipIcon;
    private ExUIButton mButton;

    public ExUITab tab;

    private SimpleIcon[] mGemIcon = new SimpleIcon[GemMaxNumber];
    private SimpleIcon[] mBackIcon = new SimpleIcon[GemMaxNumber];
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    public override void Release()
    {
        base.Release();
    }
    public override void Init(GameObject obj)
    {
        base.Init(obj);

        // Children are found by path under the item's root: "ss1" for the equipment, "baoshi/s1"
        // to "baoshi/s6" for the gem sockets and "back/s1" to "back/s6" for their backgrounds.
        mEquipIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss1");

        for (int i = 0; i < mGemIcon.Length; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("baoshi/s{0}", i + 1);
            SimpleIcon tmp = ObjectCommon.AddChildSimpleIcon(obj, mStrBuilder.ToString());
            // A missing child leaves that socket null, and FillInfo and Clear skip null sockets.
            if (tmp != null)
            {
                mGemIcon[i] = tmp;
            }
        }

        tab = obj.GetComponent<ExUITab>();
        if (tab != null)
        {
            // Tab clicks, not a button, raise the gem event for this slot.
            tab.OnTabClick = OnButtonClick;
        }

        for (int i = 0; i < mBackIcon.Length; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("back/s{0}", i + 1);
            SimpleIcon tmp = ObjectCommon.AddChildSimpleIcon(obj, mStrBuilder.ToString());
            if (mBackIcon != null)
            {
                mBackIcon[i] = tmp;
            }
        }
    }

    public void FillInfo(uint equipSlot)
    {
        // Example: FillInfo(0) makes this item show the slot whose TGemSlotType value is 0; the
        // panel passes each list position as the slot number.
        mEquipSlotType = (TGemSlotType)equipSlot;

        uint i = 0;
        for (; i < mGemIcon.Length; i++)
        {
            if (mGemIcon[i] == null)
            {
                continue;
            }
            mGemIcon[i].gameObject.SetActive(true);

            // Socket state is read from the other character's data, with i as the socket index
            // inside this slot.
            PBGemState gem = FenteDex.Singleton<OtherCharManager>.Instance.GetGem(equipSlot, i);
            if (gem == null)
            {
                // With no state, the socket stays active and keeps whatever sprite it already had.
                continue;
            }
            ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(gem.gem_sheet);
            // Sprites are chosen in this order: a real gem's own icon, then the sprite for an
            // empty enabled socket, then a locked sprite, which is different for sockets 4 and 5
            // than for sockets 0 to 3.
            if (itemSheet != null && itemSheet.m_ItemType == TItemType.Gem)
            {
                mGemIcon[i].SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
            }
            else if (gem.gem_enable)
            {
                mGemIcon[i].SetIcon("icon_ui_2", "xiangqian");
            }
            else if (i == 4 || i == 5)
            {
                mGemIcon[i].SetIcon("icon_ui_2", "jinsuo");
            }
            else
            {
                mGemIcon[i].SetIcon("icon_ui_2", "yinsuo");
            }
        }
        for (; i < mGemIcon.Length; i++)
        {
            if (mGemIcon[i] == null)
            {
                continue;
            }
            mGemIcon[i].ClearIcon();
            mGemIcon[i].gameObject.SetActive(false);
        }

        ShowEquipIcon();
    }

    private void ShowEquipIcon()
    {
        // The shield placeholder depends on the local user entity's role, not on the character
        // being shown.
        UserEntity player = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
        string icon = string.Empty;

        if (mEquipIcon == null)
        {
            return;
        }

        ItemSheet itemSheet = null;
        // The equipped item's own icon comes first; only an empty slot falls back to a per-slot
        // placeholder from icon_ui_4.
        GameItemEx gameItemEx = FenteDex.Singleton<OtherCharManager>.GetInstance().GetEquip(mEquipSlotType);
        if (gameItemEx != null)
        {
            itemSheet = gameItemEx.GetItemSheet();
        }

        if (itemSheet != null)
        {
            mEquipIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
        }
        else
        {
            switch (mEquipSlotType)
            {
                case TGemSlotType.GemSlotWeapon:
                    icon = "wuqi";
                    break;
                case TGemSlotType.GemSlotHead:
                    icon = "toukui";
                    break;
                case TGemSlotType.GemSlotShield:
                    if (player != null)
                    {
                        if (player.mPlayerRole == ERole.WuSheng)
                            icon = "dunpai";
                        else
                            icon = "huwan";
                    }
                    break;
                case TGemSlotType.GemSlotNecklace:
                    icon = "xianglian";
                    break;
                case TGemSlotType.GemSlotChest:
                    icon = "yifu";
                    break;
                case TGemSlotType.GemSlotArms:
                    icon = "shoutao";
                    break;
                // The left and right wrists share one placeholder, and so do the two finger slots.
                case TGemSlotType.GemSlotWristL:
                case TGemSlotType.GemSlotWristR:
                    icon = "shouzhuo";
                    break;
                case TGemSlotType.GemSlotFingerL:
                case TGemSlotType.GemSlotFingerR:
                    icon = "jiezhi";
                    break;
                case TGemSlotType.GemSlotLegs:
                    icon = "yaodai";
                    break;
                case TGemSlotType.GemSlotFeet:
                    icon = "xuezi";
                    break;
            }
            mEquipIcon.SetIcon("icon_ui_4", icon);
        }

    }

    private void OnButtonClick(GameObject obj)
    {
        // The slot is sent as an int; UIOtherGemPanel.OnShowGem reads it as parameter 0 and passes
        // it on as the slot to show.
        int inputSlot = (int)mEquipSlotType;

        // The item holds no reference to the panel, so the panel learns of the click only through
        // this event.
        ClientEvent gemShowEvent = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickEquipShowGem);
        if (gemShowEvent != null)
        {
            gemShowEvent.AddParameter(inputSlot);
        }
    }

    public TGemSlotType GetTGemSlotType()
    {
        return mEquipSlotType;
    }

    /// <summary>
    /// Every icon reference is dropped after it is cleared, so Init has to run again before
    /// FillInfo can draw anything.
    /// </summary>
    public void Clear()
    {
        mStrBuilder.Length = 0;
        GameObject[] temp = new GameObject[GemMaxNumber];

        if (mEquipIcon != null)
        {
            mEquipIcon.ClearIcon();
            mEquipIcon = null;
        }
        if (mButton != null)
        {
            mButton.OnButtonClick = null;
            mButton = null;
        }
        for (int i = 0; i < mGemIcon.Length; i++)
        {
            if (mGemIcon[i] == null)
            {
                continue;
            }
            mGemIcon[i].ClearIcon();
            mGemIcon[i] = null;
        }
        for (int i = 0; i < mBackIcon.Length; i++)
        {
            if (mBackIcon[i] == null)
            {
                continue;
            }
            mBackIcon[i].ClearIcon();
            mBackIcon[i] = null;
        }
    }
}
