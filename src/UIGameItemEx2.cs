/*
 * Drives one item cell of the UI. A cell can show an inventory slot, an item sheet (plain, with a
 * count, or with have/need counts), a GameItemEx, a magic weapon or a placeholder state. Each Set
 * method calls ClearLogicInfo, records the mode in mType along with its source, then calls Flush.
 * Flush gathers icon, name, quality, quantity, levels and flags for that mode and pushes them into
 * the child widgets found by name in Awake, blanking any widget whose value is missing. Button
 * clicks and checkbox toggles clear the inventory slot's new flag, then invoke the handlers added
 * through SetOnClicked and SetOnChecked.
 */
using UnityEngine;
using Common;


public class UIGameItemEx2 : MonoBehaviour
{
    // 类型定义
    public enum TUIItemType
    {
        /// <summary>
        /// In enInvItem mode, live data is read through mInvLocation on every Flush. The three
        /// sheet modes differ only in how the quantity label is filled, and enState shows only a
        /// fixed placeholder icon.
        /// </summary>
        enInvItem,
        enSheetItem,
        enSheetItemEx1,
        enSheetItemEx2,
        enGameItemEx,
        enState,
        enMagicWeapon,
    }

    public enum TUIItemState
    {
        enExtend,        // 道具系统中出现这个，表示背包格子显示加格子的“+”加背包格子
        enInvalid,       // 道具系统中出现这个，表示道具背包中格式显示叉叉那个
        enNone,          // 道具系统中出现这个，表示显示空背包格子
    }

    public delegate void HandleItemClicked(UIGameItemEx2 currentSelect);
    public delegate void HandleItemChecked(UIGameItemEx2 currentSelect, bool bChecked);


	// 控件设置
    
	private const int mClassIconSize = 94;
	
	// 控件名称
	private const string mUINameNew = "ss_new";
	/// <summary>
	/// Names of child objects looked up under this GameObject in Awake. A missing child leaves its
	/// field null, and the Flush steps that check for null then return false.
	/// </summary>
	private const string mUINameBKG = "ss_bkg";
	private const string mUINameIcon = "ss_icon";
	private const string mUINameClass = "ss_class";
	private const string mUINameEquip = "ss_equ";
	private const string mUINameBtn = "b1";
	private const string mUINameQuantity = "l_num";
    private const string mUINameEnchantLv = "l_psh";
    private const string mUINameLv = "l_lv";
    private const string mUINameCheckBox = "ch_select";
    private const string mUINameName = "l_name";
    private const string mUINameTip = "l_tips";
    private const string mUINameChSpr = "s_select";
    private const string mUINameUp = "ss_up";

	// 状态资源
	private const string mStateResExtendA = "2.0_ui_01";
	private const string mStateResExtendS = "jiahao";
	private const string mStateResInvalidA = "2.0_ui_01";
	private const string mStateResInvalidS = "bg_huatong";

	// 带偏移设定的深度值
	private const int mLayNew = 6;
	/// <summary>
	/// Depth offsets that InitLayer adds to the background's depth, where higher depths draw on
	/// top. The icon (3) sits under the quality frame (4) and the selection sprite (5), with the
	/// new marker, button and labels at 6 and tips at 1.
	/// </summary>
	private const int mLayBkg = 0;
	private const int mLayIcon = 3;
	private const int mLayClass = 4;
	private const int mLayEquip = 6;
	private const int mLayBtn = 6;
	private const int mLayQuan = 6;
	private const int mLayEch = 6;
	private const int mLayLv = 6;
    private const int mLayCk = 5;
    private const int mLayName = 6;
    private const int mLayTip = 1;

    private bool                mHideOnEmpty;

    /// <summary>
    /// Selects which of the source fields below Flush, Empty and the getters read. ClearLogicInfo
    /// resets it to enInvItem.
    /// </summary>
    private TUIItemType         mType;
    private INVENTORY.TInvLocation     mInvLocation;                  /* 背包格子	*/
    private T3Sheets.ItemSheet mItemSheet;                          /* 物品sheet	*/
    private GameItemEx          mGameItem;                          /* 物品	*/
    private TUIItemState        mState;                             /* 状态	*/
    private T3Sheets.MagicWeaponSheet mMagicWeaponSheet;
    private int                 mMagicWeaponLv;
    /// <summary>
    /// Used only by the two counted sheet modes: have/need for enSheetItemEx2, and mTotalCount
    /// alone for enSheetItemEx1.
    /// </summary>
    private int                 mNeedCount;
    private int                 mTotalCount;

    private HandleItemClicked   mHandleOnClicked;
    private HandleItemChecked   mHandleOnChecked;

    /// <summary>
    /// Controls whether the up marker shows. ClearLogicInfo resets it to false, so SetUp must be
    /// called after a Set method, not before.
    /// </summary>
    private bool                mShowUp;
    /// <summary>
    /// Not reset by ClearLogicInfo. Only the counted SetSheet overload assigns it, so its last
    /// value carries over into later modes.
    /// </summary>
    private bool                mAutoHideQuantity = true;

	// 控件本体  UGUI使用到的地方在定义变量后加上描述UGUI的类型，资源类型请加上后缀，如背景图片资源类型为Sprite，则命名为mSprbkg
    private UISlicedSprite      mSprBKG;
    private UISprite            mSprNew;
    private UIIconBaseEx        mSprIcon;
    private UIIconBaseEx        mSprClass;
    private UISprite            mSprEquiped;
    /// <summary>
    /// Copied from the quantity label in Awake and restored at the start of every FlushQuantity, so
    /// a red shortfall color does not persist into the next display.
    /// </summary>
    private Color               mQuantityDefaultColor = Color.white;
    private UILabel             mLabQuantity;
    private UILabel             mLabLevel;
    private UILabel             mLabEnchantLv;
    private ExUIButton          mBtn;
    private ExUICheckbox        mCheckBox;
    private ExUIRichLabel       mLabName;
    private ExUIRichLabel       mLabTips;
    private UISlicedSprite      mChSpr;
    private UISlicedSprite      mSprUp;


    /* private methods	*/
	/// 初始化指定层级
    private void InitLayer()
    {
		// Base depth when there is no background sprite; otherwise the background's own depth is
		// used. For example, a background depth of 10 puts the icon at 13 and the name label at
		// 16.
		int nDefLayBkg = 3;
		
		if ( mSprBKG != null )
		{
			nDefLayBkg = mSprBKG.depth;
		}
		
		if ( mSprNew != null )
		{
			mSprNew.depth = nDefLayBkg + mLayNew;
		}

        if (mSprIcon != null)
        {
            mSprIcon.SetDepth(nDefLayBkg + mLayIcon);
        }

        if ( mSprClass != null )
		{
            mSprClass.SetDepth(nDefLayBkg + mLayClass);
		}
		
		if ( mLabQuantity != null)
		{
			mLabQuantity.depth = nDefLayBkg + mLayQuan;
		}
		
		if ( mLabEnchantLv != null )
		{
			mLabEnchantLv.depth = nDefLayBkg + mLayEch;
		}
		
		if ( mBtn != null )
		{
			mBtn.depth = nDefLayBkg + mLayBtn;
		}

        if (mLabName != null)
        {
            mLabName.depth = nDefLayBkg + mLayName;
        }

        if (mLabTips != null)
        {
            mLabTips.depth = nDefLayBkg + mLayTip;
        }

        if (mChSpr != null)
        {
            mChSpr.depth = nDefLayBkg + mLayCk;
        }
	}

    /// 开始
    private void Start()
    {
		// Sets depths once here, after Awake has found the widgets. Flush runs again so the cell
		// reflects any Set call made between Awake and Start.
		InitLayer();
        Flush();
    }

    // 初始化Control
    private void Awake()
    {
        mType = TUIItemType.enInvItem;
        // Creates both icon wrappers even when their child sprite is missing, so FlushIcon and
        // FlushClass always pass their null checks.
        mSprIcon = new UIIconBaseEx();
        mSprClass = new UIIconBaseEx();

        UISlicedSprite uSprIcon;

        uSprIcon = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, mUINameIcon);
        mSprIcon.SetSprite(uSprIcon);

        uSprIcon = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, mUINameClass);
        mSprClass.SetSprite(uSprIcon);
        if (uSprIcon != null)
        {
            // Forces the quality frame to 94 by 94, whatever size the prefab gives it.
            uSprIcon.SetDimensions(mClassIconSize, mClassIconSize);
        }

        mSprEquiped = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, mUINameEquip);
        mSprBKG = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, mUINameBKG);
        mSprNew = ObjectCommon.GetChildComponent<UISprite>(gameObject, mUINameNew);
        mLabQuantity = ObjectCommon.GetChildComponent<UILabel>(gameObject, mUINameQuantity);
        mLabLevel = ObjectCommon.GetChildComponent<UILabel>(gameObject, mUINameLv);
        mLabName = ObjectCommon.GetChildComponent<ExUIRichLabel>(gameObject, mUINameName);
        mLabEnchantLv = ObjectCommon.GetChildComponent<UILabel>(gameObject, mUINameEnchantLv);
        mBtn = ObjectCommon.GetChildComponent<ExUIButton>(gameObject, mUINameBtn);
        mLabTips = ObjectCommon.GetChildRichLabel(gameObject, mUINameTip);
        mChSpr = ObjectCommon.GetChildUISlicedSprite(gameObject, mUINameChSpr);
        mSprUp = ObjectCommon.GetChildUISlicedSprite(gameObject, mUINameUp);

        if (mBtn != null)
        {
            // Assignment replaces any callback already on the button. The cell's own handlers are
            // combined separately in mHandleOnClicked.
            mBtn.OnButtonClick = OnBtnClicked;
        }

        mCheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(gameObject, mUINameCheckBox);
        if (mCheckBox != null)
        {
            mCheckBox.onClickEvent = new ExUICheckbox.VoidFun(OnChecked);
            // Starts unchecked. OnChecked later forwards whatever state the checkbox holds when it
            // fires.
            mCheckBox.isChecked = false;
        }

        if (mLabQuantity != null)
        {
            mQuantityDefaultColor = mLabQuantity.color;
        }

        // Renders the default state, an enInvItem cell with no location. This leaves every widget
        // blank and the GameObject active.
        Flush();
    }


    private void OnDestroy()
    {
        // Drops the handler delegates, and with them the references to their target objects, when
        // the cell is destroyed.
        if (mHandleOnChecked != null)
            mHandleOnChecked = null;

        if (mHandleOnClicked != null)
            mHandleOnClicked = null;
    }


    private void OnBtnClicked()
    {
        // Clears the new flag before the callback, so the handler already sees the slot as no
        // longer new.
        OnSetNewItem();
        if (mHandleOnClicked == null)
            return;

        mHandleOnClicked(this);
    }

    /// <summary>
    /// 设置new事件
    /// </summary>
    void OnSetNewItem()
    {
        GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(mInvLocation);
        if (slot != null)
        {
            // Clears the flag on the shared inventory slot itself, so bag counts such as
            // InvBag.GetAllNewItemCount drop too. It then hides only this cell's marker, without a
            // full Flush.
            slot.SetNewItem(false);
            FlushNew(false);
        }     
    }

    private void OnChecked()
    {
        OnSetNewItem();
        // Takes whatever isChecked holds when the event fires, or false when there is no checkbox.
        bool bChecked = false;
        if (mCheckBox != null)
            bChecked = mCheckBox.isChecked;

        if (mHandleOnChecked == null)
            return;

        mHandleOnChecked(this, bChecked);
    }

    private void ClearLogicInfo()
    {
        // Resets every mode source so the previous mode's data is not read after a switch.
        // mMagicWeaponLv and mAutoHideQuantity are left as they are.
        mInvLocation        = null;
        mItemSheet          = null;
        mGameItem           = null;
        mState              = TUIItemState.enNone;
        mMagicWeaponSheet   = null;

        mType = TUIItemType.enInvItem;
        mTotalCount = 0;
        mNeedCount = 0;
        mShowUp = false;
    }

    private void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    // 获取资源前品质后缀设定
    public string GetClassIconName(TItemClass itemClass)
    {
        // Maps quality to a frame sprite in the atlas icon_ui_7. White and unmapped values both
        // give the name none; UnKnown is handled by FlushClass before this is called.
        switch (itemClass)
        { 
            case TItemClass.White:
                return "none";

            case TItemClass.Green:
                return "Quality_g_01";

            case TItemClass.Blue:
                return "Quality_b_01";

            case TItemClass.Purple:
                return "Quality_p_01";

            case TItemClass.Orange:
                return "Quality_o_01";

            default:
                return "none";
        }

    }

    public static string GetQuantityRichString(int nTotalCount, int nNeedCount)
    {
        // Shows nothing when both counts are zero or negative. For example, 3 of 5 gives
        // <S=TextRed>3/5</S>, while 5 of 5 is green because only a shortfall turns red.
        if (nNeedCount <= 0 && nTotalCount <= 0)
            return string.Empty;

        string strColor = "TextGreen";
        if (nNeedCount > nTotalCount)
            strColor = "TextRed";

        string strRet = string.Format("<S={0}>{1}/{2}</S>", strColor, nTotalCount, nNeedCount);
        return strRet;
    }

    /// <summary>
    /// Builds the plain form of the same text, for example 3 of 5 gives 3/5, and leaves the color
    /// to the caller.
    /// </summary>
    public static string GetQuantityTextString(int nTotalCount, int nNeedCount)
    {
        if (nNeedCount <= 0 && nTotalCount <= 0)
            return string.Empty;

        string strRet = string.Format("{0}/{1}", nTotalCount, nNeedCount);
        return strRet;
    }

    private bool FlushUp()
    {
        if (mSprUp == null)
            return false;

        mSprUp.gameObject.SetActive(mShowUp);
        return true;
    }

    private bool FlushQuantity(int nTotalCount, int nNeedCount)
    {
        if (mLabQuantity == null)
            return false;

        mLabQuantity.color = mQuantityDefaultColor;

        // A negative have-count blanks the label. Otherwise 2 of 4 shows 2/4 in red, and 0 of 0
        // shows nothing because GetQuantityTextString returns empty.
        if (nTotalCount < 0)
        {
            mLabQuantity.text = string.Empty;
            return true;
        }

        mLabQuantity.text = GetQuantityTextString(nTotalCount, nNeedCount);

        if (nTotalCount < nNeedCount)
        {
            mLabQuantity.color = Color.red;
        }

        return true;
    }

    private bool FlushQuantity(int nQuantity)
    {
        if (mLabQuantity == null)
            return false;

        mLabQuantity.color = mQuantityDefaultColor;
        // With auto-hide on, counts of zero or below are blank, and a count of 1 is blank for
        // inventory and GameItemEx cells, though sheet cells still show 1. A count of 7 shows the
        // ChengHao string followed by 7. With auto-hide off, every value, including 0 and
        // negatives, is shown.
        if (nQuantity <= 0 && mAutoHideQuantity)
        {
            mLabQuantity.text = string.Empty;
            return true;
        }

        if (mAutoHideQuantity)
        {
            if (nQuantity == 1 || nQuantity == 0)
            {
                if (mType == TUIItemType.enInvItem || mType == TUIItemType.enGameItemEx)
                {
                    mLabQuantity.text = string.Empty;
                    return true;
                }
            }
        }
		
        mLabQuantity.text = string.Format("{0}{1}", T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChengHao"), nQuantity);

        return true;
    }

    private bool FlushQuantity(int nQuantity, bool isExp)
    {
        if (mLabQuantity == null)
            return false;

        mLabQuantity.color = mQuantityDefaultColor;
        // Shortens values of 10000 and up unless isExp is set, using integer division that
        // truncates. For example, 25999 shows 2 followed by the Myriad string, while isExp shows
        // 25999 in full. Negatives blank the label.
        if (nQuantity >= 10000)
        {
            if (isExp)
            {
                mLabQuantity.text = nQuantity.ToString();
            }
            else
            {
                nQuantity /= 10000;
                mLabQuantity.text = nQuantity.ToString() + T3StringManager.StringManagerParser.instance().GetStaticStringVal("Myriad");
            }
        }
        else if (nQuantity < 0)
        {
            mLabQuantity.text = string.Empty;
        }
        else
        {
            mLabQuantity.text = nQuantity.ToString();
        }
        return true;
    }

    private bool FlushLevel(T3Sheets.ItemSheet sItemSheet)
    {
        if (mLabLevel == null)
            return false; 

        if (sItemSheet == null)
        {
            mLabLevel.text = string.Empty;
            return true;
        }

        /* 判断物品是不是装备, 只有装备才显示等级 */
        if (!ItemTypeSupport.IsEquipment(sItemSheet.m_ItemType))
        {
            mLabLevel.text = string.Empty;
            return true;
        }

        // Shows only equipment levels, as userMinLevel followed by the Lvl string.
        mLabLevel.text = string.Format("{0}{1}", sItemSheet.userMinLevel.ToString(), T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lvl"));
        return true;
    }

    private bool FlushPolishLv(int enchantLv)
    {
        if (mLabEnchantLv == null)
            return false;

        // Hides the label for zero or negative enchant levels; a level of 5 shows +5.
        if (enchantLv <= 0)
        {
            mLabEnchantLv.text = string.Empty;
            return true;
        }
        
        mLabEnchantLv.text = string.Format("+{0}", enchantLv);
        return true;
    }

    private bool FlushMagicWeaponLv()
    {
        if (mMagicWeaponSheet == null)
            return false;

        // Returns false without touching the label, so the value FlushLevel wrote earlier in Flush
        // stays.
        if (mMagicWeaponLv <= 0)
            return false;

        if (mLabLevel == null)
            return false;

        mLabLevel.text = string.Format("{0}{1}", mMagicWeaponLv, T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lvl"));
        return true;
    }

    private bool FlushEquiped(bool isEquiped)
    {
        if (mSprEquiped == null || mSprEquiped.gameObject == null)
            return false;


        mSprEquiped.gameObject.SetActive(isEquiped);
        return true;
    }

    private bool FlushNew(bool isNew)
    {
        if (mSprNew == null || mSprNew.gameObject == null)
            return false;        

        mSprNew.gameObject.SetActive(isNew);
        return true;
    }    

    private bool FlushIcon(string atles, string sprite)
    {
        if (mSprIcon == null)
            return false;

        if (string.IsNullOrEmpty(atles) || string.IsNullOrEmpty(sprite))
        {
            mSprIcon.Clear();
            return true;
        }
        mSprIcon.SetIcon(atles, sprite);

        return true;
    }

    private bool FlushClass(TItemClass tItemClass)
    {
        if (mSprClass == null)
            return false;

        // UnKnown, the default in Flush when no source resolved, clears the frame instead of
        // looking up a sprite.
        if (tItemClass == TItemClass.UnKnown)
        {

            mSprClass.Clear();
            return true;
        }
        string spriteName = GetClassIconName(tItemClass);

        mSprClass.SetIcon("icon_ui_7", spriteName);
        
        return true;
    }

    private bool FlushName(string strName, TItemClass tItemClass)
    {
        if (mLabName == null)
            return false;

        if (string.IsNullOrEmpty(strName))
        {
            mLabName.text = string.Empty;
            return true;
        }

        // Classes at or above Max are shown without a style tag. Otherwise the tag index is the
        // class value plus one, so a class value of 2 selects TipNameLv3.
        if (tItemClass >= TItemClass.Max)
        {
            mLabName.text = strName;
            return true;
        }

        mLabName.text = string.Format("<S=TipNameLv{0}>{1}</S>", ((int)tItemClass + 1), strName);

        return true;
    }


    // 判断是否Empty状态，用来设置控件状态
    public bool Empty()
    {
        // Only the data-backed modes can be empty. enState, and any mode not listed, always counts
        // as filled.
        switch (mType)
        {
            case TUIItemType.enInvItem:
                {
                    GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(mInvLocation);
                    if (slot == null || slot.Empty())
                        return true;

                    break;
                }

            case TUIItemType.enSheetItem:
            case TUIItemType.enSheetItemEx1:
            case TUIItemType.enSheetItemEx2:
                {
                    if (mItemSheet == null)
                        return true;
                    break;
                }

            case TUIItemType.enMagicWeapon:
                {
                    if (mMagicWeaponSheet == null)
                        return true;
                    break;
                }

            case TUIItemType.enGameItemEx:
                {
                    if (mGameItem == null)
                        return true;
                    break;
                }
        }

        return false;
    }



    public bool SetMagicWeapon(T3Sheets.MagicWeaponSheet magWeaponSheet, int magWeaponLv = 0)
    {
        // A level of 0, the default, makes FlushMagicWeaponLv skip the label. The label then stays
        // as FlushLevel left it, blank, because no item sheet is set in this mode.
        ClearLogicInfo();
        mType = TUIItemType.enMagicWeapon;
        mMagicWeaponSheet = magWeaponSheet;
        mMagicWeaponLv = magWeaponLv;

        Flush();
        return true;
    }

    public bool SetState(TUIItemState tUIState)
    {
        ClearLogicInfo();
        mType = TUIItemType.enState;
        mState = tUIState;

        Flush();
        return true;
    }

    public bool SetInfo(INVENTORY.TInventory tInvType, int nSlot)
    {
        ClearLogicInfo();
		
		mType = TUIItemType.enInvItem;

        // ClearLogicInfo has just set mInvLocation to null, so a new location object is created
        // here. This avoids changing an object a caller may have passed to the other overload.
        if (mInvLocation == null)
            mInvLocation = new INVENTORY.TInvLocation();

		mInvLocation.InvType = tInvType;
		mInvLocation.Slot = nSlot;

		Flush();
		return true;
	}

	public bool SetInfo(INVENTORY.TInvLocation tInvLocation)
    {
        ClearLogicInfo();

		mType = TUIItemType.enInvItem;
        // Keeps the caller's object by reference, so later changes to it show up on the next
        // Flush.
        mInvLocation = tInvLocation;

		Flush();
		return true;
	}
	
	public bool SetSheet(T3Sheets.ItemSheet sItemSheet, int nTotalCount, int nNeedCount)
    {
        ClearLogicInfo();
        mType = TUIItemType.enSheetItemEx2;
        mItemSheet = sItemSheet;
        mTotalCount = nTotalCount;
        mNeedCount = nNeedCount;

        Flush();
		return true;
	}

    /// <summary>
    /// Stores bAutoHideQuantity in mAutoHideQuantity, where it stays in effect until this overload
    /// is called again.
    /// </summary>
    public bool SetSheet(T3Sheets.ItemSheet sItemSheet, int nCount, bool bAutoHideQuantity = true)
    {
        ClearLogicInfo();
        mType = TUIItemType.enSheetItemEx1;
        mItemSheet = sItemSheet;
        mTotalCount = nCount;
        mAutoHideQuantity = bAutoHideQuantity;

        Flush();
		return true;
	}

	public bool SetSheet(T3Sheets.ItemSheet sItemSheet)
    {
        ClearLogicInfo();
		
		mType = TUIItemType.enSheetItem;
        mItemSheet = sItemSheet;
		
		Flush();
		return true;
	}
	
	public bool SetGameItemEx(GameItemEx sGameItem)
    {
        ClearLogicInfo();
		
		mType = TUIItemType.enGameItemEx;
        mGameItem = sGameItem;
		
		Flush();
		return true;
	}
	
	public INVENTORY.TInvLocation GetInfo()
    {
        // Like the other getters, returns null unless the cell is in the matching mode.
        if (mType != TUIItemType.enInvItem)
            return null;

        return mInvLocation;
	}
	
	public T3Sheets.ItemSheet GetSheet()
    {
        if (mType != TUIItemType.enSheetItem
            && mType != TUIItemType.enSheetItemEx1
            && mType != TUIItemType.enSheetItemEx2)
            return null;

        return mItemSheet;
	}


	public GameItemEx GetGameItemEx()
    {
        if (mType != TUIItemType.enGameItemEx)
            return null;

        return mGameItem;
	}

    public bool SetOnClicked(HandleItemClicked hHandle)
    {
        if (hHandle == null)
            return false;

        // Combines handlers rather than replacing them, so adding the same one twice makes it run
        // twice per click. Handlers are removed only in OnDestroy.
        mHandleOnClicked += hHandle;
        return true;
    }

    public bool SetOnChecked(HandleItemChecked hHandle)
    {
        if (hHandle == null)
            return false;

        mHandleOnChecked += hHandle;
        return true;
    }

    public void Clear()
    {
        // Returns the cell to an enInvItem cell with no location, which blanks every widget.
        ClearLogicInfo();

        Flush();
    }

    public bool IsChecked()
    {
        if (mCheckBox == null)
            return false;

        bool isChecked = mCheckBox.isChecked;
        return isChecked;
    }

    public void SetCheck(bool check)
    {
        if (mCheckBox == null)
            return;

        mCheckBox.isChecked = check;
    }

    private void FlushActive()
    {
        // Only sheet modes hide the whole GameObject when their sheet is null. Other modes stay
        // active and just blank their widgets.
        bool bActive = !Empty();
        switch (mType)
        {
            case TUIItemType.enSheetItem:
            case TUIItemType.enSheetItemEx1:
            case TUIItemType.enSheetItemEx2:
                SetActive(bActive);
                break;
            default:
                SetActive(true);
                break;
        }
    }



    public  void Flush()
    {
        // These defaults mean nothing to show. Each mode branch overwrites only the values its
        // source provides, and every widget is then refreshed from them.
        T3Sheets.ItemSheet      itemSheet   = null;
        int                     nQuan       = 0;
        bool                    isEquiped   = false;
        bool                    isNew       = false;
        int                     enchantLv   = 0;

        string                  resAtlas    = string.Empty;
        string                  resIcon     = string.Empty;
        string                  name        = string.Empty;
        TItemClass              tItemClass  = TItemClass.UnKnown;       

        if (mType == TUIItemType.enInvItem && mInvLocation != null)
        {
            GameItemSlot nSlotInfo = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(mInvLocation);
            if (nSlotInfo != null)
            {
                itemSheet       = nSlotInfo.GetSheet();
                nQuan           = nSlotInfo.GetQuantity();

                // Takes the equipped marker only from the location's inventory type: any slot in
                // enEquipment counts as equipped.
                if (mInvLocation.InvType == INVENTORY.TInventory.enEquipment)
                {
                    isEquiped = true;
                }

                enchantLv       = nSlotInfo.GetEnchantLv();
                // Sets the new marker only for inventory cells; other modes always pass false.
                isNew           = nSlotInfo.IsNewItem();
            }

            if (itemSheet != null)
            {
                resAtlas        = itemSheet.m_Atlas;
                resIcon         = itemSheet.m_Icon;
                name            = itemSheet.m_Name;
                tItemClass      = itemSheet.ItemClass;

            }
        }
        else if( mType == TUIItemType.enSheetItem || mType == TUIItemType.enSheetItemEx1 || mType == TUIItemType.enSheetItemEx2 )
        {
            itemSheet = mItemSheet;
            if (itemSheet != null)
            {
                resAtlas        = itemSheet.m_Atlas;
                resIcon         = itemSheet.m_Icon;
                name            = itemSheet.m_Name;
                tItemClass      = itemSheet.ItemClass;
            }
        }
        else if( mType == TUIItemType.enGameItemEx )
        {
            if (mGameItem != null)
            {
                itemSheet = mGameItem.GetItemSheet();
                nQuan = mGameItem.GetQuantity();

                enchantLv = mGameItem.GetEnchantLv();
            }

            if (itemSheet != null)
            {
                resAtlas = itemSheet.m_Atlas;
                resIcon = itemSheet.m_Icon;
                name = itemSheet.m_Name;
                tItemClass = itemSheet.ItemClass;
            }
        }
        else if (mType == TUIItemType.enState)
        {
            // Placeholder states set only an icon. enNone leaves both names empty, which makes
            // FlushIcon clear the icon.
            switch (mState)
            {

                case TUIItemState.enExtend:
                    {
                        resAtlas = mStateResExtendA;
                        resIcon = mStateResExtendS;
                    }
                    break;
                case TUIItemState.enInvalid:
                    {
                        resAtlas = mStateResInvalidA;
                        resIcon = mStateResInvalidS;
                    }
                    break;
                default:
                    break;
            }


        }
        else if (mType == TUIItemType.enMagicWeapon)
        {
            if (mMagicWeaponSheet != null)
            {
                name = mMagicWeaponSheet.GetName();
                tItemClass = mMagicWeaponSheet.GetClass();

                resAtlas = mMagicWeaponSheet.GetAtlas();
                resIcon = mMagicWeaponSheet.GetSprite();
            }
        }


        FlushActive();

        // The quantity comes from the stored counts in the counted sheet modes and from the slot
        // or GameItemEx quantity otherwise. Plain sheets, magic weapons and states get 0.
        if (mType == TUIItemType.enSheetItemEx1)
        {
            FlushQuantity(mTotalCount);
        }
        else if (mType == TUIItemType.enSheetItemEx2)
        {
            FlushQuantity(mTotalCount, mNeedCount);
        }
        else
        {
            FlushQuantity(nQuan);
        }

        FlushName(name, tItemClass);
        FlushIcon(resAtlas, resIcon);
        FlushClass(tItemClass);
        FlushEquiped(isEquiped);
        // FlushLevel must run before FlushMagicWeaponLv. The weapon level overwrites the label
        // that FlushLevel just blanked, because itemSheet is null in that mode.
        FlushLevel(itemSheet);
        FlushPolishLv(enchantLv);
        FlushMagicWeaponLv();
        FlushNew(isNew);
        FlushUp();
    }


    public void SetGrey(bool grey)
    {
        if (mSprIcon == null)
            return;

        // Greys only the icon; the frame and labels keep their colors.
        mSprIcon.SetGrey(grey);
    }

    public void SetUp(bool show)
    {
        // Takes effect immediately, but the next Set call or Clear resets mShowUp to false.
        mShowUp = show;
        FlushUp();
    }


}
