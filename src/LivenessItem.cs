/*
 * Renders one daily-activity row. Fill shows the name, the join time or a level requirement, the
 * completion count, the type and the liveness reward, coloured green when the manager reports the
 * activity complete and white otherwise. Init must run first to bind the child widgets and the
 * apply handler. Fill stores the activity that OnApplyButtonClicked later reads. An open level
 * equal to Group_flag marks a group activity, which requires membership in a group instead of a
 * player level. Release drops the references and the tab click handler.
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using T3StringManager;

class LivenessItem : EXUIListItemTest
{
    ExUITab uiTab = null;
    UISlicedSprite mBk;//后景图片
    /// <summary>
    /// A sentinel of -1 compared against mOpenLevel. A match means the activity is gated on group
    /// membership rather than on player level.
    /// </summary>
    private int Group_flag = -1;
    DailyActivities mDailyActivities;
    private ExUIRichLabel mActivityName;         //活动名称
    private ExUIRichLabel mActivityTime;         //参与时间
    private ExUIRichLabel mActivityLevel;        //等级限制
    private ExUIRichLabel mActivityCount;        //活动次数
    private ExUIRichLabel mActivityType;         //活动形式
    private ExUIRichLabel mLivenessNum;          //活跃值
    private ExUIButton mApplyButton;            //传送
    private GameObject mCompleteObj;
    /// <summary>
    /// A reusable buffer for the low-level message. Length is reset to 0 before each use.
    /// </summary>
    StringBuilderEx str = new StringBuilderEx(32);
    public override void Init(UnityEngine.GameObject obj)
    {
        if (null == obj)
            return;


        // mObj is assigned explicitly after base.Init, and every child lookup below uses it.
        base.Init(obj);

        mObj = obj;

        mActivityName = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        mActivityTime = ObjectCommon.GetChildRichLabel(mObj, "rl2");
        mActivityCount = ObjectCommon.GetChildRichLabel(mObj, "rl3");
        mActivityType = ObjectCommon.GetChildRichLabel(mObj, "rl4");
        mLivenessNum = ObjectCommon.GetChildRichLabel(mObj, "rl5");
        // mCompleteObj is shown in place of the apply button once the activity is complete.
        mCompleteObj = ObjectCommon.GetChild(mObj, "rl6", false);

        mActivityLevel = ObjectCommon.GetChildRichLabel(mObj, "rl7");

        mBk = ObjectCommon.GetChildUISlicedSprite(mObj, "ss1");
        mApplyButton = ObjectCommon.GetChildExUIButton(mObj, "b1");
        if (mApplyButton != null)
            mApplyButton.OnButtonClick = OnApplyButtonClicked;

        if (mObj != null)
        {
            uiTab = mObj.GetComponent<ExUITab>();
            if (uiTab != null) {
                // Tab label colour switching is turned off; Fill sets the label colours itself.
                uiTab.IsChangeLabelColor = false;
            }
        }
    }
    void OnApplyButtonClicked()
    {
        if (mDailyActivities == null)
            return;

        UserEntity mUserState = EntityManager.GetInstance().GetUserEntity();
        if (mUserState == null)
            return;


        if (mDailyActivities == null || mDailyActivities.mJumpPanel == null)
            return;

        // For a group activity when the player has no group, shows the NO_GROUP message and does
        // nothing else.
        if (mDailyActivities.mOpenLevel == Group_flag && !GroupManager.GetInstance().hasGroup())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_GROUP");
            return;
        }
        // The group-blessing target, when the player has a group but the altar building is not
        // above level zero, returns without any message.
        if (mDailyActivities.mJumpPanel == "PGB_GroupBlessing" && mDailyActivities.mOpenLevel == Group_flag && GroupManager.GetInstance().hasGroup() &&
            !GroupBuildingManager.GetInstance().IsBuildLevelHigherThanZero(Common.EGroupBuildingType.SacriAltar))
        {
            return;
        }

        // Group activities have an open level of -1, so they always pass this check. For example,
        // open level 30 with a player at level 25 shows LOW_LEVEL formatted with 30.
        if (mUserState.GetLevelValue() < mDailyActivities.mOpenLevel)
        {
            str.Length = 0;
            str.AppendFormat(StringManagerParser.instance().GetStaticStringVal("LOW_LEVEL"), mDailyActivities.mOpenLevel);
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(str.ToString());
            return;
        }

        // This target does not open a panel. It sends an enter-dungeon request for the
        // "m007_1_cj.dungeon" sheet and stops quietly if that sheet is not found.
        if (mDailyActivities.mJumpPanel == "PXN_XianyunNotice")
        {
            T3Sheets.DungeonSheet mDungeonSheet = Singleton<SheetManager>.GetInstance().GetSheetByName("m007_1_cj.dungeon") as T3Sheets.DungeonSheet;
            if (mDungeonSheet == null)
                return;
           
            T3MsgHandle.MsgDungeon.SendEnterDungeon(mDungeonSheet.sheetID.ID,0, 0);

            return;
        }
        else
        {
            // A target panel that is already visible is not opened again.
            if (!GameUIManager.instance.IsPanelVisible(mDailyActivities.mJumpPanel))
            {
                // A target with no colon is opened directly as a window. For example, "A:B" splits
                // into "A" and "B", which are added in order as parameters of a new GEUIOPEN
                // event.
                string[] strUIOpen = mDailyActivities.mJumpPanel.Split(':');
                int strUIOpenLength = strUIOpen.Length;
                if (1 == strUIOpenLength)
                {
                    GameUIManager.instance.ShowWindow(mDailyActivities.mJumpPanel, true);
                }
                else
                {
                    ClientEvent mClientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIOPEN);
                    if (mClientEvent != null)
                    {
                        for (int i = 0; i < strUIOpenLength; ++i)
                        {
                            mClientEvent.AddParameter(strUIOpen[i]);
                        }
                    }
                }
            }
        }
    }

    //初始化
    public void Fill(FenteDex.DailyActivities dailyActivities, int index)
    {
        // A null activity leaves the row untouched, so the SetActive below always receives true.
        if (null == dailyActivities)
            return;

        mDailyActivities = dailyActivities;

        if (mObj != null)
            mObj.SetActive(null!=dailyActivities);

        if (null != mBk)
        {
            // Odd indices show the background and even ones hide it, giving alternating stripes:
            // index 3 is shown and index 4 is hidden.
            if (index % 2 !=0)
            {
                mBk.gameObject.SetActive(true);
            }
            else
            {
                mBk.gameObject.SetActive(false);
            }
        }

        //活动状态为已完成
        if (1 == Singleton<DailyActivitiesManager>.GetInstance().GetActivitieStatus(dailyActivities.mId))
        {
            // The completion marker and the button are toggled only when both widgets exist.
            if (mCompleteObj != null && mApplyButton != null)
            {
                mCompleteObj.SetActive(true);
                mApplyButton.gameObject.SetActive(false);
            }

            if (null != mActivityName)
            {
                mActivityName.color = Color.green;
                mActivityName.text = dailyActivities.mActivitiesName;
            }

            // A completed activity always shows its join time, even if it is level- or
            // group-gated.
            if (null != mActivityLevel && null != mActivityTime)
            {
                mActivityTime.gameObject.SetActive(true);
                mActivityLevel.gameObject.SetActive(false);
                mActivityTime.color = Color.green;
                mActivityTime.text = dailyActivities.mJoinTime;
            }

            if (null != mActivityCount)
            {
                mActivityCount.color = Color.green;
                // The count is fixed: 1/1 when complete and 0/1 otherwise, whatever the real
                // number of attempts.
                mActivityCount.text = string.Format("{0}/{1}", 1, 1);
            }

            if (null != mActivityType)
            {
                mActivityType.color = Color.green;
                mActivityType.text = dailyActivities.mActivityType;
            }

            if (null != mLivenessNum)
            {
                mLivenessNum.color = Color.green;
                // Liveness is shown as a gain, for example "+20".
                mLivenessNum.text = "+" + dailyActivities.mLiveness;
            }
        }
        //活动状态为负
        else
        {
            // The row is not complete, so the apply button is shown and the completion marker is
            // hidden.
            if (mCompleteObj != null && mApplyButton != null)
            {
                mCompleteObj.SetActive(false);
                mApplyButton.gameObject.SetActive(true);
            }

            if (null != mActivityName)
            {
                mActivityName.color = Color.white;
                mActivityName.text = dailyActivities.mActivitiesName;
            }

            if (null != mActivityLevel && null != mActivityTime)
            {
                // Without a user entity, the time and level labels keep whatever state they had
                // from the previous Fill.
                UserEntity mEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
                if (null != mEntity)
                {
                    // For a group activity, membership in a group picks between the join time and
                    // a red "Group_Activity" notice.
                    if (dailyActivities.mOpenLevel == Group_flag)
                    {
                        bool isGroup = GroupManager.GetInstance().hasGroup();
                        if (isGroup)
                        {
                            mActivityTime.gameObject.SetActive(true);
                            mActivityLevel.gameObject.SetActive(false);
                            mActivityTime.color = Color.white;
                            mActivityTime.text = dailyActivities.mJoinTime;
                        }
                        else
                        {
                            mActivityLevel.color = Color.red;
                            mActivityLevel.text = StringManagerParser.instance().GetStaticStringVal("Group_Activity");
                            mActivityLevel.gameObject.SetActive(true);
                            mActivityTime.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Reaching the level exactly is enough: open level 40 with a player at
                        // level 40 shows the join time.
                        if (mEntity.GetLevelValue() >= dailyActivities.mOpenLevel)
                        {
                            mActivityTime.gameObject.SetActive(true);
                            mActivityLevel.gameObject.SetActive(false);
                            mActivityTime.color = Color.white;
                            mActivityTime.text = dailyActivities.mJoinTime;
                        }
                        else
                        {
                            mActivityLevel.color = Color.red;
                            string lvl = StringManagerParser.instance().GetStaticStringVal("Lvl");
                            string open = StringManagerParser.instance().GetStaticStringVal("Open");

                            // For example, open level 40 yields "40" followed by the "Lvl" and
                            // "Open" strings.
                            mActivityLevel.text = dailyActivities.mOpenLevel + lvl + open;
                            mActivityLevel.gameObject.SetActive(true);
                            mActivityTime.gameObject.SetActive(false);
                        }
                    }

                    
                }
            }

            // The incomplete state always shows 0/1 in white.
            if (null != mActivityCount)
            {
                mActivityCount.color = Color.white;
                mActivityCount.text = string.Format("{0}/{1}", 0, 1);
            }

            if (null != mActivityType)
            {
                mActivityType.color = Color.white;
                mActivityType.text = dailyActivities.mActivityType;
            }

            if (null != mLivenessNum)
            {
                mLivenessNum.color = Color.white;
                mLivenessNum.text = "+" + dailyActivities.mLiveness;
            }            
        }
    }

    public override void Reset(GameObject parent)
    {
        base.Reset(parent);
    }

    /// <summary>
    /// Clears the stored activity, the widget references and the tab click handler, and resets the
    /// buffer before base release.
    /// </summary>
    public override void Release() {
        mDailyActivities = null;
        mActivityName = null;
        mActivityTime = null;
        mActivityLevel = null;
        mActivityCount = null;
        mActivityType = null;
        mLivenessNum = null;
        mApplyButton = null;
        mCompleteObj = null;
        str.Length = 0;
        mObj = null;
        if (uiTab != null) {
            uiTab.OnTabClick = null;
        }
        base.Release();
    }
}
