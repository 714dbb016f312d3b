/*
 * Drives a dungeon selection window with three tab groups: Normal, Elite and Seek. Each group has
 * three levels: a page of labels (one chapter per page), a list of dungeon rows for the chosen
 * label, and a detail area with rewards, costs and action buttons. Awake looks up the widget tree,
 * pools 10 label rows and 6 dungeon rows, and registers client-event handlers; OnRemove
 * unregisters them. A tab click goes through ShowDungeon to fill and select a label. The
 * GEGetGroupDungeon handler, given a label index, fills and selects a dungeon row. The
 * GEGetDungeon handler, given a dungeon index, fills the detail area. The DungeonManager singleton
 * holds the shared state: current group type, chapter, group and dungeon, plus tracking indices.
 * mDungeonType mirrors the pressed tab locally.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FenteDex;
using Common;

internal class AllDungeonSelectPanel : GameUIPanelBase
{
    /// <summary>
    /// Its click handler and text are not fixed. SetShowSeekButton reassigns both for each Seek
    /// activity type, and the matching-state handlers change its text later.
    /// </summary>
    private ExUIButton mBtnAutoTeam;
    private ExUIButton mBtnDungeonRush;
    private ExUIButton mBtnDungeonEnter;
    private ExUIButton mBtnBuyCount;
    private ExUIButton mBtnCallFriend;
    /// <summary>
    /// Number of reward slots under lv5 ("reward/it1" to "reward/it3"). Also the size given to
    /// mAppraiseStarArray.
    /// </summary>
    private const int ITEM_NUMBER = 3;
    /// <summary>
    /// Reward preview slots filled in Awake. RefreshItem and RefreshRewardItem fill them by
    /// position and skip any null slot.
    /// </summary>
    private DungeonRewardItem[] mListViewItem = new DungeonRewardItem[ITEM_NUMBER];
    /// <summary>
    /// A single lv4 slot with two uses. Normal and Elite dungeons show their first-clearance reward
    /// here through RefreshFirstClearance. Seek activities show their key item or first cost item
    /// here through RefreshItem.
    /// </summary>
    private DungeonRewardItem mFirstOrExpendItem;
    private UISprite mStorySprite;
    private UISprite mPreventSprite;
    private UISprite mSeekSprite;
    private UILabel mStoryLabel;
    private UILabel mPreventLabel;
    private UILabel mSeekLabel;
    private ExUITab mStoryDungeonTab;
    private ExUITab mPreventDungeonTab;
    private ExUITab mSeekDungeonTab;
    private ExUIRichLabel mBaseZhanDouLi;
    private ExUIRichLabel mRecommendZhanDouLi;
    private ExUIRichLabel mClearanceExp;
    private ExUIRichLabel mExpendEnergy;
    private ExUIRichLabel mGroupNameLabel;
    private GameObject mCaptureLabel;
    private GameObject mExpendEnergyObj;
    private GameObject mExpendActivityObj;
    private GameObject mFirstClearanceObj;
    private GameObject mExpendItemObj;
    /// <summary>
    /// Chapters per page passed to PageInfo.Init. Because it is 1, the page index equals the
    /// chapter index. In Seek mode it is also the page total shown, giving "1/1".
    /// </summary>
    private const int SHOW_ITEM_NUMBER = 1;
    private UILabel mChapterNameLabel;
    private ExUIButton mUpButton;
    private ExUIButton mDownButton;

    /// <summary>
    /// Page cursor for the chapter buttons. OnRemove nulls it and ComputePage recreates it when it
    /// is missing.
    /// </summary>
    private PageInfo mPageInfo = new PageInfo();
    private ExUIListViewTest mListLabel;
    /// <summary>
    /// Size of the pooled label row list. SetPageDungeon indexes mLabelItemList directly, so a
    /// chapter's label count, or the Seek sheet count, must not exceed this.
    /// </summary>
    private const int SHOW_LABEL_NUMBER = 10;
    private List<UILabelItem> mLabelItemList;
    private ExUIListViewTest mDungeonGroup;
    /// <summary>
    /// Size of the pooled dungeon row list. SetLabelDungeon indexes mDungeonItemList directly, so a
    /// group's dungeon count, or a Seek label's activity count, must stay within this.
    /// </summary>
    private const int SHOW_DUNGEONITEM_NUMBER = 6;
    private List<DungeonElementItem> mDungeonItemList;

    private UILabel mItemUILabel;
    private GameObject[] mAppraiseStarArray;

    private GameObject go;
    /// <summary>
    /// Local copy of the selected group. It is set by the tab handlers and DefaultDungeon, and it
    /// picks the Seek or chapter branch in most methods. ComputePage and the page buttons read the
    /// DungeonManager's value instead, so ShowDungeon keeps the two in step.
    /// </summary>
    private TDungeonGroupType mDungeonType = TDungeonGroupType.Normal;
    /// <summary>
    /// Name of the current Seek activity's key item, used to fill the join confirmation text.
    /// SetDungeon and SetShowSeekButton set it.
    /// </summary>
    private string mKeyName;

    /// <summary>
    /// Activity record for the current Treasure, SinglePve or Multi Seek entry. SetShowSeekButton
    /// sets it and the join and cancel handlers read it.
    /// </summary>
    private DbActivity mActivity;
    /// <summary>
    /// Team PvE record for the current PVE Seek entry. It is set in SetShowSeekButton and read by
    /// direct entry, join, buy-times and quick-match handlers.
    /// </summary>
    private DbTeamPvE mTempPve;
    /// <summary>
    /// Reused buffer; every use first sets Length to 0 so earlier text does not carry over.
    /// </summary>
    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
    /// <summary>
    /// Sheet of the current Guide-type Seek entry, read by OnJoinFeatureClicked to build an event.
    /// </summary>
    private T3Sheets.ActivitySheet mActivitySheet;

    /// <summary>
    /// Puts the tab state back to the story tab. Only the pressed flags and mDungeonType change;
    /// lists and details are refilled on the next tab click or show.
    /// </summary>
    public override void OnRetureLogin()
    {
        mDungeonType = TDungeonGroupType.Normal;
        if (mStoryDungeonTab != null)
        {
            mStoryDungeonTab.pressed = true;
        }
        if (mPreventDungeonTab != null)
        {
            mPreventDungeonTab.pressed = false;
        }
        if (mSeekDungeonTab != null)
        {
            mSeekDungeonTab.pressed = false;
        }
    }
    /// <summary>
    /// Drops references and unregisters the event handlers. The two list loops rely on Awake having
    /// created both lists, which it does before any early return.
    /// </summary>
    public override void OnRemove() 
    {
        if (mPageInfo != null)
        {
            mPageInfo = null;
        }
        for (int i = 0; i < mLabelItemList.Count; i++)
        {
            mLabelItemList[i] = null;
        }
        mLabelItemList = null;
        for (int i = 0; i < mDungeonItemList.Count; i++)
        {
            mDungeonItemList[i] = null;
        }
        mDungeonItemList = null;
        mListLabel = null;
        mDungeonGroup = null;
        mStoryDungeonTab = null;
        mPreventDungeonTab = null;
        mSeekDungeonTab = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEDungeonClearRewrd, OnClearRewardChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGetDungeon, OnDungeonChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGetGroupDungeon, OnGroupDungeonChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEBattleScoreChanged, OnPlayerGetBaseZhanDouLi);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPVEChanged, OnPVEChanged);
    }
    /// <summary>
    /// Unity calls this once before the panel is used. Lists and event registrations come first, so
    /// they exist even when the widget tree is incomplete. Each level node (lv0 to lv5) that is
    /// missing ends the method early. All fields looked up after that point stay null, which is why
    /// almost every later use checks for null.
    /// </summary>
    void Awake()
    {
        mAppraiseStarArray = new GameObject[ITEM_NUMBER];
        mLabelItemList = new List<UILabelItem>();
        mDungeonItemList = new List<DungeonElementItem>();
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDungeonClearRewrd, OnClearRewardChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGetDungeon, OnDungeonChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGetGroupDungeon, OnGroupDungeonChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEBattleScoreChanged, OnPlayerGetBaseZhanDouLi);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPVEChanged, OnPVEChanged);
        // All widgets sit under "Anchor/Window". Each lvN child holds one region: close button,
        // tabs, label list, dungeon list, detail area, reward row.
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (null == anchor)
        {
            return;
        }
        GameObject levelZeroObj = ObjectCommon.GetChild(anchor, "lv0");
        if (null == levelZeroObj)
        {
            return;
        }
        ExUIButton exbtnClose = ObjectCommon.GetChildExUIButton(levelZeroObj, "back1/b_close"); ;
        if (null != exbtnClose)
        {
            exbtnClose.OnButtonClick = OnCloseButtonClick;
        }
        GameObject levelOneObj = ObjectCommon.GetChild(anchor, "lv1");
        if (null == levelOneObj)
        {
            return;
        }
        // The three group tabs each get their own click handler, and those handlers decide which
        // group is shown.
        mStoryDungeonTab = ObjectCommon.GetChildExUITab(levelOneObj, "t_juqing");
        if (mStoryDungeonTab != null)
        {
            mStoryDungeonTab.OnClickHandler = OnStoryDungeonClick;
        }
        mPreventDungeonTab = ObjectCommon.GetChildExUITab(levelOneObj, "t_dujie");
        if (mPreventDungeonTab != null)
        {
            mPreventDungeonTab.OnClickHandler = OnPreventDungeonClick;
        }
        mSeekDungeonTab = ObjectCommon.GetChildExUITab(levelOneObj, "t_tanbao");
        if (mSeekDungeonTab != null)
        {
            mSeekDungeonTab.OnClickHandler = OnSeekDungeonClick;
        }

        // Each tab's badge starts with visible empty text and a hidden sprite. ShowRedIcon later
        // sets both from a count.
        mSeekLabel = ObjectCommon.GetChildUILabel(levelOneObj, "t_tanbao/prompt/l1");
        if (mSeekLabel != null)
        {
            mSeekLabel.gameObject.SetActive(true);
            mSeekLabel.text = string.Empty;
        }
        mSeekSprite = ObjectCommon.GetChildUISprite(levelOneObj, "t_tanbao/prompt/s1");
        if (mSeekSprite != null)
        {
            mSeekSprite.gameObject.SetActive(false);
        }
        mStoryLabel = ObjectCommon.GetChildUILabel(levelOneObj, "t_juqing/prompt/l1");
        if (mStoryLabel != null)
        {
            mStoryLabel.gameObject.SetActive(true);
            mStoryLabel.text = string.Empty;
        }
        mStorySprite = ObjectCommon.GetChildUISprite(levelOneObj, "t_juqing/prompt/s1");
        if (mStorySprite != null)
        {
            mStorySprite.gameObject.SetActive(false);
        }
        mPreventLabel = ObjectCommon.GetChildUILabel(levelOneObj, "t_dujie/prompt/l1");
        if (mPreventLabel != null)
        {
            mPreventLabel.gameObject.SetActive(true);
            mPreventLabel.text = string.Empty;
        }
        mPreventSprite = ObjectCommon.GetChildUISprite(levelOneObj, "t_dujie/prompt/s1");
        if (mPreventSprite != null)
        {
            mPreventSprite.gameObject.SetActive(false);
        }
        GameObject levelTwoObj = ObjectCommon.GetChild(anchor, "lv2");
        if (null == levelTwoObj)
        {
            return;
        }
        mUpButton = ObjectCommon.GetChildExUIButton(levelTwoObj, "b_shang");
        if (null != mUpButton)
        {
            mUpButton.OnButtonClick = OnButtonPrePageClicked;
        }
        mDownButton = ObjectCommon.GetChildExUIButton(levelTwoObj, "b_xia");
        if (null != mDownButton)
        {
            mDownButton.OnButtonClick = OnButtonNextPageClicked;
        }
        mChapterNameLabel = ObjectCommon.GetChildUILabel(levelTwoObj, "l1");
        if (null != mChapterNameLabel)
        {
            mChapterNameLabel.text = string.Empty;
        }
        // mItemUILabel shows the "page/total" text that SetPageDungeon writes.
        mItemUILabel = ObjectCommon.GetChildUILabel(levelTwoObj, "l2");
        mListLabel = ObjectCommon.GetChildExUIListViewTest(levelTwoObj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (null == mListLabel)
        {
            return;
        }
        // Creates all label rows up front and hides them. SetPageDungeon turns on only as many as
        // the chapter needs and hides the rest.
        for (int i = 0; i < SHOW_LABEL_NUMBER; ++i)
        {
            UILabelItem label = mListLabel.AddElmToList<UILabelItem>();
            label.SetActive(false);
            mLabelItemList.Add(label);
        }
        GameObject levelThreeObj = ObjectCommon.GetChild(anchor, "lv3");
        if (null == levelThreeObj)
        {
            return;
        }
        mDungeonGroup = ObjectCommon.GetChildExUIListViewTest(levelThreeObj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (null == mDungeonGroup)
        {
            return;
        }
        // Same pooling for dungeon rows. SetLabelDungeon activates the first N rows and hides the
        // others.
        for (int i = 0; i < SHOW_DUNGEONITEM_NUMBER; ++i)
        {
            DungeonElementItem group = mDungeonGroup.AddElmToList<DungeonElementItem>();
            group.SetActive(false);
            mDungeonItemList.Add(group);
        }

        GameObject levelFourObj = ObjectCommon.GetChild(anchor, "lv4");
        if (null == levelFourObj)
        {
            return;
        }
        mFirstOrExpendItem = ObjectCommon.AddChildComponent<DungeonRewardItem>(levelFourObj, "reward");
        mBtnDungeonRush = ObjectCommon.GetChildExUIButton(levelFourObj, "b1");
        if (null != mBtnDungeonRush)
        {
            mBtnDungeonRush.OnButtonClick = OnBtnDungeonRushClicked;
        }
        // The b5 button gets no handler here. In Seek mode SetShowSeekButton assigns one based on
        // the activity type.
        mBtnAutoTeam = ObjectCommon.GetChildExUIButton(levelFourObj, "b5");
        mBtnDungeonEnter = ObjectCommon.GetChildExUIButton(levelFourObj, "b2");
        if (null != mBtnDungeonEnter)
        {
            mBtnDungeonEnter.OnButtonClick = OnEnterDunButtonClick;
            // Enter starts emphasized to match the non-Seek layout. SetShowButton moves the
            // emphasis to the auto-team button in Seek mode.
            mBtnDungeonEnter.EnableEmphasize();
        }
        mBtnBuyCount = ObjectCommon.GetChildExUIButton(levelFourObj, "b3");
        if (null != mBtnBuyCount)
        {
            mBtnBuyCount.OnButtonClick = OnBuyTeamPveClicked;
        }
        mBtnCallFriend = ObjectCommon.GetChildExUIButton(levelFourObj, "b4");
        if (null != mBtnCallFriend)
        {
            mBtnCallFriend.OnButtonClick = OnQuickMatchClicked;
        }
        // These cost and reward captions start hidden. SetShowButton decides which of them each
        // group shows.
        mFirstClearanceObj = ObjectCommon.GetChild(levelFourObj, "$l1");
        if (null != mFirstClearanceObj)
        {
            mFirstClearanceObj.SetActive(false);
        }
        mExpendItemObj = ObjectCommon.GetChild(levelFourObj, "$l4");
        if (null != mExpendItemObj)
        {
            mExpendItemObj.SetActive(false);
        }
        mExpendEnergyObj = ObjectCommon.GetChild(levelFourObj, "l5");
        if (null != mExpendEnergyObj)
        {
            mExpendEnergyObj.SetActive(false);
        }
        mExpendActivityObj = ObjectCommon.GetChild(levelFourObj, "l10");
        if (null != mExpendActivityObj)
        {
            mExpendActivityObj.SetActive(false);
        }
        mBaseZhanDouLi = ObjectCommon.GetChildRichLabel(levelFourObj, "rl6");
        if (null != mBaseZhanDouLi)
        {
            mBaseZhanDouLi.text = string.Empty;
        }
        mRecommendZhanDouLi = ObjectCommon.GetChildRichLabel(levelFourObj, "rl8");
        if (null != mRecommendZhanDouLi)
        {
            mRecommendZhanDouLi.text = string.Empty;
        }
        mExpendEnergy = ObjectCommon.GetChildRichLabel(levelFourObj, "rl2");
        if (null != mExpendEnergy)
        {
            mExpendEnergy.text = string.Empty;
        }
        mClearanceExp = ObjectCommon.GetChildRichLabel(levelFourObj, "rl4");
        if (null != mClearanceExp)
        {
            mClearanceExp.text = string.Empty;
        }
        mCaptureLabel = ObjectCommon.GetChild(levelFourObj, "$l3");
        mGroupNameLabel = ObjectCommon.GetChildRichLabel(levelFourObj, "rl9");
        if (null != mGroupNameLabel)
        {
            mGroupNameLabel.text = string.Empty;
        }

        GameObject levelFiveObj = ObjectCommon.GetChild(anchor, "lv5");
        if (null == levelFiveObj)
        {
            return;
        }
        // Builds each slot path from a 1-based index: i = 0 gives "reward/it1" and i = 2 gives
        // "reward/it3".
        for (int i = 0; i < ITEM_NUMBER; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("reward/it{0}", i + 1);
            mListViewItem[i] = ObjectCommon.AddChildComponent<DungeonRewardItem>(levelFiveObj, mStrBuilder.ToString());
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Called with a null event, so the handler must not touch its argument.
        OnPlayerGetBaseZhanDouLi(null);
        List<String> mpList = GameUIManager.instance.GetShowArgs("PDS_DungeonInformation") as List<String>; //获取上次副本信息
        // When another window left a stored selection, it goes to DungeonManager first, so
        // DefaultDungeon presses the tab for that group. Either way DefaultDungeon picks the tab.
        if (mpList == null)
        {
            DefaultDungeon();//默认进入副本
        }
        else
        {
            Singleton<DungeonManager>.GetInstance().SetCurrentDungeon(mpList); //设置副本
            DefaultDungeon();//默认进入副本
        }
        SetRedIcon();
        SetFirstRewardIcon();
        // The stored argument is removed after use, so a later plain open falls back to
        // DungeonManager's own state.
        GameUIManager.instance.RemoveShowArgs("PDS_DungeonInformation");
    }

    private void SetFirstRewardIcon()
    {
        // Badges on the story and prevent tabs come from the first-reward counts of Normal and
        // Elite chapters. The Seek tab badge is handled separately by SetRedIcon.
        int infoCount = Singleton<DungeonManager>.GetInstance().GetChpeterFirstRewardCount(TDungeonGroupType.Normal);
        ShowRedIcon(infoCount, ref mStoryLabel, ref mStorySprite);   
        int infoCount1 = Singleton<DungeonManager>.GetInstance().GetChpeterFirstRewardCount(TDungeonGroupType.Elite);
        ShowRedIcon(infoCount1, ref mPreventLabel, ref mPreventSprite);
    }


    private void DefaultDungeon()
    {
        // Presses the tab that matches DungeonManager's current group type. Unknown types fall
        // back to the story tab. The other tabs' pressed flags are left as they are.
        mDungeonType = Singleton<DungeonManager>.GetInstance().GetDungeonGroupType();
        switch (mDungeonType)
        { 
            case TDungeonGroupType.Normal:
                if (mStoryDungeonTab != null)
                {
                    mStoryDungeonTab.pressed = true;
                }
                break;
            case TDungeonGroupType.Elite:
                if (mPreventDungeonTab != null)
                {
                    mPreventDungeonTab.pressed = true;
                }
                break;
            case TDungeonGroupType.Seek:
                if (mSeekDungeonTab != null)
                {
                    mSeekDungeonTab.pressed = true;
                }
                break;
            default:
                if (mStoryDungeonTab != null)
                {
                    mStoryDungeonTab.pressed = true;
                }
                break;
        }

    }

    private void SetRedIcon()
    {
        //PVE副本
        int achievementCount = Singleton<DungeonManager>.GetInstance().GetSeekRedTotalCount();
        // Caps the number shown on the Seek tab badge at two digits. A count of 150 displays "99",
        // 42 displays "42", and 0 hides the badge.
        if (achievementCount < 100)
        {
            ShowRedIcon(achievementCount, ref mSeekLabel, ref mSeekSprite);
        }
        else
        {
            achievementCount = 99;
            ShowRedIcon(achievementCount, ref mSeekLabel, ref mSeekSprite);
        }
    }

    /// <summary>
    /// Both the label and the sprite must exist, or nothing changes. A zero count clears the text
    /// and hides the sprite; any other value is shown as text with the sprite visible. The ref
    /// parameters are only read, never reassigned.
    /// </summary>
    private void ShowRedIcon(int numbersOfAcievement, ref UILabel uiLabel,ref UISprite uiSprite)
    {
        if (uiLabel == null)
        {
            return;
        }

        if (uiSprite == null)
        {
            return;
        }

        if (numbersOfAcievement == 0)
        {
            uiLabel.text = string.Empty;
            uiSprite.gameObject.SetActive(false);
        }
        else
        {
            uiLabel.text = numbersOfAcievement.ToString();
            uiSprite.gameObject.SetActive(true);
        }
    }

    void OnPlayerGetBaseZhanDouLi(ClientEvent eve)
    {
        // Copies the user's formatted score string into the base label. Without a user entity the
        // label keeps its old text.
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }

        if (mBaseZhanDouLi != null)
        {
            mBaseZhanDouLi.text = user.GetBatScoreStr();
        }
    }

    void OnActivityChanged(ClientEvent eve)
    {
        // Only Seek rows show activity-driven text, so changes in other groups are ignored. Every
        // row in the dungeon list then refreshes its own Seek label.
        if (mDungeonType != TDungeonGroupType.Seek)
        {
            return;
        }
        for (int i = 0; i < mDungeonGroup.GetCount(); i++)
        {
            DungeonElementItem item = mDungeonGroup.GetElmBySlot(i) as DungeonElementItem;
            if(item != null)
            {
                item.SetSeekDungeonLabel();
            }
        }
    }

    void OnPVEChanged(ClientEvent eve)
    {
        // PvE changes need the same row refresh as activity changes.
        OnActivityChanged(eve);
    }

    void RefreshItem(T3Sheets.ActivitySheet sheet)
    {
        if (mListViewItem == null)
        {
            return;
        }
        if(mFirstOrExpendItem == null)
        {
            return;
        }
        if (sheet == null)
        {
            return;
        }
       
        // A sheet with a key item shows that key once. Otherwise the slot is cleared first and
        // then shows the first cost entry with its count, so a sheet with no costs leaves the slot
        // empty.
        if(string.IsNullOrEmpty(sheet.GetKey()))
        {
            mFirstOrExpendItem.FillSheetInfo(null, 0, 0);
            T3Sheets.DfnCost[] costItems = sheet.GetCostListEx();
            if (costItems != null && costItems.Length >= 1 && costItems[0].Item != null)
            {
                mFirstOrExpendItem.FillSheetInfo(costItems[0].Item, costItems[0].Count, 0);
            }
        }
        else
        {
            mFirstOrExpendItem.FillSheetInfo(sheet.GetKey(), 1, 0);
        }
      
        // Rewards are a ';'-separated list of sheet names. With "a;b", slots 1–2 get a and b and
        // slot 3 is cleared. An empty string clears all three slots.
        string qString = sheet.GetRewards(); 
        string[] itemShow = null;
        if (!string.IsNullOrEmpty(qString))
        {
            itemShow = qString.Split(new char[] { ';' });
        }
        // itemNumber is the fixed slot count (3). Names past it are ignored, and slots past
        // sheetNumber get null.
        int itemNumber = mListViewItem == null ? 0 : mListViewItem.Length;
        int sheetNumber = itemShow == null ? 0 : itemShow.Length;
        for (int i = 0; i < itemNumber; i++)
        {
            DungeonRewardItem item = mListViewItem[i];
            if (item == null)
            {
                continue;
            }
            string valueSheetName = null;
            if (i < sheetNumber)
            {
                valueSheetName = itemShow[i];
            }
            item.FillSheetInfo(valueSheetName, 0, 0);
        }
    }

    void RefreshRewardItem(uint sheetId)
    {
        if (mListViewItem == null)
        {
            return;
        }
        // Reward previews for a chapter dungeon come from the sheet's show-item name list, up to
        // three. With five names only the first three appear; with one name, slots 2 and 3 are
        // cleared with null.
        T3Sheets.DungeonSheet sheet = Singleton<SheetManager>.GetInstance().GetDungeonSheet(sheetId);
        if (sheet == null)
        {
            return;
        }
        List<string> itemShowSheetList = sheet.mRewardShowItemsSheetName;
        int qLen = sheet.mRewardShowItemsSheetName.Count;
        int itemNumber = mListViewItem == null ? 0 : mListViewItem.Length;
        int sheetNumber = itemShowSheetList == null ? 0 : itemShowSheetList.Count;
        for (int i = 0; i < itemNumber; i++)
        {
            DungeonRewardItem item = mListViewItem[i];
            if (item == null)
            {
                continue;
            }
            string valueSheetName = null;
            if (i < sheetNumber)
            {
                valueSheetName = itemShowSheetList[i];
            }
            item.FillSheetInfo(valueSheetName, 0, 0);
        }
    }

    void OnClearRewardChanged(ClientEvent eve)
    {
        if(mFirstOrExpendItem == null)
        {
            return;
        }
        // A change in clear rewards refreshes every first-reward indicator in turn: the lv4 slot,
        // the two tab badges, each label row and each dungeon row.
        mFirstOrExpendItem.Refresh();
        SetFirstRewardIcon();
        for (int i = 0; i < mListLabel.GetCount(); i++)
        {
            UILabelItem item = mListLabel.GetElmBySlot(i) as UILabelItem;
            if (item != null)
            {
                item.SetFirstRewardIcon();
            }
        }

        for (int i = 0; i < mDungeonGroup.GetCount(); i++)
        {
            DungeonElementItem item = mDungeonGroup.GetElmBySlot(i) as DungeonElementItem;
            if (item != null)
            {
                item.SetFirstRewardIcon();
            }
        }
        // Raises GEDungeonRedIconChange, so listeners outside this panel can update their own
        // badges after the refresh.
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDungeonRedIconChange);
    }

    void RefreshFirstClearance(uint sheetId)
    {
        if(mFirstOrExpendItem == null)
        {
            return;
        }

        T3Sheets.DungeonSheet sheet = Singleton<SheetManager>.GetInstance().GetDungeonSheet(sheetId);
        if (sheet == null)
        {
            return;
        }

        UserEntity player = Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        if (player == null)
        {
            return;
        }

        // First-clearance rewards depend on the player's role. The slot is filled with the first
        // listed item, its count and the dungeon sheet id. An empty list leaves the slot
        // unchanged.
        List<T3Sheets.DfnRewardItem> itemList = sheet.GetRewardsByRole(player.mPlayerRole);
        if (itemList == null)
        {
            return;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[0] != null)
            {
                mFirstOrExpendItem.FillSheetInfo(itemList[0].Item, itemList[0].Count, sheetId);
            }
        }


    }

    void OnDungeonChanged(ClientEvent eve)
    {
        int type = 0;
        int inx = 0;
        // Parameter 0 is a label index and parameter 1 is the dungeon index within it. The detail
        // area is filled first, then the label badge for parameter 0 and the Seek tab badge.
        eve.GetParameterInt32(ref type, 0);
        eve.GetParameterInt32(ref inx, 1);
        SetDungeon(inx);
        SetSeekLabelRedIcon(type);
        SetRedIcon();
        // In Seek mode the chosen dungeon index is remembered. OnGroupDungeonChanged can then
        // reselect it when the same label is opened again.
        if (mDungeonType == TDungeonGroupType.Seek)
        {
            Singleton<DungeonManager>.GetInstance().SetSeekDungeonIndex(inx);
        }
    }

    void SetSeekLabelRedIcon(int labelInx)
    {
        // Looks up the Seek sheet for a label index. If the sheet exists, that label row refreshes
        // its badge from it.
        T3Sheets.DgActivitySheet sheet = Singleton<DungeonManager>.GetInstance().GetSeeKSheet(labelInx);
        if (sheet == null)
        {
            return;
        }
        UILabelItem item  = mListLabel.GetElmBySlot(labelInx) as UILabelItem;
        if (item != null)
        {
            item.SetRedIcon(sheet);
        }
    }

    /// <summary>
    /// Refreshes only the reward slots and the first-clearance slot for one dungeon. Unlike
    /// SetDungeon, it does not change DungeonManager's current dungeon or the cost and capture
    /// texts.
    /// </summary>
    void ShowOneDungeonInfo(DungeonDetail dungeonDetail)
    {
        if (dungeonDetail == null || dungeonDetail.StaticSheet == null)
        {
            return;
        }

        RefreshRewardItem(dungeonDetail.StaticSheet.sheetID.ID);
        RefreshFirstClearance(dungeonDetail.StaticSheet.sheetID.ID);
    }

    void OnGroupDungeonChanged(ClientEvent eve)
    {
        int type = 0;
        int inx = 0;
        eve.GetParameterInt32(ref type, 0);
        eve.GetParameterInt32(ref inx, 1);
        // Fills the dungeon rows for the label given in parameter 1, then picks which row to
        // select.
        SetLabelDungeon(inx);
        if (mDungeonType == TDungeonGroupType.Seek)
        {
            // Seek selection rules: a tracked dungeon wins. Otherwise the remembered dungeon is
            // restored only when the same label is reopened. For example, if label 2 and dungeon 3
            // were remembered, reopening label 2 selects 3, while opening label 1 selects 0.
            // IsDunTrack is left set on this path.
            if (Singleton<DungeonManager>.GetInstance().IsDunTrack)
            {
                mDungeonGroup.Select(Singleton<DungeonManager>.GetInstance().TrakingIndex);
            }
            else
            {
                if (Singleton<DungeonManager>.GetInstance().GetSeekLabelIndex() != inx)
                {
                    mDungeonGroup.Select(0);
                }
                else
                {
                    mDungeonGroup.Select(Singleton<DungeonManager>.GetInstance().GetSeekDungeonIndex());    
                }
            }
            // The label index is stored after the comparison above, so the comparison always sees
            // the previous label.
            Singleton<DungeonManager>.GetInstance().SetSeekLabelIndex(inx);
            SetRedIcon();
            return;
        }
        if (Singleton<DungeonManager>.GetInstance().IsDunTrack)
        {
            // On the chapter path the tracking flag is cleared after one use, so later label
            // changes fall through to the last unlocked dungeon.
            Singleton<DungeonManager>.GetInstance().IsDunTrack = false;
            mDungeonGroup.Select(Singleton<DungeonManager>.GetInstance().TrakingIndex);//追踪副本即时跳转
            return;
        }

        // Without a current group, the first row is selected. Otherwise the group's last unlocked
        // dungeon index is selected.
        DungeonGroupDetail detail = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonGroupDetail();
        if (detail == null)
        {
            mDungeonGroup.Select(0);
            return;
        }

        int index = 0;
        detail.GetLastUnlockDungeon(ref index);
        mDungeonGroup.Select(index);
    }

    private void OnButtonPrePageClicked()
    {
        // PageUpCheck returns true at the first page, which shows the head message and leaves the
        // page unchanged.
        if (mPageInfo.PageUpCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }
        // Moves the page, re-initialises the page range and refills the labels. For chapters,
        // SetPageDungeon has just made the new page's chapter current, so the selection below uses
        // that chapter.
        mPageInfo.PageUp();
        ComputePage();
        SetPageDungeon(mPageInfo.GetPageIndex());
        if (Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() != TDungeonGroupType.Seek)
        {
            DungeonChapterDetail mChapterDetail = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonChapterDetail();
            SelectFirstUnlockDungeon(mChapterDetail);
        }
        else
        {
            // Seek has a single page, so paging resets the label and dungeon selection to the
            // first entries.
            mListLabel.Select(0);
            mDungeonGroup.Select(0);
        }
    }

    /// <summary>
    /// Selects the label and dungeon that the chapter's GetLastUnlockDungeon reports. With no
    /// chapter, both lists select their first entry.
    /// </summary>
    private void SelectFirstUnlockDungeon(DungeonChapterDetail curChapter)
    {
        if (curChapter == null)
        {
            mListLabel.Select(0);
            mDungeonGroup.Select(0);
            return;
        }
        int first = 0;
        int second = 0;
        curChapter.GetLastUnlockDungeon(ref first, ref second);
        mListLabel.Select(first);
        mDungeonGroup.Select(second);
    }

    private void OnButtonNextPageClicked()
    {
        // PageDownCheck returns true at the last page, which shows the tail message and leaves the
        // page unchanged.
        if (mPageInfo.PageDownCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }
        mPageInfo.PageDown();
        ComputePage();
        SetPageDungeon(mPageInfo.GetPageIndex());
        if (Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() != TDungeonGroupType.Seek)
        {
            DungeonChapterDetail mChapterDetail = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonChapterDetail();
            SelectFirstUnlockDungeon(mChapterDetail);
        }
        else
        {
            mListLabel.Select(0);
            mDungeonGroup.Select(0);
        }
    }

    private void SetShowButton()
    {
        // Seek shows enter, auto-team, buy and call-friend, and uses the item and activity cost
        // captions. SetShowSeekButton then narrows these per activity type.
        if(mDungeonType == TDungeonGroupType.Seek)
        {
            if (mBtnDungeonEnter != null)
            {
                mBtnDungeonEnter.gameObject.SetActive(true);
                mBtnDungeonEnter.CancelEmphasize();
            }
            if (mBtnDungeonRush != null)
            {
                mBtnDungeonRush.gameObject.SetActive(false);
            }
            if (mBtnAutoTeam != null)
            {
                mBtnAutoTeam.gameObject.SetActive(true);
                mBtnAutoTeam.EnableEmphasize();
            }
            if (mBtnBuyCount != null)
            {
                mBtnBuyCount.gameObject.SetActive(true);
            }
            if (mBtnCallFriend != null)
            {
                mBtnCallFriend.gameObject.SetActive(true);
            }

            if (mCaptureLabel != null)
            {
                mCaptureLabel.SetActive(false);
            }
            if (mGroupNameLabel != null)
            {
                mGroupNameLabel.gameObject.SetActive(false);
            }
            if (mFirstClearanceObj != null)
            {
                mFirstClearanceObj.SetActive(false);
            }
            if (mExpendItemObj != null)
            {
                mExpendItemObj.SetActive(true);
            }
            if (mExpendEnergyObj != null)
            {
                mExpendEnergyObj.SetActive(false);
            }
            if (mExpendActivityObj != null)
            {
                mExpendActivityObj.SetActive(true);
            }
        }
        else
        {
            // Normal and Elite show enter (emphasized) and rush, and use the first-clearance and
            // energy captions. The team and purchase buttons are hidden.
            if(mBtnDungeonEnter != null)
            {
                mBtnDungeonEnter.gameObject.SetActive(true);
                mBtnDungeonEnter.EnableEmphasize();
            }
            if (mBtnDungeonRush != null)
            {
                mBtnDungeonRush.gameObject.SetActive(true);
            }
            if (mBtnAutoTeam != null)
            {
                mBtnAutoTeam.gameObject.SetActive(false);
                mBtnAutoTeam.CancelEmphasize();
            }
            if (mBtnBuyCount != null)
            {
                mBtnBuyCount.gameObject.SetActive(false);
            }
            if (mBtnCallFriend != null)
            {
                mBtnCallFriend.gameObject.SetActive(false);
            }
            if (mFirstClearanceObj != null)
            {
                mFirstClearanceObj.SetActive(true);
            }
            if (mExpendItemObj != null)
            {
                mExpendItemObj.SetActive(false);
            }
            if (mExpendEnergyObj != null)
            {
                mExpendEnergyObj.SetActive(true);
            }
            if (mExpendActivityObj != null)
            {
                mExpendActivityObj.SetActive(false);
            }
            if (mCaptureLabel != null)
            {
                mCaptureLabel.SetActive(false);
            }
            if (mGroupNameLabel != null)
            {
                mGroupNameLabel.gameObject.SetActive(false);
            }

            // Elite also shows the capture caption and group name, starting with the "NoneCapture"
            // text. RefreshInfo may replace it with a real capture name.
            if (mDungeonType == TDungeonGroupType.Elite)
            {
                if (mCaptureLabel != null)
                {
                    mCaptureLabel.SetActive(true);
                }
                if (mGroupNameLabel != null)
                {
                    mGroupNameLabel.gameObject.SetActive(true);
                    mGroupNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoneCapture");
                }
            }
        }   
    }

    void OnBtnDungeonRushClicked()
    {
        // Rush works on DungeonManager's current dungeon, which SetDungeon sets. With no current
        // dungeon or sheet, nothing happens.
        DungeonDetail item = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonDetail();
        if (item == null || item.StaticSheet == null)
        {
            return;
        }

        Singleton<DungeonRushManager>.GetInstance().RequireDungeonRush(item.StaticSheet);
    }

    void OnEnterDunButtonClick()
    {
        if (mDungeonType != TDungeonGroupType.Seek)
        {
            // Chapter dungeons compare the user's energy with the sheet's cost. Normal sends an
            // enter request for the sheet id; Elite sends a help request instead. With too little
            // energy, a confirmation window offers the gain-power panel.
            DungeonDetail item = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonDetail();
            if (item == null || item.StaticSheet == null)
            {
                return;
            }

            UserEntity user = Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
            if (user.GetEnergy() >= item.StaticSheet.ExpendEnergy)
            {
                if (Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() == TDungeonGroupType.Normal)
                {
                    T3MsgHandle.MsgDungeon.SendEnterDungeon(item.StaticSheet.sheetID.ID, 0, 0);
                }
                else
                {
                    T3MsgHandle.MsgMagicWeapon.SendRequirHelp();
                }
            }
            else
            {
                Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("No_Eneygy"), OnShowGainPowerPanel);
            }
            // The panel closes after the check on both outcomes, including when the low-energy
            // confirmation was just opened.
            GameUIManager.instance.ShowWindow("PDS_DungeonInformation", false);
        }
        else
        {
            // Seek entry asks for confirmation first. The affirm callback is registered before the
            // window opens, so confirming calls OnRealEnterDirectly.
            Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRealEnterDirectly;
            Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("sure_to_enter_multi_directly");
            GameUIManager.instance.ShowWindow("PAF_Affirm", true);
        }
    }

    void OnRealEnterDirectly()
    {
        // Needs the PvE record that SetShowSeekButton stores for PVE entries. For any other Seek
        // type the record may be null or stale from an earlier selection.
        if (mTempPve == null)
        {
            return;
        }
        T3MsgHandle.MsgDungeon.EnterMultiDirectory(mTempPve.GetSheetId());
    }

    void OnShowGainPowerPanel()
    {
        GameUIManager.instance.ShowWindow("PGP_GainPower", true);
    }

    public override void OnClose()
    {
        // Clears all tracking positions to -1 so the next open does not jump to an old tracked
        // dungeon. GetSelectObj called after this passes -1 as the slot.
        Singleton<DungeonManager>.GetInstance().TrackingDunPage = -1; 
        Singleton<DungeonManager>.GetInstance().TrakingList = -1; 
        Singleton<DungeonManager>.GetInstance().TrakingIndex = -1;
    }
    private void OnCloseButtonClick()
    {
        GameUIManager.instance.ShowWindow("PDS_DungeonInformation", false);
    }

    //分页设置
    private void ComputePage()
    {
        // One page per chapter, because SHOW_ITEM_NUMBER is 1. With 5 chapters there are 5 pages
        // and page index 2 is chapter 2. Seek always gets a single page. The group type is read
        // from DungeonManager, so it must be set before this runs.
        if (mPageInfo == null)
        {
            mPageInfo = new PageInfo();
        }
        if (Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() == TDungeonGroupType.Seek)
        {
            mPageInfo.Init(1, SHOW_ITEM_NUMBER); 
        }
        else
        {
            mPageInfo.Init(Singleton<DungeonManager>.GetInstance().GetChapterCount(), SHOW_ITEM_NUMBER);
        }
        
    }

    private void SetPageDungeon(int chapterIndex)
    {
        if (mDungeonType == TDungeonGroupType.Seek)
        {
            // In Seek mode every Seek sheet gets a label row, and the rest are hidden. The header
            // shows chapterIndex + 1 over SHOW_ITEM_NUMBER, which gives "1/1" for page 0.
            int seekCount = Singleton<DungeonManager>.GetInstance().GetSeekSheetCount();
            int inx = 0;
            for (; inx < seekCount; ++inx)
            {
                if (mLabelItemList[inx] != null)
                {
                    mLabelItemList[inx].SetActive(true);
                    mLabelItemList[inx].SetSeekLabel(inx);
                }
            }
            for (; inx < mLabelItemList.Count; ++inx)
            {
                mLabelItemList[inx].SetActive(false);
            }
            if (mChapterNameLabel != null)
            {
                mChapterNameLabel.text = Singleton<DungeonManager>.GetInstance().GetSeekChapterName();
            }

            int tmpIndex = chapterIndex + 1;
            if (mItemUILabel != null)
            {
                mItemUILabel.text = string.Format("{0}/{1}", tmpIndex, SHOW_ITEM_NUMBER);
            }
            return;
        }
        DungeonChapterDetail chapterDetail = null;
        // The chapter for this page becomes DungeonManager's current chapter. Paging and
        // SetLabelDungeon read it back from there.
        chapterDetail = Singleton<DungeonManager>.GetInstance().GetDungeonLabelList(chapterIndex);
        if (chapterDetail == null)
        {
            return;
        }
        Singleton<DungeonManager>.GetInstance().SetCurrentDungeonChapterDetail(chapterDetail);
        // Shows a 1-based position: chapter index 2 of 5 chapters displays "3/5".
        int tmpIndex1 = chapterIndex + 1;
        if (mItemUILabel != null)
        {
            mItemUILabel.text = string.Format("{0}/{1}", tmpIndex1, Singleton<DungeonManager>.GetInstance().GetChapterCount());
        }
        if (mChapterNameLabel != null)
        {
            mChapterNameLabel.text = chapterDetail.StaticSheet.ChapterName;
        }
        // Turns on one row per label in the chapter and hides the rest, so rows left from a longer
        // chapter disappear.
        int QueueCount = chapterDetail.GetLabelCount();
        int mQueue = 0;
        for (; mQueue < QueueCount; ++mQueue)
        {
            if (mLabelItemList[mQueue] != null)
            {
                mLabelItemList[mQueue].SetActive(true);
                mLabelItemList[mQueue].SetTwoLevelLabel(chapterIndex, mQueue);
            }
        }
        for (; mQueue < mLabelItemList.Count; ++mQueue)
        {
            mLabelItemList[mQueue].SetActive(false);
        }
    }

    private void SetLabelDungeon(int labelIndex)
    {
        if (mDungeonType == TDungeonGroupType.Seek)
        {
            // For Seek, the row count is the length of the label's activity list. If that list is
            // null, the rows keep their previous state.
            T3Sheets.DgActivitySheet sheetActivity = Singleton<DungeonManager>.GetInstance().GetSeeKSheet(labelIndex);
            if (sheetActivity == null)
            {
                return;
            }
            if (sheetActivity.ActivityList != null)
            {
                int activeCount = sheetActivity.ActivityList.Length;
                int inx = 0;
                for (; inx < activeCount; ++inx)
                {
                    if (mDungeonItemList[inx] != null)
                    {
                        mDungeonItemList[inx].SetActive(true);
                        mDungeonItemList[inx].SetSeekDungeonLabel(labelIndex, inx);
                    }
                }
                for (; inx < mDungeonItemList.Count; ++inx)
                {
                    mDungeonItemList[inx].SetActive(false);
                }
            }

        }
        else
        {
            DungeonChapterDetail chapterDetail = null;
            chapterDetail = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonChapterDetail();

            if (chapterDetail == null)
            {
                return;
            }
            // The group at labelIndex becomes DungeonManager's current group. SetDungeon reads it
            // back, so this must run before a dungeon row is chosen.
            DungeonGroupDetail labelDetail = chapterDetail.DungeonLabelList[labelIndex];
            if (labelDetail == null)
            {
                return;
            }
            Singleton<DungeonManager>.GetInstance().SetCurrentDungeonGroupDetail(labelDetail);

            int dunCount = labelDetail.GetDungeonCount();
            int inx = 0;
            for (; inx < dunCount; ++inx)
            {
                if (mDungeonItemList[inx] != null)
                {
                    mDungeonItemList[inx].SetActive(true);
                    mDungeonItemList[inx].SetDungeonLabel(labelIndex, inx);
                }
            }
            for (; inx < mDungeonItemList.Count; ++inx)
            {
                mDungeonItemList[inx].SetActive(false);
            }
        }
    }

    private void SetDungeon(int index)
    {
        if (mListViewItem == null)
        {
            return;
        }

        if (mDungeonType == TDungeonGroupType.Seek)
        {
            // Seek details come from DungeonManager's current activity sheet. The index picks a
            // sheet name in its activity list, and that name is resolved to an ActivitySheet.
            T3Sheets.DgActivitySheet detail1 = Singleton<DungeonManager>.GetInstance().GetActivitySheet();
            if(detail1 == null)
            {
                return;
            }
            if (detail1.ActivityList != null)
            {
                T3Sheets.ActivitySheet mSheet = Singleton<SheetManager>.GetInstance().GetSheetByName(detail1.ActivityList[index]) as T3Sheets.ActivitySheet;
                if (mSheet == null)
                {
                    return;
                }

                T3Sheets.ItemSheet keyItem = mSheet.GetKeySheet();
                if (keyItem != null)
                {
                    mKeyName = keyItem.m_Name;
                }

                // Fills rewards and key, sets buttons for the activity type, then fills the texts.
                // SetShowSeekButton also decides mActivity or mTempPve, which later button clicks
                // use.
                RefreshItem(mSheet);
                SetShowSeekButton(mSheet);
                RefreshSeekInfo(mSheet);
            }
        }
        else
        {
            DungeonGroupDetail detail = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonGroupDetail();
            // Indexes past the group's dungeon list are ignored, so a stale index from an event
            // does nothing.
            if (detail == null || detail.DungeonDetailList.Count == 0 || index >= detail.DungeonDetailList.Count)
            {
                return;
            }
            DungeonDetail dungeonDetail = detail.DungeonDetailList[index];
            if (dungeonDetail == null || dungeonDetail.StaticSheet == null)
            {
                return;
            }
            // Makes this dungeon current for the rush and enter buttons, then fills the texts,
            // reward previews and first-clearance slot.
            Singleton<DungeonManager>.GetInstance().SetCurrentDungeonDetail(dungeonDetail);
            RefreshInfo(dungeonDetail.StaticSheet);
            RefreshRewardItem(dungeonDetail.StaticSheet.sheetID.ID);
            RefreshFirstClearance(dungeonDetail.StaticSheet.sheetID.ID);
        }
    }

    void RefreshSeekInfo(T3Sheets.ActivitySheet sheet)
    {
        if (mRecommendZhanDouLi != null)
        {
            // Texts come from the activity sheet. The cost line reads "need/current"; for example,
            // a need of 10 with 55 vitality shows "10/55". The caller has already checked the
            // sheet for null.
            mRecommendZhanDouLi.text = sheet.GetRecommendPower().ToString();
        }

        UserEntity player = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (player != null && mExpendEnergy != null)
        {
            mExpendEnergy.text = string.Format("{0}/{1}", sheet.GetActivityNeed(), player.GetVitality());
        }

        if (mClearanceExp != null)
        {
            mClearanceExp.text = sheet.GetClearanceExp().ToString();
        }
    }

    void RefreshInfo(T3Sheets.DungeonSheet sheet)
    {
        if(mRecommendZhanDouLi != null)
        {
            mRecommendZhanDouLi.text = sheet.RecommendDescription;
        }
        string captureName = string.Empty;
        // When a capture name is found, it is shown, except for sheet id 0, which shows
        // "NoneCapture" like the not-captured case.
        bool isCaptured = Singleton<IMBattleManager>.GetInstance().GetGroupCaptureName(sheet.sheetID.ID, out captureName);
        if (isCaptured)
        {
            if(sheet.sheetID.ID == 0)
            {
                if (mGroupNameLabel != null)
                {
                    mGroupNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoneCapture");
                }
            }
            else
            {
                mGroupNameLabel.text = captureName; 
            }
        }
        else
        {
            if (mGroupNameLabel != null)
            {
                mGroupNameLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoneCapture");
            }
        }

        UserEntity player = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (player != null && mExpendEnergy != null)
        {
            // Energy cost over current energy; a cost of 6 with 120 energy shows "6/120".
            mExpendEnergy.text = string.Format("{0}/{1}", sheet.ExpendEnergy, player.GetEnergy());
        }

        if (mClearanceExp != null)
        {
            mClearanceExp.text = sheet.RewardExp.ToString();
        }
    }

    private void ShowDungeon(TDungeonGroupType groupType, int pageIndex, int labelIndex)
    {
        // Order matters. The group type is stored first because ComputePage reads it from
        // DungeonManager. SetShowButton reads mDungeonType, which the tab handler set. The page is
        // moved before labels are filled for it.
        Singleton<DungeonManager>.GetInstance().SetDungeonGroupType(groupType);
        ComputePage();
        SetShowButton();
        mPageInfo.PageTo(pageIndex);
        SetPageDungeon(mPageInfo.GetPageIndex());
        mListLabel.Select(labelIndex);
    }

    public GameObject GetSelectObj()
    {
        if (mDungeonGroup == null)
        {
            return null;
        }
        // Returns the tab object of the dungeon row at the tracked index, or null when the list,
        // row or tab is missing.
        DungeonElementItem item = mDungeonGroup.GetElmBySlot(Singleton<DungeonManager>.GetInstance().TrakingIndex) as DungeonElementItem;
        if(item == null)
        {
            return null;
        }
        if (item.uiTab == null)
        {
            return null;
        }
        return item.uiTab.gameObject;
    }
    
    private void ShowSeekDungeon(TDungeonGroupType groupType, int pageIndex, int labelIndex,int index)
    {
        // Unlike ShowDungeon, the page range is not recomputed and the page index goes straight to
        // SetPageDungeon. The dungeon row is also selected directly.
        Singleton<DungeonManager>.GetInstance().SetDungeonGroupType(groupType);
        SetShowButton();
        SetPageDungeon(pageIndex);
        mListLabel.Select(labelIndex);
        mDungeonGroup.Select(index);
    }

    private void OnStoryDungeonClick()
    {
        // Page resets to the start. A tracked dungeon opens at its stored page and label;
        // otherwise the position of the last unlocked Normal dungeon is used.
        mDungeonType = TDungeonGroupType.Normal;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        if (Singleton<DungeonManager>.GetInstance().IsDunTrack)
        {
            ShowDungeon(mDungeonType, Singleton<DungeonManager>.GetInstance().TrackingDunPage, Singleton<DungeonManager>.GetInstance().TrakingList);
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user != null)
            {
                // While tracking, users at level 20 or lower also get a guide trigger for this
                // tab.
                if (user.GetLevelValue() <= 20)
                {
                    Singleton<GuideManager>.GetInstance().OnReceivedGuidStr("canjiafuben");
                }
            }
        }
        else
        {
            int mPage = 0;
            int mQueue = 0;
            int index = 0;
            DungeonDetail detail = Singleton<DungeonManager>.GetInstance().GetLastUnlockDungeon(mDungeonType, ref mPage, ref mQueue, ref index);
            ShowDungeon(mDungeonType, mPage, mQueue);
        }
    }
    private void OnPreventDungeonClick()
    {
        // Same flow as the story tab, for Elite dungeons, with no guide trigger.
        mDungeonType = TDungeonGroupType.Elite;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        if(Singleton<DungeonManager>.GetInstance().IsDunTrack)
        {
            ShowDungeon(mDungeonType, Singleton<DungeonManager>.GetInstance().TrackingDunPage, Singleton<DungeonManager>.GetInstance().TrakingList);
        }
        else
        {
            int mPage = 0;
            int mQueue = 0;
            int index = 0;
            DungeonDetail detail = Singleton<DungeonManager>.GetInstance().GetLastUnlockDungeon(mDungeonType, ref mPage, ref mQueue, ref index);
            ShowDungeon(mDungeonType, mPage, mQueue);
        }
        
    }
    private void OnSeekDungeonClick()
    {
        // Seek has no unlock order. Without tracking it opens page 0 at the remembered Seek label.
        mDungeonType = TDungeonGroupType.Seek;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        if(Singleton<DungeonManager>.GetInstance().IsDunTrack)
        {
            ShowDungeon(mDungeonType, Singleton<DungeonManager>.GetInstance().TrackingDunPage, Singleton<DungeonManager>.GetInstance().TrakingList);
        }
        else
        {
            ShowDungeon(mDungeonType, 0, Singleton<DungeonManager>.GetInstance().GetSeekLabelIndex());
        }
        
    }
    #region 自动组队相关
    public void SetMultiButtonState(uint sheetId)
    {
        if (mBtnAutoTeam == null)
        {
            return;
        }
        // Sets the auto-team text from the matching state: in matching shows cancel; ended,
        // succeeded or unknown shows join. Other states leave the text as it is.
        TCangQiongState state = Singleton<CangQiongPKManager>.GetInstance().GetActivityState(sheetId);

        if (state == TCangQiongState.InMatching)
        {
            mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
        }
        else if (state == TCangQiongState.MatchEnd || state == TCangQiongState.MatchSuccess || state == TCangQiongState.Unknown)
        {
            mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_join");
        }
    }

    void OnJoinMultiClicked()
    {
        // Runs only with a current activity. Checks run in order, and the first failure shows a
        // message and stops: open level first.
        if (mActivity != null)
        {
            UserEntity self = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (self == null)
            {
                return;
            }
            if (self.GetLevelValue() < mActivity.GetOpenLevel())
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("JoinMultiActivity"), mActivity.GetOpenLevel()));
                return;
            }

            // The activity with the configured id has extra gates: a highest wave, a score limit,
            // and a key item in the bag. With zero key items, a confirmation offers the VIP mall.
            if (mActivity.GetActivityID() == xyjClient.Setting.LYSYActivityID)
            {
                string str = "";

                byte highestWave = Singleton<ShilianRushManager>.GetInstance().GetHighestWave();
                if (highestWave < xyjClient.Setting.ShiLianLimit)
                {
                    str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ShiLianLimit");
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str);
                    return;
                }

                //战斗力限制
                if (self.GetBatScore() < xyjClient.Setting.BattleLimit)
                {
                    str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("BattleLimit");
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str);
                    return;
                }

                T3Sheets.ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActivity.GetSheetId());
                if (sheet != null)
                {
                    T3Sheets.ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(sheet.GetKey());
                    if (item != null)
                    {
                        int itemCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(item, TItemAssemble.enBag);
                        if (itemCount == 0)
                        {
                            str = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("lack_item"), item.m_Name);
                            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(str, OnBtnBuy, OnBtnBackCancel);

                            return;
                        }
                    }
                }
            }

            // The affirm callback is set before the text and window. Confirming then calls
            // OnMultiRealJoin, which joins or cancels depending on the matching state.
            Singleton<AffrimManager>.GetInstance().OnAffirmed = OnMultiRealJoin;
            if (mKeyName != string.Empty)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_affirm_join"), mKeyName); 
                Singleton<AffrimManager>.GetInstance().WarningWords = mStrBuilder.ToString();
            }
            else
            {
                // With no key name, the text depends on the matching state: cancel while matching,
                // the PvE join text otherwise.
                TCangQiongState state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
                if (state != TCangQiongState.InMatching)
                {
                    Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_affirm_join_pve");
                }
                else
                {
                    if (state == TCangQiongState.InMatching)
                    {
                        Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_affirm_cancle");
                    }
                }
            }

            //活动加成，荒古遗迹和皇陵试炼
            T3Sheets.ActivitySheet actSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActivity.GetSheetId());
            if (actSheet == null)
            {
                return;
            }
            // The two named activity sheets open the VIP confirmation with their own exp type.
            // Every other sheet opens the plain confirmation.
            if (actSheet.sheetID.Name == "4dj_bgyx_25.activity")
            {
                Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_BgyxDungeon);
                GameUIManager.instance.ShowWindow("PVA_VIPAffirm", true);
            }
            else if(actSheet.sheetID.Name == "3tz_3_17.activity")
            {
                Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_VipDungeon);
                GameUIManager.instance.ShowWindow("PVA_VIPAffirm", true);
            }
            else
            {
                GameUIManager.instance.ShowWindow("PAF_Affirm", true);
            }
        }
    }

    void OnBtnBuy()
    {
        // Opens the mall on the VIP shop tab.
        Singleton<SuperTradeManager>.GetInstance().SetShopType(TShopType.Vip);
        GameUIManager.instance.ShowWindow("PMl_Mall", true);
    }

    /// <summary>
    /// Passed as the cancel callback; cancelling needs no action.
    /// </summary>
    void OnBtnBackCancel()
    {
    }

    void OnJoinTreasureActivity()
    {
        if (mActivity == null)
        {
            return;
        }

        // Same confirmation flow as the multi join but without the gates. Confirming calls
        // OnTreasureRealJoin.
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnTreasureRealJoin;
        if (mKeyName != string.Empty)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_affirm_join"), mKeyName);
            Singleton<AffrimManager>.GetInstance().WarningWords = mStrBuilder.ToString();
        }
        else
        {
            Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_activity_join");
        }

        //活动加成，荒古遗迹和皇陵试炼
        T3Sheets.ActivitySheet actSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActivity.GetSheetId());
        if (actSheet == null)
        {
            return;
        }
        if (actSheet.sheetID.Name == "4dj_bgyx_25.activity")
        {
            Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_BgyxDungeon);
            GameUIManager.instance.ShowWindow("PVA_VIPAffirm", true);
        }
        else if (actSheet.sheetID.Name == "3tz_3_17.activity")
        {
            Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_VipDungeon);
            GameUIManager.instance.ShowWindow("PVA_VIPAffirm", true);
        }
        else
        {
            GameUIManager.instance.ShowWindow("PAF_Affirm", true);
        }
    }

    void OnTreasureRealJoin()
    {
        if (mActivity != null)
        {
            // Joins the current activity and closes the two activity windows.
            Singleton<ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
            GameUIManager.instance.ShowWindow("PAT_Activity", false);
            GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        }
    }

    void OnMultiRealJoin()
    {
        if (mActivity == null)
        {
            return;
        }

        TCangQiongState state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();

        // Toggles: while matching, confirming sends a cancel; in any other state it joins.
        if (state != TCangQiongState.InMatching)
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
        }
        else if (state == TCangQiongState.InMatching)
        {
            T3MsgHandle.MsgActivity.SendCancleTeamPvE(mActivity.GetSheetId());
        }
    }

    void OnJoinCangQiongOK(ClientEvent eve)
    {
        if (mActivity == null)
        {
            return;
        }
        uint sheetId = 0;
        // Parameter 0 is the activity sheet id. Events for other activities are ignored, and the
        // button text follows the current matching state.
        eve.GetParameterUInt32(ref sheetId, 0);

        if (mActivity.GetSheetId() == sheetId)
        {
            TCangQiongState state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
            if (state == TCangQiongState.InMatching)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_join_suc"));

                if (mBtnAutoTeam != null)
                {
                    mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
                }
            }
            else
            {
                if (mBtnAutoTeam != null)
                {
                    mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_join");
                }
            }
        }
    }

    void SetShowSeekButton(T3Sheets.ActivitySheet sheetActivity)
    {
        if (sheetActivity == null)
        {
            return;
        }
        // Treasure, SinglePve and Multi need a matching activity record; without one, nothing
        // changes. They hide call-friend, buy and enter. Multi uses the multi join handler. The
        // others use the treasure join handler with the join text.
        if (sheetActivity.GetActivityType() == EActivityType.Treasure || sheetActivity.GetActivityType() == EActivityType.SinglePve || sheetActivity.GetActivityType() == EActivityType.Multi)
        {
            DbActivity act = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(sheetActivity.sheetID.ID);

            if (act != null)
            {
                mActivity = act;
                T3Sheets.ItemSheet keyItem = sheetActivity.GetKeySheet();
                if (keyItem != null)
                {
                    mKeyName = keyItem.m_Name;
                }
                else
                {
                    mKeyName = string.Empty;
                }
                if (mBtnCallFriend != null && mBtnBuyCount != null)
                {
                    mBtnCallFriend.gameObject.SetActive(false);
                    mBtnBuyCount.gameObject.SetActive(false);
                }

                if (mBtnDungeonEnter != null)
                {
                    mBtnDungeonEnter.gameObject.SetActive(false);
                }

                if (mBtnAutoTeam != null)
                {
                    if (sheetActivity.GetActivityType() == EActivityType.Multi)
                    {
                        mBtnAutoTeam.OnButtonClick = OnJoinMultiClicked;
                    }
                    else
                    {
                        mBtnAutoTeam.OnButtonClick = OnJoinTreasureActivity;
                        mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pvp_join");
                    }
                }
            }
        }
        else if (sheetActivity.GetActivityType() == EActivityType.PVE)
        {
            // PVE stores the team record. When the user meets the open level, the button text
            // follows the matching state. The join handler is set either way.
            DbTeamPvE activity = Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(sheetActivity.sheetID.ID);

            if (activity != null)
            {
                mTempPve = activity;
                uint sheetId = mTempPve.GetSheetId(); 

                UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
                if (entity == null)
                {
                    return; 
                }

                if (entity.GetLevelValue() >= sheetActivity.GetOpenLevel())
                {
                    if (Singleton<TeamPvEManager>.GetInstance().IsMatching(sheetId))//当前战队战机场处于匹配状态
                    {
                        if (mBtnAutoTeam != null)
                        {
                            mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pve_cancle_join"); 
                        }
                    }
                    else
                    {
                        if (mBtnAutoTeam != null)
                        {
                            mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pve_join");
                        }
                    }
                }
                if (mBtnAutoTeam != null)
                {
                    mBtnAutoTeam.OnButtonClick = OnJoinTeamPve;
                }

                // VIP level decides whether the call-friend and buy-times buttons appear.
                int vipLevel = entity.GetVipLevelValue();
                if (mBtnCallFriend != null && mBtnBuyCount != null)
                {
                    if (Singleton<VipManager>.GetInstance().GetCanAskForteammates(vipLevel))
                    {
                        mBtnCallFriend.gameObject.SetActive(true);
                    }
                    else
                    {
                        mBtnCallFriend.gameObject.SetActive(false);
                    }
                    if (Singleton<VipManager>.GetInstance().GetCanBuyPVETimes(vipLevel))
                    {
                        mBtnBuyCount.gameObject.SetActive(true);
                    }
                    else
                    {
                        mBtnBuyCount.gameObject.SetActive(false);
                    }
                }

                if (mBtnDungeonEnter != null)
                {
                    mBtnDungeonEnter.gameObject.SetActive(true);
                }
            }
        }
        else if (sheetActivity.GetActivityType() == EActivityType.Guide)
        {
            // Guide hides the other actions and turns the auto-team button into a handler that
            // raises an event built from the sheet key.
            mActivitySheet = sheetActivity; 
            if (mBtnCallFriend != null && mBtnBuyCount != null)
            {
                mBtnCallFriend.gameObject.SetActive(false);
                mBtnBuyCount.gameObject.SetActive(false);
            }

            if (mBtnDungeonEnter != null)
            {
                mBtnDungeonEnter.gameObject.SetActive(false);
            }

            if (mBtnAutoTeam != null)
            {
                mBtnAutoTeam.OnButtonClick = OnJoinFeatureClicked;
                mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("QuestFindPath"); 
            }
        }
    }

    void OnApplyTeamPvEOK(ClientEvent eve)
    {
        // Parameter 0 is the activity id. The optional parameter 1 is the matching flag, which
        // defaults to true and so shows cancel. Only the current PvE record's id updates the text.
        if (eve == null || eve.GetParametersCout() < 1)
        {
            return;
        }
        if (mTempPve == null)
        {
            return;
        }
        uint activityid = 0;
        bool tate = true;
        eve.GetParameterUInt32(ref activityid, 0);
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref tate, 1);
        }

        if (activityid == mTempPve.GetSheetId() && mBtnAutoTeam != null)
        {
            if (tate)
            {
                mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pve_cancle_join"); 
            }
            else
            {
                mBtnAutoTeam.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("pve_join"); 
            }
        }
    }

    void OnJoinFeatureClicked()
    {
        if (mActivitySheet == null)
        {
            return; 
        }
        // The key has the form "id:param,param". For example, "12:a,b" raises event 12 with
        // parameters "a" and "b". A non-numeric id throws inside the try and is only logged.
        string[] strs = mActivitySheet.GetKey().Split(new char[] { ':' });

        if (strs == null || strs.Length < 1)
        {
            return; 
        }
        try
        {
            int id = int.Parse(strs[0]); 
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent((GameEventID)id);
            if (e != null)
            {
                e.SetID((GameEventID)id); 
                if (strs.Length > 1)
                {
                    string[] param = strs[1].Split(new char[] { ',' }); 
                    if (param != null)
                    {
                        for (int i = 0; i < param.Length; i++)
                        {
                            e.AddParameter(param[i]);
                        }
                    }
                }
            }
        }
        catch (Exception _e)
        {
            ClientCommon.Log(_e.Message); 
        }

    }

    void OnJoinTeamPve()
    {
        if (mTempPve == null)
        {
            return;
        }
        uint sheetId = mTempPve.GetSheetId();

        T3Sheets.ActivitySheet mSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(sheetId);
        if (mSheet != null)
        {
            UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // Users below the open level get a message with the required level. Without a sheet or
            // a user, the level check is skipped.
            if (entity != null && entity.GetLevelValue() < mSheet.GetOpenLevel())
            {
                string str = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("JoinTeamPVE"), mSheet.GetOpenLevel());
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str);
                return;
            }
        }
        OnRealJoin();
    }

    void OnRealJoin()
    {
        if (mTempPve == null)
        {
            return;
        }
        // Toggles: while this PvE is matching, sends a cancel; otherwise joins.
        if (Singleton<TeamPvEManager>.GetInstance().IsMatching(mTempPve.GetSheetId()))
        {
            T3MsgHandle.MsgActivity.SendCancleTeamPvE(mTempPve.GetSheetId());
        }
        else
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mTempPve.GetSheetId());
        }
    }
    void OnBuyTeamPveClicked()
    {
        if (mTempPve == null)
        {
            return;
        }
        uint sheetId = mTempPve.GetSheetId();

        T3Sheets.ActivitySheet mSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(sheetId);
        if (mSheet != null)
        {
            UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // Same open-level gate as joining, with its own message.
            if (entity != null && entity.GetLevelValue() < mSheet.GetOpenLevel())
            {
                string str = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("JoinTeamPVEBuyTimes"), mSheet.GetOpenLevel());
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str);
                return;
            }
        }

        uint price = mTempPve.GetBuyPrice();
        if (mSheet != null)
        {
            // The affirm dialog fields are set before WantConsume, so its dialog shows this icon
            // and text. The consume type comes from the sheet and the price from the PvE record.
            // OnBuyTimes runs when payment is confirmed.
            TConsumeFunction function = (TConsumeFunction)mSheet.GetConsumeType();
            Singleton<AffrimManager>.GetInstance().mIcon = "duoren";
            Singleton<AffrimManager>.GetInstance().mDesc1 = Singleton<VipManager>.GetInstance().GetBuyTimsText();
            Singleton<AffrimManager>.GetInstance().mDesc2 = Singleton<VipManager>.GetInstance().GetNextBuyTimsText();
            Singleton<VItemManager>.GetInstance().WantConsume(function, (int)price, OnBuyTimes, null, null, true);
        }
    }

    void OnBuyTimes()
    {
        if (mTempPve == null)
        {
            return;
        }
        if (mTempPve != null)
        {
            //购买一次次数
            Singleton<ActivityManager>.GetInstance().BuyActivityTimes(1, mTempPve.GetSheetId(), 1);
        }
    }

    void OnQuickMatchClicked()
    {
        if (mTempPve == null)
        {
            return;
        }

        // A negative configured cost is clamped to zero; -5 becomes 0. SendQuickMatchToSer runs
        // once the consume step succeeds.
        int cost = xyjClient.Setting.AskForTeammatesCost;
        if (cost < 0)
        {
            cost = 0;
        }
        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.AskForTeammatesCost, (int)cost, SendQuickMatchToSer, null, null, false);
    }

    void SendQuickMatchToSer()
    {
        if (mTempPve != null)
        {
            // Sends a quick-match request for the current PvE sheet id.
            Singleton<TeamPvEManager>.GetInstance().SendQuickMatch(mTempPve.GetSheetId());
        }
    }
    #endregion
}
