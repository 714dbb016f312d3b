/*
 * Drives a character screen with two toggled halves: the left half shows either equipment slots or
 * fashion slots, and the right half shows either a bag grid with category tabs and new-item
 * badges, or a property sheet of localized names and values. Awake finds every widget under
 * "Anchor/Window", attaches UIGameItemEx2 scripts to slot and grid cells, and wires the click
 * handlers. OnShow resets the bag tab, refreshes both halves from mLeftStatus and mRightStatus,
 * and subscribes to client events. OnClose unsubscribes. While the panel is subscribed, inventory,
 * level, experience and property events route into the same Flush methods that OnShow calls
 * directly. mDataSize, set by each bag refresh, decides which of the sell and right-toggle buttons
 * is emphasized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;

/// <summary>
/// Awake must run before OnShow, because every Flush method reads the widget references that Awake
/// collects. Most of them return or skip quietly when a reference is null, so a child missing from
/// the prefab leaves its part of the screen blank rather than throwing.
/// </summary>
public class UICharacterAttributePanel : GameUIPanelBase
{
	//Frame
    GameObject mWindow;

    /// <summary>
    /// Root of the property sheet. FlushRightUI activates it only in property mode and keeps
    /// mObjBagRoot active only in bag mode.
    /// </summary>
    GameObject mObjPropRoot;
    /// <summary>
    /// Root of the bag grid. It is toggled together with mObjPropRoot, so at most one of the two
    /// right-side views is active.
    /// </summary>
    GameObject mObjBagRoot;
	
	//Main UI components
    GameObject mObjEquipRoot;
    /// <summary>
    /// Root of the fashion slots. FlushLeftUI shows either it or mObjEquipRoot, and hides both for
    /// an unknown status.
    /// </summary>
    GameObject mObjFashRoot;

	/// <summary>
	/// Rich label on the left toggle button. OnEquipShow and OnFashionShow write a different static
	/// string key into it, so its text always depends on the current left mode.
	/// </summary>
	ExUIRichLabel mEquipFashLab;
	/// <summary>
	/// Rich label on the right toggle button. FlushRightUI writes to it without a null check, so
	/// the "lv1/equip/b_pack/rl" child must exist before the first refresh.
	/// </summary>
	ExUIRichLabel mPropBagLab;
	
	ExUIButton mBtnClose;
	
	//Equip
    UIGameItemEx2[] mEquipItem;
    /// <summary>
    /// The array position is the equipment slot number: InitEquipComponent binds element i to slot
    /// i, and FlushEquipItem indexes the array with the slot value directly. An entry that resolves
    /// to no child under mWindow leaves its element null, and every later loop skips it. The 19
    /// entries cover slots 0 to 18.
    /// </summary>
    readonly string[] mEquipItemPath = new string[] 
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
        "lv1/equip/t1/it11",
    };

    /// <summary>
    /// One element per fashion slot. An element stays null when its path is not found.
    /// </summary>
    UIGameItemEx2[] mFashItem;
    /// <summary>
    /// Element i is bound to equipment slot 19 + i, so these four entries cover slots 19 to 22,
    /// directly after the last index of mEquipItemPath.
    /// </summary>
    readonly string[] mFashionPath = new string[]
    {
        "lv1/equip/t3/it3",
        "lv1/equip/t3/it4",
        "lv1/equip/t3/it1",
        "lv1/equip/t3/it2",
    };
	
	/// <summary>
	/// Shows "used/total" for the current bag tab, for example "12/90". FlushItemList writes it.
	/// </summary>
	UILabel mLabItemCount;
	

    /// <summary>
    /// This constant does three jobs. It is the number of grid cells InitBagComponent builds, the
    /// denominator of the count label, and the threshold at which ShowBtnEffect switches emphasis
    /// to the sell button.
    /// </summary>
    const int mBagUICount = 90;

    /// <summary>
    /// Path to the list view that hosts the bag grid. It is relative to mWindow.
    /// </summary>
    String mBagItemListRootPath = "lv1/pack/sv1/ExUIGrid/ExUIDragPanelContents/list_quest";
    ExUIListViewTest mBagListRoot;

    /// <summary>
    /// Holds the UIGameItemEx2 for each grid cell that InitBagComponent could build. A cell whose
    /// element or object is missing is skipped, so this list can be shorter than 90. In that case a
    /// list index no longer equals the grid slot number.
    /// </summary>
    List<UIGameItemEx2> mBagItem;

    /// <summary>
    /// The property list view has 16 rows with two columns each, so the name and value arrays each
    /// hold 32 labels. Label index is row * 2 + side.
    /// </summary>
    const int nPropCount = 16;
    /// <summary>
    /// Value labels indexed by row * 2 + side. They stay null if InitListLab cannot find the list
    /// view, and then every value lookup returns null.
    /// </summary>
    UILabel[] mLabPropList = null;
    /// <summary>
    /// Name labels, using the same row * 2 + side indexing as mLabPropList. InitListLab fills them
    /// once with localized names.
    /// </summary>
    UILabel[] mLabNameList = null;

    /// <summary>
    /// FlushScore casts each position to Common.ScoresType, so the order here must follow that
    /// enum. For example, position 0 ("Lab_HP", row 0, side 0) shows score type 0 in label 0. The
    /// null third entry has no label and is skipped in both the naming and the value loops.
    /// </summary>
    TPropLocation[] mScoreLocation = new TPropLocation[] 
    {
        new TPropLocation(0, 0, "Lab_HP" ),
        new TPropLocation(1, 0, "Lab_MP" ),
        null,
    };

    /// <summary>
    /// FlushBatProp casts each position to Common.TClienBatProperty, so the order must follow that
    /// enum, not the on-screen layout. For example, position 2 ("Lab_PhyDef", row 0, side 1) shows
    /// property 2 in label 1.
    /// </summary>
    TPropLocation[] mBatLocation = new TPropLocation[] 
    {
        new TPropLocation( 2, 0, "Lab_PhyAttack" ),
        new TPropLocation( 3, 0, "Lab_MagAttack" ),
        new TPropLocation( 0, 1, "Lab_PhyDef"),
        new TPropLocation( 1, 1, "Lab_MagDef"),
        new TPropLocation( 4, 1, "Lab_PhyDog"),
        new TPropLocation( 5, 1, "Lab_MagDog"),
        new TPropLocation( 2, 1, "Lab_PhyAcr"),
        new TPropLocation( 3, 1, "Lab_MagAcr"),
		new TPropLocation( 4, 0, "Lab_PhyBud"),
		new TPropLocation( 5, 0, "Lab_MagBud"),
		new TPropLocation( 6, 0, "Lab_Break"),
		new TPropLocation( 6, 1, "Lab_Parry"),
    };
	
	/// <summary>
	/// Row 7, left column. FlushSpeProp fills it from the resistance list, using state
	/// NB_ElementAndControl.
	/// </summary>
	TPropLocation mRetPhyBod = new TPropLocation( 7, 0, "Lab_ResPhyBud");
	/// <summary>
	/// Row 7, right column. FlushSpeProp fills it from the resistance list, using state Magic.
	/// </summary>
	TPropLocation mRetMagBod = new TPropLocation( 7, 1, "Lab_ResMagBud");

    /// <summary>
    /// The position, not the row, chooses the property. FlushSpeProp maps position i to element i +
    /// 8. For example, position 0 reads element 8 but displays at row 9, side 0, which is value
    /// label 18. Position 3 reads element 11 at row 8, label 16.
    /// </summary>
    TPropLocation[] mForceLocation = new TPropLocation[] 
    {
        new TPropLocation(9, 0 , "Lab_IceAtk"),
        new TPropLocation(10, 0, "Lab_PoisonAtk"),
        new TPropLocation(12, 0, "Lab_ElectricityAtk"),
        new TPropLocation(8, 0,  "Lab_FireAtk"),
        new TPropLocation(11, 0, "Lab_WindAtk"),
        new TPropLocation(14, 0, "Lab_LightAtk"),
        new TPropLocation(15, 0, "Lab_DarkAtk"),
        new TPropLocation(13, 0, "Lab_SoilAtk"),
    };

    /// <summary>
    /// Uses the same position-to-element mapping as mForceLocation, but in the right column and
    /// from the resistance list. For example, position 3 reads element 11 at row 8, side 1, which
    /// is label 17.
    /// </summary>
    TPropLocation[] mResistLocation = new TPropLocation[] 
    {
        new TPropLocation(9, 1, "Lab_IceDef"),
        new TPropLocation(10, 1, "Lab_PoisonDef"),
        new TPropLocation(12, 1, "Lab_ElectricityDef"),
        new TPropLocation(8, 1, "Lab_FireDef"),
        new TPropLocation(11, 1, "Lab_WindDef"),
        new TPropLocation(14, 1, "Lab_LightDef"),
        new TPropLocation(15, 1, "Lab_DarkDef"),
        new TPropLocation(13, 1, "Lab_SoilDef"),
    };

    /// <summary>
    /// Five labels whose position is cast to Common.CharacteristicsType in FlushCharProp. The order
    /// of mProp1Path therefore decides which characteristic each label shows.
    /// </summary>
    UILabel[] mLabProp1 = null;
    string[] mProp1Path = new string[]
    {
		"lv1/shuxing/at1/l3",
		"lv1/shuxing/at1/l4",
		"lv1/shuxing/at1/l5",
		"lv1/shuxing/at1/l6",
		"lv1/shuxing/at1/l7",
    };

    UILabel mLabRole;
    UILabel mLabLevel;
    UILabel mLabID;
    UILabel mLabExp;
	
	

    /// <summary>
    /// Starts in bag mode. OnShow switches it to property mode only when the show argument is
    /// exactly "enProperty". Otherwise it keeps whatever mode the panel had when it last closed.
    /// </summary>
    TRighStatus mRightStatus = TRighStatus.enBag;
    ExUIButton mBtnRightStat;

    /// <summary>
    /// OnShow never resets this value, so the equipment or fashion choice persists between openings
    /// of the panel.
    /// </summary>
    TLeftStatus mLeftStatus = TLeftStatus.enEquip;
    ExUIButton mBtnLeftStat;
	
	ExUIButton mBtnTitle;
	ExUIButton mBtnDis;
	ExUIButton mBtnSell;
	
	/// <summary>
	/// Battle score label. It sits under the equipment half, so it stays visible in both right-side
	/// modes.
	/// </summary>
	ExUIRichLabel mLabBatScore;
	/// <summary>
	/// Separate object that holds the title. FlushTitle hides it whenever the title text is empty.
	/// </summary>
	GameObject mObjTitle;
	ExUIRichLabel mLabTitle;


	/// <summary>
	/// Checked means fashion is hidden. OnFashionShow sets it to the negation of IsShow, and
	/// OnFashChClicked sends the negation of its state back to ChangeFashionShow.
	/// </summary>
	ExUICheckbox mChHideFash;	
	/// <summary>
	/// Sprite that hosts the player avatar preview. It is registered with AvatarManager in Awake
	/// and cleared in OnRemove.
	/// </summary>
	UISlicedSprite mAvatarSprite;
	
	
	#region //numbers of newItem
	
	/// <summary>
	/// Six entries, one per tab, indexed by (int)TBagTabType. The array length is also the loop
	/// bound in OnRedIconShow.
	/// </summary>
	UILabel[] mNewItemCount = new UILabel[6];
	/// <summary>
	/// Badge icons, indexed the same way as mNewItemCount. They are hidden whenever a tab has no
	/// new items.
	/// </summary>
	UISprite[] mNewItemIcon = new UISprite[6];
	
	#endregion
	
	#region //Tab
	
	/// <summary>
	/// Parent of all six tabs. OnTabShow calls SetActive on it without a null check, so it must be
	/// found in InitTabComponent before any right-side refresh.
	/// </summary>
	GameObject tabRoot;

    ExUITab mTabAll;
    ExUITab mTabEquip;
    ExUITab mTabGem;
    ExUITab mTabMat;
    ExUITab mTabOther;
    ExUITab mTabPet;

    /// <summary>
    /// The numeric values are array indexes into the badge arrays and are passed to
    /// GetAllNewItemCountByType. enNbTab is the tab count, 6, and matches the length of those
    /// arrays.
    /// </summary>
    public enum TBagTabType
    {
        enAll = 0,
        enGem = 1,
        enEquip = 2,
        enMaterial = 3,
        enPet = 4,
        enOthers = 5,
        enNbTab = 6,
    }

    /// <summary>
    /// Selects which filter GetItemList applies. OnShow and InitTabComponent reset it to enAll, and
    /// each tab handler overwrites it.
    /// </summary>
    TBagTabType mBagTabType = TBagTabType.enAll;
	
	#endregion

    /// <summary>
    /// The two values alternate in OnLeftStatClicked. Any other value falls to the default
    /// branches, which hide both left roots.
    /// </summary>
    enum TLeftStatus
    {
        enEquip = 1,
        enFashion = 2,
    }

    /// <summary>
    /// The two values alternate in OnRighStatClicked. Any other value hides both right roots and
    /// cancels the emphasis on the right toggle button.
    /// </summary>
    enum TRighStatus
    {
        enProperty = 1,
        enBag = 2,
    }

    /// <summary>
    /// Tracks whether the handlers are currently registered. SetEventListen compares against it, so
    /// repeated OnShow or OnClose calls never add or remove the handlers twice.
    /// </summary>
    bool mEveListen = false;
    /// <summary>
    /// Item count of the current tab at the last FlushItemList, not the whole bag. ShowBtnEffect
    /// compares it with mBagUICount.
    /// </summary>
    int mDataSize = 0;

    /// <summary>
    /// Clears the remembered bag selection. Awake calls it before anything else.
    /// </summary>
    void InitMembers()
    {
        mCurSelectedItem = null;
    }
	#region //InitComponent

    /// <summary>
    /// Builds the 16 rows of the property list, collects two value labels and two name labels per
    /// row, then writes a localized name into the name label that each location table points at. If
    /// the list view is missing, the method returns before allocating the arrays. Every later name
    /// or value lookup then returns null, and the property flushes do nothing.
    /// </summary>
    void InitListLab()
    {
        ExUIListViewTest root = ObjectCommon.GetChildComponent<ExUIListViewTest>(mWindow, "lv1/shuxing/sv/ExUIGrid/ExUIDragPanelContents/list_quest");
        if (root == null)
            return;
        mLabPropList = new UILabel[nPropCount * 2];
        mLabNameList = new UILabel[nPropCount * 2];

        // The row count is set and the list rebuilt before GetElmBySlot is asked for rows 0 to 15.
        root.Tota = nPropCount;
        root.UpdateItem();


        // A row with no element or object leaves its four labels null. The index helpers then
        // return null for that row, and the flushes skip it.
        for (int i = 0; i < nPropCount; ++i)
        {
            EXUIListItemTest item = root.GetElmBySlot(i);
            if (item == null)
                continue;
            GameObject obj = item.GetMObj();
            if (obj == null)
                continue;
            // Despite the names, indexVal is the left column slot (side 0) and indexName is the
            // right column slot (side 1) of the same row. For example, row 3 maps to slots 6 and 7
            // in both arrays.
            int indexVal = i * 2;
            int indexName = i * 2 + 1;
            mLabPropList[indexVal] = ObjectCommon.GetChildComponent<UILabel>(obj, "l_sx1");
            mLabPropList[indexName] = ObjectCommon.GetChildComponent<UILabel>(obj, "l_sx2");

            mLabNameList[indexVal] = ObjectCommon.GetChildComponent<UILabel>(obj, "sx1");
            mLabNameList[indexName] = ObjectCommon.GetChildComponent<UILabel>(obj, "sx2");
        }

        // Each table is named the same way: null entries and rows without a label are skipped. The
        // two resistance locations are separate fields, so they are named individually after the
        // loops.
        int nLenth = 0;
        nLenth = mScoreLocation.Length;
        for (int i = 0; i < nLenth; ++i)
        {
			TPropLocation location = mScoreLocation[i];
			if (location == null)
				continue;
			UILabel label = GetPropNameLab(location);
			if (label == null)
				continue;
			label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(location.mNameKey);
        }

        nLenth = mBatLocation.Length;
        for (int i = 0; i < nLenth; ++i)
        {
			TPropLocation location = mBatLocation[i];
			if (location == null)
				continue;
			UILabel label = GetPropNameLab(location);
			if (label == null)
				continue;
			label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(location.mNameKey);
        }
        nLenth = mForceLocation.Length;
        for (int i = 0; i < nLenth; ++i)
        {
			TPropLocation location = mForceLocation[i];
			if (location == null)
				continue;
			UILabel label = GetPropNameLab(location);
			if (label == null)
				continue;
			label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(location.mNameKey);
        }

        nLenth = mResistLocation.Length;
        for (int i = 0; i < nLenth; ++i)
        {
			TPropLocation location = mResistLocation[i];
			if (location == null)
				continue;
			UILabel label = GetPropNameLab(location);
			if (label == null)
				continue;
			label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(location.mNameKey);
        }
		
		UILabel lab1 = GetPropNameLab(mRetPhyBod);
		
		if (lab1 != null)
		{
			lab1.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(mRetPhyBod.mNameKey);
		}
        UILabel lab2 = GetPropNameLab(mRetMagBod);
		
		if (lab2 != null)
		{
			lab2.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(mRetMagBod.mNameKey);
		}
    }

    /// <summary>
    /// Collects the character summary labels and the title and battle-score widgets, then builds
    /// the property list. The property flushes read these fields, so this must run before
    /// OnPropertyShow.
    /// </summary>
    void InitPropertyComponent()
    {
        if (mWindow == null)
            return;

        int nLenth = mProp1Path.Length;
        mLabProp1 = new UILabel[nLenth];

        for (int i = 0; i < nLenth; ++i)
        {
            mLabProp1[i] = ObjectCommon.GetChildComponent<UILabel>(mWindow, mProp1Path[i]);
        }

        mLabRole = ObjectCommon.GetChildComponent<UILabel>(mWindow, "lv1/shuxing/at1/l2");
        mLabID = ObjectCommon.GetChildComponent<UILabel>(mWindow, "lv1/shuxing/at1/l16");
        mLabLevel = ObjectCommon.GetChildComponent<UILabel>(mWindow, "lv1/shuxing/at1/l15");
        mLabExp = ObjectCommon.GetChildComponent<UILabel>(mWindow, "lv1/shuxing/at1/l13");
		
		mLabTitle = ObjectCommon.GetChildComponent<ExUIRichLabel>(mWindow,"lv1/shuxing/at1/l17");
		mObjTitle = ObjectCommon.GetChild(mWindow,"lv1/shuxing/at1/$l17",false);
		
		// Found here, although it lives under the equipment half. InitBatScoreTitle depends on
		// this, so Awake calls it only after this method has run.
		mLabBatScore = ObjectCommon.GetChildComponent<ExUIRichLabel>(mWindow,"lv1/equip/t2/rl1");
		
        InitListLab();
    }

    /// <summary>
    /// Wires the toggle, title, disintegrate, sell and close buttons. A button that is not found
    /// stays null, and the emphasis helpers check for that.
    /// </summary>
    void InitFunctionComponents()
    {
        if (mWindow == null)
            return;
        mBtnLeftStat = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv1/equip/b_eqquip");
        if (mBtnLeftStat != null)
        {
            mBtnLeftStat.OnButtonClick = OnLeftStatClicked;
        }
        mBtnRightStat = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv1/equip/b_pack");
        if (mBtnRightStat != null)
        {
            mBtnRightStat.OnButtonClick = OnRighStatClicked;
        }
		mBtnTitle = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv1/equip/b_title");
		if (mBtnTitle != null)
		{
			mBtnTitle.OnButtonClick = OnTitleClicked;
		}

        mBtnDis = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv1/pack/b_fenjie");
        if (mBtnDis != null)
        {
            mBtnDis.OnButtonClick = OnDisintegrateClicked;
        }
        mBtnSell = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv1/pack/b_sell");
        if (mBtnSell != null)
        {
            mBtnSell.OnButtonClick = OnSellClicked;
        }
        mBtnClose = ObjectCommon.GetChildComponent<ExUIButton>(mWindow, "lv0/back1/b_close");
        if (mBtnClose != null)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }
    }

    /// <summary>
    /// Handler for level changes. It re-evaluates the upgrade marker on every bound equipment slot
    /// from the sheet that slot currently reports. Slots that were never created are skipped.
    /// </summary>
    void OnUpShow(ClientEvent eve)
    {
		int len = mEquipItemPath.Length; 
		for (int i = 0; i < len; ++i)
		{
			if (mEquipItem[i] == null)
				continue;
			bool isUpgradable = FenteDex.Singleton<EquipeGuideManager>.GetInstance().CanUpgrade(mEquipItem[i].GetSheet());
			if (isUpgradable)
			{
				mEquipItem[i].SetUp(true);
			}
			else
			{
				mEquipItem[i].SetUp(false);
			}
		}
    }

        /// <summary>
        /// Attaches a UIGameItemEx2 to each equipment slot object found, binds it to the equipment
        /// inventory at slot i, and sets its upgrade marker from the item in that slot. When the
        /// inventory returns nothing for a slot, the marker is left as the component's default.
        /// </summary>
        void InitEquipComponent()
        {
            if (mWindow == null)
                return;
            int nLength = mEquipItemPath.Length;
            mEquipItem = new UIGameItemEx2[nLength];
			GameObject obj = null;
            for (int i = 0; i < nLength; ++i)
            {
				obj = ObjectCommon.GetChild(mWindow,mEquipItemPath[i],false);
				if (obj == null)
				{
					continue;
				}

				mEquipItem[i] = obj.AddComponent<UIGameItemEx2>();
				// The slot number equals the array index. FlushEquipItem relies on this when it
				// uses the enum value directly as the index.
				int nSlot = 0 + i;
            
				if (mEquipItem[i] == null)
					continue;

				// Equipment and fashion slots share OnEquipItemClicked, which decides between the
				// tooltip and the guide window based on whether the slot holds an item.
				mEquipItem[i].SetOnClicked(OnEquipItemClicked);
				mEquipItem[i].SetInfo(INVENTORY.TInventory.enEquipment, nSlot);


				GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(mEquipItem[i].GetInfo());
				if (slot == null)
					continue;

				bool isUpgradable = FenteDex.Singleton<EquipeGuideManager>.GetInstance().CanUpgrade(slot.GetSheet());
				if (isUpgradable)
				{
					mEquipItem[i].SetUp(true);
				}
				else
				{
					mEquipItem[i].SetUp(false);
				}
            }

        }

        /// <summary>
        /// Same setup as the equipment slots, with no upgrade marker. Each fashion object is bound
        /// to an equipment slot offset by 19.
        /// </summary>
        void InitFashionComponent()
        {
            if (mWindow == null)
                return;

            int nLength = mFashionPath.Length;
            mFashItem = new UIGameItemEx2[nLength];
            for (int i = 0; i < nLength; ++i)
            {
                GameObject obj = ObjectCommon.GetChild(mWindow, mFashionPath[i], false);
				if (obj == null)
				{
					continue;
				}
			
                // For example, path index 2 binds slot 21. FlushFashionItem subtracts 19 to get
                // back index 2.
                int nSlot = 19 + i;
                mFashItem[i] = obj.AddComponent<UIGameItemEx2>();
                if (mFashItem[i] != null)
                {
					mFashItem[i].SetOnClicked(OnEquipItemClicked);
                    mFashItem[i].SetInfo(INVENTORY.TInventory.enEquipment, nSlot);
                }
            }
        }

        /// <summary>
        /// The list is created before the mWindow check, so mBagItem is never null after this
        /// method runs, even when the grid cannot be built. FlushItemList and FlushItem then simply
        /// see fewer cells.
        /// </summary>
        void InitBagComponent()
        {
            mBagItem = new List<UIGameItemEx2>();
            if (mWindow == null)
                return;

			mLabItemCount = ObjectCommon.GetChildUILabel(mWindow,"lv1/pack/$l1");
		
            GameObject objItemListRoot = ObjectCommon.GetChild(mWindow, mBagItemListRootPath, false);
            if (objItemListRoot == null)
                return;

            mBagListRoot = objItemListRoot.GetComponent<ExUIListViewTest>();
            if (mBagListRoot == null)
                return;

			// Sizes the grid to 90 cells and rebuilds it before the loop asks for each cell by
			// slot.
			mBagListRoot.Tota = mBagUICount;
            mBagListRoot.UpdateItem();

            for (int i = 0; i < mBagUICount; ++i)
            {
                EXUIListItemTest item = mBagListRoot.GetElmBySlot(i);
                if (item == null || item.GetMObj() == null)
                    continue;
                // Each grid cell gets its own item script. Cells are filled later by FlushItem, so
                // at this point they only carry the click handler.
                UIGameItemEx2 itemScript = item.GetMObj().AddComponent<UIGameItemEx2>();
                if (itemScript == null)
                    continue;

                itemScript.SetOnClicked(OnBagItemClicked);

                mBagItem.Add(itemScript);
            }
        }

    /// <summary>
    /// Resets the tab to All, then wires each of the six tabs the same way: click handler, badge
    /// label cleared, badge icon hidden. A missing tab object leaves its handler and badge entries
    /// null.
    /// </summary>
    void InitTabComponent()
    {
        mBagTabType = TBagTabType.enAll;
		
		if (mWindow == null)
			return;
		
		tabRoot = ObjectCommon.GetChild(mWindow,"lv0/tabs",false);
        if (tabRoot == null)
            return;

        GameObject objTab = null;
        objTab = ObjectCommon.GetChild(tabRoot, "t_all", false);

        if (objTab != null)
        {
            mTabAll = objTab.GetComponent<ExUITab>();
			if (mTabAll != null)
			{
				mTabAll.OnClickHandler = OnTabAllClicked;
			}
			
			mNewItemCount[((int)TBagTabType.enAll)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enAll)] != null)
			{
				mNewItemCount[((int)TBagTabType.enAll)].text = string.Empty;
			}
			
			mNewItemIcon[((int)TBagTabType.enAll)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enAll)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enAll)].gameObject.SetActive(false);
			}
        }
        objTab = ObjectCommon.GetChild(tabRoot, "t_equip", false);
        if (objTab != null)
        {
            mTabEquip = objTab.GetComponent<ExUITab>();
            if (mTabEquip != null)
			{
				mTabEquip.OnClickHandler = OnTabEquipClicked;
			}
			mNewItemCount[((int)TBagTabType.enEquip)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enEquip)] != null)
			{
				mNewItemCount[((int)TBagTabType.enEquip)].text = string.Empty;
			}
			
			mNewItemIcon[((int)TBagTabType.enEquip)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enEquip)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enEquip)].gameObject.SetActive(false);
			}
        }

        objTab = ObjectCommon.GetChild(tabRoot, "t_gem", false);
        if (objTab != null)
        {
            mTabGem = objTab.GetComponent<ExUITab>();
            if (mTabGem != null)
			{
				mTabGem.OnClickHandler = OnTabGemClicked;
			}
			
			mNewItemCount[((int)TBagTabType.enGem)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enGem)] != null)
			{
				mNewItemCount[((int)TBagTabType.enGem)].text = string.Empty;
			}
			
			mNewItemIcon[((int)TBagTabType.enGem)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enGem)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enGem)].gameObject.SetActive(false);
			}
        }

        objTab = ObjectCommon.GetChild(tabRoot, "t_material", false);
        if (objTab != null)
        {
            mTabMat = objTab.GetComponent<ExUITab>();
            if (mTabMat != null)
			{
				mTabMat.OnClickHandler = OnTabMatClicked;
			}
            
			mNewItemCount[((int)TBagTabType.enMaterial)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enMaterial)] != null)
			{
				mNewItemCount[((int)TBagTabType.enMaterial)].text = string.Empty;
			}
			
			mNewItemIcon[((int)TBagTabType.enMaterial)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enMaterial)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enMaterial)].gameObject.SetActive(false);
			}
        }
        

        objTab = ObjectCommon.GetChild(tabRoot, "t_pet", false);
        if (objTab != null)
        {
            mTabPet = objTab.GetComponent<ExUITab>();
            if (mTabPet != null)
			{
				mTabPet.OnClickHandler = OnTabPetClicked;
			}
            
			mNewItemCount[((int)TBagTabType.enPet)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enPet)] != null)
			{
				mNewItemCount[((int)TBagTabType.enPet)].text = string.Empty;
			}
			
			mNewItemIcon[((int)TBagTabType.enPet)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enPet)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enPet)].gameObject.SetActive(false);
			}
		}
	
        objTab = ObjectCommon.GetChild(tabRoot, "t_others", false);
        if (objTab != null)
        {
            mTabOther = objTab.GetComponent<ExUITab>();
            if (mTabOther != null)
			{
				mTabOther.OnClickHandler = OnTabOtherClicked;
			}
            
			mNewItemCount[((int)TBagTabType.enOthers)] = ObjectCommon.GetChildUILabel(objTab,"prompt/l1");
			if (mNewItemCount[((int)TBagTabType.enOthers)] != null)
			{
				mNewItemCount[((int)TBagTabType.enOthers)].text = string.Empty;
			}
				
			mNewItemIcon[((int)TBagTabType.enOthers)] = ObjectCommon.GetChildUISprite(objTab,"prompt/s1");
			if (mNewItemIcon[((int)TBagTabType.enOthers)] != null)
			{
				mNewItemIcon[((int)TBagTabType.enOthers)].gameObject.SetActive(false);
			}
        }
    }

    /// <summary>
    /// Writes the battle score string once at the end of Awake. It is empty when no user entity
    /// exists yet. FlushBatScoreTitle does the same on later refreshes.
    /// </summary>
    void InitBatScoreTitle()
    {
        if (mLabBatScore == null)
            return;
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabBatScore.text = string.Empty;
            return;
        }

        mLabBatScore.text = ue.GetBatScoreStr();
    }

    /// <summary>
    /// Registration and removal lists must stay identical, handler for handler, or a handler would
    /// stay registered after the panel closes. GELevelChanged drives two handlers, FlushExp serves
    /// both experience events, and OnRedIconShow serves both new-item events.
    /// </summary>
    void SetEventListen(bool bListen)
    {
        if (bListen == mEveListen)
            return;
        if (bListen)
        {
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELevelChanged, OnUpShow);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemAdd, OnEVEItemAdd);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemRemove, OnEVEItemRemove);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemEquip, OnEVEEquipItem);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemUnEquip, OnEVEUnEquipItem);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEInvInfo, OnEVEBagListChanged);


            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELevelChanged, FlushLevel);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEExpChanged, FlushExp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEMaxExpChanged, FlushExp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GETitleStateChange, FlushTitle);
			
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GECharacteristicChanged, FlushCharProp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEScoresChanged, FlushScore);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEBattlePropertyChanged, FlushBatProp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GESpecialPropertistChanged, FlushSpeProp);
			
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEBattleScoreChanged, FlushBatScoreTitle);

            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemNewItemAdd, OnRedIconShow);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemNewItemRemove, OnRedIconShow);

            mEveListen = true;
        }
        else
        {
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELevelChanged, OnUpShow);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemAdd, OnEVEItemAdd);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemRemove, OnEVEItemRemove);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemEquip, OnEVEEquipItem);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemUnEquip, OnEVEUnEquipItem);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEInvInfo, OnEVEBagListChanged);


            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELevelChanged, FlushLevel);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEExpChanged, FlushExp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEMaxExpChanged, FlushExp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GETitleStateChange, FlushTitle);
			
			
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GECharacteristicChanged, FlushCharProp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEScoresChanged, FlushScore);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEBattlePropertyChanged, FlushBatProp);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GESpecialPropertistChanged, FlushSpeProp);
			
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEBattleScoreChanged, FlushBatScoreTitle);

            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemNewItemAdd, OnRedIconShow);
            FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemNewItemRemove, OnRedIconShow);
            mEveListen = false;
        }
    }
	
	#endregion
    /// <summary>
    /// If "Anchor/Window" is missing, Awake returns before any widget is found, and the panel later
    /// shows nothing. Otherwise the order of the init calls matters only where one reads another's
    /// fields: InitBatScoreTitle needs mLabBatScore from InitPropertyComponent.
    /// </summary>
    void Awake()
    {
        InitMembers();
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (mWindow == null)
            return;

        mObjBagRoot = ObjectCommon.GetChild(mWindow, "lv1/pack", false);
        mObjPropRoot = ObjectCommon.GetChild(mWindow, "lv1/shuxing", false);
		
        mObjEquipRoot = ObjectCommon.GetChild(mWindow, "lv1/equip/t1", false);
        mObjFashRoot = ObjectCommon.GetChild(mWindow, "lv1/equip/t3", false);
		
		mEquipFashLab = ObjectCommon.GetChildRichLabel(mWindow,"lv1/equip/b_eqquip/rl");
		mPropBagLab = ObjectCommon.GetChildRichLabel(mWindow,"lv1/equip/b_pack/rl");
		
        mChHideFash = ObjectCommon.GetChildCheckBox(mWindow, "lv1/equip/t3/ro1");
        if (mChHideFash != null)
        {
            mChHideFash.onClickEvent = OnFashChClicked;
        }

        // The sprite is added under the avatar anchor and handed to AvatarManager, which uses it
        // again in OnShow to create the preview.
        mAvatarSprite = ObjectCommon.AddChildComponent<UISlicedSprite>(mWindow, "lv1/equip/Renwuguadian");

        FenteDex.Singleton<FenteDex.AvatarManager>.GetInstance().AddUserAvatarSprite(mAvatarSprite, "playerAvatar", true);

        InitEquipComponent();
        InitFashionComponent();
        InitPropertyComponent();
        InitTabComponent();
        InitBagComponent();
        InitFunctionComponents();

        InitBatScoreTitle();
    }

    /// <summary>
    /// Refreshes everything directly before subscribing to events, so the initial state comes from
    /// these calls rather than from events.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        // Reads the argument stored for this window. Only the exact string "enProperty" changes
        // the mode, and a null or any other value keeps the previous right-side mode.
        string tmp = GameUIManager.instance.GetShowArgs("PEQ_Equip") as string;
        if ("enProperty".Equals(tmp))
        {
            mRightStatus = TRighStatus.enProperty;
        }

        // Each opening starts on the All tab, with that tab shown pressed.
        mBagTabType = TBagTabType.enAll;
		if (mTabAll != null)
		{
			mTabAll.pressed = true;
		}
        FenteDex.Singleton<FenteDex.AvatarManager>.GetInstance().InitAvatar();
        FenteDex.Singleton<FenteDex.AvatarManager>.GetInstance().CreateUserAvatarPreview(mAvatarSprite);


        FlushBatScoreTitle(null);

        FlushLeftUI();
        FlushRightUI();
        SetEventListen(true);
    }

    /// <summary>
    /// Unsubscribes first, so no event handler refreshes the panel after its avatar object has been
    /// removed.
    /// </summary>
    public override void OnClose()
    {

        SetEventListen(false);

        FenteDex.Singleton<FenteDex.AvatarManager>.GetInstance().RemoveUserGameObject();
    }

    /// <summary>
    /// Drops the sprite reference only. The avatar object itself is removed in OnClose.
    /// </summary>
    public override void OnRemove()
    {
        mAvatarSprite = null;
    }

    /// <summary>
    /// Runs after each tab switch. It scrolls the bag list back to the top, and returns early when
    /// the grid was not built.
    /// </summary>
    void EnsureItemVisiable()
    {
        if (mBagListRoot == null)
            return;

        int nItemIndex = GetUIItemIndex(mCurSelectedItem);
        if (nItemIndex < 0)
            nItemIndex = 0;

        mBagListRoot.Move2Top();
    }

    /// <summary>
    /// Each tab handler follows the same three steps: set the filter, refill all grid cells from
    /// the filtered list, and scroll to the top. The tab's own click handler drives this.
    /// </summary>
    void OnTabAllClicked()
    {
        mBagTabType = TBagTabType.enAll;
        FlushItemList();
        EnsureItemVisiable();
    }
    void OnTabEquipClicked()
    {
        mBagTabType = TBagTabType.enEquip;
        FlushItemList();
        EnsureItemVisiable();
    }
    void OnTabGemClicked()
    {
        mBagTabType = TBagTabType.enGem;
        FlushItemList();
        EnsureItemVisiable();
    }
    void OnTabMatClicked()
    {
        mBagTabType = TBagTabType.enMaterial;
        FlushItemList();
        EnsureItemVisiable();
    }
    void OnTabOtherClicked()
    {
        mBagTabType = TBagTabType.enOthers;
        FlushItemList();
        EnsureItemVisiable();
    }

    void OnTabPetClicked()
    {
        mBagTabType = TBagTabType.enPet;
        FlushItemList();
        EnsureItemVisiable();
    }
    /// <summary>
    /// Used for both equipment and fashion slots. A slot with no item, or an empty one, opens the
    /// equip guide window. Otherwise an equipment-placed tooltip opens for that slot's location.
    /// </summary>
    void OnEquipItemClicked(UIGameItemEx2 currentSelect)
    {
        if (currentSelect == null)
            return;
        if (currentSelect.GetInfo() == null)
            return;
        GameItemSlot item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(currentSelect.GetInfo());
        if (item == null || item.Empty())
        {
            GameUIManager.instance.ShowWindow("PEG_EquipGuide", true);
        }
        else
        {
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType.enEquip, 
                                                                                     currentSelect.GetInfo());
        }
    }
    /// <summary>
    /// Opens a bag-placed tooltip and remembers the clicked location in mCurSelectedItem. A cell
    /// without a location does nothing.
    /// </summary>
    void OnBagItemClicked(UIGameItemEx2 currentSelect)
    {
        if (currentSelect == null)
            return;
        if (currentSelect.GetInfo() == null)
            return;
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType.enBag,
                                                                                 currentSelect.GetInfo());
        mCurSelectedItem = currentSelect.GetInfo();
    }

    void OnFashionShow()
    {
		if (mEquipFashLab != null)
		{
			mEquipFashLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_ZhuangBei");
		}
	
        FlushFashionList();
        if (mChHideFash != null)
        {
            // Syncs the checkbox with the current fashion visibility, so that checked means
            // hidden.
            mChHideFash.isChecked = false == FenteDex.Singleton<FenteDex.ShowSthManager>.GetInstance().IsShow(Common.HideOrShowInterface.Begin);
        }
    }
    void OnEquipShow()
    {
		if (mEquipFashLab != null)
		{
			mEquipFashLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_ShiZhuang");
		}
        FlushEquipList();
    }

    void OnBagShow()
    {
        FlushItemList();
    }

    /// <summary>
    /// The event argument is ignored, so FlushRightUI can call this with null. The loop runs over
    /// all six tab indexes, because the loop bound is the badge array length.
    /// </summary>
    void OnRedIconShow(ClientEvent eve)
    {
        for (byte i = 0; i < mNewItemCount.Length; ++i)
        {
            ShowRedIconByType((TBagTabType)i);
        }
    }

    /// <summary>
    /// Queries the bag inventory for the number of new items in one category. For example, a count
    /// of 3 for enGem shows "3" on tab 1 and turns on its icon, and a count of 0 clears the text
    /// and hides the icon. If the bag inventory is not an InvBag, the badge keeps its previous
    /// state.
    /// </summary>
    void ShowRedIconByType(TBagTabType type)
    {
        if (mNewItemCount == null || mNewItemIcon == null)
            return;
        uint count = 0;

        InvBag bag = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetInventory(INVENTORY.TInventory.enBag) as InvBag;
        if (bag == null)
            return;
        count = bag.GetAllNewItemCountByType(type);
        byte index = (byte)type;

        if (count > 0)
        {
            if (index < mNewItemCount.Length && index >= 0 && mNewItemCount[index] != null)
            {
                mNewItemCount[index].text = count.ToString();
            }
            if (mNewItemIcon[index] != null)
            {
                mNewItemIcon[index].gameObject.SetActive(true);
            }
        }
        else
        {
            if (mNewItemCount[index] != null)
            {
                mNewItemCount[index].text = string.Empty;
            }
            if (mNewItemIcon[index] != null)
            {
                mNewItemIcon[index].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Tabs belong to bag mode only. FlushRightUI hides them in property mode and for an unknown
    /// status.
    /// </summary>
    void OnTabShow(bool isShow)
    {
        tabRoot.SetActive(isShow);
    }
    /// <summary>
    /// Fills every property-side label by calling the same handlers that events call later, each
    /// with a null event argument.
    /// </summary>
    void OnPropertyShow()
    {
        FlushRole(null);
        FlushLevel(null);
        FlushID(null);
        FlushExp(null);
        FlushCharProp(null);
        FlushScore(null);
        FlushBatProp(null);
        FlushSpeProp(null);
		FlushLevel(null);
		FlushTitle(null);
    }

    /// <summary>
    /// Hides this panel by its window name through the UI manager.
    /// </summary>
    void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PEQ_Equip", false);
    }
    /// <summary>
    /// Checked means hide, so the inverted state is passed to ChangeFashionShow.
    /// </summary>
    void OnFashChClicked()
    {
        if (mChHideFash == null)
            return;
        bool bOpen = mChHideFash.isChecked;
        FenteDex.Singleton<FenteDex.ShowSthManager>.GetInstance().ChangeFashionShow(!bOpen);
    }
    /// <summary>
    /// Flips between equipment and fashion. An unexpected value falls back to equipment, and the
    /// left half is then redrawn.
    /// </summary>
    void OnLeftStatClicked()
    {
        switch (mLeftStatus)
        {
            case TLeftStatus.enEquip:
                mLeftStatus = TLeftStatus.enFashion;
                break;
            case TLeftStatus.enFashion:
                mLeftStatus = TLeftStatus.enEquip;
                break;
            default:
                mLeftStatus = TLeftStatus.enEquip;
                break;
        }
        FlushLeftUI();
    }
    /// <summary>
    /// Flips between bag and property. An unexpected value falls back to bag, and the right half is
    /// then redrawn.
    /// </summary>
    void OnRighStatClicked()
    {
        switch (mRightStatus)
        {
            case TRighStatus.enBag:
                mRightStatus = TRighStatus.enProperty;
                break;
            case TRighStatus.enProperty:
                mRightStatus = TRighStatus.enBag;
                break;
            default:
                mRightStatus = TRighStatus.enBag;
                break;
        }
        FlushRightUI();
    }

    void BtnEnableEmphasize()
    {
        if (mBtnRightStat != null)
        {
            mBtnRightStat.EnableEmphasize();
        }
    }

    void BtnCancelEmphasize()
    {
        if (mBtnRightStat != null)
        {
            mBtnRightStat.CancelEmphasize();
        }
    }
    /// <summary>
    /// Opens the equip polish window with a single parameter string, "4", built from nVal.
    /// </summary>
    void OnDisintegrateClicked()
    {
        int nVal = 4;
        List<string> paramList = new List<string>();
        paramList.Add(nVal.ToString());
        GameUIManager.instance.ShowWindow("PEP_EquipPolish", true, paramList);
    }
    /// <summary>
    /// Builds a sorted list of sellable bag items and opens the multi-select sell window, with
    /// OnSellConfirm as the callback. The sell button is emphasized at the same time.
    /// </summary>
    void OnSellClicked()
    {
        PlayerInvManager.CItemFilterParam filter = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.SellAble);
        List<INVENTORY.TInvLocation> itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter, TItemAssemble.enBag);
        FenteDex.Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enSell, itemList, OnSellConfirm, 0x0FFFFFFF, true);

		if (mBtnSell != null)
		{
			mBtnSell.EnableEmphasize();
		}
    }
    /// <summary>
    /// Keeps only entries located in the bag and sends their slot numbers in one sell request. Null
    /// entries and locations in other inventories are dropped. If every entry is dropped, the
    /// request still goes out with an empty list.
    /// </summary>
    void OnSellConfirm(List<INVENTORY.TInvLocation> itemList)
    {
        if (itemList == null)
            return;
        List<int> slotList = new List<int>();

        for (int i = 0; i < itemList.Count; ++i)
        {
            INVENTORY.TInvLocation item = itemList[i];
            if (item == null)
                continue;
            if (item.InvType != INVENTORY.TInventory.enBag)
                continue;
            slotList.Add(item.Slot);
        }

        FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireSellItemList(slotList);
    }
    //show title
	void OnTitleClicked()
	{
		GameUIManager.instance.ShowWindow("PTT_Title",true);
	}
	
	#region //Event

    /// <summary>
    /// Any bag list change refills the grid for the current tab, which also updates the count label
    /// and button emphasis.
    /// </summary>
    void OnEVEBagListChanged(ClientEvent eve)
    {
        FlushItemList();
    }
    void OnEVEItemAdd(ClientEvent eve)
    {
        FlushItemList();
    }

    void OnEVEItemRemove(ClientEvent eve)
    {
        FlushItemList();
    }

    /// <summary>
    /// An equip or unequip moves an item between the bag and an equipment slot, so the equipment,
    /// bag and fashion views are all redrawn.
    /// </summary>
    void OnEVEEquipItem(ClientEvent eve)
    {
        FlushEquipList();
        FlushItemList();
        FlushFashionList();
    }

    void OnEVEUnEquipItem(ClientEvent eve)
    {
        FlushEquipList();
        FlushItemList();
        FlushFashionList();
    }
	
	#endregion

    /// <summary>
    /// Linear search for the grid cell that shows a location, using TInvLocation.IsEqual. It
    /// returns -1 when the location is null or not on screen.
    /// </summary>
    int GetUIItemIndex(INVENTORY.TInvLocation invLoc)
    {
        if (invLoc == null || mBagItem == null)
            return -1;
        int nLength = mBagItem.Count;

        for (int i = 0; i < nLength; ++i)
        {
			if (mBagItem[i] == null)
				continue;
			
			if (!invLoc.IsEqual(mBagItem[i].GetInfo()))
				continue;
			
            return i;
        }
		
        return -1;
    }

    /// <summary>
    /// Index is row * 2 + side. For example, "Lab_PhyAcr" at row 2, side 1 maps to label 5. An
    /// index outside 0 to 31, a null location, or unbuilt arrays give null.
    /// </summary>
    UILabel GetPropNameLab(TPropLocation tPropLoc)
    {
        if (mLabNameList == null)
            return null;
        if (tPropLoc == null)
            return null;
        int nIndex = tPropLoc.mIndex * 2 + tPropLoc.mSide;
        if (nIndex < 0 || nIndex >= mLabNameList.Length)
            return null;
        return mLabNameList[nIndex];
    }

    /// <summary>
    /// Same indexing as GetPropNameLab, applied to the value labels that the Flush methods write.
    /// </summary>
    UILabel GetPropValueLab(TPropLocation tPropLoc)
    {
        if (mLabPropList == null)
            return null;
        if (tPropLoc == null)
            return null;
        int nIndex = tPropLoc.mIndex * 2 + tPropLoc.mSide;
        if (nIndex < 0 || nIndex >= mLabPropList.Length)
            return null;
        return mLabPropList[nIndex];
    }

    /// <summary>
    /// Position of one property on the property sheet: mIndex is the list row, mSide is the column
    /// (0 or 1), and mNameKey is the static string key InitListLab writes into the name label.
    /// </summary>
    class TPropLocation
    {

        public TPropLocation(int nIndex, int nSide, string sKey)
        {
            mIndex = nIndex;
            mSide = nSide;
            mNameKey = sKey;
        }

        public int mIndex;
        public int mSide;
        public string mNameKey;

    }


    /// <summary>
    /// Bag mode shows the grid, tabs and badges, refills the list and sets the button emphasis from
    /// the item count. Property mode hides the tabs, fills the sheet and always emphasizes the
    /// right toggle button. An unknown status hides both views.
    /// </summary>
    void FlushRightUI()
    {
        switch (mRightStatus)
        {
            case TRighStatus.enBag:
                if (mObjBagRoot != null)
                {
                    mObjBagRoot.SetActive(true);
                }
                if (mObjPropRoot != null)
                {
                    mObjPropRoot.SetActive(false);
                }
				mPropBagLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_ShuXing");
				
                OnTabShow(true);
                OnRedIconShow(null);
                OnBagShow();
                ShowBtnEffect();
                break;
            case TRighStatus.enProperty:
                if (mObjBagRoot != null)
                {
                    mObjBagRoot.SetActive(false);
                }
                if (mObjPropRoot != null)
                {
                    mObjPropRoot.SetActive(true);
                }
				
				mPropBagLab.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lab_BaoGuo");
				
                OnTabShow(false);
                OnPropertyShow();
                BtnEnableEmphasize();
                break;
            default:
                if (mObjBagRoot != null)
                {
                    mObjBagRoot.SetActive(false);
                }
                if (mObjPropRoot != null)
                {
                    mObjPropRoot.SetActive(false);
                }
                OnTabShow(false);
                BtnCancelEmphasize();
                break;
        }
    }
    /// <summary>
    /// Shows one of the equipment or fashion roots and refreshes the matching slots. The toggle
    /// button label is updated inside OnEquipShow or OnFashionShow.
    /// </summary>
    void FlushLeftUI()
    {
        switch (mLeftStatus)
        {
            case TLeftStatus.enEquip:
                if (mObjEquipRoot != null)
                {
                    mObjEquipRoot.SetActive(true);
                }
                if (mObjFashRoot != null)
                {
                    mObjFashRoot.SetActive(false);
                }
				
                OnEquipShow();
                break;
            case TLeftStatus.enFashion:
                if (mObjEquipRoot != null)
                {
                    mObjEquipRoot.SetActive(false);
                }
                if (mObjFashRoot != null)
                {
                    mObjFashRoot.SetActive(true);
                }
                OnFashionShow();
                break;
            default:
                if (mObjEquipRoot != null)
                {
                    mObjEquipRoot.SetActive(false);
                }
                if (mObjFashRoot != null)
                {
                    mObjFashRoot.SetActive(false);
                }
                break;

        }
    }
    /// <summary>
    /// Walks the fashion slot range of the enum, inclusive at both ends. Slot values whose offset
    /// from 19 falls outside the four fashion elements are ignored by FlushFashionItem.
    /// </summary>
    void FlushFashionList()
    {
        for (int i = (int)SLOTTYPE.TSlotEquipment.Client_FashionBegin;
            i <= (int)SLOTTYPE.TSlotEquipment.Client_FashionEnd;
            ++i)
        {
            FlushFashionItem((SLOTTYPE.TSlotEquipment)i);
        }
    }
    /// <summary>
    /// Walks the equipment slot range of the enum, inclusive at both ends. Values past the 19
    /// elements of mEquipItem are ignored by FlushEquipItem.
    /// </summary>
    void FlushEquipList()
    {
        for (int i = (int)SLOTTYPE.TSlotEquipment.Client_EquipBegin;
            i <= (int)SLOTTYPE.TSlotEquipment.ClientEquipEnd;
            ++i)
        {
            FlushEquipItem((SLOTTYPE.TSlotEquipment)i);
        }
    }

    /// <summary>
    /// Returns the sorted bag locations for the current tab, or null when no list can be built.
    /// FlushItemList treats null as an empty list.
    /// </summary>
    List<INVENTORY.TInvLocation> GetItemList()
    {
        List<INVENTORY.TInvLocation> itemList = null;
        switch (mBagTabType)
        {
            case TBagTabType.enAll:
                itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(TItemAssemble.enBag);
                break;
            case TBagTabType.enEquip:
                {
                    PlayerInvManager.CItemFilterParam filter = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Equip);
                    itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter, TItemAssemble.enBag);
                }
                break;
            case TBagTabType.enPet:
                {
                    PlayerInvManager.CItemFilterParam filter = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Pet);
                    itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter, TItemAssemble.enBag);
                }
                break;
            case TBagTabType.enGem:
                {
                    PlayerInvManager.CItemFilterParam filter = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.BagGem);
                    itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter, TItemAssemble.enBag);
                }
                break;
            case TBagTabType.enMaterial:
                {
                    PlayerInvManager.CItemFilterParam filter = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.BagMaterial);
                    itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter, TItemAssemble.enBag);
                }
            	break;
            // The enOthers tab merges bag items whose type is Designer, Material, PetItem or Gem
            // with items matching the Equip filter, then sorts the merged list. If the type-list
            // filter is unavailable, the tab shows nothing.
            case TBagTabType.enOthers:
                PlayerInvManager.CItemFilterParam filter1 = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFilterParam(TItemFilterType.enTypeList);

                if (filter1 == null)
                    break;
                List<Common.TItemType> typeList = new List<Common.TItemType>();
                typeList.Add(Common.TItemType.Designer);
                typeList.Add(Common.TItemType.Material);
                typeList.Add(Common.TItemType.PetItem);
                typeList.Add(Common.TItemType.Gem);

                filter1.SetParam(TItemFilterType.enTypeList, typeList);
                itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter1, TItemAssemble.enBag);
                PlayerInvManager.CItemFilterParam filter2 = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Equip);
                if (itemList == null)
                    itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter2, TItemAssemble.enBag);
                else
                    itemList.AddRange(FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(filter2, TItemAssemble.enBag));

            	// The combined list is sorted again, because the two parts were each sorted
            	// separately.
            	itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(TItemAssemble.enBag,itemList);
            	break;
            default:
                break;
        }
        return itemList;
    }
    /// <summary>
    /// Fills grid cells in list order and clears the rest. For example, 12 items fill cells 0 to
    /// 11, clear cells 12 to 89, and show "12/90". With 95 items, all 90 cells are filled, the
    /// label reads "95/90", the last 5 items are not shown, and mDataSize of 95 switches the
    /// emphasis to the sell button.
    /// </summary>
    void FlushItemList()
    {
        List<INVENTORY.TInvLocation> itemList = GetItemList();
        int nUsedCount = itemList == null ? 0 : itemList.Count;
        int nLength = mBagItem == null ? 0 : mBagItem.Count;

        for (int i = 0; i < nLength; ++i)
        {
            if (i < nUsedCount)
            {
                FlushItem(i, itemList[i]);
            }
            else
            {
                FlushItem(i, null);
            }
        }

        if (mLabItemCount != null)
        {
            mLabItemCount.text = string.Format("{0}/{1}",nUsedCount,mBagUICount);
        }
        mDataSize = nUsedCount;
        ShowBtnEffect();
    }
    /// <summary>
    /// At or above 90 items in the current tab, the sell button is emphasized and the right toggle
    /// button is not. Below 90, the reverse applies.
    /// </summary>
    void ShowBtnEffect()
    {
        if (mDataSize >= mBagUICount)
        {
			if (mBtnSell != null)
			{
				mBtnSell.EnableEmphasize();
			}
			
            if (mBtnRightStat != null)
            {
                mBtnRightStat.CancelEmphasize();
            }
        }
        else
        {
			if (mBtnSell != null)
			{
				mBtnSell.CancelEmphasize();
			}
			
            if (mBtnRightStat != null)
            {
                mBtnRightStat.EnableEmphasize();
            }
        }
    }

    /// <summary>
    /// Turns a slot value back into a fashion element index. For example, slot 21 gives index 2.
    /// Out-of-range indexes or missing elements are ignored.
    /// </summary>
    void FlushFashionItem(SLOTTYPE.TSlotEquipment tSlot)
    {
        int nIndex = (int)tSlot - 19;
        if (mFashItem == null)
            return;
        if (nIndex < 0 || nIndex >= mFashItem.Length)
            return;
        UIGameItemEx2 item = mFashItem[nIndex];
        if (item == null)
            return;
        item.Flush();
    }
    /// <summary>
    /// The slot value is used directly as the array index, matching the binding in
    /// InitEquipComponent.
    /// </summary>
    void FlushEquipItem(SLOTTYPE.TSlotEquipment tSlot)
    {
        int nIndex = (int)tSlot;
        if (mEquipItem == null)
            return;
        if (nIndex < 0 || nIndex >= mEquipItem.Length)
            return;
        UIGameItemEx2 item = mEquipItem[nIndex];
        if (item == null)
            return;
        item.Flush();
    }

    /// <summary>
    /// A null location clears the cell. Otherwise the cell is rebound to the given location, which
    /// it then displays.
    /// </summary>
    void FlushItem(int nUIIndex, INVENTORY.TInvLocation sLocation)
    {
        if (mBagItem == null)
            return;
        if (nUIIndex < 0 || nUIIndex >= mBagItem.Count)
            return;
        UIGameItemEx2 item = mBagItem[nUIIndex];
        if (item == null)
            return;
        if (sLocation == null)
        {
            item.Clear();
            return;
        }
        item.SetInfo(sLocation);
    }
    /// <summary>
    /// The role enum's name is used as the static string key for the localized text.
    /// </summary>
    void FlushRole(ClientEvent eve)
    {
        if (mLabRole == null)
            return;

        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabRole.text = string.Empty;
            return;
        }
        mLabRole.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(ue.mPlayerRole.ToString());
    }
    void FlushLevel(ClientEvent eve)
    {
        if (mLabLevel == null)
            return;

        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabLevel.text = string.Empty;
            return;
        }
        mLabLevel.text = ue.GetLevelValue().ToString();
    }
	
    /// <summary>
    /// When there is no user entity, or the title text is empty, the title object is hidden.
    /// </summary>
    void FlushTitle(ClientEvent eve)
    {
		if (mLabTitle == null)
			return;
		
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabTitle.text = string.Empty;
			if (mObjTitle != null)
			{
				mObjTitle.SetActive(false);
			}
            return;
        }
        mLabTitle.text = ue.GetBars().mTiltle;
        if (mObjTitle != null)
        {
            bool isShow = !string.IsNullOrEmpty(mLabTitle.text);
            mObjTitle.SetActive(isShow);
        }
    }
		
    /// <summary>
    /// Reads the ID from the selected character summary, not from the user entity.
    /// </summary>
    void FlushID(ClientEvent eve)
    {
        if (mLabID == null)
            return;

        CharSummary char1 = FenteDex.Singleton<FenteDex.GameClient>.GetInstance().GetSelectChar();

        if (char1 == null)
        {
            mLabID.text = string.Empty;
            return;
        }
        mLabID.text = char1.RoleID.ToString();
    }

    /// <summary>
    /// Formats as "current/max", for example "350/1200". Without a user entity, the label is
    /// cleared.
    /// </summary>
    void FlushExp(ClientEvent eve)
    {
        if (mLabExp == null)
            return;

        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabExp.text = string.Empty;
            return;
        }

        long lMaxExp = ue.GetMaxExpValue();
        long lExp = ue.GetExpValue();

		mLabExp.text = string.Format("{0}/{1}",lExp,lMaxExp);
    }

    /// <summary>
    /// Position i is cast to Common.CharacteristicsType. Without a user entity, no manager is
    /// fetched and all five labels are cleared.
    /// </summary>
    void FlushCharProp(ClientEvent eve)
    {
        if (mLabProp1 == null)
            return;

        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        FenteDex.CharacteristicsManager mgr = null;
        if (ue != null)
        {
            mgr = FenteDex.Singleton<FenteDex.CharacteristicsManager>.GetInstance();
        }

        int nLenth = mLabProp1.Length;

        for (int i = 0; i < nLenth; ++i)
        {
            UILabel lab = mLabProp1[i];
            if (lab == null)
                continue;
            if (mgr == null)
            {
                lab.text = string.Empty;
            }
            else
            {
                FenteDex.Characteristic chara = mgr.GetCharacteristic((Common.CharacteristicsType)i);
                if (chara == null)
                {
                    lab.text = string.Empty;
                }
                else
                {
                    lab.text = chara.value.ToString();
                }
            }

        }
    }

    /// <summary>
    /// Position i is cast to Common.ScoresType. For example, i = 1 reads the second score into the
    /// label for "Lab_MP". The null third entry has no label, so it is skipped.
    /// </summary>
    void FlushScore(ClientEvent eve)
    {
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        FenteDex.ScoresManager mgr = null;
        if (ue != null)
        {
            mgr = FenteDex.Singleton<FenteDex.ScoresManager>.GetInstance();
        }

        int nLenth = mScoreLocation.Length;

        for (int i = 0; i < nLenth; ++i)
        {
            TPropLocation location = mScoreLocation[i];
            UILabel lab = GetPropValueLab(location);
            if (lab == null)
                continue;

            if (mgr == null)
            {
                lab.text = string.Empty;
            }
            else
            {
                lab.text = mgr.GetValueStr((Common.ScoresType)i);
            }
        }
    }
	
    /// <summary>
    /// Also called by OnShow with a null event to set the initial score text.
    /// </summary>
    void FlushBatScoreTitle(ClientEvent eve)
    {
        if (mLabBatScore == null)
            return;
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();

        if (ue == null)
        {
            mLabBatScore.text = string.Empty;
            return;
        }

        mLabBatScore.text = ue.GetBatScoreStr();
    }
    /// <summary>
    /// Position i is cast to Common.TClienBatProperty. Labels missing from the sheet are skipped.
    /// Without a user entity, every found label is cleared.
    /// </summary>
    void FlushBatProp(ClientEvent eve)
    {
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        FenteDex.BattlePropertyManager mgr = null;
        if (ue != null)
        {
            mgr = FenteDex.Singleton<FenteDex.BattlePropertyManager>.GetInstance();
        }

        int nLenth = mBatLocation.Length;

        for (int i = 0; i < nLenth; ++i)
        {
            TPropLocation location = mBatLocation[i];
            UILabel lab = GetPropValueLab(location);
            if (lab == null)
                continue;

            if (mgr == null)
            {
                lab.text = string.Empty;
            }
            else
            {
                lab.text = mgr.GetValueStr((Common.TClienBatProperty)i);
            }
        }

    }

    /// <summary>
    /// Fills element attack values from the Force list and element resistances from the FendForce
    /// list, plus the two standalone resistance labels. Without a user entity, both lists stay null
    /// and every label found is cleared.
    /// </summary>
    void FlushSpeProp(ClientEvent eve)
    {
        FenteDex.UserEntity ue = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        FenteDex.SpecialPropertyManager mgr = null;

        FenteDex.SpecialPropertyList forceList = null;
        FenteDex.SpecialPropertyList resistList = null;
        if (ue != null)
        {
            mgr = FenteDex.Singleton<FenteDex.SpecialPropertyManager>.GetInstance();
        }
        if (mgr != null)
        {
            forceList = mgr.GetSpecialPropertyList(Common.SpecialPropertyType.Force);
            resistList = mgr.GetSpecialPropertyList(Common.SpecialPropertyType.FendForce);
        }

        int nLenth = 0;
        nLenth = mForceLocation.Length;
		
        for (int i = 0; i < nLenth; ++i)
        {
            // Each position is mapped to element i + 8, and the enum cast keeps that number as the
            // state type. For example, i = 0 queries state 8 and writes it to value label 18 (row
            // 9, side 0).
            Common.TElementType emType = (Common.TElementType)(i + 8);
            Common.SpecialPropertyStateType stateType = (Common.SpecialPropertyStateType)emType;

            TPropLocation location = mForceLocation[i];
            UILabel lab = GetPropValueLab(location);
            if (lab == null)
                continue;

            if (forceList == null)
            {
                lab.text = string.Empty;
            }
            else
            {
                FenteDex.SpecialProperty pre = forceList.GetProperty(stateType);
                if (pre == null)
                {
                    lab.text = string.Empty;
                }
                else
                {
                    lab.text = pre.Value.ToString();
                }
            }
        }


        // Takes the right column of row 7 from the resistance list's Magic state.
        UILabel lab2 = GetPropValueLab(mRetMagBod);
        if (lab2 != null)
        {
            FenteDex.SpecialProperty pre = resistList == null ? null : resistList.GetProperty(Common.SpecialPropertyStateType.Magic);
            if (pre == null)
            {
                lab2.text = string.Empty;
            }
            else
            {
                lab2.text = pre.Value.ToString();
            }
        }

        // Takes the left column of row 7 from the resistance list's NB_ElementAndControl state.
        UILabel lab1 = GetPropValueLab(mRetPhyBod);
        if (lab1 != null)
        {
            FenteDex.SpecialProperty pre = resistList == null ? null : resistList.GetProperty(Common.SpecialPropertyStateType.NB_ElementAndControl);
			if (pre == null)
			{
				lab1.text = string.Empty;
			}
			else
			{
				lab1.text = pre.Value.ToString();
			}
		}
		

        // Uses the same i + 8 mapping as the attack loop, but reads the resistance list and writes
        // the right column.
        nLenth = mResistLocation.Length;
		
        for (int i = 0; i < nLenth; ++i)
        {
            Common.TElementType emType = (Common.TElementType)(i + 8);
            Common.SpecialPropertyStateType stateType = (Common.SpecialPropertyStateType)emType;

            TPropLocation location = mResistLocation[i];
            UILabel lab = GetPropValueLab(location);
            if (lab == null)
                continue;

            if (resistList == null)
            {
                lab.text = string.Empty;
            }
            else
            {
                FenteDex.SpecialProperty pre = resistList.GetProperty(stateType);
                if (pre == null)
                {
                    lab.text = string.Empty;
                }
                else
                {
                    lab.text = pre.Value.ToString();
                }
            }
        }
    }

	/// <summary>
	/// Last bag location the player clicked. InitMembers resets it, and OnBagItemClicked sets it.
	/// </summary>
	INVENTORY.TInvLocation mCurSelectedItem;
}
