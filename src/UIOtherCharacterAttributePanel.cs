/*
 * Shows another character's equipment, fashion items and attribute numbers, all read from the
 * OtherCharManager singleton. Awake finds the window and builds every widget once: equipment and
 * fashion item slots, attribute labels and button handlers. OnShow calls the manager's
 * OnCharacterGenerate, then refreshes the left side (equipment or fashion, chosen by mLeftStatus)
 * and the right side (attributes). The toggle button flips mLeftStatus and redraws only the left
 * side. OnClose clears the manager's character data, and OnRemove drops the avatar sprite
 * reference.
 */
using System.Collections.Generic;
using ZentaRix;
using UnityEngine;
using FenteDex;

public class UIOtherCharacterAttributePanel : GameUIPanelBase
{
    /// <summary>
    /// Places a property in the scrolling attribute list. mIndex is the row and mSide the column (0
    /// or 1). The two together select label mIndex * 2 + mSide in mLabNameList and mLabPropList.
    /// mNameKey is the static string key used for the name label.
    /// </summary>
    private class TPropLocation
    {
        public int mIndex;
        public int mSide;
        public string mNameKey;

        public TPropLocation(int nIndex, int nSide, string sKey)
        {
            this.mIndex = nIndex;
            this.mSide = nSide;
            this.mNameKey = sKey;
        }
    }

    /// <summary>
    /// Picks which group the left side shows. Any value other than these two hides both groups in
    /// FlushLeftUI.
    /// </summary>
    private enum TLeftStatus
    {
        enEquip = 1,
        enFashion = 2
    }

    private const int nPropCount = 16;
    /// <summary>
    /// Paths of the five basic attribute labels. FlushCharProp fills them in order from
    /// GetCharacterAttribute.
    /// </summary>
    private string[] mProp1Path;
    /// <summary>
    /// Indexed directly by equipment slot number. Its 19 entries cover slots 0 to 18, the same
    /// range that FlushEquipList walks.
    /// </summary>
    private string[] mEquipItemPath;
    /// <summary>
    /// Fashion slots are filled in the order fashion items appear in the equip list, not by their
    /// slot numbers. Four entries match the slots 19 to 22 that FlushFashionList walks.
    /// </summary>
    private string[] mFashionPath;

    private GameObject mWindow;

    private GameObject mObjPropRoot;

    private GameObject mObjEquipRoot;

    private GameObject mObjFashRoot;

    private ExUIRichLabel mEquipFashLab;

    private ExUIButton mBtnClose;

    private UIGameItemEx2[] mEquipItem;

    private UIGameItemEx2[] mFashItem;

    private string mBagItemListRootPath;

    private ExUIListViewTest mBagListRoot;

    private List<UIGameItemEx2> mBagItem;

    private ExUIRichLabel mLabBatScore;

    private GameObject mObjTitle;

    private ExUIRichLabel mLabTitle;

    private ExUIButton mBtnLeftStat;

    private ExUIButton mGemBtn;

    private UISlicedSprite mAvatarSprite;

    /// <summary>
    /// Starts on equipment. OnLeftStatClicked toggles it and FlushLeftUI reads it.
    /// </summary>
    private UIOtherCharacterAttributePanel.TLeftStatus mLeftStatus = UIOtherCharacterAttributePanel.TLeftStatus.enEquip;

    private UILabel[] mLabProp1;

    private UILabel mLabRole;

    private UILabel mLabLevel;

    private UILabel mLabID;

    private UILabel mLabExp;

    /// <summary>
    /// Value labels of the attribute list, two per row: even indices are column 0 and odd indices
    /// column 1. InitListLab fills them.
    /// </summary>
    private UILabel[] mLabPropList;

    /// <summary>
    /// Name labels, laid out the same way as mLabPropList.
    /// </summary>
    private UILabel[] mLabNameList;

    /// <summary>
    /// Its third entry is null. Every consumer skips that entry, because GetPropNameLab and
    /// GetPropValueLab return null for a null location.
    /// </summary>
    private UIOtherCharacterAttributePanel.TPropLocation[] mScoreLocation;

    private UIOtherCharacterAttributePanel.TPropLocation[] mBatLocation;

    /// <summary>
    /// Gets its value from the second-to-last element of GetCharacterSpecialFend. It is not part of
    /// mResistLocation.
    /// </summary>
    private UIOtherCharacterAttributePanel.TPropLocation mRetPhyBod;

    private UIOtherCharacterAttributePanel.TPropLocation mRetMagBod;

    private UIOtherCharacterAttributePanel.TPropLocation[] mForceLocation;

    private UIOtherCharacterAttributePanel.TPropLocation[] mResistLocation;

    /// <summary>
    /// Cleared in InitMembers. EnsureItemVisiable uses it to find which bag item to scroll to.
    /// </summary>
    private INVENTORY.TInvLocation mCurSelectedItem;

    public UIOtherCharacterAttributePanel()
    {
        this.mProp1Path = new string[]
        {
            "lv1/shuxing/at1/l3",
            "lv1/shuxing/at1/l4",
            "lv1/shuxing/at1/l5",
            "lv1/shuxing/at1/l6",
            "lv1/shuxing/at1/l7"
        };
        // Index i is the slot number. An "N" entry is passed to GetChild like any other path, and
        // the slot gets an item only if a child is found there.
        this.mEquipItemPath = new string[]
        {
            "lv1/equip/t1/it13",
            "lv1/equip/t1/it6",
            "N",
            "N",
            "N",
            "lv1/equip/t1/it2",
            "lv1/equip/t1/it7",
            "lv1/equip/t1/it3",
            "lv1/equip/t1/it9",
            "lv1/equip/t1/it10",
            "N",
            "lv1/equip/t1/it8",
            "lv1/equip/t1/it1",
            "lv1/equip/t1/it4",
            "lv1/equip/t1/it5",
            "lv1/equip/t1/it12",
            "N",
            "N",
            "lv1/equip/t1/it11"
        };
        this.mFashionPath = new string[]
        {
            "lv1/equip/t3/it3",
            "lv1/equip/t3/it4",
            "lv1/equip/t3/it1",
            "lv1/equip/t3/it2"
        };
        this.mBagItemListRootPath = "lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest";
        // HP and MP share row 0 and row 1, both in column 0.
        this.mScoreLocation = new UIOtherCharacterAttributePanel.TPropLocation[]
        {
            new UIOtherCharacterAttributePanel.TPropLocation(0, 0, "Lab_HP"),
            new UIOtherCharacterAttributePanel.TPropLocation(1, 0, "Lab_MP"),
            null
        };
        // Entries 0 and 1 (physical and magical attack) are filled separately as ranges.
        // FlushBatProp fills entries 2 onward, in this array order, from GetCharacterBattlePro
        // starting at index 4.
        this.mBatLocation = new UIOtherCharacterAttributePanel.TPropLocation[]
        {
            new UIOtherCharacterAttributePanel.TPropLocation(2, 0, "Lab_PhyAttack"),
            new UIOtherCharacterAttributePanel.TPropLocation(3, 0, "Lab_MagAttack"),

            new UIOtherCharacterAttributePanel.TPropLocation(0, 1, "Lab_PhyDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(1, 1, "Lab_MagDef"),

            new UIOtherCharacterAttributePanel.TPropLocation(4, 1, "Lab_PhyDog"),
            new UIOtherCharacterAttributePanel.TPropLocation(5, 1, "Lab_MagDog"),

            new UIOtherCharacterAttributePanel.TPropLocation(2, 1, "Lab_PhyAcr"),
            new UIOtherCharacterAttributePanel.TPropLocation(3, 1, "Lab_MagAcr"),

            new UIOtherCharacterAttributePanel.TPropLocation(4, 0, "Lab_PhyBud"),
            new UIOtherCharacterAttributePanel.TPropLocation(5, 0, "Lab_MagBud"),

            new UIOtherCharacterAttributePanel.TPropLocation(6, 0, "Lab_Break"),
            new UIOtherCharacterAttributePanel.TPropLocation(6, 1, "Lab_Parry")
        };
        // Row 7 holds these two on its two sides. FlushSpeProp fills them from the tail of the
        // resist list.
        this.mRetPhyBod = new UIOtherCharacterAttributePanel.TPropLocation(7, 0, "Lab_ResPhyBud");
        this.mRetMagBod = new UIOtherCharacterAttributePanel.TPropLocation(7, 1, "Lab_ResMagBud");
        // Array position i takes force value i but shows it in row mIndex. For example, value 0
        // goes to row 9 and value 3 to row 8. Rows 8 to 15 column 0 all hold force values.
        this.mForceLocation = new UIOtherCharacterAttributePanel.TPropLocation[]
        {
            new UIOtherCharacterAttributePanel.TPropLocation(9, 0, "Lab_IceAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(10, 0, "Lab_PoisonAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(12, 0, "Lab_ElectricityAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(8, 0, "Lab_FireAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(11, 0, "Lab_WindAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(14, 0, "Lab_LightAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(15, 0, "Lab_DarkAtk"),
            new UIOtherCharacterAttributePanel.TPropLocation(13, 0, "Lab_SoilAtk")
        };
        // Uses the same row order as mForceLocation, but in column 1, so each resist value sits
        // beside its matching force value.
        this.mResistLocation = new UIOtherCharacterAttributePanel.TPropLocation[]
        {
            new UIOtherCharacterAttributePanel.TPropLocation(9, 1, "Lab_IceDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(10, 1, "Lab_PoisonDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(12, 1, "Lab_ElectricityDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(8, 1, "Lab_FireDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(11, 1, "Lab_WindDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(14, 1, "Lab_LightDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(15, 1, "Lab_DarkDef"),
            new UIOtherCharacterAttributePanel.TPropLocation(13, 1, "Lab_SoilDef")
        };
    }

    private void InitMembers()
    {
        this.mCurSelectedItem = null;
    }

    /// <summary>
    /// Builds the 16-row list, caches its two name and two value labels per row, then writes the
    /// static name text for every located property. A missing list leaves both label arrays null,
    /// so the later value and name lookups return null and nothing is written.
    /// </summary>
    private void InitListLab()
    {
        ExUIListViewTest childComponent = ObjectCommon.GetChildComponent<ExUIListViewTest>(this.mWindow, "lv1/shuxing/sv/ExUIGrid/ExUIDragPanelContents/list_quest");
        if (childComponent == null)
        {
            return;
        }
        // 32 = 16 rows × 2 columns, matching the index mIndex * 2 + mSide.
        this.mLabPropList = new UILabel[32];
        this.mLabNameList = new UILabel[32];
        // Setting the total and calling UpdateItem creates the row elements, so GetElmBySlot below
        // has something to return.
        childComponent.Tota = 16;
        childComponent.UpdateItem();
        for (int i = 0; i < 16; i++)
        {
            EXUIListItemTest elmBySlot = childComponent.GetElmBySlot(i);
            if (elmBySlot != null)
            {
                GameObject mObj = elmBySlot.GetMObj();
                if (!(mObj == null))
                {
                    // For example, row 5 stores its column 0 labels at index 10 and its column 1
                    // labels at index 11. A row without an element or object leaves both slots
                    // null.
                    int num = i * 2;
                    int num2 = i * 2 + 1;
                    this.mLabPropList[num] = ObjectCommon.GetChildComponent<UILabel>(mObj, "l_sx1");
                    this.mLabPropList[num2] = ObjectCommon.GetChildComponent<UILabel>(mObj, "l_sx2");
                    this.mLabNameList[num] = ObjectCommon.GetChildComponent<UILabel>(mObj, "sx1");
                    this.mLabNameList[num2] = ObjectCommon.GetChildComponent<UILabel>(mObj, "sx2");
                }
            }
        }
        int num3 = 0;
        num3 = this.mScoreLocation.Length;
        for (int j = 0; j < num3; j++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLocation = this.mScoreLocation[j];
            if (tPropLocation != null)
            {
                UILabel propNameLab = this.GetPropNameLab(tPropLocation);
                if (!(propNameLab == null))
                {
                    propNameLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(tPropLocation.mNameKey);
                }
            }
        }
        num3 = this.mBatLocation.Length;
        for (int k = 0; k < num3; k++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLocation2 = this.mBatLocation[k];
            if (tPropLocation2 != null)
            {
                UILabel propNameLab2 = this.GetPropNameLab(tPropLocation2);
                if (!(propNameLab2 == null))
                {
                    propNameLab2.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(tPropLocation2.mNameKey);
                }
            }
        }
        num3 = this.mForceLocation.Length;
        for (int l = 0; l < num3; l++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLocation3 = this.mForceLocation[l];
            if (tPropLocation3 != null)
            {
                UILabel propNameLab3 = this.GetPropNameLab(tPropLocation3);
                if (!(propNameLab3 == null))
                {
                    propNameLab3.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(tPropLocation3.mNameKey);
                }
            }
        }
        num3 = this.mResistLocation.Length;
        for (int m = 0; m < num3; m++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLocation4 = this.mResistLocation[m];
            if (tPropLocation4 != null)
            {
                UILabel propNameLab4 = this.GetPropNameLab(tPropLocation4);
                if (!(propNameLab4 == null))
                {
                    propNameLab4.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(tPropLocation4.mNameKey);
                }
            }
        }
        // These two rows are outside the four location arrays, so their names are set one by one.
        UILabel propNameLab5 = this.GetPropNameLab(this.mRetPhyBod);
        if (propNameLab5 != null)
        {
            propNameLab5.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(this.mRetPhyBod.mNameKey);
        }
        UILabel propNameLab6 = this.GetPropNameLab(this.mRetMagBod);
        if (propNameLab6 != null)
        {
            propNameLab6.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(this.mRetMagBod.mNameKey);
        }
    }

    /// <summary>
    /// Caches the header labels, then builds the attribute list. InitListLab must run here because
    /// every later GetPropNameLab and GetPropValueLab call depends on the arrays it fills.
    /// </summary>
    private void InitPropertyComponent()
    {
        if (this.mWindow == null)
        {
            return;
        }
        int num = this.mProp1Path.Length;
        this.mLabProp1 = new UILabel[num];
        for (int i = 0; i < num; i++)
        {
            this.mLabProp1[i] = ObjectCommon.GetChildComponent<UILabel>(this.mWindow, this.mProp1Path[i]);
        }
        this.mLabRole = ObjectCommon.GetChildComponent<UILabel>(this.mWindow, "lv1/shuxing/at1/l2");
        this.mLabID = ObjectCommon.GetChildComponent<UILabel>(this.mWindow, "lv1/shuxing/at1/l16");
        this.mLabLevel = ObjectCommon.GetChildComponent<UILabel>(this.mWindow, "lv1/shuxing/at1/l15");
        this.mLabExp = ObjectCommon.GetChildComponent<UILabel>(this.mWindow, "lv1/shuxing/at1/l13");
        this.mLabTitle = ObjectCommon.GetChildComponent<ExUIRichLabel>(this.mWindow, "lv1/shuxing/at1/l17");
        this.mObjTitle = ObjectCommon.GetChild(this.mWindow, "lv1/shuxing/at1/$l17", false);
        this.mLabBatScore = ObjectCommon.GetChildComponent<ExUIRichLabel>(this.mWindow, "lv1/equip/t2/rl1");
        this.InitListLab();
    }

    /// <summary>
    /// Wires the equipment/fashion toggle, the gem button and the close button. A button not found
    /// under its path simply gets no handler.
    /// </summary>
    private void InitFunctionComponents()
    {
        if (this.mWindow == null)
        {
            return;
        }
        this.mBtnLeftStat = ObjectCommon.GetChildComponent<ExUIButton>(this.mWindow, "lv1/equip/b_eqquip");
        if (this.mBtnLeftStat != null)
        {
            this.mBtnLeftStat.OnButtonClick = new TmUiEvent(this.OnLeftStatClicked);
        }
        this.mGemBtn = ObjectCommon.GetChildComponent<ExUIButton>(this.mWindow, "lv1/equip/b_gem");
        if (this.mGemBtn != null)
        {
            this.mGemBtn.OnButtonClick = new TmUiEvent(this.OnLookGem);
        }
        this.mBtnClose = ObjectCommon.GetChildComponent<ExUIButton>(this.mWindow, "lv0/back1/b_close");
        if (this.mBtnClose != null)
        {
            this.mBtnClose.OnButtonClick = new TmUiEvent(this.OnBtnCloseClicked);
        }
    }

    /// <summary>
    /// Attaches an item widget to the slot object for each equip-list entry with a slot from 0 to
    /// 18. Slots 19 and up are skipped here and handled by InitFashionComponent. The equip list is
    /// read once, during Awake, and OnShow only refreshes these widgets.
    /// </summary>
    private void InitEquipComponent()
    {
        if (this.mWindow == null)
        {
            return;
        }
        List<PBMsgItem> equipList = FenteDex.Singleton<OtherCharManager>.GetInstance().GetEquipList();
        if (equipList == null)
        {
            return;
        }
        int num = this.mEquipItemPath.Length;
        this.mEquipItem = new UIGameItemEx2[num];
        // Loops over the list, not the slots. If two entries share a slot, the later one adds
        // another component to the same object and replaces the array entry.
        for (int i = 0; i < equipList.Count; i++)
        {
            if (equipList[i] != null)
            {
                int slot = (int)equipList[i].slot_info.slot;
                if (slot >= 0 && slot < num)
                {
                    GameObject child = ObjectCommon.GetChild(this.mWindow, this.mEquipItemPath[slot], false);
                    if (!(child == null))
                    {
                        this.mEquipItem[slot] = child.AddComponent<UIGameItemEx2>();
                        if (this.mEquipItem[slot] != null)
                        {
                            GameItemEx gameItemEx = new GameItemEx();
                            gameItemEx.LoadFromPB(equipList[i]);
                            this.mEquipItem[slot].SetOnClicked(new UIGameItemEx2.HandleItemClicked(this.OnEquipItemClicked));
                            this.mEquipItem[slot].SetGameItemEx(gameItemEx);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the fashion slots in list order with every entry whose slot is 19 or above. num2
    /// counts placed items and picks the next path, and it advances only when a child object is
    /// found.
    /// </summary>
    private void InitFashionComponent()
    {
        if (this.mWindow == null)
        {
            return;
        }
        List<PBMsgItem> equipList = FenteDex.Singleton<OtherCharManager>.GetInstance().GetEquipList();
        if (equipList == null)
        {
            return;
        }
        int num = this.mFashionPath.Length;
        this.mFashItem = new UIGameItemEx2[num];
        int num2 = 0;
        for (int i = 0; i < equipList.Count; i++)
        {
            if (equipList[i] != null)
            {
                int slot = (int)equipList[i].slot_info.slot;
                if (slot >= 19)
                {
                    GameObject child = ObjectCommon.GetChild(this.mWindow, this.mFashionPath[num2], false);
                    if (!(child == null))
                    {
                        if (num2 < num)
                        {
                            this.mFashItem[num2] = child.AddComponent<UIGameItemEx2>();
                            if (this.mFashItem[num2] != null)
                            {
                                GameItemEx gameItemEx = new GameItemEx();
                                gameItemEx.LoadFromPB(equipList[i]);
                                this.mFashItem[num2].SetOnClicked(new UIGameItemEx2.HandleItemClicked(this.OnEquipItemClicked));
                                this.mFashItem[num2].SetGameItemEx(gameItemEx);
                            }
                        }
                        num2++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Awake performs all the one-time lookups. When "Anchor/Window" is missing it stops early and
    /// leaves every widget null, and the flush methods then skip their missing components.
    /// </summary>
    private void Awake()
    {
        this.InitMembers();
        this.mWindow = ObjectCommon.GetChild(base.gameObject, "Anchor/Window", false);
        if (this.mWindow == null)
        {
            return;
        }
        this.mObjPropRoot = ObjectCommon.GetChild(this.mWindow, "lv1/shuxing", false);
        this.mObjEquipRoot = ObjectCommon.GetChild(this.mWindow, "lv1/equip/t1", false);
        this.mObjFashRoot = ObjectCommon.GetChild(this.mWindow, "lv1/equip/t3", false);
        this.mEquipFashLab = ObjectCommon.GetChildRichLabel(this.mWindow, "lv1/equip/b_eqquip/rl");
        // Adds the sprite under the avatar object and registers it with AvatarManager under
        // "playerAvatar". OnRemove later drops this reference.
        this.mAvatarSprite = ObjectCommon.AddChildComponent<UISlicedSprite>(this.mWindow, "lv1/equip/Renwuguadian");
        FenteDex.Singleton<FenteDex.AvatarManager>.GetInstance().AddUserAvatarSprite(this.mAvatarSprite, "playerAvatar", true);
        // Equipment and fashion widgets are built before the attribute list, and the order does
        // not matter between them. All four need mWindow.
        this.InitEquipComponent();
        this.InitFashionComponent();
        this.InitPropertyComponent();
        this.InitFunctionComponents();
    }

    /// <summary>
    /// CreateNewPlayerEntity runs before both flushes, and both sides then read their values from
    /// OtherCharManager.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        this.CreateNewPlayerEntity();
        this.FlushLeftUI();
        this.FlushRightUI();
    }

    /// <summary>
    /// Clears the manager's stored character when the panel closes.
    /// </summary>
    public override void OnClose()
    {
        FenteDex.Singleton<OtherCharManager>.GetInstance().ClearCharacter();
    }

    public override void OnRemove()
    {
        this.mAvatarSprite = null;
    }

    private void CreateNewPlayerEntity()
    {
        FenteDex.Singleton<OtherCharManager>.GetInstance().OnCharacterGenerate(null);
    }

    /// <summary>
    /// Scrolls the bag list to the selected item. If the item is not found, the index falls back to
    /// 0, and if MoveToIndex fails the list jumps to the top.
    /// </summary>
    private void EnsureItemVisiable()
    {
        if (this.mBagListRoot == null)
        {
            return;
        }
        int uIItemIndex = this.GetUIItemIndex(this.mCurSelectedItem);
        if (uIItemIndex < 0)
        {
            uIItemIndex = 0;
        }
        if (!this.mBagListRoot.MoveToIndex(uIItemIndex))
        {
            this.mBagListRoot.Move2Top();
        }
    }

    /// <summary>
    /// Opens the item's tooltip using the bag tooltip layout blocks, placed as enNB. Empty slots,
    /// which have no GameItemEx, do nothing.
    /// </summary>
    private void OnEquipItemClicked(UIGameItemEx2 currentSelect)
    {
        if (currentSelect == null)
        {
            return;
        }
        if (currentSelect.GetGameItemEx() == null)
        {
            return;
        }
        List<GameItemEx.ItemToolTipBlock> bagTPCSS = FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS();
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(currentSelect.GetGameItemEx().GetTooltip(bagTPCSS, false), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    /// <summary>
    /// mEquipFashLab is the caption under the toggle button (b_eqquip/rl), so it changes with each
    /// mode. Here it gets the Lab_ZhuangBei string while fashion items are shown.
    /// </summary>
    private void OnFashionShow()
    {
        if (this.mEquipFashLab != null)
        {
            this.mEquipFashLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_ZhuangBei");
        }
        this.FlushFashionList();
    }

    /// <summary>
    /// In equipment mode the toggle caption gets the Lab_ShiZhuang string.
    /// </summary>
    private void OnEquipShow()
    {
        if (this.mEquipFashLab != null)
        {
            this.mEquipFashLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_ShiZhuang");
        }
        this.FlushEquipList();
    }

    /// <summary>
    /// Refreshes every right-side field from OtherCharManager. Each call checks its own labels, so
    /// the order only matters for which fields are written before a failure.
    /// </summary>
    private void OnPropertyShow()
    {
        this.FlushRole();
        this.FlushLevel();
        this.FlushExp();
        this.FlushCharProp();
        this.FlushScore();
        this.FlushBatProp();
        this.FlushSpeProp();
        this.FlushTitle();
        this.FlushBatScoreTitle();
    }

    /// <summary>
    /// Hides the window registered as "PEO_EquipOthers" through GameUIManager.
    /// </summary>
    private void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PEO_EquipOthers", false, null, null);
    }

    /// <summary>
    /// Toggles between equipment and fashion. An unexpected value resets to equipment. Only the
    /// left side is redrawn.
    /// </summary>
    private void OnLeftStatClicked()
    {
        switch (this.mLeftStatus)
        {
        case UIOtherCharacterAttributePanel.TLeftStatus.enEquip:
            this.mLeftStatus = UIOtherCharacterAttributePanel.TLeftStatus.enFashion;
            break;
        case UIOtherCharacterAttributePanel.TLeftStatus.enFashion:
            this.mLeftStatus = UIOtherCharacterAttributePanel.TLeftStatus.enEquip;
            break;
        default:
            this.mLeftStatus = UIOtherCharacterAttributePanel.TLeftStatus.enEquip;
            break;
        }
        this.FlushLeftUI();
    }

    /// <summary>
    /// Opens the window registered as "PGe_GemOthers2".
    /// </summary>
    private void OnLookGem()
    {
        GameUIManager.instance.ShowWindow("PGe_GemOthers2", true, null, null);
    }

    /// <summary>
    /// Linear search for the bag widget whose info equals invLoc. It returns the widget's position
    /// in mBagItem, or -1 for a null location, a null list or no match.
    /// </summary>
    private int GetUIItemIndex(INVENTORY.TInvLocation invLoc)
    {
        if (invLoc == null)
        {
            return -1;
        }
        if (this.mBagItem == null)
        {
            return -1;
        }
        int count = this.mBagItem.Count;
        for (int i = 0; i < count; i++)
        {
            if (!(this.mBagItem[i] == null))
            {
                if (invLoc.IsEqual(this.mBagItem[i].GetInfo()))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Maps a location to its name label. For example, (6, 1) gives 6 * 2 + 1 = 13. It returns null
    /// for a null location, a list that was never built or an index outside 0 to 31.
    /// </summary>
    private UILabel GetPropNameLab(UIOtherCharacterAttributePanel.TPropLocation tPropLoc)
    {
        if (this.mLabNameList == null)
        {
            return null;
        }
        if (tPropLoc == null)
        {
            return null;
        }
        int num = tPropLoc.mIndex * 2 + tPropLoc.mSide;
        if (num < 0 || num >= this.mLabNameList.Length)
        {
            return null;
        }
        return this.mLabNameList[num];
    }

    /// <summary>
    /// Same mapping as GetPropNameLab, but into the value labels. The null returns are what let the
    /// flush methods skip the null mScoreLocation entry and missing rows.
    /// </summary>
    private UILabel GetPropValueLab(UIOtherCharacterAttributePanel.TPropLocation tPropLoc)
    {
        if (this.mLabPropList == null)
        {
            return null;
        }
        if (tPropLoc == null)
        {
            return null;
        }
        int num = tPropLoc.mIndex * 2 + tPropLoc.mSide;
        if (num < 0 || num >= this.mLabPropList.Length)
        {
            return null;
        }
        return this.mLabPropList[num];
    }

    /// <summary>
    /// Turns the property root on and refreshes all right-side fields.
    /// </summary>
    private void FlushRightUI()
    {
        if (this.mObjPropRoot != null)
        {
            this.mObjPropRoot.SetActive(true);
        }
        this.OnPropertyShow();
    }

    /// <summary>
    /// Shows one of the equipment and fashion roots and hides the other, then refreshes the visible
    /// group. Nothing is refreshed in the default branch.
    /// </summary>
    private void FlushLeftUI()
    {
        switch (this.mLeftStatus)
        {
        case UIOtherCharacterAttributePanel.TLeftStatus.enEquip:
            if (this.mObjEquipRoot != null)
            {
                this.mObjEquipRoot.SetActive(true);
            }
            if (this.mObjFashRoot != null)
            {
                this.mObjFashRoot.SetActive(false);
            }
            this.OnEquipShow();
            break;
        case UIOtherCharacterAttributePanel.TLeftStatus.enFashion:
            if (this.mObjEquipRoot != null)
            {
                this.mObjEquipRoot.SetActive(false);
            }
            if (this.mObjFashRoot != null)
            {
                this.mObjFashRoot.SetActive(true);
            }
            this.OnFashionShow();
            break;
        default:
            if (this.mObjEquipRoot != null)
            {
                this.mObjEquipRoot.SetActive(false);
            }
            if (this.mObjFashRoot != null)
            {
                this.mObjFashRoot.SetActive(false);
            }
            break;
        }
    }

    /// <summary>
    /// Walks slots 19 to 22, which map to fashion indices 0 to 3 in FlushFashionItem.
    /// </summary>
    private void FlushFashionList()
    {
        int num = 19;
        while ((long)num <= 22L)
        {
            this.FlushFashionItem((SLOTTYPE.TSlotEquipment)num);
            num++;
        }
    }

    /// <summary>
    /// Walks slots 0 to 18, the full range of mEquipItemPath.
    /// </summary>
    private void FlushEquipList()
    {
        int num = 0;
        while ((long)num <= 18L)
        {
            this.FlushEquipItem((SLOTTYPE.TSlotEquipment)num);
            num++;
        }
    }

    private void FlushFashionItem(SLOTTYPE.TSlotEquipment tSlot)
    {
        // Slot 19 maps to index 0 and slot 22 to index 3. Indices outside the array, or empty
        // slots, are ignored.
        int num = (int)tSlot - 19;
        if (this.mFashItem == null)
        {
            return;
        }
        if (num < 0 || num >= this.mFashItem.Length)
        {
            return;
        }
        UIGameItemEx2 uIGameItemEx = this.mFashItem[num];
        if (uIGameItemEx == null)
        {
            return;
        }
        uIGameItemEx.Flush();
    }

    /// <summary>
    /// The slot number is the array index. Empty slots and slots out of range are skipped.
    /// </summary>
    private void FlushEquipItem(SLOTTYPE.TSlotEquipment tSlot)
    {
        int num = (int)tSlot;
        if (this.mEquipItem == null)
        {
            return;
        }
        if (num < 0 || num >= this.mEquipItem.Length)
        {
            return;
        }
        UIGameItemEx2 uIGameItemEx = this.mEquipItem[num];
        if (uIGameItemEx == null)
        {
            return;
        }
        uIGameItemEx.Flush();
    }

    /// <summary>
    /// Points bag widget nUIIndex at sLocation. A null location clears the widget instead. An
    /// out-of-range index does nothing.
    /// </summary>
    private void FlushItem(int nUIIndex, INVENTORY.TInvLocation sLocation)
    {
        if (this.mBagItem == null)
        {
            return;
        }
        if (nUIIndex < 0 || nUIIndex >= this.mBagItem.Count)
        {
            return;
        }
        UIGameItemEx2 uIGameItemEx = this.mBagItem[nUIIndex];
        if (uIGameItemEx == null)
        {
            return;
        }
        if (sLocation == null)
        {
            uIGameItemEx.Clear();
            return;
        }
        uIGameItemEx.SetInfo(sLocation);
    }

    /// <summary>
    /// The role enum's name is used as the static string key.
    /// </summary>
    private void FlushRole()
    {
        if (this.mLabRole == null)
        {
            return;
        }
        Common.ERole role = FenteDex.Singleton<OtherCharManager>.GetInstance().GetRole();
        this.mLabRole.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(role.ToString());
    }

    private void FlushLevel()
    {
        if (this.mLabLevel == null)
        {
            return;
        }
        int level = FenteDex.Singleton<OtherCharManager>.GetInstance().GetLevel();
        this.mLabLevel.text = level.ToString();
    }

    /// <summary>
    /// The title is always shown as "-".
    /// </summary>
    private void FlushTitle()
    {
        if (this.mLabTitle == null)
        {
            return;
        }
        this.mLabTitle.text = "-";
    }

    /// <summary>
    /// Writes the character ID from OtherCharManager. The event argument is not read.
    /// </summary>
    private void FlushID(ClientEvent eve)
    {
        if (this.mLabID == null)
        {
            return;
        }
        ulong characterId = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterId();
        this.mLabID.text = characterId.ToString();
    }

    /// <summary>
    /// Experience is always shown as "-".
    /// </summary>
    private void FlushExp()
    {
        if (this.mLabExp == null)
        {
            return;
        }
        this.mLabExp.text = "-";
    }

    /// <summary>
    /// Writes as many values as both the five labels and the list allow. For example, three
    /// attributes fill labels 0 to 2 and leave 3 and 4 unchanged.
    /// </summary>
    private void FlushCharProp()
    {
        if (this.mLabProp1 == null)
        {
            return;
        }
        List<int> characterAttribute = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterAttribute();
        if (characterAttribute == null)
        {
            return;
        }
        int num = this.mLabProp1.Length;
        for (int i = 0; i < num; i++)
        {
            if (i >= characterAttribute.Count)
            {
                break;
            }
            UILabel uILabel = this.mLabProp1[i];
            if (!(uILabel == null))
            {
                uILabel.text = characterAttribute[i].ToString();
            }
        }
    }

    /// <summary>
    /// Writes HP and MP. Scores are read by array position i, and only for entries with a label, so
    /// only scores 0 and 1 are read and the list must hold at least that many when those labels
    /// exist.
    /// </summary>
    private void FlushScore()
    {
        List<int> characterScores = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterScores();
        if (characterScores == null)
        {
            return;
        }
        int num = this.mScoreLocation.Length;
        for (int i = 0; i < num; i++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc = this.mScoreLocation[i];
            UILabel propValueLab = this.GetPropValueLab(tPropLoc);
            if (!(propValueLab == null))
            {
                propValueLab.text = characterScores[i].ToString();
            }
        }
    }

    private void FlushBatScoreTitle()
    {
        if (this.mLabBatScore == null)
        {
            return;
        }
        int battleScore = FenteDex.Singleton<OtherCharManager>.GetInstance().GetBattleScore();
        this.mLabBatScore.text = battleScore.ToString();
    }

    /// <summary>
    /// Fills defence, dodge, accuracy, bud, break and parry values from index 4 onward, then builds
    /// the two attack ranges.
    /// </summary>
    private void FlushBatProp()
    {
        List<int> characterBattlePro = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterBattlePro();
        if (characterBattlePro == null)
        {
            return;
        }
        int num = this.mBatLocation.Length;
        // num2 advances only when a label is found. If one row's label is missing, its value moves
        // to the next row's label instead of being skipped. For example, with every label present,
        // entry 2 gets value 4 and entry 11 gets value 13. The loop stops once the values run out.
        int num2 = 4;
        for (int i = 2; i < num; i++)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc = this.mBatLocation[i];
            UILabel propValueLab = this.GetPropValueLab(tPropLoc);
            if (!(propValueLab == null))
            {
                if (num2 >= characterBattlePro.Count)
                {
                    break;
                }
                propValueLab.text = characterBattlePro[num2++].ToString();
            }
        }
        // The Count checks guard the reads of indices 2 and 0. Checking 2 < Count alone would
        // cover both.
        if (0 < this.mBatLocation.Length && 0 < characterBattlePro.Count && 2 < characterBattlePro.Count)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc2 = this.mBatLocation[0];
            UILabel propValueLab2 = this.GetPropValueLab(tPropLoc2);
            if (propValueLab2 != null)
            {
                // Shows "value 2-value 0". For example, 120 and 150 produce "120-150". The attack
                // below uses values 3 and 1 in the same way.
                propValueLab2.text = characterBattlePro[2] + "-" + characterBattlePro[0];
            }
        }
        if (1 < this.mBatLocation.Length && 1 < characterBattlePro.Count && 3 < characterBattlePro.Count)
        {
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc3 = this.mBatLocation[1];
            UILabel propValueLab3 = this.GetPropValueLab(tPropLoc3);
            if (propValueLab3 != null)
            {
                propValueLab3.text = characterBattlePro[3] + "-" + characterBattlePro[1];
            }
        }
    }

    /// <summary>
    /// Writes up to eight force and eight resist values, each limited by its list's length. It then
    /// fills the two Ret rows from the end of the resist list. Both lists must be non-null, because
    /// their Count is read before any label check.
    /// </summary>
    private void FlushSpeProp()
    {
        List<int> characterSpecialFroce = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterSpecialFroce();
        List<int> characterSpecialFend = FenteDex.Singleton<OtherCharManager>.GetInstance().GetCharacterSpecialFend();
        int num = 0;
        num = this.mForceLocation.Length;
        for (int i = 0; i < num; i++)
        {
            if (i >= characterSpecialFroce.Count)
            {
                break;
            }
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc = this.mForceLocation[i];
            UILabel propValueLab = this.GetPropValueLab(tPropLoc);
            if (!(propValueLab == null))
            {
                propValueLab.text = characterSpecialFroce[i].ToString();
            }
        }
        num = this.mResistLocation.Length;
        for (int j = 0; j < num; j++)
        {
            if (j >= characterSpecialFend.Count)
            {
                break;
            }
            UIOtherCharacterAttributePanel.TPropLocation tPropLoc2 = this.mResistLocation[j];
            UILabel propValueLab2 = this.GetPropValueLab(tPropLoc2);
            if (!(propValueLab2 == null))
            {
                propValueLab2.text = characterSpecialFend[j].ToString();
            }
        }
        // Uses the last resist element. With 10 elements, the magical value reads index 9 and the
        // physical one below reads index 8. With 8 elements, these two repeat the values already
        // shown in rows 15 and 12, column 1.
        UILabel propValueLab3 = this.GetPropValueLab(this.mRetMagBod);
        if (propValueLab3 != null)
        {
            int num2 = characterSpecialFend.Count - 1;
            if (num2 >= 0)
            {
                propValueLab3.text = characterSpecialFend[num2].ToString();
            }
        }
        // Skipped when fewer than two resist values exist.
        UILabel propValueLab4 = this.GetPropValueLab(this.mRetPhyBod);
        if (propValueLab4 != null)
        {
            int num3 = characterSpecialFend.Count - 2;
            if (num3 >= 0)
            {
                propValueLab4.text = characterSpecialFend[num3].ToString();
            }
        }
    }
}
