/*
 * Two list-row views for a dungeon selection screen. UILabelItem is a label tab with a numeric
 * badge, and DungeonElementItem is a single dungeon entry. Both bind child widgets by path in Init
 * and set a tab click handler, which raises a ClientEvent carrying the row's stored indices. The
 * setters store those indices and fill the widgets from DungeonManager and related managers, with
 * Seek group type choosing which setter path applies. DungeonElementItem subscribes to
 * GEPVEChanged in Init and unsubscribes in Release, so each Init must be balanced by a Release.
 */
using System;
using Common;
using UnityEngine;
using FenteDex;
using T3Sheets;
using T3StringManager;
 


/// <summary>
/// Label row: the two stored indices are written by SetSeekLabel or SetTwoLevelLabel and read back
/// by SetFirstRewardIcon and the click handler, so a setter must run before either is useful.
/// </summary>
class UILabelItem : EXUIListItemTest
{
    ExUIRichLabel mTwoLevelLabel;

    public ExUITab uiTab;

    /// <summary>
    /// The Seek path always stores 0 here, because Seek labels are looked up by label index alone.
    /// </summary>
    int mChapterIndex;
    int mLabelIndex;
 
    /// <summary>
    /// Badge pair: ShowRedIcon changes nothing unless both were found in Init, so a prefab missing
    /// either child simply shows no badge.
    /// </summary>
    UILabel mRedLabel;
    UISprite mRedSprite;

	public UILabelItem()
		: base()
	{
	}

    /// <summary>
    /// Clearing OnTabClick detaches this row's handler from the tab component, which outlives the
    /// released item.
    /// </summary>
    public override void Release()
    {
        mTwoLevelLabel = null;

        if (uiTab != null)
        {
            uiTab.OnTabClick = null;
        }

        base.Release();
    }

    /// <summary>
    /// The badge starts hidden: the label is active but empty, and the sprite is off, so sprite
    /// visibility alone controls whether the badge is seen.
    /// </summary>
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mTwoLevelLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        mRedLabel = ObjectCommon.GetChildUILabel(obj, "prompt/l1");
        if (mRedLabel != null)
        {
            mRedLabel.gameObject.SetActive(true);
            mRedLabel.text = string.Empty;
        }
        mRedSprite = ObjectCommon.GetChildUISprite(obj, "prompt/s1");
        if (mRedSprite != null)
        {
            mRedSprite.gameObject.SetActive(false);
        }
        if (obj != null)
        {
            uiTab = obj.GetComponent<ExUITab>();
            if (uiTab != null)
            {
                // Clicks go to showGroupDungeon, and the tab is told not to recolour its label.
                uiTab.IsChangeLabelColor = false;
                uiTab.OnTabClick = showGroupDungeon;
            }
        }
    }

    /// <summary>
    /// Does nothing unless the current group type is Seek. The indices are stored before the sheet
    /// lookup, so a missing sheet still leaves them set but the text and badge unchanged.
    /// </summary>
    public void SetSeekLabel(int labelIndex)
    {
        if (DungeonManager.GetInstance().GetDungeonGroupType() == TDungeonGroupType.Seek)
        {
            mChapterIndex = 0;
            mLabelIndex = labelIndex;
            DgActivitySheet group = DungeonManager.GetInstance().GetSeeKSheet(labelIndex);
            if (group == null)
            {
                return;
            }

            SetRedIcon(group);
            if (mTwoLevelLabel != null)
            {
                mTwoLevelLabel.text = group.SeekListName;
            }
        }
    }

    /// <summary>
    /// Caps the count shown at two digits: a count of 150 is shown as 99, while 42 is passed
    /// through as 42.
    /// </summary>
    public void SetRedIcon(DgActivitySheet sheet)
    {
        if (sheet == null)
        {
            return;
        }

        int numbersOfAcievement = DungeonManager.GetInstance().GetRedNumFromActivitySheet(sheet);
        if (numbersOfAcievement < 100)
        {
            ShowRedIcon(numbersOfAcievement, ref mRedLabel, ref mRedSprite);
        }
        else
        {
            numbersOfAcievement = 99;
            ShowRedIcon(numbersOfAcievement, ref mRedLabel, ref mRedSprite);
        }
    }

    /// <summary>
    /// A count of zero clears the text and hides the sprite. Any other count is written as text and
    /// the sprite is shown.
    /// </summary>
    private void ShowRedIcon(int numbersOfAcievement, ref UILabel uiLabel, ref UISprite uiSprite)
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

    /// <summary>
    /// Only acts outside Seek mode. The badge is cleared first, so a reused row whose lookups fail
    /// below does not keep a previous count.
    /// </summary>
    public void SetTwoLevelLabel(int chapterIndex, int labelIndex)
    {
        if (DungeonManager.GetInstance().GetDungeonGroupType() != TDungeonGroupType.Seek)
        {
            if (mRedLabel != null)
            {
                mRedLabel.text = string.Empty;
            }

            if (mRedSprite != null)
            {
                mRedSprite.gameObject.SetActive(false);
            }

            // Indices are stored before validation, so the click handler sends them even if the
            // lookups that follow fail.
            mChapterIndex = chapterIndex;
            mLabelIndex = labelIndex;
            DungeonChapterDetail chapterDetail = DungeonManager.GetInstance().GetDungeonLabelList(chapterIndex);
            if (chapterDetail == null)
            {
                return;
            }

            DungeonGroupDetail labelGroup = chapterDetail.DungeonLabelList[labelIndex];
            if (labelGroup == null)
            {
                return;
            }

            if (mTwoLevelLabel != null)
            {
                mTwoLevelLabel.text = labelGroup.StaticSheet.ListName;
            }
            else
            {
                DebugLog.LogError("mTwoLevelLabel is not exsit");
            }

            // The badge is then refilled from the first-reward count of the group just shown.
            SetFirstRewardIcon();
        }
    }

    /// <summary>
    /// Resolves the group again from the stored indices, checking the label index against the list
    /// size on both ends. The count is passed to ShowRedIcon without the 99 cap used by SetRedIcon.
    /// </summary>
    public void SetFirstRewardIcon()
    {
        DungeonChapterDetail chapterDetail = DungeonManager.GetInstance().GetDungeonLabelList(mChapterIndex);
        if (chapterDetail == null)
        {
            return;
        }

        if (mLabelIndex < 0 || mLabelIndex >= chapterDetail.DungeonLabelList.Count)
        {
            return;
        }

        DungeonGroupDetail labelGroup = chapterDetail.DungeonLabelList[mLabelIndex];
        if (labelGroup == null)
        {
            return;
        }

        int numbersOfAcievement = 0;
        if (labelGroup != null)
        {
            numbersOfAcievement = labelGroup.GetFirstRewardCount();
        }

        ShowRedIcon(numbersOfAcievement, ref mRedLabel, ref mRedSprite);
    }

    //点击关卡键城堡下面的标签时，发送事件显示对应二级副本界面
    void showGroupDungeon(UnityEngine.GameObject go)
    {
        // Parameters are appended in order, chapter index then label index, and the receiver reads
        // them by position. If no event is created, nothing is sent.
        ClientEvent evn = FenteDex.ClientEventManager.GetInstance().AddEvent(GameEventID.GEGetGroupDungeon);
        if (evn == null)
        {
            return;
        }
        evn.AddParameter(mChapterIndex);
        evn.AddParameter(mLabelIndex);
    }

    /// <summary>
    /// Only marks the tab as pressed; the click handler is not called from here.
    /// </summary>
    public override void Select()
    {
        if (uiTab != null)
        {
            uiTab.pressed = true;
        }
    }

    private void RemoveSeekRedIcon()
    {
        if (DungeonManager.GetInstance().GetDungeonGroupType() != TDungeonGroupType.Seek)
        {
            return;
        }

        DgActivitySheet dgActivitySheet = DungeonManager.GetInstance().GetSeeKSheet(mLabelIndex);
        if (dgActivitySheet == null)
        {
            return;
        }

        ShowRedIcon(0, ref mRedLabel, ref mRedSprite);
    }
}


/// <summary>
/// Dungeon entry row with two fill paths. SetSeekDungeonLabel reads activity sheets, and
/// SetDungeonLabel reads the current chapter. Both leave mLabelIndex and mDungeonIndex for the
/// click handler and SetFirstRewardIcon.
/// </summary>
class DungeonElementItem : EXUIListItemTest
{
    public ExUITab uiTab;

    /// <summary>
    /// Sizes both star arrays. Init maps filled stars to star/ss1 through ss3 and hollow stars to
    /// star/ss6 through ss8.
    /// </summary>
    private const int MAX_STAR_NUM = 3;
    GameObject[] mStarArray = new GameObject[MAX_STAR_NUM];
    GameObject[] mHollowStarArray = new GameObject[MAX_STAR_NUM];
    GameObject mPrefectSprite;
    GameObject mLockSprite;

    GameObject mBackPicture;
    GameObject mFirstRewardIcon;
    GameObject mNewDungeonObj;

    ExUIRichLabel mDunNameLabel;
    ExUIRichLabel mDunLevelLabel;
    ExUIRichLabel mDunCountLabel;
    ExUIRichLabel mBackGroundLabel;
    UISlicedSprite mAlphaCover;

    int mLabelIndex;
    int mDungeonIndex;
    /// <summary>
    /// Set only by the Seek PVE branch and reset to null by both setters, so OnPVEChanged updates
    /// only rows last filled with a PVE activity.
    /// </summary>
    DbTeamPvE mTeamPvE;

	public DungeonElementItem()
		: base()
	{
	}

    /// <summary>
    /// Removes the GEPVEChanged handler added in Init, so a released row stops receiving count
    /// updates.
    /// </summary>
    public override void Release()
    {
        mDunNameLabel = null;
        mDunLevelLabel = null;
        mBackGroundLabel = null;
        mFirstRewardIcon = null;

        if (uiTab != null)
        {
            uiTab.OnTabClick = null;
        }

        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEPVEChanged, OnPVEChanged);

        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);
       
        mDunNameLabel = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mDunLevelLabel = ObjectCommon.GetChildRichLabel(obj, "rl2");
        mDunCountLabel = ObjectCommon.GetChildRichLabel(obj, "rl3");
        mBackGroundLabel = ObjectCommon.GetChildRichLabel(obj, "rl4");

        mAlphaCover = ObjectCommon.GetChildUISlicedSprite(obj, "s1");
        // The first-reward and new-dungeon markers start hidden and are shown later by the
        // setters.
        mFirstRewardIcon = ObjectCommon.GetChild(obj, "ss3", false);
        mNewDungeonObj = ObjectCommon.GetChild(obj, "s2", false);
        if (mNewDungeonObj != null)
        {
            mNewDungeonObj.SetActive(false);
        }
        if (mFirstRewardIcon != null)
        {
            mFirstRewardIcon.gameObject.SetActive(false);
        }
        // The builder is reset before each path is formatted. For example, i = 0 yields star/ss1
        // and star/ss6, and i = 2 yields star/ss3 and star/ss8.
        for (int i = 0; i < MAX_STAR_NUM; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("star/ss{0}", i + 1);
            mStarArray[i] = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("star/ss{0}", i + 6);
            mHollowStarArray[i] = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);
        }

        if (obj != null)
        {
            uiTab = obj.GetComponent<ExUITab>();
            if (uiTab != null)
            {
                uiTab.IsChangeLabelColor = false;
                uiTab.OnTabClick = showDungeon;
            }
        }

        // Each Init adds this handler, so a row initialised twice without a Release in between is
        // subscribed twice.
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEPVEChanged, OnPVEChanged);
    }

    /// <summary>
    /// Parameter 0 is read as a team PvE sheet id. The count text is refreshed only when that id
    /// matches both this row's remembered record and the record ActivityInfoManager currently
    /// shows.
    /// </summary>
    private void OnPVEChanged(ClientEvent eve)
    {
        DbTeamPvE teamPvE = ActivityInfoManager.GetInstance().GetShowDbTeamPvE();
        if (teamPvE == null)
        {
            return;
        }

        uint teamPvEID = 0;
        eve.GetParameterUInt32(ref teamPvEID, 0);
        if (mTeamPvE != null && teamPvEID == mTeamPvE.GetSheetId() &&
            teamPvEID == teamPvE.GetSheetId() && mDunCountLabel != null)
        {
            mStrBuilder.Length = 0;
            // Formats times and max times into the activity_join_times string. For example, 2 of 5
            // gives that template filled with 2 and 5, while a max of 100 switches to the NoLimit
            // string.
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"),
                                                                                 teamPvE.GetTimes(), teamPvE.GetMaxTimes());
            if (teamPvE.GetMaxTimes() > 99)
            {
                mDunCountLabel.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }
            else
            {
                mDunCountLabel.text = mStrBuilder.ToString();
            }
        }
    }

    /// <summary>
    /// Indices are stored and mTeamPvE cleared before any lookup. The Seek sheet is also handed to
    /// DungeonManager through SetActivitySheet, as a side effect of filling the row.
    /// </summary>
    public void SetSeekDungeonLabel(int labelIndex, int index)
    {
        mLabelIndex = labelIndex;
        mDungeonIndex = index;
        mTeamPvE = null;
        DgActivitySheet dgActivitySheet = DungeonManager.GetInstance().GetSeeKSheet(labelIndex);
        if (dgActivitySheet == null)
        {
            return;
        }

        DungeonManager.GetInstance().SetActivitySheet(dgActivitySheet);
        if (dgActivitySheet.ActivityList == null)
        {
            return;
        }

        string sheetName = dgActivitySheet.ActivityList[index];
        // The entry name from ActivityList selects an ActivitySheet through SheetManager; a sheet
        // of another type casts to null and stops the fill.
        ActivitySheet sheet = (SheetManager.GetInstance().GetSheetByName(sheetName) as ActivitySheet);
        if (sheet == null)
        {
            return;
        }

        if (mDunNameLabel != null)
        {
            mDunNameLabel.text = sheet.GetActivityName();
        }

        if (mDunCountLabel != null)
        {
            mDunCountLabel.gameObject.SetActive(true);
        }

        // Seek entries show no rating, so both filled and hollow stars are hidden, along with the
        // lock cover and the first-reward marker.
        for (int i = 0; i < mStarArray.Length; ++i)
        {
            if (mStarArray[i] != null)
            {
                mStarArray[i].SetActive(false);
            }

            if (mHollowStarArray[i] != null)
            {
                mHollowStarArray[i].SetActive(false);
            }
        }

        if (mAlphaCover != null)
        {
            mAlphaCover.gameObject.SetActive(false);
        }

        if (mFirstRewardIcon != null)
        {
            mFirstRewardIcon.gameObject.SetActive(false);
        }

        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }

        // The level text is white, or red when the user's level is below the open level. It reads
        // the number followed by the Lvl string, for example 30 then Lvl.
        if (mDunLevelLabel != null)
        {
            mDunLevelLabel.color = Color.white;
            if (user.GetLevelValue() < sheet.GetOpenLevel())
            {
                mDunLevelLabel.color = Color.red;
            }
            mDunLevelLabel.text = string.Format("{0}{1}", sheet.GetOpenLevel().ToString(), StringManagerParser.instance().GetStaticStringVal("Lvl"));
        }

        // The background is a rich-label image tag. An empty picture name falls back to a fixed
        // default tag whose middle value is 200 instead of 240.
        if (string.IsNullOrEmpty(sheet.GetBackgroudPic()))
        {
            if (mBackGroundLabel != null)
            {
                mBackGroundLabel.text = "<I=20,200,100>#ui_fuben:u_fuben_00</I>";
            }
        }
        else
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("<I=20,240,100>{0}</I>", sheet.GetBackgroudPic());
            if (mBackGroundLabel != null)
            {
                mBackGroundLabel.text = mStrBuilder.ToString();
            }
        }

        // The attempt count depends on the activity type. KunLun takes its max from the VIP level,
        // SinglePve and Multi take it from the activity record, PVE from the team record, and
        // Guide always shows NoLimit. Other types leave whatever text the label held before.
        if (sheet.GetActivityType() == EActivityType.KunLun || sheet.GetActivityType() == EActivityType.SinglePve ||
            sheet.GetActivityType() == EActivityType.Multi)
        {
            DbActivity activity = ActivityManager.GetInstance().GetActivityBySheetId(sheet.sheetID.ID);
            if (activity != null && mDunCountLabel != null)
            {
                UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
                if (userEntity != null)
                {
                    mStrBuilder.Length = 0;
                    int maxTimes = 0;
                    if (sheet.GetActivityType() == EActivityType.KunLun)
                    {
                        maxTimes = (int)VipManager.GetInstance().GetKunLunUseTimesByLvl(userEntity.GetVipLevelValue());
                    }
                    else
                    {
                        maxTimes = (int)activity.GetMaxTimes();
                    }
                    mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"),
                                                                                         activity.GetTimes(), maxTimes);
                    // Any max above 99 is shown as NoLimit in place of the count.
                    if (maxTimes > 99)
                    {
                        mDunCountLabel.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                    }
                    else
                    {
                        mDunCountLabel.text = mStrBuilder.ToString();
                    }
                }
            }
        }
        else if (sheet.GetActivityType() == EActivityType.PVE)
        {
            DbTeamPvE teamPvE = TeamPvEManager.GetInstance().GetActivityBySheetId(sheet.sheetID.ID);
            // Remembered so OnPVEChanged can match later count updates to this row.
            mTeamPvE = teamPvE;
            if (teamPvE != null && mDunCountLabel != null)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"),
                                                                                     teamPvE.GetTimes(), teamPvE.GetMaxTimes());
                if (teamPvE.GetMaxTimes() > 99)
                {
                    mDunCountLabel.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                }
                else
                {
                    mDunCountLabel.text = mStrBuilder.ToString();
                }
            }
        }
        else if (sheet.GetActivityType() == EActivityType.Guide)
        {
            if (mDunCountLabel != null)
            {
                mDunCountLabel.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }
        }

        if (mNewDungeonObj != null)
        {
            // The new-dungeon marker follows DungeonManager's check for this sheet id and is
            // cleared when the check is false, so reused rows don't keep it.
            bool isShowIcon = DungeonManager.GetInstance().NewDungeonCheck(sheet.sheetID.ID);
            if (isShowIcon)
            {
                mNewDungeonObj.SetActive(true);
            }
            else
            {
                mNewDungeonObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Validates the chapter, label and dungeon before storing indices, so on any failure the row
    /// keeps its previous indices and contents. Normal dungeons hide the attempt count.
    /// </summary>
    public void SetDungeonLabel(int labelIndex, int index)
    {
        DungeonChapterDetail chapterDetail = null;
        chapterDetail = DungeonManager.GetInstance().GetCurrentDungeonChapterDetail();
        if (chapterDetail == null)
        {
            return;
        }

        if (labelIndex >= chapterDetail.GetLabelCount())
        {
            return;
        }

        DungeonGroupDetail groupDetail = chapterDetail.DungeonLabelList[labelIndex];
        if (groupDetail == null)
        {
            return;
        }

        if (index >= groupDetail.GetDungeonCount())
        {
            return;
        }

        DungeonDetail dungeonDetail = groupDetail.DungeonDetailList[index];
        if (dungeonDetail == null || dungeonDetail.StaticSheet == null)
        {
            return;
        }
        mLabelIndex = labelIndex;
        mDungeonIndex = index;
        mTeamPvE = null;
        if (mDunNameLabel != null)
        {
            mDunNameLabel.text = dungeonDetail.StaticSheet.Name;
        }

        if (mDunCountLabel != null)
        {
            mDunCountLabel.gameObject.SetActive(false);
        }

        int level = 0;
        try
        {
            // LevelDesc is text; if it does not parse, the exception message is logged and level
            // stays 0.
            level = Convert.ToInt32(dungeonDetail.StaticSheet.LevelDesc);
        }
        catch (Exception ex)
        {
            DebugLog.LogException(ex.Message.ToString());
        }

        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }

        if (mDunLevelLabel != null)
        {
            mDunLevelLabel.color = Color.white;
            if (user.GetLevelValue() < level)
            {
                mDunLevelLabel.color = Color.red;
            }
            mDunLevelLabel.text = string.Format("{0}{1}", level.ToString(), StringManagerParser.instance().GetStaticStringVal("Lvl"));
        }

        if (string.IsNullOrEmpty(dungeonDetail.GetBackgroundPic()))
        {
            if (mBackGroundLabel != null)
            {
                mBackGroundLabel.text = "<I=20,200,100>#ui_fuben:u_fuben_00</I>";
            }
        }
        else
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("<I=20,240,100>{0}</I>", dungeonDetail.GetBackgroundPic());
            if (mBackGroundLabel != null)
            {
                mBackGroundLabel.text = mStrBuilder.ToString();
            }
        }


        // Hollow stars are always shown as a backdrop, and the first starNum filled stars sit over
        // them. For example, starNum 2 shows ss1 and ss2 filled and leaves ss3 off.
        int starNum = dungeonDetail.GetScoreStar();
        for (int i = 0; i < mStarArray.Length; ++i)
        {
            if (mStarArray[i] != null)
            {
                mStarArray[i].SetActive(i < starNum ? true : false);
            }
            if (mHollowStarArray[i] != null)
            {
                mHollowStarArray[i].SetActive(true);
            }
        }

        if (mAlphaCover != null)
        {
            bool isLocked = dungeonDetail.IsLocked();
            // The translucent cover is shown exactly when the dungeon is locked.
            mAlphaCover.gameObject.SetActive(isLocked);
        }
        // The first-reward marker is refreshed from the indices just stored.
        SetFirstRewardIcon();
    }

    /// <summary>
    /// Looks up the current chapter again from the stored indices, with both bounds checked, and
    /// shows the marker only when the dungeon has a first reward. Being public, it can refresh the
    /// marker without refilling the row.
    /// </summary>
    public void SetFirstRewardIcon()
    {
        DungeonChapterDetail chapterDetail = null;
        chapterDetail = DungeonManager.GetInstance().GetCurrentDungeonChapterDetail();
        if (chapterDetail == null)
        {
            return;
        }

        if (mLabelIndex >= chapterDetail.GetLabelCount() || mLabelIndex < 0)
        {
            return;
        }

        DungeonGroupDetail groupDetail = chapterDetail.DungeonLabelList[mLabelIndex];
        if (groupDetail == null)
        {
            return;
        }

        if (mDungeonIndex >= groupDetail.GetDungeonCount() || mDungeonIndex < 0)
        {
            return;
        }

        DungeonDetail dungeonDetail = groupDetail.DungeonDetailList[mDungeonIndex];
        if (dungeonDetail == null || dungeonDetail.StaticSheet == null)
        {
            return;
        }

        if (mFirstRewardIcon != null)
        {
            bool isHasFirstReward = dungeonDetail.HasFirstReward();
            mFirstRewardIcon.gameObject.SetActive(isHasFirstReward);
        }
    }

    //添加关卡界面的单关卡显示逻辑
    public void SetSeekDungeonLabel()
    {
        // Re-runs the Seek fill with the indices stored by the last fill, refreshing counts and
        // markers in place.
        SetSeekDungeonLabel(mLabelIndex, mDungeonIndex);
    }

    //关卡键界面下的单关卡条目的点击事件
    void showDungeon(UnityEngine.GameObject go)
    {
        // Sends the label index and then the dungeon index by position. The new marker is cleared
        // only if the event was created.
        ClientEvent evn = FenteDex.ClientEventManager.GetInstance().AddEvent(GameEventID.GEGetDungeon);
        if (evn == null)
        {
            return;
        }
        evn.AddParameter(mLabelIndex);
        evn.AddParameter(mDungeonIndex);

        RemoveSeekRedIcon();
    }

    /// <summary>
    /// Only acts in Seek mode. DungeonManager decides whether the marker for this entry is removed,
    /// and the marker is hidden only when it returns true.
    /// </summary>
    private void RemoveSeekRedIcon()
    {
        if (mNewDungeonObj == null)
        {
            return;
        }

        if (DungeonManager.GetInstance().GetDungeonGroupType() != TDungeonGroupType.Seek)
        {
            return;
        }

        DgActivitySheet dgActivitySheet = DungeonManager.GetInstance().GetSeeKSheet(mLabelIndex);
        if (dgActivitySheet == null)
        {
            return;
        }

        bool isHide = DungeonManager.GetInstance().RemoveSeekRedIcon(dgActivitySheet, mDungeonIndex);
        if (isHide)
        {
            mNewDungeonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Only marks the tab as pressed; showDungeon is not called from here.
    /// </summary>
    public override void Select()
    {
        if (uiTab != null)
        {
            uiTab.pressed = true;
        }
    }
}
