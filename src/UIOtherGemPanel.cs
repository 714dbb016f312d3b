/*
 * Panel that shows another character's gems: a list of twelve equipment slots, six gem sockets for
 * the selected slot, the summed gem attributes and the battle score, all read from
 * OtherCharManager. Awake builds the list items and the socket entries and registers OnShowGem for
 * GEClickEquipShowGem. OnShow presses the first tab and redraws everything with slot 0's gems.
 * Clicking an equipment tab raises that event with the slot number, and OnShowGem redraws the six
 * sockets for that slot. OnRemove clears the items and unregisters the handler, which pairs with
 * the registration in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3Sheets;
using ZentaRix;
using Common;
using T3StringManager;

class UIOtherGemPanel : GameUIPanelBase
{
    /// <summary>
    /// Counts of equipment slots and of sockets per slot; each equipment item's list position is
    /// used as its TGemSlotType value.
    /// </summary>
    private const int EquipNumber = 12;
    private const int GemNumber = 6;

    private UILabel mBattleScore;
    private ExUIRichLabel mAttribute;
    private ExUIListViewTest mEquipList;

    private GameItemSlot mCurrentGemItem;

    private int mCurItemSeqID;

    private OtherGemEquipItem[] mGemEquipItem = new OtherGemEquipItem[EquipNumber];
    private OtherGemItem[] mGenItem = new OtherGemItem[GemNumber];
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    private ExUIButton mCloseBtn;

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        // The t_xiangqian child is hidden whenever the panel is built.
        GameObject OpenWindow = ObjectCommon.GetChild(window, "lv0/t_xiangqian", false);
        if (OpenWindow != null)
        {
            OpenWindow.SetActive(false);
        }
        mBattleScore = ObjectCommon.GetChildUILabel(window, "lv1/left/$l2");
        if (mBattleScore != null)
        {
            mBattleScore.text = string.Empty;
        }
        mAttribute = ObjectCommon.GetChildRichLabel(window, "lv1/left/tips");
        if (mAttribute != null)
        {
            mAttribute.text = string.Empty;
        }
        mEquipList = ObjectCommon.GetChildExUIListViewTest(window, "lv1/sv1/ExUIGrid/ExUIDragPanelContents/list_quest");
        if (mEquipList != null)
        {
            for (int i = 0; i < EquipNumber; i++)
            {
                // Items are added in order, so mGemEquipItem[i] is the i-th list element.
                OtherGemEquipItem equip = mEquipList.AddElmToList<OtherGemEquipItem>();
                mGemEquipItem[i] = equip;
            }
        }

        for (int i = 0; i < 6; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv1/middle/it{0}", i + 1);
            // Socket entries come from lv1/middle/it1 to it6, and each needs Init before FillGem
            // can draw.
            mGenItem[i] = ObjectCommon.AddChildComponent<OtherGemItem>(window, mStrBuilder.ToString());
            if (mGenItem[i] != null)
            {
                mGenItem[i].Init();
            }
        }

        mCloseBtn = ObjectCommon.GetChildExUIButton(window, "lv0/b_close");
        if (mCloseBtn != null)
        {
            mCloseBtn.OnButtonClick = OnQuit;
        }

        // The registration lasts until OnRemove removes the same handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEClickEquipShowGem, OnShowGem);

    }
    void OnQuit()
    {
        GameUIManager.instance.ShowWindow("PGe_GemOthers2", false);
    }
    void ShowEquipGemFlag()
    {
        // Item i is filled with slot i; for example, the third list item shows the slot whose
        // value is 2.
        for (uint i = 0; i < mGemEquipItem.Length && i < EquipNumber; i++)
        {
            if (mGemEquipItem[i] != null)
            {
                mGemEquipItem[i].FillInfo(i);
            }
        }
    }

    void ShowEquipGem(int gemSlotType)
    {
        TGemSlotType slotType = (TGemSlotType)gemSlotType;

        for (byte j = 0; j < mGenItem.Length; j++)
        {
            if (mGenItem[j] != null)
            {
                // j is the socket index; a socket with no state is drawn as locked, with no gem.
                PBGemState gemState = FenteDex.Singleton<OtherCharManager>.Instance.GetGem((uint)slotType, j);
                if (gemState == null)
                {
                    mGenItem[j].FillGem(slotType, j, false, true, 0);
                }
                else
                {
                    // With a state, the socket takes the state's own type and index, which
                    // RefreshGem later matches on.
                    mGenItem[j].FillGem((TGemSlotType)gemState.gem_type, gemState.gem_index, gemState.gem_enable, gemState.gem_unlockable, gemState.gem_sheet);
                }
            }

        }
    }

    void ShowBattleScore()
    {
        if (mBattleScore != null)
        {
            int mBattleScoreVal = FenteDex.Singleton<OtherCharManager>.GetInstance().GetBattleScore();
            mBattleScore.text = mBattleScoreVal.ToString();
        }
    }

    void ShowAttribute()
    {
        // One running total per gem type 0 to 9, summed over every socket of all twelve slots.
        uint[] gemAttributes = new uint[10];
        for (int j = 0; j < 10; j++)
        {
            gemAttributes[j] = 0;
        }
        for (int i = 0; i < EquipNumber; i++)
        {
            TGemSlotType slotType = (TGemSlotType)i;

            for (byte j = 0; j < GemNumber; j++)
            {
                PBGemState gem = FenteDex.Singleton<OtherCharManager>.Instance.GetGem((uint)i, j);
                if (gem == null)
                {
                    continue;
                }
                uint sheetId = gem.gem_sheet;
                ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.Instance.GetItemSheet(sheetId);
                if (itemSheet == null)
                {
                    continue;
                }
                if (itemSheet.m_ItemType != TItemType.Gem)
                {
                    continue;
                }
                // Gem types 10 and above have no total and are skipped.
                if ((byte)itemSheet.gemType >= 10)
                {
                    continue;
                }
                // Example: two gems of type 3 with values 20 and 35 give gemAttributes[3] = 55.
                gemAttributes[(byte)itemSheet.gemType] += (uint)itemSheet.gemValue;
            }
        }

        mStrBuilder.Length = 0;
        List<string> gemAttributeText = FenteDex.Singleton<FenteDex.GemSlotManager>.Instance.GetGemAttributeText();

        // The text list is indexed by gem type. Types with a zero total or null text produce no
        // line, and each line holds the name, then the JiaHao static string, then the total.
        for (int i = 0; i < gemAttributes.Length && i < gemAttributeText.Count;i++)
        {
            if (gemAttributeText[i] == null)
            {
                continue;
            }
            if (gemAttributes[i] <= 0)
            {
                continue;
            }
            mStrBuilder.AppendFormat("{0} {1}{2}\n", gemAttributeText[i], T3StringManager.StringManagerParser.instance().GetStaticStringVal("JiaHao"), gemAttributes[i]);
        }
        if (mAttribute != null)
        {
            mAttribute.text = mStrBuilder.ToString();
        }
    }

    void OnShowGem(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        // Starts at EquipNumber before GetParameterInt32 reads parameter 0, which
        // OtherGemEquipItem.OnButtonClick fills with its slot number.
        int equipSlot = EquipNumber;
        eve.GetParameterInt32(ref equipSlot, 0);

        ShowEquipGem(equipSlot);
    }

    void RefreshEquip(int index)
    {
        if (mGemEquipItem != null && index < mGemEquipItem.Length && mGemEquipItem[index] != null)
        {
            mGemEquipItem[index].FillInfo((uint)index);
        }
    }
    /// <summary>
    /// Only the first socket entry whose stored slot type and index both match is redrawn; with no
    /// match, nothing changes.
    /// </summary>
    void RefreshGem(TGemSlotType slotType, byte index, bool slotEnable, bool unLockable, uint sheetID)
    {
        for (byte i = 0; i < mGenItem.Length; i++)
        {
            if (mGenItem[i] != null && mGenItem[i].GetGemSlotType() == slotType && mGenItem[i].GetGemIndex() == index)
            {
                mGenItem[i].FillGem(slotType, index, slotEnable, unLockable, sheetID);

                break;
            }
        }
    }

    void RefreshAll()
    {
        ShowEquipGemFlag();
        ShowAttribute();
        ShowBattleScore();
        // Sockets open on slot 0, matching the first tab that OnShow presses.
        ShowEquipGem(0);
    }

    public override void OnShow(object showParam = null)
    {
        if(mGemEquipItem != null && mGemEquipItem.Length > 0 && mGemEquipItem[0] != null)
        {
            // Pressing the first tab keeps the selected tab in step with the slot 0 gems that
            // RefreshAll shows.
            mGemEquipItem[0].tab.pressed = true;
        }
        RefreshAll();
    }
    public override void OnClose()
    {
    }
    public override void OnRemove()
    {
        mBattleScore = null;
        mAttribute = null;
        if (mEquipList != null)
        {
            mEquipList.Clear();
            mEquipList = null;
        }
        for (int i = 0; i < mGemEquipItem.Length; i++)
        {
            if (mGemEquipItem[i] != null)
            {
                mGemEquipItem[i].Clear();
            }
        }
        for (int i = 0; i < mGenItem.Length; i++)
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
        mCloseBtn = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEClickEquipShowGem, OnShowGem);
    }

}
