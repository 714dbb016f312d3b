/*
 * Shows the details of the one activity that ActivityInfoManager currently has selected: name,
 * icon, time window, description, join count, required level and up to four reward items. It also
 * decides what the join, summon, buy and enter-directly buttons do. Awake caches child widgets
 * once. Each OnShow calls OnShowDetail, which resets the shared widgets, asks ActivityInfoManager
 * for the activity type and hands off to one Show method for that type. Each Show method stores
 * its record or sheet in mActivity, mTempPve or mActivitySheet, and the click and event handlers
 * read it later. Most joins go through AffrimManager: the handler sets OnAffirmed and
 * WarningWords, then opens "PAF_Affirm". Event handlers registered while showing update the join
 * button text, and OnClose removes them.
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using T3MsgHandle;
using T3StringManager;
using T3Sheets;

/// <summary>
/// Overrides the OnShow, OnRemove and OnClose hooks of GameUIPanelBase. The panel is opened and
/// hidden by the window name "PAT_Activitydetails" through GameUIManager.ShowWindow.
/// </summary>
public class NewActivityDetailsPanel : GameUIPanelBase
{
    /// <summary>
    /// Number of reward slots, named it1 to it4 under lv1. It sizes mRewards and is the upper bound
    /// of every reward loop, so adding a slot means changing this and adding the matching child
    /// object.
    /// </summary>
    private const byte mMaxShowReward = 4;
    private ExUIRichLabel joinTime;
    private ExUIRichLabel activityDesc;
    private ExUIRichLabel jointCount;
    private ExUIRichLabel activityJointLevel;
    private SimpleIcon mIcon;
    private ExUIButton summunButton;
    private ExUIButton buyButton;
    private ExUIButton joinButton;
    private ExUIButton enterDiectlyButton;
    private UILabel activityName;

    /// <summary>
    /// One scratch buffer shared by every text this panel builds. Each use sets Length to 0 before
    /// appending, so a use must finish with ToString before another method writes to it.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    /// <summary>
    /// Display name of the current activity's key item, or empty when the activity has none.
    /// OnJoinTreasureActivity and OnJoinMultiClicked compare it with string.Empty to choose the
    /// confirmation wording.
    /// </summary>
    private string mKeyName;
    /// <summary>
    /// Record of the treasure, multi or group boss activity on display. The join handlers and the
    /// CangQiong and match event handlers read it, and most of them return early while it is null.
    /// </summary>
    private DbActivity mActivity;
    /// <summary>
    /// Team PvE record set by ShowTeamPve. Every team PvE button and event handler returns early
    /// while it is null, and the event handlers ignore events whose sheet id differs from its own.
    /// </summary>
    private DbTeamPvE mTempPve;
    /// <summary>
    /// Reward slot components, indexed 0 to 3 for children it1 to it4. An entry stays null when its
    /// child object is missing, which is why each use checks it.
    /// </summary>
    private UIGameItemEx2[] mRewards = new UIGameItemEx2[mMaxShowReward];
    /// <summary>
    /// Feature sheet of a guide activity, set by ShowGuideActivity and parsed by
    /// OnJoinFeatureClicked when the join button is pressed.
    /// </summary>
    private ActivitySheet mActivitySheet;
    /// <summary>
    /// Target for the "n/1" key count text in ShowTreasureActivity. Every read and write of it is
    /// guarded by a null check.
    /// </summary>
    private ExUIRichLabel numberText;
    /// <summary>
    /// Caption of the count row. OnShowDetail resets it to the join-times caption, and
    /// ShowMultiActivity swaps it for ImmortalMission and IMBattle.
    /// </summary>
    private UILabel mActivityCountLabel;
    /// <summary>
    /// Caption of the level row. OnShowDetail shows it again each time, because ShowMultiActivity
    /// hides it for ImmortalMission.
    /// </summary>
    private UILabel mActivityReqLevelLabel;

    #region init
    /// <summary>
    /// Finds widgets by fixed child paths under Anchor/Window: lv0 holds the top info and lv1 holds
    /// the buttons and reward slots. A missing container ends the method early and leaves the
    /// remaining fields null. If lv1 is missing, the top widgets are still set but no button or
    /// reward slot is. All later code null-checks these fields.
    /// </summary>
    private void Awake()
    {
        GameObject _behind = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (_behind == null)
        {
            return;
        }
        GameObject _CenterGO = ObjectCommon.GetChild(_behind, "lv0");
        if (_CenterGO == null)
        {
            return;
        }

        // The close button works the same for every activity type, so it is wired once here rather
        // than per show.
        ExUIButton _closeBtn = ObjectCommon.GetChildExUIButton(_CenterGO, "bquit");
        if (_closeBtn != null)
        {
            _closeBtn.OnButtonClick = OnButtonQuitClicked;
        }

        activityName = ObjectCommon.GetChildUILabel(_CenterGO, "$l4");
        mActivityCountLabel = ObjectCommon.GetChildUILabel(_CenterGO, "$l8");
        mActivityReqLevelLabel = ObjectCommon.GetChildUILabel(_CenterGO, "$l9");
        
        joinTime = ObjectCommon.GetChildRichLabel(_CenterGO, "rl1");
        activityDesc = ObjectCommon.GetChildRichLabel(_CenterGO, "rl2");
        jointCount = ObjectCommon.GetChildRichLabel(_CenterGO, "rl3");
        activityJointLevel = ObjectCommon.GetChildRichLabel(_CenterGO, "rl4");

        // The SimpleIcon is added as a component on the ss6 child, then given that same child's
        // sliced sprite. SetIcon later draws through that sprite.
        mIcon = ObjectCommon.AddChildSimpleIcon(_CenterGO, "ss6");
        mIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(_CenterGO, "ss6");

        GameObject _BottomGO = ObjectCommon.GetChild(_behind, "lv1");
        if (_BottomGO == null)
        {
            return;
        }

        // Only enter-directly gets a fixed handler here. The summon, buy and join handlers depend
        // on the activity type, so each Show method assigns them.
        summunButton = ObjectCommon.GetChildExUIButton(_BottomGO, "b1");
        buyButton = ObjectCommon.GetChildExUIButton(_BottomGO, "b2");
        joinButton = ObjectCommon.GetChildExUIButton(_BottomGO, "b3");
        enterDiectlyButton = ObjectCommon.GetChildExUIButton(_BottomGO, "b4");
        if (enterDiectlyButton != null)
        {
            enterDiectlyButton.OnButtonClick = OnEnterDirectlyClicked;
        }

        // Builds the child names it1 to it4 from i + 1 (i = 0 gives "it1"). It attaches a
        // UIGameItemEx2 to each one found and routes its clicks to OnItemClick for a tooltip.
        for (byte i = 0; i < mMaxShowReward; i++)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i + 1);
            GameObject _itemGO = ObjectCommon.GetChild(_BottomGO, mStrBuilder.ToString());
            if (_itemGO != null)
            {
                mRewards[i] = _itemGO.AddComponent<UIGameItemEx2>();
                if (mRewards[i] != null)
                {
                    mRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
    }
	/// <summary>
	/// Ignores showParam. All content comes from the selection held by ActivityInfoManager.
	/// </summary>
	public override void OnShow(object showParam = null)
	{
        OnShowDetail();
	}

    /// <summary>
    /// Drops the widget references and clears every reward slot. It then nulls the slots, so after
    /// this the null checks in the show methods skip them. The enter-directly button, mIcon and the
    /// two caption labels keep their references.
    /// </summary>
    public override void OnRemove()
    {
        joinButton = null;
        joinTime = null;
        activityDesc = null;
        jointCount = null;
        activityJointLevel = null;
        summunButton = null;
        buyButton = null;
        activityName = null;

        mKeyName = string.Empty;
        mStrBuilder.Length = 0;
        // Indexes every slot, so it relies on all four entries being non-null at this point. The
        // null check covers only the array itself.
        for (uint i = 0; i < mMaxShowReward; i++)
        {
            if (mRewards != null)
            {
                mRewards[i].Clear();
                mRewards[i] = null;
            }
        }
        
        numberText = null;
    }

    /// <summary>
    /// Unregisters the four handlers that ShowTeamPve and ShowMultiActivity register. Without this,
    /// the handlers would keep updating the join button after the panel closes. The reward slots
    /// are cleared but kept, unlike in OnRemove, so the next OnShow can refill them.
    /// </summary>
    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPVEChanged, OnPVEChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEActivityMatchChange, OnActivityMatchChanged);

        for (uint i = 0; i < mMaxShowReward; i++)
        {
            if (mRewards != null)
            {
                mRewards[i].Clear();
            }
        }

        if (numberText != null)
        {
            numberText.text = string.Empty;
        }
    }
    
	/// <summary>
	/// Opens an item tooltip for the clicked reward slot. A slot with no item sheet shows nothing.
	/// </summary>
	private void OnItemClick(UIGameItemEx2 obj)
	{
		if(obj == null)
		{
		    return;
		}

		ItemSheet itemSheet = obj.GetSheet();
		if(itemSheet != null)
		{
            // Builds the tooltip text with the bag tooltip style from ItemToolTipCSS, then opens
            // it with placement type enNB and no extra callbacks.
            string _tipStr = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
		    Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(_tipStr, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
		}
	}

    /// <summary>
    /// Hides this panel by window name rather than destroying it, so OnClose runs but OnRemove does
    /// not.
    /// </summary>
    private void OnButtonQuitClicked()
	{
		GameUIManager.instance.ShowWindow("PAT_Activitydetails",false);
	}
    #endregion

    #region New    
    /// <summary>
    /// Resets the widgets that one activity type changes and another type relies on, then hands off
    /// by type. The reset must come first: otherwise a hidden level label or a changed caption from
    /// the previous activity would carry over. For example, after an ImmortalMission the level row
    /// would stay hidden.
    /// </summary>
    private void OnShowDetail()
    {
        if (enterDiectlyButton != null)
        {
            enterDiectlyButton.gameObject.SetActive(false);
        }
        if (mActivityCountLabel != null)
        {
            mActivityCountLabel.text = StringManagerParser.instance().GetStaticStringVal("activity_join_time");
        }
        if (mActivityReqLevelLabel != null)
        {
            mActivityReqLevelLabel.gameObject.SetActive(true);
            mActivityReqLevelLabel.text = StringManagerParser.instance().GetStaticStringVal("activity_level_request");
        }
        if (activityJointLevel != null)
        {
            activityJointLevel.gameObject.SetActive(true);
        }

        // The type comes from GetNewActivityType. The join handler choice in setButtonClickEvent
        // uses GetActivityType instead.
        EActivityType _type = Singleton<ActivityInfoManager>.GetInstance().GetNewActivityType();
        switch (_type)
        {
            case EActivityType.KunLunJing:
            case EActivityType.SinglePve:
                {
                    ShowTreasureActivity(_type);
                }
                break;
            case EActivityType.PVE:
                {
                    ShowTeamPve(_type);
                }
                break;
            // Challenge fills nothing, so apart from the resets above the widgets keep whatever
            // the previous show wrote.
            case EActivityType.Challenge:
                break;
            case EActivityType.Multi:
                {
                    ShowMultiActivity(_type);
                }
                break;
            case EActivityType.Guide:
                {
                    ShowGuideActivity(_type);
                }
                break;
            case EActivityType.UnionBoss:
            case EActivityType.unionBossJ:
            case EActivityType.unionBossH:
                {
                    ShowGroupBossActivity(_type);
                }
                break;
            // Any type not listed uses the multi layout, the same as Multi.
            default:
                {
                    ShowMultiActivity(_type);
                }
                break;
        }
    }

    /// <summary>
    /// Emphasizes the join button when StateTipManager reports a pending event for this activity
    /// sheet, and otherwise cancels emphasis. The explicit cancel stops a highlight from the
    /// previous activity staying on this one.
    /// </summary>
    private void SetButtonEffect(uint sheetId)
    {
        if (joinButton != null)
        {
            // 是否有完成事件
            bool _finishEvent = Singleton<StateTipManager>.GetInstance().CheckActivity(sheetId);
            if (_finishEvent)
            {
                joinButton.EnableEmphasize();
            }
            else
            {
                joinButton.CancelEmphasize();
            }
        }
    }

    /// <summary>
    /// Fills the panel for KunLunJing and SinglePve. These are the two types routed here. It hides
    /// summon and buy, sets the join button to the confirmation flow, then fills the labels, key
    /// count and rewards from the activity sheet. The join button is wired before the sheet lookup,
    /// so it is set even when the sheet is missing and the method returns early.
    /// </summary>
    private void ShowTreasureActivity(EActivityType activityType)
    {
        // 获取活动数据
        DbActivity _dbActivity = Singleton<ActivityInfoManager>.GetInstance().GetShowDbActivity();
        if (_dbActivity == null)
        {
            return;
        }
        // Stored before the sheet check, so OnJoinTreasureActivity can still join this activity
        // even if the sheet lookup fails and the labels are left unfilled.
        this.mActivity = _dbActivity;

        // 隐藏按钮
        if (summunButton != null)
        {
            summunButton.gameObject.SetActive(false);
        }
        if (joinButton != null)
        {
            joinButton.OnButtonClick = OnJoinTreasureActivity;
            joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_join");
        }

        uint _sheetId = _dbActivity.GetSheetId();

        // 数据表现
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet == null)
        {
            return;
        }
        SetButtonEffect(_sheetId);

        // 顶部
        if (mIcon != null)
        {
            mIcon.SetIcon(_sheet.GetAtlas(), _sheet.GetIcon());
        }
        if (activityName != null)
        {
            activityName.text = _sheet.GetActivityName();
        }

        // 活动时间 rl1
        if (joinTime != null)
        {
            // All four fields at zero mean no time window and show the no-limit text. For example,
            // 10:00 to 0:00 is not all zero, so it is formatted with start hour, start minute, end
            // hour and end minute in that order.
            if (_sheet.GetStartHour() == 0 && _sheet.GetStartMinute() == 0 && _sheet.GetEndHour() == 0 && _sheet.GetEndMinute() == 0)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else
            {
                joinTime.text = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _sheet.GetStartHour(), _sheet.GetStartMinute(), _sheet.GetEndHour(), _sheet.GetEndMinute());
            }
        }

        // 活动描述 rl2
        if (activityDesc != null)
        {
            activityDesc.text = _sheet.GetDesStr();
        }

        // 参加次数 rl3
        if (jointCount != null)
        {
            UserEntity _user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (_user != null)
            {
                mStrBuilder.Length = 0;
                int maxTimes = 0;

                // For these two types the cap comes from the VIP table for the user's VIP level,
                // not from the activity record.
                if (activityType == EActivityType.KunLunJing || activityType == EActivityType.SinglePve)
                {
                    maxTimes = (int)Singleton<VipManager>.GetInstance().GetKunLunUseTimesByLvl(_user.GetVipLevelValue());
                }
                else
                {
                    maxTimes = (int)_dbActivity.GetMaxTimes();
                }

                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"), _dbActivity.GetTimes(), maxTimes);
                // Caps above 99 show the NoLimit text instead of the count. For example, a cap of
                // 100 shows NoLimit and a cap of 5 with 2 used shows the formatted 2 and 5.
                if (maxTimes > 99)
                {
                    jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                }
                else
                {
                    jointCount.text = mStrBuilder.ToString();
                }
            }
        }

        // 活动等级 rl4
        if (activityJointLevel != null)
        {
            mStrBuilder.Length = 0;
            // The open level is passed already as a string into the activity_need_level format.
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_need_level"),
                _sheet.GetOpenLevel().ToString());
            activityJointLevel.text = mStrBuilder.ToString();
        }

        // Shows how many key items the bag holds and remembers the key's name for the confirmation
        // text. Without a key sheet, mKeyName becomes empty and numberText is left as it was.
        if (activityType == EActivityType.KunLunJing || activityType == EActivityType.SinglePve)
        {
            int _keyNum = 0;
            ItemSheet _keyItemSheet = _sheet.GetKeySheet();
            if (_keyItemSheet == null || _keyItemSheet.sheetID == null)
            {
                mKeyName = string.Empty;
            }
            else
            {
                // Counts the key by its sheet name in the enBagEquip inventory group.
                _keyNum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(_keyItemSheet.sheetID.Name, TItemAssemble.enBagEquip);
                mStrBuilder.Length = 0;
                // Formats the count over a fixed 1, so 3 keys gives "3/1". DrawStrWithEnable gets
                // keyNum > 0 as its flag, so a count of 0 is drawn in its not-enabled form.
                mStrBuilder.AppendFormat("{0}/1", _keyNum.ToString());
                string _tmpStr = mStrBuilder.ToString();
                ClientCommon.DrawStrWithEnable(ref _tmpStr, _keyNum > 0);
                if (numberText != null)
                {
                    numberText.text = _tmpStr;
                }
                mKeyName = _keyItemSheet.m_Name;
            }
        }

        // 活动奖励
        string stmp = _sheet.GetRewards();
        // Only the first mMaxShowReward (4) entries fill slots. An id that has no item sheet
        // leaves its slot as it was. For example, "a;b;c" sets slots 0 to 2 and the next loop
        // clears slot 3. With six entries, entries 4 and 5 are ignored; an empty string clears all.
        string[] _sRewards = string.IsNullOrEmpty(stmp) ? new string[0] : stmp.Split(';');
        for (uint j = 0; j < _sRewards.Length; j++)
        {
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_sRewards[j]);
            if (sheet != null && j < mMaxShowReward)
            {
                if (mRewards[j] != null)
                {
                    mRewards[j].SetSheet(sheet);
                }
            }
        }

        for (uint k = (uint)_sRewards.Length; k < mMaxShowReward; k++)
        {
            if (mRewards[k] != null)
            {
                mRewards[k].SetSheet(null);
            }
        }

        // The buy button is hidden here through Active(false) rather than through its gameObject.
        if (buyButton != null)
        {
            buyButton.Active(false);
        }
    }

    /// <summary>
    /// Starts the treasure join through the shared confirmation window. OnAffirmed is set to
    /// OnTreasureRealJoin before the window opens, so confirming runs the join and cancelling sends
    /// nothing. The wording names the key item when one is known.
    /// </summary>
    private void OnJoinTreasureActivity()
    {
        if (mActivity == null)
        {
            return;
        }
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnTreasureRealJoin;
        if (mKeyName != string.Empty)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_affirm_join"), mKeyName);
            Singleton<AffrimManager>.GetInstance().WarningWords = mStrBuilder.ToString();
        }
        else
        {
            Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("activity_activity_join");
        }
        GameUIManager.instance.ShowWindow("PAF_Affirm");
    }

    /// <summary>
    /// Sends the join for the stored activity's sheet id, then hides both the activity list and
    /// this details panel.
    /// </summary>
    private void OnTreasureRealJoin()
    {
        if (mActivity != null)
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
            GameUIManager.instance.ShowWindow("PAT_Activity", false);
            GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        }
    }

    /// <summary>
    /// Fills the panel for team PvE. It shows enter-directly, fills the labels from the team PvE
    /// record and its sheet, then wires the join, summon and buy buttons. Which optional buttons
    /// appear depends on the user's VIP level. The handlers registered here update the join text
    /// and count when results come back.
    /// </summary>
    private void ShowTeamPve(EActivityType activityType)
    {
        if (enterDiectlyButton != null)
        {
            // Enter-directly is shown only for team PvE. OnShowDetail hides it again on the next
            // show of any type.
            enterDiectlyButton.gameObject.SetActive(true);
        }

        //显示活动信息
        DbTeamPvE dbPve = Singleton<ActivityInfoManager>.GetInstance().GetShowDbTeamPvE();
        if (dbPve == null)
        {
            return;
        }
        mTempPve = dbPve;

        uint _sheetId = mTempPve.GetSheetId();

        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet == null)
        {
            return;
        }
        SetButtonEffect(_sheetId);

        if (mIcon != null)
        {
            mIcon.SetIcon(_sheet.GetAtlas(), _sheet.GetIcon());
        }
        if (activityName != null)
        {
            activityName.text = _sheet.GetActivityName();
        }
        if (joinTime != null)
        {
            if (_sheet.GetStartHour() == 0 && _sheet.GetStartMinute() == 0 && _sheet.GetEndHour() == 0 && _sheet.GetEndMinute() == 0)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else
            {
                mStrBuilder.Length = 0;
                // Unlike the other Show methods, this one builds the time text through
                // mStrBuilder. The output is the same activity_time_limit format with the same
                // four values.
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _sheet.GetStartHour(), _sheet.GetStartMinute(), _sheet.GetEndHour(), _sheet.GetEndMinute());
                joinTime.text = mStrBuilder.ToString();
            }
        }
        if (activityDesc != null)
        {
            activityDesc.text = _sheet.GetDesStr();
        }
        if (jointCount != null)
        {
            mStrBuilder.Length = 0;
            // Counts come from the team PvE record itself, used against max, with the same NoLimit
            // cutoff above 99 as the other types.
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"), dbPve.GetTimes(), dbPve.GetMaxTimes());
            if (dbPve.GetMaxTimes() > 99)
            {
                jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }
            else
            {
                jointCount.text = mStrBuilder.ToString();
            }
        }
        if (activityJointLevel != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_need_level"),
                _sheet.GetOpenLevel().ToString());
            activityJointLevel.text = mStrBuilder.ToString();
        }
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user != null)
        {
            // The join text is set only when the user meets the open level. For example, a level
            // 30 user and an open level of 35 leave the button text from the previous show, and
            // OnJoinTeamPve then reports the level limit when clicked.
            if (user.GetLevelValue() >= _sheet.GetOpenLevel())
            {
                if (joinButton != null)
                {
                    // The join button acts as a toggle: while TeamPvEManager reports matching for
                    // this sheet it reads as cancel, otherwise as join, matching what OnRealJoin
                    // will send.
                    if (Singleton<TeamPvEManager>.GetInstance().IsMatching(_sheetId))
                    {
                        joinButton.text = StringManagerParser.instance().GetStaticStringVal("pve_cancle_join");
                    }
                    else
                    {
                        joinButton.text = StringManagerParser.instance().GetStaticStringVal("pve_join");
                    }
                }
            }
        }

        // An empty rewards string empties every reward slot, and the join callback, the event
        // subscriptions and the summon and buy button setup below still run.
        string stmp = _sheet.GetRewards();
        string[] _sRewards = string.IsNullOrEmpty(stmp) ? new string[0] : stmp.Split(';');
        for (uint i = 0; i < _sRewards.Length; i++)
        {
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_sRewards[i]);
            if (sheet != null && i < mMaxShowReward)
            {
                if (mRewards[i] != null)
                {
                    mRewards[i].SetSheet(sheet);
                }
            }
        }

        for (uint i = (uint)_sRewards.Length; i < mMaxShowReward; i++)
        {
            if (mRewards[i] != null)
            {
                mRewards[i].SetSheet(null);
            }
        }

        // 显示按钮 
        if (joinButton != null)
        {
            // Registers the apply result handler each time this runs with a join button present.
            // OnClose removes it. The handler rewrites the join text from the event's join or
            // cancel flag.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(
                GameEventID.GEApplyTeamPvEOK,
                OnApplyTeamPvEOK);
            joinButton.OnButtonClick = OnJoinTeamPve;
        }

        UserEntity _userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        // Without a user entity the method stops here, before the VIP checks, so summon and buy
        // keep their visibility from the previous show.
        if (_userEntity == null)
        {
            return;
        }
        int vipLevel = _userEntity.GetVipLevelValue();
        if (summunButton != null)
        {
            // Summon is shown only when the VIP level allows asking for teammates, and its click
            // goes through a paid consume step first.
            if (Singleton<VipManager>.GetInstance().GetCanAskForteammates(vipLevel))
            {
                summunButton.gameObject.SetActive(true);
                summunButton.OnButtonClick = OnQuickMatchClicked;
            }
            else
            {
                summunButton.gameObject.SetActive(false);
            }
        }
        if (buyButton != null)
        {
            if (Singleton<VipManager>.GetInstance().GetCanBuyPVETimes(vipLevel))
            {
                buyButton.gameObject.SetActive(true);
                buyButton.OnButtonClick = OnBuyTeamPveClicked;

                // The PvE changed handler is registered only when buying extra times is allowed,
                // because buying is the action that triggers a count refresh through it.
                RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(
                GameEventID.GEPVEChanged,
                OnPVEChanged);
            }
            else
            {
                buyButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blocks users below the sheet's open level with a message, then toggles matching through
    /// OnRealJoin. If the sheet cannot be found, the level check is skipped and the join still goes
    /// ahead.
    /// </summary>
    private void OnJoinTeamPve()
    {
        if (mTempPve == null)
        {
            return;
        }

        uint _sheetId = mTempPve.GetSheetId();
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet != null)
        {
            UserEntity _userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (_userEntity != null && _userEntity.GetLevelValue() < _sheet.GetOpenLevel())
            {
                string _levelLimited = string.Format(StringManagerParser.instance().GetStaticStringVal("JoinTeamPVE"), _sheet.GetOpenLevel());
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(_levelLimited);
                return;
            }
        }

        OnRealJoin();
    }

    /// <summary>
    /// Cancels matching if TeamPvEManager reports it active for this sheet, otherwise joins. The
    /// result arrives later through GEApplyTeamPvEOK, which rewrites the join text.
    /// </summary>
    private void OnRealJoin()
    {
        if (mTempPve == null)
        {
            return;
        }

        if (Singleton<TeamPvEManager>.GetInstance().IsMatching(mTempPve.GetSheetId()))
        {
            MsgActivity.SendCancleTeamPvE(mTempPve.GetSheetId());
        }
        else
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mTempPve.GetSheetId());
        }
    }

    /// <summary>
    /// Goes through the confirmation window. Only OnRealEnterDirectly, run on confirm, sends the
    /// request.
    /// </summary>
    private void OnEnterDirectlyClicked()
    {
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRealEnterDirectly;
        Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("sure_to_enter_multi_directly");
        GameUIManager.instance.ShowWindow("PAF_Affirm");
    }

    private void OnRealEnterDirectly()
    {
        if (mTempPve == null)
        {
            return;
        }
        
        MsgDungeon.EnterMultiDirectory(mTempPve.GetSheetId());
    }

    /// <summary>
    /// Applies the same level limit as joining, with its own message, then asks VItemManager to
    /// charge the record's buy price. The currency is chosen by the sheet's consume type.
    /// OnBuyTimes is passed as the callback that sends the purchase.
    /// </summary>
    private void OnBuyTeamPveClicked()
    {
        if (mTempPve == null)
        {
            return;
        }

        uint _sheetId = mTempPve.GetSheetId();
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet != null)
        {
            UserEntity _userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (_userEntity != null && _userEntity.GetLevelValue() < _sheet.GetOpenLevel())
            {
                string _levelLimited = string.Format(StringManagerParser.instance().GetStaticStringVal("JoinTeamPVEBuyTimes"), _sheet.GetOpenLevel());
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(_levelLimited);
                return;
            }
        }

        uint _price = mTempPve.GetBuyPrice();
        // Reads _sheet even though the block above runs only when it is not null.
        TConsumeFunction _tConsumeFunc = (TConsumeFunction)_sheet.GetConsumeType();
        Singleton<VItemManager>.GetInstance().WantConsume(_tConsumeFunc, (int)_price, OnBuyTimes);
    }

    private void OnBuyTimes()
    {
        if (mTempPve != null)
        {
            Singleton<ActivityManager>.GetInstance().BuyActivityTimes(1,mTempPve.GetSheetId(), 1);
        }
    }

    /// <summary>
    /// Asks VItemManager to charge the AskForTeammatesCost consume type, with SendQuickMatchToSer
    /// as the callback that sends the quick match request.
    /// </summary>
    private void OnQuickMatchClicked()
    {
        if (mTempPve == null)
        {
            return;
        }

        int cost = xyjClient.Setting.AskForTeammatesCost;
        // A negative configured cost is clamped to 0. For example, -5 becomes 0, so WantConsume
        // never receives a negative amount.
        if (cost < 0)
        {
            cost = 0;
        }

        TConsumeFunction _tConsumeFunc = TConsumeFunction.AskForTeammatesCost;
        Singleton<VItemManager>.GetInstance().WantConsume(_tConsumeFunc, cost, SendQuickMatchToSer);
    }

    private void SendQuickMatchToSer()
    {
        if (mTempPve != null)
        {
            Singleton<TeamPvEManager>.GetInstance().SendQuickMatch(mTempPve.GetSheetId());
        }
    }

    /// <summary>
    /// Parameter 0 is the sheet id. Parameter 1, when present, is true for a join and false for a
    /// cancel, and it defaults to true. So an event with only a sheet id is treated as joined and
    /// switches the button to cancel. Events for other sheets are ignored.
    /// </summary>
    private void OnApplyTeamPvEOK(ClientEvent eve)
    {
        if (eve == null || eve.GetParametersCout() < 1)
        {
            return;
        }

        if (mTempPve == null)
        {
            return;
        }

        uint _sheetId = 0;
        bool _JoinOrCancelMatch = true;

        eve.GetParameterUInt32(ref _sheetId, 0);
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref _JoinOrCancelMatch, 1);
        }

        if (_sheetId == mTempPve.GetSheetId())
        {
            if (joinButton != null)
            {
                if (_JoinOrCancelMatch)
                {
                    joinButton.text = StringManagerParser.instance().GetStaticStringVal("pve_cancle_join");
                }
                else
                {
                    joinButton.text = StringManagerParser.instance().GetStaticStringVal("pve_join");
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the join count from the stored mTempPve record when the event names its sheet. So
    /// the label shows whatever counts that record holds when the event fires. The NoLimit cutoff
    /// above 99 is the same as in ShowTeamPve.
    /// </summary>
    private void OnPVEChanged(ClientEvent eve)
    {
        if (mTempPve == null)
        {
            return;
        }

        uint _sheetId = 0;
        eve.GetParameterUInt32(ref _sheetId, 0);
        if (_sheetId == mTempPve.GetSheetId())
        {
            if (jointCount != null)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"),
                    mTempPve.GetTimes(), mTempPve.GetMaxTimes());
                if (mTempPve.GetMaxTimes() > 99)
                {
                    jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                }
                else
                {
                    jointCount.text = mStrBuilder.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Fills the panel for Multi and any unlisted type. ImmortalMission and IMBattle reuse the rows
    /// for other content. Meet takes its count from GroupMeetManager. The join handler is chosen by
    /// setButtonClickEvent, and its starting text comes from SetMultiButtonState. Summon and buy
    /// are always hidden here.
    /// </summary>
    private void ShowMultiActivity(EActivityType activityViewType)
    {
        // 获取活动数据
        DbActivity _dbActivity = Singleton<ActivityInfoManager>.GetInstance().GetShowDbActivity();
        if (_dbActivity == null)
        {
            return;
        }
        this.mActivity = _dbActivity;

        uint _sheetId = _dbActivity.GetSheetId();

        // 数据表现
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet == null)
        {
            return;
        }

        SetButtonEffect(_sheetId);

        if (activityName != null)
        {
            activityName.text = _sheet.GetActivityName();
        }

        if (joinTime != null)
        {
            // IMBattle always shows the no-limit text in the time row, and its start and end times
            // go into the count row further down.
            if (_sheet.GetActivityType() == EActivityType.IMBattle)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else if (_sheet.GetStartHour() == 0 && _sheet.GetStartMinute() == 0 && _sheet.GetEndHour() == 0 && _sheet.GetEndMinute() == 0)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else
            {
                joinTime.text = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _sheet.GetStartHour(), _sheet.GetStartMinute(), _sheet.GetEndHour(), _sheet.GetEndMinute());
            }
        }

        if (mActivityCountLabel != null)
        {
            // Only these two types change the count caption. Other types keep the join-times
            // caption set by OnShowDetail.
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                mActivityCountLabel.text = StringManagerParser.instance().GetStaticStringVal("refresh_time");
            }
            else if (_sheet.GetActivityType() == EActivityType.IMBattle)
            {
                mActivityCountLabel.text = StringManagerParser.instance().GetStaticStringVal("im_battle_bidding_time");
            }
        }

        if (mActivityReqLevelLabel != null)
        {
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                // Hidden for ImmortalMission only. OnShowDetail reactivates the label on the next
                // show.
                mActivityReqLevelLabel.gameObject.SetActive(false);
            }
            else if (_sheet.GetActivityType() == EActivityType.IMBattle)
            {
                mActivityReqLevelLabel.text = StringManagerParser.instance().GetStaticStringVal("im_battle_begin_time");
            }
        }

        if (activityDesc != null)
        {
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                // The ImmortalMission description is formatted from the mission cycle and index
                // held by CImmortalMissionmanager, not from the sheet's description.
                activityDesc.text = string.Format(StringManagerParser.instance().GetStaticStringVal("im_mission_desc"),
                Singleton<CImmortalMissionmanager>.GetInstance().mMissionCycle,
                Singleton<CImmortalMissionmanager>.GetInstance().mMissionIndex);
            }
            else
            {
                activityDesc.text = _sheet.GetDesStr();
            }
        }
        if (jointCount != null)
        {
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                // The counterparts in the count and level rows: ImmortalMission shows a
                // refresh-time text and IMBattle shows its time window, while other types show
                // used and max counts.
                jointCount.text = StringManagerParser.instance().GetStaticStringVal("im_mission_refresh_time");
            }
            else if (_sheet.GetActivityType() == EActivityType.IMBattle)
            {
                jointCount.text = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _sheet.GetStartHour(), _sheet.GetStartMinute(), _sheet.GetEndHour(), _sheet.GetEndMinute());
            }
            else
            {
                int _maxTimes = (int)_dbActivity.GetMaxTimes();

                UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
                uint _times = 0;
                // Meet activities count uses from GroupMeetManager.MeetTimes, while all other
                // types use the activity record's own count.
                if (_sheet.GetActivityType() == EActivityType.Meet) //GetGroupMeetTime
                {
                    _times = (uint)Singleton<GroupMeetManager>.GetInstance().MeetTimes;
                }
                else
                {
                    _times = _dbActivity.GetTimes();
                }
                // Without a user entity the count row keeps its previous text.
                if (user != null)
                {
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"),
                        _times, _maxTimes);
                    if (_dbActivity.GetMaxTimes() > 99)
                    {
                        jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                    }
                    else
                    {
                        jointCount.text = mStrBuilder.ToString();
                    }
                }
            }
        }
        if (activityJointLevel != null)
        {
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                // ImmortalMission hides the level row as well. IMBattle shows an end-time
                // description there instead of a required level.
                activityJointLevel.gameObject.SetActive(false);
            }
            else if (_sheet.GetActivityType() == EActivityType.IMBattle)
            {
                activityJointLevel.text = StringManagerParser.instance().GetStaticStringVal("im_battle_end_time_desc");
            }
            else
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_need_level"),
                    _sheet.GetOpenLevel().ToString());
                activityJointLevel.text = mStrBuilder.ToString();
            }
        }
        // Sets mKeyName from the sheet's key item, or empty when there is none. OnJoinMultiClicked
        // uses it to choose between key-naming and match-based confirmation wording.
        int _keyNum = 0;
        ItemSheet _keyItemSheet = _sheet.GetKeySheet();
        if (_keyItemSheet != null && _keyItemSheet.sheetID != null)
        {
            _keyNum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(_keyItemSheet.sheetID.Name, TItemAssemble.enBagEquip);
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}/1", _keyNum.ToString());
            string _tmpStr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref _tmpStr, _keyNum > 0);
            mKeyName = _keyItemSheet.m_Name;
        }
        else
        {
            mKeyName = string.Empty;
        }

        if (mIcon != null)
        {
            mIcon.SetIcon(_sheet.GetAtlas(), _sheet.GetIcon());
        }
        // 活动奖励
        string stmp = _sheet.GetRewards();
        string[] _sRewards = string.IsNullOrEmpty(stmp) ? new string[0] : stmp.Split(';');
        for (uint i = 0; i < _sRewards.Length; ++i)
        {
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_sRewards[i]);
            if (sheet != null && i < mMaxShowReward)
            {
                if (mRewards[i] != null)
                {
                    mRewards[i].SetSheet(sheet);
                }
            }
        }
        for (uint i = (uint)_sRewards.Length; i < mMaxShowReward; i++)
        {
            if (mRewards[i] != null)
            {
                mRewards[i].SetSheet(null);
            }
        }

        // Multi activities never offer summon or buy.
        if (summunButton != null)
        {
            summunButton.gameObject.SetActive(false);
        }
        if (buyButton != null)
        {
            buyButton.gameObject.SetActive(false);
        }
        // 设置参加按钮的回调
        if (joinButton != null)
        {
            // setButtonClickEvent chooses the handler by type, and the ImmortalMission check below
            // overrides it with OnTrack. That order must stay, or ImmortalMission would get the
            // generic join.
            setButtonClickEvent();
            // Both handlers keep the join text in step with match results. OnClose removes them.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(
            GameEventID.GEJOINCANGQIONGOK,
            OnJoinCangQiongOK);
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(
            GameEventID.GEActivityMatchChange,
            OnActivityMatchChanged);
            if (_sheet.GetActivityType() == EActivityType.ImmortalMission)
            {
                if (joinButton != null)
                {
                    joinButton.OnButtonClick = OnTrack;
                }
            }
        }
        // Sets the starting join text from the current Battlefield or CangQiong match state, so
        // reopening the panel during matching shows the cancel label.
        SetMultiButtonState(_sheetId);
    }

    /// <summary>
    /// Fills the panel for the three union boss types. It records the sheet in GroupBossManager,
    /// fills the labels, key and rewards like the multi layout, hides summon and buy, and makes
    /// join open the boss panel.
    /// </summary>
    private void ShowGroupBossActivity(EActivityType activityViewType)
    {
        // 获取活动数据
        DbActivity _dbActivity = Singleton<ActivityInfoManager>.GetInstance().GetShowDbActivity();
        if (_dbActivity == null)
        {
            return;
        }
        this.mActivity = _dbActivity;

        uint _sheetId = _dbActivity.GetSheetId();

        // 数据表现
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(_sheetId);
        if (_sheet == null)
        {
            return;
        }

        // Stored before the labels are filled, so GroupBossManager holds the sheet id of the
        // activity on display when OnUnionBossClicked opens the boss panel.
        Singleton<GroupBossManager>.GetInstance().CurActSheetId = _sheetId;

        SetButtonEffect(_sheetId);

        if (activityName != null)
        {
            activityName.text = _sheet.GetActivityName();
        }

        if (joinTime != null)
        {
            if (_sheet.GetStartHour() == 0 && _sheet.GetStartMinute() == 0 && _sheet.GetEndHour() == 0 && _sheet.GetEndMinute() == 0)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else
            {
                joinTime.text = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _sheet.GetStartHour(), _sheet.GetStartMinute(), _sheet.GetEndHour(), _sheet.GetEndMinute());
            }
        }
        if (activityDesc != null)
        {
            activityDesc.text = _sheet.GetDesStr();
        }
        if (jointCount != null)
        {
            // The used count comes from GroupBossManager for this sheet, and the max comes from
            // the activity sheet.
            int maxCnt = _sheet.GetMaxTimes();
            int cnt = Singleton<GroupBossManager>.GetInstance().GetTimes(_sheetId);


            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user != null)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_join_times"), cnt, maxCnt);
                if (_dbActivity.GetMaxTimes() > 99)
                {
                    jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
                }
                else
                {
                    jointCount.text = mStrBuilder.ToString();
                }
            }
        }
        if (activityJointLevel != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_need_level"),
                _sheet.GetOpenLevel().ToString());
            activityJointLevel.text = mStrBuilder.ToString();
        }
        int _keyNum = 0;
        ItemSheet _keyItemSheet = _sheet.GetKeySheet();
        if (_keyItemSheet != null && _keyItemSheet.sheetID != null)
        {
            _keyNum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(_keyItemSheet.sheetID.Name, TItemAssemble.enBagEquip);
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}/1", _keyNum.ToString());
            string _tmpStr = mStrBuilder.ToString();
            ClientCommon.DrawStrWithEnable(ref _tmpStr, _keyNum > 0);
            mKeyName = _keyItemSheet.m_Name;
        }
        else
        {
            mKeyName = string.Empty;
        }

        if (mIcon != null)
        {
            mIcon.SetIcon(_sheet.GetAtlas(), _sheet.GetIcon());
        }
        // 活动奖励
        string stmp = _sheet.GetRewards();
        string[] _sRewards = string.IsNullOrEmpty(stmp) ? new string[0] : stmp.Split(';');
        for (uint i = 0; i < _sRewards.Length; ++i)
        {
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_sRewards[i]);
            if (sheet != null && i < mMaxShowReward)
            {
                if (mRewards[i] != null)
                {
                    mRewards[i].SetSheet(sheet);
                }
            }
        }
        // Unused slots are emptied here with Clear, whereas the other Show methods call
        // SetSheet(null).
        for (uint i = (uint)_sRewards.Length; i < mMaxShowReward; i++)
        {
            if (mRewards[i] != null)
            {
                mRewards[i].Clear();
            }
        }

        if (summunButton != null)
        {
            summunButton.gameObject.SetActive(false);
        }
        if (buyButton != null)
        {
            buyButton.gameObject.SetActive(false);
        }
        

        // 设置参加按钮的回调
        if (joinButton != null)
        {
            joinButton.OnButtonClick = OnUnionBossClicked;
        }
    }

    /// <summary>
    /// Passes the displayed ImmortalMission description text to ClientCommon.parseETag, then hides
    /// "PGR_Group" and this panel.
    /// </summary>
    private void OnTrack()
    {
        if (activityDesc != null)
        {
            ClientCommon.parseETag(activityDesc.text);
        }
        GameUIManager.instance.ShowWindow("PGR_Group", false);
        GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
    }
    /// <summary>
    /// Picks the join handler from ActivityInfoManager.GetActivityType. IMBattle, Meet and
    /// Battlefield each get their own handler, and every other type gets the generic multi join.
    /// </summary>
    private void setButtonClickEvent()
    {
        if (joinButton == null)
        {
            return;
        }
        EActivityType _type = Singleton<ActivityInfoManager>.GetInstance().GetActivityType();
        if (_type == EActivityType.IMBattle)
        {
            joinButton.OnButtonClick = OnImmortalBattleClicked;
        }
        else if (_type == EActivityType.Meet)
        {
            joinButton.OnButtonClick = OnGroupMeetClicked;
        }
        else if (_type == EActivityType.Battlefield)
        {
            joinButton.OnButtonClick = OnBattlefieldClicked;
        }
        else
        {
            joinButton.OnButtonClick = OnJoinMultiClicked;
        }
    }
    /// <summary>
    /// The confirmation wording depends on the Battlefield match status when clicked.
    /// OnBattlefieldJoin checks the status again at confirm time and cancels or joins accordingly.
    /// </summary>
    private void OnBattlefieldClicked()
    {
        Singleton<AffrimManager>.GetInstance().OnAffirmed = OnBattlefieldJoin;
        if (Singleton<BattlefieldManager>.GetInstance().MatchStatus == TMatchStatus.enMatchingStatus)
        {
            Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("activity_affirm_cancle");
        }
        else
        {
            Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("activity_affirm_join_pve");
        }
        GameUIManager.instance.ShowWindow("PAF_Affirm");
    }
    /// <summary>
    /// Opens the group boss panel, hides this one, then requests the boss status from
    /// GroupBossManager.
    /// </summary>
    private void OnUnionBossClicked()
    {
        GameUIManager.instance.ShowWindow("PGM_GroupBoss");
        GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        Singleton<GroupBossManager>.GetInstance().GetBossStatus();
    }
    private void OnGroupMeetClicked()
    {
        // Requires the LoveTree group building at level 1 or more. At level 0 it shows
        // GROUP_BUILDING_LEVEL_LOW and opens nothing.
        if (Singleton<GroupBuildingManager>.GetInstance().GetLevelByBuildingType(EGroupBuildingType.LoveTree) < 1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GROUP_BUILDING_LEVEL_LOW");
            return;
        }

        // Opens the meet panel and sends the open check only when the panel is not already
        // visible, so repeated clicks do not send it again.
        if (!GameUIManager.instance.IsPanelVisible("PGM_GroupMeet"))
        {
            GameUIManager.instance.ShowWindow("PGM_GroupMeet");
            Singleton<GroupMeetManager>.GetInstance().SendCheckMeetOpen();
        }
        if (GameUIManager.instance.IsPanelVisible("PAT_Activitydetails"))
        {
            GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        }
    }
    /// <summary>
    /// Opens the group war panel unless it is already visible, then hides this panel if it is
    /// visible.
    /// </summary>
    private void OnImmortalBattleClicked()
    {
        if (!GameUIManager.instance.IsPanelVisible("PGW_GroupWar"))
        {
            GameUIManager.instance.ShowWindow("PGW_GroupWar");
        }
        if (GameUIManager.instance.IsPanelVisible("PAT_Activitydetails"))
        {
            GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        }
    }
    /// <summary>
    /// Sets the join text from live match state. Battlefield reads BattlefieldManager, and every
    /// other type reads CangQiongPKManager for this sheet. A CangQiong state not listed below
    /// leaves the text as it was.
    /// </summary>
    public void SetMultiButtonState(uint sheetId)
    {
        if (joinButton == null)
        {
            return;
        }
        ActivitySheet _sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(sheetId);
        if (_sheet == null)
        {
            return;
        }
        if (_sheet.GetActivityType() == EActivityType.Battlefield)
        {
            if (Singleton<BattlefieldManager>.GetInstance().MatchStatus == TMatchStatus.enMatchingStatus)
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
            }
            else
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_join");
            }
        }
        else
        {
            TCangQiongState _state = Singleton<CangQiongPKManager>.GetInstance().GetActivityState(sheetId);
            if (_state == TCangQiongState.ApplyMatching)
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
            }
            else if (_state == TCangQiongState.MatchEnd
                || _state == TCangQiongState.MatchSuccess
                || _state == TCangQiongState.Unknown)
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_join");
            }
        }
    }
    /// <summary>
    /// Runs the multi join checks in order: user level against the record's open level, then for
    /// the one activity matching LYSYActivityID the highest wave, the battle score and the key item
    /// count. Each failed check shows a message and stops. When all pass, it sets the confirmation
    /// callback and wording, then opens either the VIP confirmation or the plain one.
    /// </summary>
    private void OnJoinMultiClicked()
    {
        if (mActivity != null)
        {
            UserEntity _user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (_user == null)
            {
                return;
            }
            if (_user.GetLevelValue() < mActivity.GetOpenLevel())
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(string.Format(StringManagerParser.instance().GetStaticStringVal("JoinMultiActivity"), mActivity.GetOpenLevel()));
                return;
            }
            //特殊判断是否有道具 isKey
            if (mActivity.GetActivityID() == xyjClient.Setting.LYSYActivityID)
            {
                string _tips = string.Empty;
                byte _localHighest = (byte)Singleton<ShilianRushManager>.GetInstance().GetHighestWave();
                // Both thresholds come from client settings. For example, with ShiLianLimit at 10
                // a highest wave of 9 stops here before the battle score is checked.
                if (_localHighest < xyjClient.Setting.ShiLianLimit)
                {
                    _tips = StringManagerParser.instance().GetStaticStringVal("ShiLianLimit");
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(_tips);
                    return;
                }
                if (_user.GetBatScore() < xyjClient.Setting.BattleLimit)
                {
                    _tips = StringManagerParser.instance().GetStaticStringVal("BattleLimit");
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(_tips);
                    return;
                }

                ActivitySheet _actSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActivity.GetSheetId());
                if (_actSheet != null)
                {
                    ItemSheet _keySheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_actSheet.GetKey());
                    if (_keySheet != null)
                    {
                        int _keyNum = Singleton<PlayerInvManager>.GetInstance().GetItemCount(_keySheet.sheetID.Name, TItemAssemble.enBagEquip);
                        // With no key item, the user is offered a purchase instead of a join.
                        // Confirming runs OnBtnBuy, and cancelling runs the empty OnBtnBackCancel.
                        if (_keyNum == 0)
                        {
                            _tips = string.Format(StringManagerParser.instance().GetStaticStringVal("lack_item"), _keySheet.m_Name);
                            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(_tips, OnBtnBuy,OnBtnBackCancel);
                            return;
                        }
                    }
                }
            }
            // Set before the window is chosen, so both confirmation windows below share the same
            // OnMultiRealJoin callback.
            Singleton<AffrimManager>.GetInstance().OnAffirmed = OnMultiRealJoin;
            if (mKeyName != string.Empty)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_affirm_join"), mKeyName);
                Singleton<AffrimManager>.GetInstance().WarningWords = mStrBuilder.ToString();
            }
            else
            {
                // Without a key, the wording follows the CangQiong state: while matching, the
                // confirmation reads as a cancel, matching what OnMultiRealJoin will send.
                TCangQiongState _state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
                if (_state != TCangQiongState.ApplyMatching)
                {
                    Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("activity_affirm_join_pve");
                }
                else
                {
                    Singleton<AffrimManager>.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("activity_affirm_cancle");
                }
            }

            // 是否有vip经验获得提示 
            ActivitySheet _actSheet2 = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActivity.GetSheetId());
            // If the sheet lookup fails, the callback and wording are set but no confirmation
            // window opens.
            if (_actSheet2 == null)
            {
                return;
            }
            // Two specific activity sheet names get VIP experience info and open "PVA_VIPAffirm".
            // Every other activity opens "PAF_Affirm".
            if (_actSheet2.sheetID.Name == "4dj_bgyx_25.activity")
            {
                Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_BgyxDungeon);
                GameUIManager.instance.ShowWindow("PVA_VIPAffirm");
            }
            else if (_actSheet2.sheetID.Name == "3tz_3_17.activity")
            {
                Singleton<AffrimManager>.GetInstance().SetVIPExpInfo(EVipAddExpType.en_VipDungeon);
                GameUIManager.instance.ShowWindow("PVA_VIPAffirm");
            }
            else
            {
                GameUIManager.instance.ShowWindow("PAF_Affirm");
            }
        }
    }

    /// <summary>
    /// Checks the CangQiong state again at confirm time. It joins unless matching is active, in
    /// which case it sends the cancel for this sheet.
    /// </summary>
    private void OnMultiRealJoin()
    {
        TCangQiongState _state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
        if (_state != TCangQiongState.ApplyMatching)
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
        }
        else
        {
            MsgActivity.SendCancleTeamPvE(mActivity.GetSheetId());
        }
    }
    /// <summary>
    /// Checks the Battlefield match status again at confirm time, so the action matches the state
    /// even if it changed while the confirmation was open.
    /// </summary>
    private void OnBattlefieldJoin()
    {
        if (Singleton<BattlefieldManager>.GetInstance().MatchStatus == TMatchStatus.enMatchingStatus)
        {
            Singleton<BattlefieldManager>.GetInstance().OnCancelMatch();
        }
        else
        {
            Singleton<ActivityManager>.GetInstance().JoinActivity(mActivity.GetSheetId());
        }
    }

    /// <summary>
    /// Reacts only to the displayed activity's sheet id. When the CangQiong state is ApplyMatching,
    /// it shows a join success message and switches the button to cancel. Otherwise it switches
    /// back to join.
    /// </summary>
    private void OnJoinCangQiongOK(ClientEvent eve)
    {
        if (mActivity == null)
        {
            return;
        }
        uint _sheetId = 0;
        eve.GetParameterUInt32(ref _sheetId, 0);
        if (mActivity.GetSheetId() == _sheetId)
        {
            TCangQiongState _state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
            if (_state == TCangQiongState.ApplyMatching)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("pvp_join_suc"));
                if (joinButton != null)
                {
                    joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
                }
            }
            else
            {
                if (joinButton != null)
                {
                    joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_join");
                }
            }
        }
    }
    /// <summary>
    /// Parameter 0 is the matching flag, starting from false. True shows the cancel label, false
    /// the join label, for whichever multi activity is shown.
    /// </summary>
    private void OnActivityMatchChanged(ClientEvent eve)
    {
        if (mActivity == null)
        {
            return;
        }
        bool _inMatching = false;
        eve.GetParameterBool(ref _inMatching, 0);
        if (_inMatching)
        {
            if (joinButton != null)
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_cancel_join");
            }
        }
        else
        {
            if (joinButton != null)
            {
                joinButton.text = StringManagerParser.instance().GetStaticStringVal("pvp_join");
            }
        }
    }

    /// <summary>
    /// Reached from the missing key prompt: it hides this panel, sets the shop to the Vip type,
    /// then opens the mall.
    /// </summary>
    private void OnBtnBuy()
    {
        GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
        Singleton<SuperTradeManager>.GetInstance().SetShopType(TShopType.Vip);
        GameUIManager.instance.ShowWindow("PMl_Mall");
    }

    /// <summary>
    /// Declining the buy prompt needs no action here.
    /// </summary>
    private void OnBtnBackCancel()
    {
    }
    
    /// <summary>
    /// Fills the panel for guide activities straight from the feature sheet; there is no per-user
    /// record. The count always reads NoLimit, summon and buy are hidden, and join is relabelled
    /// and sends the event encoded in the sheet's key.
    /// </summary>
    private void ShowGuideActivity(EActivityType activityType)
    {
        // 获取活动数据
        ActivitySheet _actSheet = Singleton<ActivityInfoManager>.GetInstance().GetShowFeatureSheet();
        if (_actSheet == null)
        {
            return;
        }
        // Uses the sheet's own ID for the emphasis check, since there is no record to take a sheet
        // id from.
        SetButtonEffect(_actSheet.sheetID.ID);
        this.mActivitySheet = _actSheet;

        // 隐藏右下角按钮
        if (summunButton != null)
        {
            summunButton.gameObject.SetActive(false);
        }
        if (buyButton != null)
        {
            buyButton.gameObject.SetActive(false);
        }

        // 显示参加按钮
        if (joinButton != null)
        {
            joinButton.OnButtonClick = OnJoinFeatureClicked;
            joinButton.text = StringManagerParser.instance().GetStaticStringVal("QuestFindPath");
        }

        // 顶部
        if (activityName != null)
        {
            activityName.text = _actSheet.GetActivityName();
        }

        // 活动时间 rl1
        if (joinTime != null)
        {
            if (_actSheet.GetStartHour() == 0 && _actSheet.GetStartMinute() == 0 && _actSheet.GetEndHour() == 0 && _actSheet.GetEndMinute() == 0)
            {
                joinTime.text = StringManagerParser.instance().GetStaticStringVal("activity_time_nolimit");
            }
            else
            {
                joinTime.text = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_time_limit"), _actSheet.GetStartHour(), _actSheet.GetStartMinute(), _actSheet.GetEndHour(), _actSheet.GetEndMinute());
            }
        }

        // 参加次数 rl3
        if (jointCount != null)
        {
            jointCount.text = StringManagerParser.instance().GetStaticStringVal("NoLimit");
        }

        // 活动描述 rl2
        if (activityDesc != null)
        {
            activityDesc.text = _actSheet.GetDesStr();
        }

        // 活动等级 rl4
        if (activityJointLevel != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("activity_need_level"),
                _actSheet.GetOpenLevel().ToString());
            activityJointLevel.text = mStrBuilder.ToString();
        }

        if (mIcon != null)
        {
            mIcon.SetIcon(_actSheet.GetAtlas(), _actSheet.GetIcon());
        }

        // 活动奖励
        string stmp = _actSheet.GetRewards();
        string[] _sRewards = string.IsNullOrEmpty(stmp) ? new string[0] : stmp.Split(';');
        for (uint i = 0; i < _sRewards.Length; i++)
        {
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(_sRewards[i]);
            if (sheet != null && i < mMaxShowReward)
            {
                if (mRewards[i] != null)
                {
                    mRewards[i].SetSheet(sheet);
                }
            }
        }

        for (uint i = (uint)_sRewards.Length; i < mMaxShowReward; i++)
        {
            if (mRewards[i] != null)
            {
                mRewards[i].SetSheet(null);
            }
        }
    }

    /// <summary>
    /// Reads the sheet key as "eventId:param,param". The first part is parsed as an integer game
    /// event id, and each comma-separated part after the colon is added as a string parameter. For
    /// example, "42:a,b" raises event 42 with parameters "a" and "b". A key without a colon raises
    /// the event with no parameters.
    /// </summary>
    private void OnJoinFeatureClicked()
    {
        if (mActivitySheet == null)
        {
            return;
        }

        String[] timeKeys = mActivitySheet.GetKey().Split(':');
        if (timeKeys == null || timeKeys.Length < 1)
        {
            return;
        }

        // A key whose first part is not an integer makes Parse throw. The exception is only
        // logged, no event is raised, and the windows still close.
        try
        {
            int keyID = Int32.Parse(timeKeys[0]);
            // AddEvent is given the id, and SetID sets it again on the returned event before
            // parameters are added.
            ClientEvent _event = RealSingleton<ClientEventManager>.GetInstance().AddEvent((GameEventID)keyID);
            if (_event != null)
            {
                _event.SetID((GameEventID)keyID);
                if (timeKeys.Length > 1)
                {
                    string[] _params = timeKeys[1].Split(',');
                    if (_params != null)
                    {
                        for (int i = 0; i < _params.Length; i++)
                        {
                            _event.AddParameter(_params[i]);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            ClientCommon.Log(e.Message);
        }
        // Both windows close whether or not the event was raised.
        GameUIManager.instance.ShowWindow("PAT_Activity", false);
        GameUIManager.instance.ShowWindow("PAT_Activitydetails", false);
    }
    #endregion
}
