/*
 * Shows the player's own pet house, or a visited friend's, as a ten-per-page pet list beside a
 * friend list, and lets the player hatch eggs, speed up hatching and clear the play cooldown. All
 * shared state sits in the PetHouseManager singleton: the visiting flag, the friend's name and ID,
 * the play cooldown and the pet list. Awake wires the buttons, sends an enter request for the
 * player's own role ID and registers for GEFlushPetPlayPanel, and OnEnable resets to the own house
 * and rebuilds every list. Update then redraws the cooldown and the hatch countdowns each frame.
 * UIFriend rows switch the manager into visiting mode, UIPetItem rows pick their button action
 * from visiting mode and pet state, and UIPetSkill fills one skill row from a skill ID.
 */
using System;
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using UnityEngine;

public class PetPlayPanel : MonoBehaviour
{
    /// <summary>
    /// Page size. FlushPetInfo uses it to slice the pet list, and Update uses it to map a list
    /// index to a row slot.
    /// </summary>
    private const int SHOW_ITEM_NUMBER = 10;

    //list用
    private ExUIRichLabel mOwnerName; //庄主
    /// <summary>
    /// Play cooldown countdown. Update shows it and its tip only while PetHouseManager.PlayTime is
    /// above zero.
    /// </summary>
    private ExUIRichLabel mClearTime; //清cd倒计时
    private UILabel mClearTimeTip;
    /// <summary>
    /// Clears the play cooldown. It is hidden in Awake and shown by Update only while the cooldown
    /// runs.
    /// </summary>
    private ExUIButton mAcceleratButton; //清cd按钮
    private ExUIButton mEggButton;
    private ExUIListViewTest mUIFriendList;
    private ExUIListViewTest mUIPetList;

    /// <summary>
    /// Paging state. FlushPetInfo re-initialises it from the current pet count on every rebuild.
    /// </summary>
    private PageInfo mPageInfo = new PageInfo();
    /// <summary>
    /// Set in Awake from the selected character. It stays 0 if no character was selected then, and
    /// OnEnable and OnReturnMyPet send it to re-enter the own house.
    /// </summary>
    private uint mCharId;  //玩家自己的唯一ID
    private UILabel mLabelPageInfo;
    private UILabel mLabelPetCount;
    /// <summary>
    /// Fetched from PetHouseManager only in OnEnable. FlushPanel, FlushPetInfo and Update all read
    /// this reference.
    /// </summary>
    List<FenteDex.PetInfo> mPetInfoList;
    /// <summary>
    /// Caption under the egg button. FlushPanel switches it between the PetEgg and MyPet strings.
    /// </summary>
    private ExUIRichLabel tipLabel;

    #region Unity Interface

    private void Awake()
    {
        mOwnerName = ObjectCommon.GetChildRichLabel(this.gameObject, "lv2/name");
        // With no name label, Awake stops here: no button is wired, no enter request goes out and
        // no event is registered. FlushPanel then also returns at once.
        if (null == mOwnerName)
        {
            return;
        }
        mClearTime = ObjectCommon.GetChildRichLabel(this.gameObject, "lv2/time");
        mClearTimeTip = ObjectCommon.GetChildUILabel(this.gameObject, "lv2/l1");
        mUIFriendList = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1");
        mUIPetList = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "lv2/sv/ExUIGrid/ExUIDragPanelContents/mission");
        mAcceleratButton = ObjectCommon.GetChildExUIButton(this.gameObject, "lv2/b_jiasu");
        mLabelPageInfo = ObjectCommon.GetChildUILabel(this.gameObject, "lv2/p1/l1");
	    mLabelPetCount  = ObjectCommon.GetChildUILabel(this.gameObject, "lv1/l2");

        if (mAcceleratButton != null)
        {
            mAcceleratButton.OnButtonClick = OnPlayTimeSpeedUpBtnClick;
        }

        mEggButton = ObjectCommon.GetChildExUIButton(this.gameObject, "lv2/b_egg");
        if (mEggButton != null)
        {
            mEggButton.OnButtonClick = OnMyPetEggOpen;
        }
        tipLabel = ObjectCommon.GetChildRichLabel(mEggButton.gameObject, "$l1");

        ExUIButton btn = null;
        btn = ObjectCommon.GetChildExUIButton(this.gameObject, "lv2/p1/b1");
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonPrePageClicked;
        }

        btn = ObjectCommon.GetChildExUIButton(this.gameObject, "lv2/p1/b2");
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonNextPageClicked;
        }

        // Without a selected character, Awake returns before the enter request and the event
        // registration, and the timer widgets keep their scene state until Update runs.
        CharSummary cs = Singleton<GameClient>.GetInstance().GetSelectChar();
        if (null == cs)
            return;

        mCharId = cs.RoleID;
        T3MsgHandle.MsgMagicWeapon.SendEnterPetHouse(mCharId);
        // Later GEFlushPetPlayPanel events redraw the header and pet page through OnFlushPanel;
        // OnDestroy removes this handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushPetPlayPanel, OnFlushPanel);
        // The timer widgets start hidden, and Update shows them once PlayTime is positive.
        if (mClearTime != null)
        {
            mClearTime.gameObject.SetActive(false);
        }
        if (mAcceleratButton != null)
        {
            mAcceleratButton.gameObject.SetActive(false);
        }
        if (mClearTimeTip != null)
        {
            mClearTimeTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each activation returns to the own house. Unity calls OnEnable after Awake, so on first
    /// activation the enter request is sent from both places. The friend ID, name and visiting flag
    /// are cleared before FlushPanel, so the header takes the owner branch.
    /// </summary>
    private void OnEnable()
    {
        T3MsgHandle.MsgMagicWeapon.SendEnterPetHouse(mCharId);
        Singleton<PetHouseManager>.Instance.FriendName = string.Empty;
        Singleton<PetHouseManager>.Instance.FriendId = 0;
        Singleton<PetHouseManager>.Instance.ClearStateInPetHouse();
        mPetInfoList = Singleton<PetHouseManager>.GetInstance().GetPetInfoList();
        FlushPanel();
        FlushPetInfo();
        FlushFriendList();
        // Runs after FlushFriendList so every freshly filled row starts unpressed.
        ResetFriendList();
    }

    private void OnDisable()
    {        
    }

    private void OnDestroy()
    {
        // Unregisters so the event manager no longer calls into a destroyed panel.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushPetPlayPanel, OnFlushPanel);
        if (mUIFriendList != null)
        {
            mUIFriendList.Clear();
        }
        mUIFriendList = null;
    }

	void Update()
	{
		// A positive PlayTime means the play cooldown is running. The label is recoloured and its
		// text rebuilt every frame, red when TimeLabelIsRed is set and white otherwise.
		if (Singleton<PetHouseManager>.Instance.PlayTime > 0)
		{
			if (mAcceleratButton != null)
			{
				mAcceleratButton.gameObject.SetActive(true);
			}
			if (mClearTime != null)
			{
				mClearTime.gameObject.SetActive(true);
				Color c = Color.white;
				if (Singleton<PetHouseManager>.Instance.TimeLabelIsRed)
				{
					c = Color.red;
				}
				mClearTime.color = c;
				mClearTime.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(Singleton<PetHouseManager>.Instance.PlayTime);
			}

			if (mClearTimeTip != null)
			{
				mClearTimeTip.gameObject.SetActive(true);
			}
		}
		else
		{
			if (mClearTime != null)
			{
				mClearTime.gameObject.SetActive(false);
			}
			if (mAcceleratButton != null)
			{
				mAcceleratButton.gameObject.SetActive(false);
			}
			if (mClearTimeTip != null)
			{
				mClearTimeTip.gameObject.SetActive(false);
			}
		}
		if (mUIPetList == null)
		    return;

        if (mPetInfoList == null)
            return;

        // Refreshes the countdown of every pet that is hatching with time left. The list index is
        // reduced modulo the page size to find the row slot; for example, index 13 maps to slot 3.
        for (int i = 0; i < mPetInfoList.Count; i++)
        {
            PetInfo tempPetInfo = mPetInfoList[i];
            if (tempPetInfo == null)
            {
                continue;
            }
            if (tempPetInfo.PetState == Common.PetState.Hatch
				  && tempPetInfo.PetHatchTimeLeft > 0)
            {
                int slot = i % SHOW_ITEM_NUMBER;
                UIPetItem petItem = (UIPetItem)mUIPetList.GetElmBySlot(slot);
                if (petItem != null)
                {
                    petItem.FlushHatchTime();
                }
            }
        }
	}

    #endregion

    #region internal methods

    /// <summary>
    /// Builds the header and the egg button from the visiting flag. When visiting, the owner line
    /// is formatted with the friend's name and the button returns home. Otherwise it shows the
    /// user's name and the button opens egg selection. The count reads "pets/max", for example
    /// "4/20".
    /// </summary>
    void FlushPanel()
    {
        if (mOwnerName == null || tipLabel == null || mEggButton == null)
        {
            return;
        }
        
        if (Singleton<PetHouseManager>.GetInstance().GetStateInPetHouse())
        {
            // PetPlayPanelFriendTip is a format string whose {0} receives the friend's name.
            mOwnerName.text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetPlayPanelFriendTip"), Singleton<PetHouseManager>.GetInstance().FriendName);
            tipLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MyPet");
            mEggButton.OnButtonClick = OnReturnMyPet;
        }
        else
        {
            mOwnerName.text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetPlayPanelOwnerTip"), UserEntity.UserName);
            tipLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetEgg");
            mEggButton.OnButtonClick = OnMyPetEggOpen;
        }

		if (mLabelPetCount != null)
		{
			mLabelPetCount.text = string.Format("{0}/{1}", mPetInfoList.Count, MagicWeaponManager.MaxMagicWeaponCount);
		}
    }

    /// <summary>
    /// Clears all pet rows, then adds one row per pet on the current page. For example, with 23
    /// pets on page index 2, i runs from 20 to 22 and three rows are added. The page index is read
    /// after Init has seen the current count.
    /// </summary>
    void FlushPetInfo()
    {
        if (mUIPetList == null)
            return;

        mUIPetList.Clear();

        if (mPageInfo == null)
            mPageInfo = new PageInfo();

        // Init receives the total count and the page size, and the page text is rendered from it
        // straight after.
        mPageInfo.Init(mPetInfoList.Count, SHOW_ITEM_NUMBER);
        if (mLabelPageInfo != null)
        {
            mLabelPageInfo.text = mPageInfo.GetPageText(string.Empty);
        }

        int tPage = mPageInfo.GetPageIndex();
        int tTailer = (tPage + 1) * SHOW_ITEM_NUMBER;
        if (mPetInfoList != null)
        {
            for (int i = tPage * SHOW_ITEM_NUMBER; i < mPetInfoList.Count && i < tTailer; i++)
            {
                UIPetItem btn = mUIPetList.AddElmToList<UIPetItem>();
                if(btn != null)
                {
                    btn.SetValue(mPetInfoList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the friend rows from the sorted friend list in its given order. A null list leaves
    /// the view empty, because it was cleared first.
    /// </summary>
    void FlushFriendList()
    {
        if (mUIFriendList == null)
        {
            return;
        }

        mUIFriendList.Clear();
        List<FriendInfo> friendList = FriendManager.GetInstance().GetSortFriendList();
        if (friendList == null)
        {
            return;
        }
        for (int i = 0; i < friendList.Count; i++)
		{
			UIFriend friend = mUIFriendList.AddElmToList<UIFriend>();
            if (friend != null)
			{
				friend.SetValue(friendList[i]);
			}
		}
    }

    /// <summary>
    /// Unpresses the tab of every current friend row. Slots whose element is not a UIFriend are
    /// skipped.
    /// </summary>
    void ResetFriendList()
    {
        if (mUIFriendList == null)
        {
            return;
        }
        int count = mUIFriendList.GetCount();
        for (int i = 0; i < count; i++)
        {
            UIFriend friend = mUIFriendList.GetElmBySlot(i) as UIFriend;
            if (friend != null)
            {
                friend.Clear();
            }
        }
    }

    /// <summary>
    /// Callback from egg selection with the chosen bag location. It returns quietly if the slot is
    /// empty or its sheet is not an ItemSheet. Otherwise it opens the PIN_InputNum window, capped
    /// at the stack's quantity, which raises GENBItemUse for that location.
    /// </summary>
    void OnFlushPanelForHatch(INVENTORY.TInvLocation itemInv)
    {
        GameItemSlot item = PlayerInvManager.GetInstance().GetItem(itemInv);
        if (item == null)
        {
            return;
        }
        ItemSheet tSheet = item.GetSheet() as ItemSheet;
        if (tSheet == null)
        {
            return;
        }
        
		ConsignNBInputPanel.ItemNBInputParam param = new ConsignNBInputPanel.ItemNBInputParam();
		param.mEventId = Common.GameEventID.GENBItemUse;
		param.mMaxCount = item.GetQuantity();
		param.mInvLoc = itemInv;

		GameUIManager.instance.ShowWindow("PIN_InputNum", true, param);
    }
    #endregion

    #region events
    /// <summary>
    /// Event handler. It redraws the header and the current pet page, but not the friend list.
    /// </summary>
    private void OnFlushPanel(ClientEvent eve)
    {
        FlushPanel();
        FlushPetInfo();
    }

    /// <summary>
    /// If PageUpCheck reports the first page, it shows the head message and leaves the page alone.
    /// Otherwise it steps back, rebuilds the rows and scrolls the list to its first element.
    /// </summary>
    void OnButtonPrePageClicked()
    {
        if (mPageInfo == null)
            return;

        if (mPageInfo.PageUpCheck())
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }

        mPageInfo.PageUp();
        FlushPetInfo();
        if (mUIPetList == null)
        {
            return;
        }
        mUIPetList.MoveToIndex(0);
    }

    /// <summary>
    /// Mirror of the previous-page handler: PageDownCheck guards the last page, with the tail
    /// message.
    /// </summary>
    void OnButtonNextPageClicked()
    {
        if (mPageInfo == null)
            return;

        if (mPageInfo.PageDownCheck())
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }

        mPageInfo.PageDown();
        FlushPetInfo();
        if (mUIPetList == null)
        {
            return;
        }
        mUIPetList.MoveToIndex(0);
    }

    /// <summary>
    /// Collects the bag locations that pass the Pet selection filter, sorted, and opens the common
    /// item selector on them. OnFlushPanelForHatch receives the chosen location.
    /// </summary>
    void OnMyPetEggOpen()
    { 
        PlayerInvManager.CItemFilterParam tFilterParam = PlayerInvManager.GetInstance().GetFormulaFilterParam(TItemSelectType.Pet);
        List<INVENTORY.TInvLocation> tInvLoc = PlayerInvManager.GetInstance().GetSortedList(tFilterParam, TItemAssemble.enBag, null);
        ItemSelectManager.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon,
                    tInvLoc,
                    OnFlushPanelForHatch,
                    1, true);
    }

    /// <summary>
    /// Same reset as OnEnable, but the rows and header are not rebuilt here. They change only when
    /// FlushPanel and FlushPetInfo run again, for example through OnFlushPanel.
    /// </summary>
    void OnReturnMyPet()
    {
        T3MsgHandle.MsgMagicWeapon.SendEnterPetHouse(mCharId);
        Singleton<PetHouseManager>.Instance.ClearStateInPetHouse();
        Singleton<PetHouseManager>.Instance.FriendName = string.Empty;
        Singleton<PetHouseManager>.Instance.FriendId = 0;
    }

    /// <summary>
    /// The cost is one virtual item per started 60 units of PlayTime. For example, 61 gives
    /// ceil(1.017) = 2 and 60 gives 1. KillPlayTime runs as the callback of WantConsume.
    /// </summary>
    void OnPlayTimeSpeedUpBtnClick()
    {
        if (Singleton<PetHouseManager>.Instance.PlayTime <= 0)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("NO_NEED_KILL_PLAYCD");
            return;
        }
        int needVitem = (int)Math.Ceiling((Singleton<PetHouseManager>.Instance.PlayTime) / 60.0f);
        Singleton<VItemManager>.GetInstance().WantConsume(Common.TConsumeFunction.PlayPet, needVitem, KillPlayTime, null);
    }

    /// <summary>
    /// Asks the server to clear the play cooldown. Update hides the timer once PlayTime drops to
    /// zero.
    /// </summary>
    void KillPlayTime()
    {
        if (Singleton<PetHouseManager>.GetInstance() == null)
        {
            return;
        }
        T3MsgHandle.MsgMagicWeapon.SendKillPlayCDTime();
    }
    #endregion
}


/// <summary>
/// One friend row. Clicking it switches PetHouseManager into visiting mode and requests that
/// friend's pet house.
/// </summary>
class UIFriend : EXUIListItemTest
{
    public GameObject parentObj = null;

    private ExUIRichLabel mNameLabel;
    private FriendInfo mInfo = null;
    private UIEventListener mClickListener = null;
    private ExUITab mTable = null;
    #region Interface
    public FriendInfo GetInfo()
    {
        return mInfo;
    }

    /// <summary>
    /// A null object returns before base.Init and leaves every field null. The click listener and
    /// the tab come from the row's root object.
    /// </summary>
    public override void Init(GameObject obj)
    {
        if (null == obj)
            return;

        base.Init(obj);

        this.mNameLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        if (this.mNameLabel != null)
        {
            this.mNameLabel.text = string.Empty;
        }
        mClickListener = obj.gameObject.GetComponent<UIEventListener>();
        if (mClickListener != null)
        {
            mClickListener.onClick = OnVisitFriendPetClick;
        }

        mTable = obj.gameObject.GetComponent<ExUITab>();
    }

    /// <summary>
    /// Resets the row's pressed look. ResetFriendList calls it for all rows.
    /// </summary>
    public void Clear()
    {
        if (mTable != null)
        {
            mTable.pressed = false;
        }
    }

    /// <summary>
    /// A null info keeps the previous info and name.
    /// </summary>
    public void SetValue(FriendInfo info)
    {
        if (info == null)
        {
            return;
        }
        mInfo = info;
        if (mNameLabel != null)
        {
            mNameLabel.text = info.name;
        }
    }

    /// <summary>
    /// Drops the label reference. From then on SetValue still stores the info but writes no name
    /// until Init runs again.
    /// </summary>
    public override void DataClear()
    {
        //清空label的引用
        this.mNameLabel = null;
        if (mInfo != null && string.IsNullOrEmpty(mInfo.name))
        {
            mInfo.name = string.Empty;
        }
    }
    #endregion
    #region ButtonEvent
    /// <summary>
    /// Ignores a row with no info, a click on the friend already being visited, and a friend
    /// without a name. It shows IS_NOT_FRIEND if the ID is no longer a friend. The visiting flag,
    /// name and ID are set before the enter request, so later refreshes take the visiting branches.
    /// </summary>
    private void OnVisitFriendPetClick(GameObject obj)
    {
        if (mInfo == null)
        {
            return;
        }
        if (Singleton<PetHouseManager>.Instance.FriendId == mInfo.fullID)
        {
            return;
        }

        if (string.IsNullOrEmpty(mInfo.name))
        {
            return;
        }
        if (!FriendManager.GetInstance().IsFriend(mInfo.fullID))
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("IS_NOT_FRIEND");
            return;
        }
        
        Singleton<PetHouseManager>.Instance.SetStateInPetHouse();
        Singleton<PetHouseManager>.Instance.FriendName = mInfo.name;
        Singleton<PetHouseManager>.Instance.FriendId = mInfo.fullID;
        T3MsgHandle.MsgMagicWeapon.SendEnterPetHouse(mInfo.fullID);
    }
    #endregion
}

/// <summary>
/// One pet row. Its touch button plays with the pet or speeds up hatching, depending on visiting
/// mode and pet state.
/// </summary>
class UIPetItem : EXUIListItemTest
{
    private SimpleIcon mQualityIcon;
    private SimpleIcon mPetIcon;
    private ExUIRichLabel mLevelLabel;
    private ExUIRichLabel mScoreLabel;
    private ExUIRichLabel mNameLabel;
    private PetInfo mPetInfo = null;
    private ExUIButton mTouchButton;
    private ExUIButton mTipButton;
    private GameObject mButtonEffect;
    private ExUIRichLabel mHatchTimeLeftLabel;
    private UILabel mLvLabel;
    private UILabel mScoreTipLabel;
    private UILabel mHatchingLabel;
    private ExUIRichLabel tip;
    /// <summary>
    /// A null object returns before base.Init. The caption is looked up under the touch button and
    /// reused by SetValue when visiting.
    /// </summary>
    public override void Init(GameObject obj)
    {
        if (null == obj)
            return;

        base.Init(obj);

        mTipButton = ObjectCommon.GetChildExUIButton(obj, "it0/b1");
        if (mTipButton != null)
        {
            mTipButton.OnButtonClick = OnPetTipClicked;
        }

        mTouchButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (null != mTouchButton)
        {
            mTouchButton.OnButtonClick = OnTouch;
        }

        this.mNameLabel = ObjectCommon.GetChildRichLabel(obj, "name");
        if (this.mNameLabel != null)
        {
            mNameLabel.text = string.Empty;
        }

        mQualityIcon = ObjectCommon.AddChildSimpleIcon(obj, "it0/ss_class");
        mPetIcon = ObjectCommon.AddChildSimpleIcon(obj, "it0/ss_icon");
        this.mLevelLabel = ObjectCommon.GetChildRichLabel(obj, "level");
        this.mScoreLabel = ObjectCommon.GetChildRichLabel(obj, "zhandouli");
        this.mLvLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        this.mScoreTipLabel = ObjectCommon.GetChildUILabel(obj, "l2");
        this.mHatchingLabel = ObjectCommon.GetChildUILabel(obj, "l3");
        this.mHatchTimeLeftLabel = ObjectCommon.GetChildRichLabel(obj, "time");
        this.mButtonEffect = ObjectCommon.GetChild(obj, "effect", false);

        tip = ObjectCommon.GetChildRichLabel(mTouchButton.gameObject, "$l1");
    }

    /// <summary>
    /// Opens the tooltip only when the pet yields a non-empty tooltip string.
    /// </summary>
    void OnPetTipClicked()
    {
        if (mPetInfo == null)
        {
            return;
        }
        string tip = mPetInfo.GetToolTipStr();
        if (tip != string.Empty)
        {
            UIToolTipManagerEx.GetInstance().OpenToolTip(tip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Sends a play request for the pet only while visiting; in the own house a touch does nothing.
    /// </summary>
    void OnTouch()
    {
        if (mPetInfo == null)
        {
            return;
        }

        if (Singleton<PetHouseManager>.Instance.GetStateInPetHouse())
        {
            T3MsgHandle.MsgMagicWeapon.SendPlayPet(mPetInfo.PetId, mPetInfo.PetSheetId);
        }
    }

    /// <summary>
    /// The cost is one virtual item per started 60 units of hatch time left; for example, 30 gives
    /// 1 and 121 gives 3. An active VIP card skips consumption and sends the request directly.
    /// </summary>
    void OnAccelerate()
    {
        if (mPetInfo == null)
        {
            return;
        }
        int needVitem = (int)Math.Ceiling((mPetInfo.PetHatchTimeLeft) / 60.0f);
        if (VipManager.GetInstance().GetVipCardActived())
        {
            KillHatchTime();
            return;
        }
        Singleton<VItemManager>.GetInstance().WantConsume(Common.TConsumeFunction.PetTrain, needVitem, KillHatchTime, null);
    }

    /// <summary>
    /// Also passed as the WantConsume callback, so it re-checks the pet before sending.
    /// </summary>
    public void KillHatchTime()
    {
        if (mPetInfo == null)
        {
            return;
        }
        T3MsgHandle.MsgMagicWeapon.SendKillHatchCDTime(mPetInfo.PetId);
    }

    #region Interface
    /// <summary>
    /// The info is stored before the sheet lookup. If the sheet is missing, the touch and countdown
    /// handlers still use the new pet, but the labels keep their earlier values.
    /// </summary>
    public void SetValue(PetInfo info)
    {
        if (info == null)
        {
            return;
        }

		mPetInfo = info;
        
        MagicWeaponSheet sheet = SheetManager.GetInstance().GetSheetByID(info.PetSheetId) as MagicWeaponSheet;
        if (sheet == null)
        {
            return;
        }
        
        if (this.mNameLabel != null)
        {
			mNameLabel.text = sheet.GetNameWithColorAndPotential();
        }

        if (this.mPetIcon != null)
        {
            mPetIcon.SetIcon(sheet.GetAtlas(), sheet.GetSprite());
        }

        if (mQualityIcon != null)
        {
            MagicWeaponManager.GetInstance().FlushQualityIcon(sheet, mQualityIcon);
        }

        if (mScoreLabel != null)
        {
            mScoreLabel.text = info.PetScore.ToString();
        }

        if (mLevelLabel != null)
        {
            mLevelLabel.text = info.PetLevel.ToString();
        }

        // The visibility switching below needs every one of these widgets; if any is missing, only
        // the name, icons, score and level get updated.
        if (mTouchButton == null || mHatchTimeLeftLabel == null 
            || mScoreLabel == null || mLevelLabel == null 
            || mLvLabel == null || mScoreTipLabel == null || mHatchingLabel == null)
        {
            return;
        }

        if (Singleton<PetHouseManager>.Instance.GetStateInPetHouse())
        {
			// In either mode a hatching pet shows the countdown and the speed-up button. In
			// visiting mode a grown pet shows a play button only when CanPlay is set.
			if ((Common.PetState)info.PetState == Common.PetState.Hatch)
            {
				if (tip != null)
				{
					tip.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetHatchSpeed");
				}
                mTouchButton.OnButtonClick = OnAccelerate;
                mTouchButton.gameObject.SetActive(true);
                mButtonEffect.SetActive(true);
                mHatchTimeLeftLabel.gameObject.SetActive(true);
                mScoreLabel.gameObject.SetActive(false);
                mLevelLabel.gameObject.SetActive(false);
                mLvLabel.gameObject.SetActive(false);
                mScoreTipLabel.gameObject.SetActive(false);
                mHatchingLabel.gameObject.SetActive(true);
            }
            else
            {
                mHatchTimeLeftLabel.gameObject.SetActive(false);
                mScoreLabel.gameObject.SetActive(true);
                mLevelLabel.gameObject.SetActive(true);
                mHatchingLabel.gameObject.SetActive(false);
                mLvLabel.gameObject.SetActive(true);
                mScoreTipLabel.gameObject.SetActive(true);
                if (mPetInfo.CanPlay)
                {
					if (tip != null)
					{
						tip.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetPlay");
					}
                    mTouchButton.OnButtonClick = OnTouch;
                    mButtonEffect.SetActive(true);
                    mTouchButton.gameObject.SetActive(true);
                }
                else
                {
                    mButtonEffect.SetActive(false);
                    mTouchButton.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if ((Common.PetState)info.PetState == Common.PetState.Hatch)
            {
                ExUIRichLabel label = ObjectCommon.GetChildRichLabel(mTouchButton.gameObject, "$l1");
                if (label != null)
                {
                    label.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PetHatchSpeed");
                }
                mTouchButton.OnButtonClick = OnAccelerate;
                mTouchButton.gameObject.SetActive(true);
                mButtonEffect.SetActive(true);
                mHatchTimeLeftLabel.gameObject.SetActive(true);
                mScoreLabel.gameObject.SetActive(false);
                mLevelLabel.gameObject.SetActive(false);
                mLvLabel.gameObject.SetActive(false);
                mScoreTipLabel.gameObject.SetActive(false);
                mHatchingLabel.gameObject.SetActive(true);
            }
            else
            {
                // A grown pet in the own house gets no button, only its level and score.
                mTouchButton.gameObject.SetActive(false);
                mButtonEffect.SetActive(false);
                mHatchTimeLeftLabel.gameObject.SetActive(false);
                mScoreLabel.gameObject.SetActive(true);
                mLevelLabel.gameObject.SetActive(true);
                mLvLabel.gameObject.SetActive(true);
                mScoreTipLabel.gameObject.SetActive(true);
                mHatchingLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Writes the countdown only while the pet is hatching with time left. At zero the label keeps
    /// its last text until SetValue rebuilds the row.
    /// </summary>
    public void FlushHatchTime()
    {
        if (mPetInfo == null)
        {
            return;
        }
        if (mHatchTimeLeftLabel == null)
        {
            return;
        }

		if ((Common.PetState)mPetInfo.PetState == Common.PetState.Hatch 
		&& mPetInfo.PetHatchTimeLeft > 0)
        {
            mHatchTimeLeftLabel.text = CountDownManager.GetInstance().GetSecondMinuteHourStr(mPetInfo.PetHatchTimeLeft);
        }
    }

    /// <summary>
    /// Blanks the texts and icons and drops the pet, so the tip, touch and speed-up handlers return
    /// early until SetValue runs.
    /// </summary>
    public override void DataClear()
    {
        //清空label的引用
        if (this.mNameLabel != null)
        {
            mNameLabel.text = string.Empty;
        }

        if (mPetIcon != null)
        {
            mPetIcon.ClearIcon();
        }
        if (mQualityIcon != null)
        {
            mQualityIcon.ClearIcon();
        }
        if (mScoreLabel != null)
        {
            mScoreLabel.text = string.Empty;
        }
        if (mLevelLabel != null)
        {
            mLevelLabel.text = string.Empty;
        }
        if (mHatchTimeLeftLabel != null)
        {
            mHatchTimeLeftLabel.text = string.Empty;
        }
        mPetInfo = null;
    }
    #endregion
}


/// <summary>
/// One skill row: an icon, a coloured name and a description, all filled from a skill ID.
/// </summary>
class UIPetSkill : EXUIListItemTest
{
    ExUIRichLabel mRLabelDesc;
    ExUIRichLabel mRLabelName;
    SimpleIcon mSimpleIcon;
    Phrase mSkill;
    
    public override void Init(GameObject obj)
    {
        base.Init(obj);

        ExUIButton btn = null;

        btn = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonBackClicked;
        }

        this.mRLabelDesc = ObjectCommon.GetChildRichLabel(obj, "rl2");
        this.mRLabelName = ObjectCommon.GetChildRichLabel(obj, "rl1");
        this.mSimpleIcon = ObjectCommon.AddChildSimpleIcon(obj, "it1/ss3");

        btn = ObjectCommon.GetChildExUIButton(obj, "it1/b1");
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonBackClicked;
        }
    }

    /// <summary>
    /// Drops the widget references before the base release.
    /// </summary>
    public override void Release()
    {
        this.mRLabelDesc = null;
        this.mRLabelName = null;
        this.mSimpleIcon = null;

        base.Release();
    }

    /// <summary>
    /// Reuses one Phrase per row, rebuilt for each skill ID. The icon is set before the info check,
    /// so it updates even when GetSkillInfo returns null and the labels keep their old text.
    /// </summary>
    public void FillData(uint skillId)
    {
        if (mSkill == null)
        {
            mSkill = new Phrase();
        }
        mSkill.BuildPhrase(skillId);
        if (mSimpleIcon != null)
        {
            mSimpleIcon.SetIcon(mSkill.GetSkillAtlas(), mSkill.GetSkillIcon());
        }
        BrickSheet t = mSkill.GetSkillInfo();
        if (t == null)
        {
            return;
        }
        if (mRLabelName != null)
        {
            string name = t.SkillName;
            // Recolours the name in place by skill class, through the ref parameter, before it is
            // shown.
            ClientCommon.DrawStrWithColor(ref name, t.SkillClass);
            this.mRLabelName.text = name;
        }
        if (mRLabelDesc != null)
        {
            this.mRLabelDesc.text = t.SkillExplain;
        }
    }

    void OnButtonBackClicked()
    {
    }
}
