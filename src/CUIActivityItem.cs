/*
 * Builds one row of an activity list, a group bidding dialog, and a singleton that caches the
 * status of up to three union boss activities. A UIActivityItem binds a team PvE record, an
 * activity record or only a sheet. Each setter first fills the name, reward, level and icon from
 * the ActivitySheet and then overwrites the count label. Clicking the row passes the bound record
 * to ActivityInfoManager and opens the details window. GroupBossManager fills its three slots from
 * server status responses, and both the row (for union boss counts) and its own cost, times and
 * open checks read them by sheet id. Boss entry goes through OnJoinActivity, either from client
 * events or from the confirm dialog that OnRecvStart shows for mCurActSheetId.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using ZenraLix;
using Common;

/// <summary>
/// One activity list row; GetSheetId resolves which sheet it shows, preferring mDbActivity over
/// mActivitySheet, so the setter that ran last decides the lookups in GetActType, GetMaxTimes and
/// getActivityId.
/// </summary>
class UIActivityItem : EXUIListItemTest
{
    // 最大活动次数
    const uint MAX_ACTIVITY_COUNT = 99;
    // 数据
    DbActivity mDbActivity = null;
    DbTeamPvE mDbTeamPve = null;
    ActivitySheet mActivitySheet = null;
    // 按钮
    ExUIButton mJoinButton;
    // 文本
    UILabel mActivityNameLabel;
    UILabel mLevelLabel;
    UILabel mRewardDetailLabel;         // 达标奖励之类的
    GameObject mNotOpen;                // 是否开启
    ExUIRichLabel mActivityCount;
    ExUIRichLabel mActivityTime;
    //图片
    SimpleIcon mIcon;
    GameObject mDetailObj;
	GameObject mBlackDotObj;

    public UIActivityItem() { }

	/// <summary>
	/// Init must have run with a valid object first, because mIcon is dereferenced here without a
	/// null check.
	/// </summary>
	public override void Release()
	{		
		mDbActivity 	= null;
		mDbTeamPve 		= null;
		mActivityNameLabel = null;
		mIcon.ClearIcon();
		mIcon = null;
	}

	override public void Init(GameObject obj)
    {
		// With a null object the base Init is skipped and every widget field stays null; the
		// setters guard each widget, so they then only store data.
		if(obj == null)
			return;
        
		base.Init (obj);
        string buttonName;
		{
			buttonName = "b2";
            mJoinButton = ObjectCommon.GetChildExUIButton(obj, buttonName);
            if (mJoinButton != null)
            {
                mJoinButton.OnButtonClick = OnOpenActivityDetails;
            }
        }
        

        mActivityNameLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        if (mActivityNameLabel != null)
        {
            mActivityNameLabel.text = string.Empty;
        }

        mLevelLabel = ObjectCommon.GetChildUILabel(obj, "l2");
        if (mLevelLabel != null)
        {
            mLevelLabel.text = string.Empty;
        }

        mRewardDetailLabel = ObjectCommon.GetChildUILabel(obj, "l6");
        if (mRewardDetailLabel != null)
        {
            mRewardDetailLabel.text = string.Empty;
        }

        // 暂时不开放
        mNotOpen = ObjectCommon.GetChild(obj, "l7", false);
        
        mActivityCount = ObjectCommon.GetChildRichLabel(obj, "rl1");
        if (mActivityCount != null)
        {
            mActivityCount.text = string.Empty; 
        }

        // 时间删除, 时间显示
        GameObject TimeLabel = ObjectCommon.GetChild(obj, "l4", false);
        if (TimeLabel != null)
        {
            TimeLabel.SetActive(false);
        }

        mActivityTime = ObjectCommon.GetChildRichLabel(obj, "rl2");
        if (mActivityTime != null)
        {
            mActivityTime.text = string.Empty;
        }




        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss2");
        // The icon draws through the sliced sprite of the same "ss2" child, which SetIcon in
        // setInfoBySheetId fills from the sheet's atlas and icon.
        mIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(obj, "ss2"); 

    }
    //设置组队数据
    public void setInfoByTeamPve(DbTeamPvE teamPve)
    {
        if (teamPve == null)
            return;
        // The sheet setter below writes "NoLimit" into the count label, so the count must be set
        // after it. For example, 2 used of 5 shows "2/5".
        mDbTeamPve = teamPve;
        uint sheetId = teamPve.GetSheetId();
        setInfoBySheetId(sheetId);
        if (mActivityCount != null)
        {
            if (mDbTeamPve.GetMaxTimes() > MAX_ACTIVITY_COUNT)
            {
                mActivityCount.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }
            else
            {
                mActivityCount.text = string.Format("{0}/{1}", mDbTeamPve.GetTimes(), mDbTeamPve.GetMaxTimes());
            }

        }
    }
    //设置数据
    public void setInfoByDbActivity(DbActivity dbActivity)
    {
        if (dbActivity == null)
            return;
        // GetSheetId now returns this record's sheet id, so the GetActType calls below classify
        // this activity.
        mDbActivity = dbActivity;
        uint sheetId = dbActivity.GetSheetId();
        setInfoBySheetId(sheetId);

        UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
        if (userEntity == null)
        {
            // Without a user entity the count label keeps the "NoLimit" text that setInfoBySheetId
            // just wrote.
            return;
        }
        if (mActivityCount != null)
        {
            if ((EActivityType)GetActType() == EActivityType.HellJudge)
            {
                // For HellJudge the maximum comes from the VIP level table, not from the record,
                // so two players with different VIP levels see different denominators.
                mActivityCount.text = string.Format("{0}/{1}", dbActivity.GetTimes(),VipManager.GetInstance().GetKunLunUseTimesByLvl(userEntity.GetVipLevelValue()));
            }
            else if (GetActType() == EActivityType.UnionBoss
            || GetActType() == EActivityType.unionBossJ
            || GetActType() == EActivityType.unionBossH)
            {
                // Union boss counts come from GroupBossManager's cached status, which gives 0 when
                // no slot holds this sheet. The maximum comes from the sheet.
                mActivityCount.text = string.Format("{0}/{1}"
                , GroupBossManager.GetInstance().GetTimes(sheetId)
                , this.GetMaxTimes());

            }


            else if (dbActivity.GetMaxTimes() > MAX_ACTIVITY_COUNT)
            {
                mActivityCount.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }
            else
            {
                mActivityCount.text = string.Format("{0}/{1}", dbActivity.GetTimes(), dbActivity.GetMaxTimes());
            }
        }
    }

    //设置图标
    public void setInfoBySheetId(ActivitySheet sheet)
    {
        // A null sheet changes nothing and keeps any previously bound mActivitySheet.
        if (sheet == null)
        	return;
        mActivitySheet = sheet;
        if (mActivityNameLabel != null)
        {
            mActivityNameLabel.text = sheet.GetActivityName();
        }
        if (mJoinButton != null)
            mJoinButton.EnableEmphasize();


        // The reward label and the not-open marker are toggled as a pair, only when both widgets
        // exist: empty reward text shows the marker, otherwise the reward.
        if (mRewardDetailLabel != null && mNotOpen != null)
        {
            string mainReward = sheet.GetMainRewardDes();
            if (string.IsNullOrEmpty(mainReward))
            {
                mNotOpen.SetActive(true);
                mRewardDetailLabel.gameObject.SetActive(false);
            }
            else
            {
                mNotOpen.SetActive(false);
                mRewardDetailLabel.gameObject.SetActive(true);
                mRewardDetailLabel.text = mainReward;
            }
        }

        if (mLevelLabel != null)
        {
            // 活动开启等级
            if (sheet.GetOpenLevel() > 1)
            {
                // Only sheets that need more than level 1 check the player. For open level 30 and
                // player level 25 the label turns red and reads 30 followed by the "Lvl" string.
                UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
                if (userEntity == null)
                {
                    // Returning here also skips the icon, the default count text and the Guide
                    // handling below.
                    return;
                }
                if (userEntity.GetLevelValue() < sheet.GetOpenLevel())
                {
                    mLevelLabel.color = UnityEngine.Color.red;
                }
                mLevelLabel.text = string.Format("{0}{1}", sheet.GetOpenLevel().ToString(), T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lvl"));
            }
            else
            {
                mLevelLabel.text = string.Format("{0}{1}", sheet.GetOpenLevel().ToString(), T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lvl"));
            }
        }

        if (mIcon != null)
            mIcon.SetIcon(sheet.GetAtlas(), sheet.GetIcon());


        if (mActivityCount != null)
        {
            // 显示活动次数, 洪荒组队
            mActivityCount.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
        }

		if(GetActType() == EActivityType.Guide)
		{
			if(mBlackDotObj != null)
			{
				mBlackDotObj.SetActive(false);
			}
		}
    }

    public void setInfoBySheetId( uint sheetId )
    {
        // If the lookup fails, the overload above returns on the null sheet and leaves the row as
        // it was.
        ActivitySheet activitySheet = SheetManager.GetInstance().GetActivitySheet(sheetId);
        setInfoBySheetId(activitySheet);
    }

    //打开活动界面
    public void OnOpenActivityDetails()
    {

        // Priority is team PvE, then activity, then sheet only; whichever is bound decides what
        // ActivityInfoManager gets to show.
        if (mDbTeamPve != null)
        {
            ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.PVE);
            ActivityInfoManager.GetInstance().SetShowDbTeamPvE(mDbTeamPve);
        }
        else if (mDbActivity != null)
        {
            ActivityInfoManager.GetInstance().SetShowDbActivity(mDbActivity);
            // The sheet is used without a null check, so the activity's sheet id must resolve.
            ActivitySheet ast = SheetManager.GetInstance().GetActivitySheet(mDbActivity.GetSheetId());
            uint showTab = ast.GetShowTab();
            // Show tab 1 maps to Guide and 3 to PVE; 0, 2, 4 and any other value map to Multi.
            switch (showTab)
            {
                case 0:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Multi);
                    break;
                case 1:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Guide);
                    break;
                case 2:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Multi);
                    break;
                case 3:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.PVE);
                    break;
                case 4:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Multi);
                    break;
                default:
                    ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Multi);
                    break;
            }

			// Union boss types replace the tab choice, because this second SetNewActivityType call
			// comes after the switch.
			EActivityType aty = (EActivityType)ast.GetActivityType();
			if(aty == EActivityType.UnionBoss
				|| aty == EActivityType.unionBossJ
				|| aty == EActivityType.unionBossH)
			{
				ActivityInfoManager.GetInstance().SetNewActivityType(aty);
			}
        }
        else if (mActivitySheet != null)
        {
            ActivityInfoManager.GetInstance().SetNewActivityType(EActivityType.Guide);
            ActivityInfoManager.GetInstance().SetShowFeatureSheet(mActivitySheet);
        }
        else
        {
        }

        // 是否是活动挑战
        if (GetActType() == EActivityType.Challenge)
            return;

        // Challenge activities returned just above, after ActivityInfoManager was already updated.
        // Other types open the details window only if it is not already visible.
        if(!GameUIManager.instance.IsPanelVisible("PAT_Activitydetails"))
            GameUIManager.instance.ShowWindow("PAT_Activitydetails");
    }

    public DbActivity GetDbActivity()
    {
        return mDbActivity;
    }

    public DbTeamPvE GetDbTeamPve()
    {
        return mDbTeamPve;
    }
    // 活动类型
    public EActivityType GetActType()
    {
        // Returns Unknown when no sheet resolves; GetSheetId gives 0 for a row with nothing bound.
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(GetSheetId());
        if (sheet == null)
            return EActivityType.Unknown;
        return (EActivityType)sheet.GetActivityType();
    }

    public int GetMaxTimes()
    {
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(GetSheetId());
        if (sheet == null)
            return 0;
        return sheet.GetMaxTimes();
    }

    public void SetAcitivityState(bool isMaching)
    {
    }

    public uint GetSheetId()
    {

        // Team PvE rows resolve through mActivitySheet, which setInfoBySheetId stored. A row with
        // nothing bound returns 0.
        if (mDbActivity != null) return mDbActivity.GetSheetId();
        if (mActivitySheet != null) return mActivitySheet.sheetID.ID;
        return 0;
    }

    public int getActivityId()
    {
        uint sheetId = GetSheetId();        
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(sheetId);
        if (sheet == null)
        {
            return 0;
        }
        return sheet.GetActivityId();
    }
};
/// <summary>
/// Dialog for entering a bid. OnShow takes its text and key from the show arguments of
/// "PGB_GroupBidding", and OnOk passes the parsed amount and that key to UIIMBattleSign.
/// </summary>
class GroupBiddingPanel : GameUIPanelBase 
{
    // 按钮
    ExUIButton mBtnOk;
    ExUIButton mBtnCancel;
    ExUIButton mBtnQuit;
    //名字
    ExUIRichLabel mLabName;

    ExUIRichLabel mHighApply;

    ExUIRichLabel mImFortune;

    UIInput mInput;
    UILabel mInputLabel;

    /// <summary>
    /// Key taken from show argument index 3 and passed with the bid in OnOk.
    /// </summary>
    string mIdKey;


    void Awake()
    {
        // If the window child is missing, every field stays null and the capital listener below is
        // never registered.
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (window == null)
            return;

        // 确认按钮
        mBtnOk = ObjectCommon.GetChildExUIButton(window, "lv0/b2");
        if (mBtnOk != null)
        {
            mBtnOk.OnButtonClick = OnOk;
        }

        mBtnCancel = ObjectCommon.GetChildExUIButton(window, "lv0/b3");
        if (mBtnCancel != null)
        {
            mBtnCancel.OnButtonClick = OnCancel;
        }

        //退出
        mBtnQuit = ObjectCommon.GetChildExUIButton(window, "lv0/bquit");
        if (mBtnQuit != null)
        {
            mBtnQuit.OnButtonClick = OnQuit;
        }

        mLabName = ObjectCommon.GetChildRichLabel(window, "lv0/$l1");

        mHighApply = ObjectCommon.GetChildRichLabel(window, "lv0/rl1");

        mImFortune = ObjectCommon.GetChildRichLabel(window, "lv0/rl2");

        mInputLabel = ObjectCommon.GetChildUILabel(window, "lv0/Input/l1");
        if (mInputLabel != null)
        {
            mInputLabel.text = string.Empty;
        }

        GameObject inputObj = ObjectCommon.GetChild(window, "lv0/Input", false);

        if (inputObj != null)
        {
            // A UIInput is added when absent, so the onChange hook below always has an input to
            // attach to.
            mInput = inputObj.GetComponent<UIInput>();
            if (mInput == null)
                mInput = inputObj.AddComponent<UIInput>();
            EventDelegate.Add(mInput.onChange, onStrChanged);
        }

        // Paired with the unregister call in OnRemove; the callback refreshes the capital label.
        GroupManager.GetInstance().RegisterGroupCapitcalChanged(OnCapticalChanged);
    }

	void OnCapticalChanged()
	{	
		if (mImFortune != null && GroupManager.GetInstance().mGroupInfo != null)
		{
			// Reads capital from mGroupInfo, while OnShow reads it through getMyGroupInfo. Both
			// append the same icon tag.
			mImFortune.text = Convert.ToString(GroupManager.GetInstance().mGroupInfo.capitalSum) + "<I=1,24,24>#item_1:xianmeng</I>";
		}
    }


    void OnOk()
    {
        // The bid is parsed from the input's label text rather than from the UIInput value.
        if (mInputLabel == null)
            return;

        try
        {
            // Convert.ToInt32 throws on empty or non-numeric text and on values outside the int
            // range. The catch clears the label and leaves the dialog open.
            int value = Convert.ToInt32(mInputLabel.text);

            if(UIIMBattleSign.GetInstance() != null)
                UIIMBattleSign.GetInstance().OnBiddingOk(mIdKey, value);

			// The dialog closes only after a successful parse.
			GameUIManager.instance.ShowWindow("PGB_GroupBidding", false);
        }
        catch (Exception)
        {
            mInputLabel.text = string.Empty;
        }

    }

    void OnCancel()
    {
		GameUIManager.instance.ShowWindow("PGB_GroupBidding", false);
    }

    void OnQuit()
    {
		GameUIManager.instance.ShowWindow("PGB_GroupBidding", false);
    }

    public void onStrChanged()
    {
        int value = 0;

        // UIInput.current is the input raising the change.
        bool flag = Int32.TryParse(UIInput.current.value, out value);

        // 转换失败情况下
        if (!flag || value == 0)
        {
            // Text that is not an integer, or is 0, is cleared: "abc" and "0" are cleared, while
            // "12" and "-5" stay.
            mInput.text = string.Empty;
            return;
        }
    }


    override public void OnShow(object showParam = null)
	{			
		List<string> pramArg = GameUIManager.instance.GetShowArgs("PGB_GroupBidding") as List<string>;
		// The arguments are removed right after reading, so a later show without new arguments
		// returns early. Indices 0, 1 and 3 are read.
		GameUIManager.instance.RemoveShowArgs("PGB_GroupBidding");

        if (pramArg == null || pramArg.Count<4)
            return;

        // 活动名称
        string labName = pramArg[0];
        if( mLabName != null)
        {
            mLabName.text = labName;
        }

        // 最高竞价
        string numApple = pramArg[1];
        if (mHighApply != null)
        {
            mHighApply.text = numApple + "<I=1,24,24>#item_1:xianmeng</I>";
        }

        // 我的竞价
        if (mImFortune != null)
        {
			// Shows 0 when the player has no group info.
			GroupInfo groupInfo = GroupManager.GetInstance().getMyGroupInfo();
			
			 
			if(groupInfo == null)
			{
				 mImFortune.text = Convert.ToString(0) + "<I=1,24,24>#item_1:xianmeng</I>";
			}
			else
			{
				mImFortune.text = Convert.ToString(groupInfo.capitalSum) + "<I=1,24,24>#item_1:xianmeng</I>";
			}
        }

        mIdKey = pramArg[3];
        if (mInput != null)
        {
            // Focuses the input and clears any text left from a previous bid.
            mInput.selected = true;
            mInput.text = string.Empty;
        }
        
    }

    override public void OnRemove()
    {
		GroupManager.GetInstance().UnRegisterGroupCapitcalChanged(OnCapticalChanged);
    }

    override public void OnClose()
    {
        // Only the text is cleared; mIdKey keeps its value until the next OnShow replaces it.
        if (mLabName != null)
        {
            mLabName.text = string.Empty;
        }

        // 最高竞价
        if (mHighApply != null)
        {
            mHighApply.text = string.Empty;
        }

        // 我的竞价
        if (mImFortune != null)
        {
            mImFortune.text = string.Empty;
        }

        if (mInput != null)
        {
            mInput.text = string.Empty;
        }
    }
}
/// <summary>
/// Singleton holding the status of up to three union boss activities in response order.
/// OnJoinGroupByType indexes the slots by the TUnionBossType value, so joining by type relies on
/// that order.
/// </summary>
class GroupBossManager : FenteDex.Singleton<GroupBossManager>
{
    /// <summary>
    /// Set by OnRecvStart or the property; IsOverTimes, GetBossStatus, GetUnionBossActivity and the
    /// parameterless OnJoinActivity all use it.
    /// </summary>
    private uint mCurActSheetId = 0;

    private ZentaRix.PBEventLeagueInfo[] mGroupBoss = new ZentaRix.PBEventLeagueInfo[3];

    public uint CurActSheetId
    {
        get { return mCurActSheetId; }
        set { mCurActSheetId = value; } 
    }

    public void Init()
    {
        // Clear must remove these same three handlers.
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEEnterUnionBossDungeon, OnJoinGroupBoss);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEEnterUnionBossJDungeon, OnJoinGroupBossJ);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEEnterUnionBossHDungeon, OnJoinGroupBossH);
    }
    public void Clear()
    {
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEEnterUnionBossDungeon, OnJoinGroupBoss);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEEnterUnionBossJDungeon, OnJoinGroupBossJ);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEEnterUnionBossHDungeon, OnJoinGroupBossH);
    }

    public void OpenBossDungeon(uint sheetId)
    {
        GroupInfo info = GroupManager.GetInstance().mGroupInfo;
        if (info == null)
            return;
        // A null group info returns without any message.
        long money = info.capitalSum;

        // Checks run in order (cost, rank, times) and the first failure shows its message. Cost
        // 500 against capital 300 gives BOSS_COST_IS_NOT_ENOUGH.
        if (GetCost(sheetId) > money)
        {
            MessageCodeMgr.GetInstance().ShowMessage("BOSS_COST_IS_NOT_ENOUGH");
            return;
        }
        if (!IsLeader())
        {
            MessageCodeMgr.GetInstance().ShowMessage("NO_POWER_OPEN_UNION_BOSS");
            return;
        }
        // Counts are checked for mCurActSheetId, not the sheetId argument. Without a cached slot
        // GetCost returns 0, but this check then reports the times error.
        if (IsOverTimes())
        {
            MessageCodeMgr.GetInstance().ShowMessage("UNION_BOSS_TIMES_ERROR");
            return;
        }
        T3MsgHandle.MsgGroup.SendOpenBoss(sheetId);
    }

    public void GroupBossStatusRespone(ZentaRix.PBEventLeagueBossStatusResponse bossInform)
    {
        if (bossInform == null)
            return;

        List<ZentaRix.PBEventLeagueInfo> bossInfo = bossInform.event_info;
        if (bossInfo == null)
            return;

        // At most three entries are copied. Slots beyond the response's count keep their earlier
        // contents.
        for (int i = 0; i < bossInfo.Count && i < 3; i++)
        {
            mGroupBoss[i] = bossInfo[i];
        }

        // Panels listening for these events refresh from the new slots.
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEFlushUnionBossPanel);
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEActivityChanged);
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEFlushBossTimes);

    }

    public void OnJoinGroupBoss(ClientEvent eve)
    {
        OnJoinGroupByType(TUnionBossType.TBoss_Normal);
    }

    public void OnJoinGroupBossJ(ClientEvent eve)
    {
        OnJoinGroupByType(TUnionBossType.TBoss_JI);
    }

    public void OnJoinGroupBossH(ClientEvent eve)
    {
        OnJoinGroupByType(TUnionBossType.TBoss_Hunag);
    }

    public void OnJoinGroupByType(TUnionBossType type)
    {
        if (mGroupBoss == null)
            return;
        int iType = (int)type;
        // Out-of-range types and empty slots are ignored silently.
        if (iType < 0 || iType >= mGroupBoss.Length)
            return;

        ZentaRix.PBEventLeagueInfo info = mGroupBoss[iType];

        if (info == null)
            return;
        uint sheetId = (uint)info.sheet_id;
        OnJoinActivity(sheetId);
    }

    public DbActivity GetUnionBossActivity()
    {
        // Linear scan of the activity list for mCurActSheetId; returns null when none matches.
        for (int i = 0; i < DBNodeCount.Activity__COUNT; i++)
        {
            DbActivity activity = ActivityManager.GetInstance().mActivities[i];
            if (activity == null)
                continue;

            if (activity.GetSheetId() == mCurActSheetId)
                return activity;
        }
        return null;
    }

    public void OnRecvStart(ref BitMemStream impulse)
    {
        // The id is read before the dialog opens, because its confirm callback joins
        // mCurActSheetId.
        impulse.Serial(ref mCurActSheetId);
        AffrimManager.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Union_Boss_Start"),
            new VoidDelegate(OnJoinActivity), null);
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(mCurActSheetId);
        if (sheet != null && sheet.sheetID != null)
        {
            StateTipManager.GetInstance().ChangeState(true, StateTipType.GroupBoss, StateTipStatus.Open, sheet.sheetID.ID);
        }
    }

    public void OnJoinActivity()
    {
        OnJoinActivity(mCurActSheetId);
    }

    public void OnRecvEnd(ref BitMemStream impulse)
    {
        // The end message reads nothing from the stream and looks up the sheet by a fixed key, not
        // by mCurActSheetId.
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet("group_slc.activity");
        if (sheet != null && sheet.sheetID != null)
        {
            StateTipManager.GetInstance().ChangeState(false, StateTipType.GroupBoss, StateTipStatus.Open, sheet.sheetID.ID);
        }
    }

    public void OnJoinActivity(uint sheetId)
    {
        // Joining is refused while any dungeon is playing, with a different message when that
        // dungeon is a union boss dungeon.
        bool isPlaying = DungeonManager.GetInstance().DungeonPlaying();
        if (isPlaying)
        {
            TDungeonType type = DungeonManager.GetInstance().GetDunType();
            if (type == TDungeonType.UnionBoss
                || type == TDungeonType.UnionBossJ
                || type == TDungeonType.UnionBossH)
            {
                MessageCodeMgr.GetInstance().ShowMessage("IN_UNION_BOSS_DUNGEON");
            }
            else
            {
                MessageCodeMgr.GetInstance().ShowMessage("BOSS_IN_OTHER_DUNGEON");
            }
            return;
        }
        // A zero id means no boss start was received, for example when the dialog is confirmed
        // before OnRecvStart has set mCurActSheetId; this shows the late message.
        if (sheetId == 0)
        {
            MessageCodeMgr.GetInstance().ShowMessage("UNION_BOSS_LATE");
            return;
        }
        ActivityManager.GetInstance().JoinActivity(sheetId);
    }
    public void GetBossStatus()
    {
        T3MsgHandle.MsgGroup.SendBossStatusRequest(mCurActSheetId);
    }
    public bool IsOverTimes()
    {
        // A missing sheet or slot counts as over the limit. 3 runs against a max of 3 also counts
        // as over.
        ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(mCurActSheetId);
        if (sheet == null)
            return true;
        ZentaRix.PBEventLeagueInfo info = GetGroupBossInfoBySheet(mCurActSheetId);
        if (info == null)
            return true;
        if (info.boss_times >= sheet.GetMaxTimes())
            return true;
        else
            return false;
    }
    bool IsLeader()
    {
        // The leader or a deputy leader may open the boss.
        return GroupManager.GetInstance().mIsLeader
            || GroupManager.GetInstance().isDeputyLeader();
    }
    public bool IsOpen(uint sheetId)
    {
        ZentaRix.PBEventLeagueInfo info = GetGroupBossInfoBySheet(sheetId);
        if (info == null)
            return false;
        // Any nonzero open_status counts as open.
        if (info.open_status == 0)
            return false;
        else
            return true;

    }
    public int GetCost(uint sheetId)
    {
        ZentaRix.PBEventLeagueInfo info = GetGroupBossInfoBySheet(sheetId);
        // Without a cached slot the cost is 0.
        if (info == null)
            return 0;
        return info.boss_cost;
    }
    public int GetTimes(uint sheetId)
    {
        ZentaRix.PBEventLeagueInfo info = GetGroupBossInfoBySheet(sheetId);
        if (info == null)
            return 0;
        return info.boss_times;
    }

    ZentaRix.PBEventLeagueInfo GetGroupBossInfoBySheet(uint sheetId)
    {
        if (mGroupBoss == null)
            return null;
        // Returns the first slot whose sheet id matches.
        for (int i = 0; i < 3;i++ )
        {
            if (mGroupBoss[i] == null)
                continue;
            if (mGroupBoss[i].sheet_id == sheetId)
            {
                return mGroupBoss[i];
            }
        }
        return null;
    }
    ZentaRix.PBEventLeagueInfo GetGroupBossInfoByType(EActivityType actType)
    {
        if (mGroupBoss == null)
            return null;
        // Matches on the activity type of each slot's sheet and skips slots whose sheet does not
        // resolve.
        for (int i = 0; i < 3; i++)
        {
            if (mGroupBoss[i] == null)
                continue;
            ActivitySheet sheet = SheetManager.GetInstance().GetActivitySheet(mGroupBoss[i].sheet_id);
            if (sheet == null)
                continue;
            if ((EActivityType)sheet.GetActivityType() == actType)
            {
                return mGroupBoss[i];
            }
        }
        return null;
    }
}
