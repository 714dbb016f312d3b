/*
 * Shows a three-tab panel for new-server activities: a daily-login reward view and two ranking
 * views, each under its own child root that starts hidden. Awake looks up the roots, tabs, buttons
 * and the prompt badge of each tab, wires click handlers and subscribes FlushRedIcon to three
 * client events. OnRemove undoes those handlers and subscriptions, but only if Awake reached its
 * end. OnShow picks the starting tab from show arguments stored under the panel's window name,
 * then refreshes the badges. Each tab handler hides the other two roots, shows its own and adds
 * its panel component the first time that tab is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using FenteDex;
using T3StringManager;

/// <summary>
/// 新服活动主界面
/// </summary>
class UINewServerActivity : TempPanelBase
{
    #region 

    /// <summary>
    /// OnShow casts the integer from the first show argument to this enum, so the order here fixes
    /// which number opens which tab: 0 is login, 1 is fight rank and 2 is pvp rank. UnKnown is the
    /// value left behind when parsing fails.
    /// </summary>
    public enum NewServerRewardType
    {
        LoginMission = 0,               //新服活动每日登陆任务奖励
        FightRank,                      //新服战力排行榜活动
        PvpRank,                        //新服竞技挑战排行榜
        UnKnown
    }

    /// <summary>
    /// Awake hides all three roots, so no view is visible until a tab handler activates one.
    /// </summary>
    private GameObject mDailyLoginObj = null;           //每日登陆任务界面根结点
    private GameObject mFightRankObj = null;            //战力排行界面根结点
    private GameObject mPvpRankObj = null;              //竞技挑战排行界面根结点


    //1.4.0修改：添加红点提示
    private ExUITab mTabDailyLogin = null;              //菜单Tab--每日登陆
    private ExUITab mTabFightRank = null;               //菜单Tab--战力排行榜
    private ExUITab mTabPvpRank = null;                 //菜单Tab--竞技挑战榜

    /// <summary>
    /// Each label and sprite pair sits under one tab's prompt node. ShowRedIcon updates a pair
    /// together and leaves both unchanged if either one is null.
    /// </summary>
    private UILabel mLoginLabel = null;
    private UISprite mLoginSprite = null;
    private UILabel mFightLabel = null;
    private UISprite mFightSprite = null;
    private UILabel mPvpLabel = null;
    private UISprite mPvpSprite = null;
    //------------------------------------

    private ExUIButton mButtonQuit = null;              //关闭按钮

    //新加入 1.4.0
    private ExUIButton mActivityRules = null;           //活动规则界面或提示

    /// <summary>
    /// A tab handler creates its component with AddComponent on the first visit and keeps it for
    /// later visits, so this class adds at most one of each to its root.
    /// </summary>
    public LoginRewardPanel mLoginRewardPanel = null;
    public FightRankPanel mFightRankPanel = null;
    public PvpRankPanel mPvpRankPanel = null;
    #endregion

    /// <summary>
    /// Set as the last step of Awake. OnRemove checks it so it never unhooks handlers or events
    /// that were never registered.
    /// </summary>
    private bool mInitLized = false;

    private void Awake()
    {
        // The children r1 to r3 are the three views and item1 to item3 are their tabs. A missing
        // child leaves its field null, and every later use checks for that.
        mDailyLoginObj = ObjectCommon.GetChild(gameObject, "r1");
        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(false);
        }

        mFightRankObj = ObjectCommon.GetChild(gameObject, "r2");
        if (mFightRankObj != null)
        {
            mFightRankObj.SetActive(false);
        }

        mPvpRankObj = ObjectCommon.GetChild(gameObject, "r3");
        if (mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(false);
        }

        mTabDailyLogin = ObjectCommon.GetChildExUITab(gameObject, "item1");
        if (mTabDailyLogin != null)
        {
            mTabDailyLogin.OnClickHandler = OnTabDailyLoginClicked;
        }

        mTabFightRank = ObjectCommon.GetChildExUITab(gameObject, "item2");
        if (mTabFightRank != null)
        {
            mTabFightRank.OnClickHandler = OnTabFightRankClicked;
        }

        mTabPvpRank = ObjectCommon.GetChildExUITab(gameObject, "item3");
        if (mTabPvpRank != null)
        {
            mTabPvpRank.OnClickHandler = OnTabPvpRankClicked;
        }

        mButtonQuit = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (mButtonQuit != null)
        {
            mButtonQuit.OnButtonClick = OnButtonQuitClicked;
        }

        mActivityRules = ObjectCommon.GetChildExUIButton(gameObject, "b2");
        if (mActivityRules != null)
        {
            mActivityRules.OnButtonClick = OnActivityRulesClicked;
        }
        //1.4.0加入---红点提示添加
        mLoginLabel = ObjectCommon.GetChildUILabel(gameObject, "item1/prompt/l1");
        if (mLoginLabel != null)
        {
            // Badges start blank and hidden; SetRedIcon in OnShow fills them in.
            mLoginLabel.text = string.Empty;
        }
        mFightLabel = ObjectCommon.GetChildUILabel(gameObject, "item2/prompt/l1");
        if (mFightLabel != null)
        {
            mFightLabel.text = string.Empty;
        }
        mPvpLabel = ObjectCommon.GetChildUILabel(gameObject, "item3/prompt/l1");
        if (mPvpLabel != null)
        {
            mPvpLabel.text = string.Empty;
        }

        mLoginSprite = ObjectCommon.GetChildUISprite(gameObject, "item1/prompt/s1");
        if (mLoginSprite != null)
        {
            mLoginSprite.gameObject.SetActive(false);
        }
        mFightSprite = ObjectCommon.GetChildUISprite(gameObject, "item2/prompt/s1");
        if (mFightSprite != null)
        {
            mFightSprite.gameObject.SetActive(false);
        }
        mPvpSprite = ObjectCommon.GetChildUISprite(gameObject, "item3/prompt/s1");
        if (mPvpSprite != null)
        {
            mPvpSprite.gameObject.SetActive(false);
        }
        //---------------------------------

        mInitLized = true;

        // All three events share one handler that recounts every badge, so a change in any one
        // activity refreshes all three tabs. OnRemove removes these with the same handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServerChange, FlushRedIcon);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServeFightStateChange, FlushRedIcon);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServePvpStateChange, FlushRedIcon);
    }

    public override void OnShow(object showParam = null)
    {
        // The arguments are keyed by this panel's window name and are removed below after use. A
        // later open without new arguments therefore falls back to the daily-login tab.
        List<string> showParameters = GameUIManager.instance.GetShowArgs("PAs_NewServerActivity") as List<string>;
        if (showParameters == null)
        {
            if (mTabDailyLogin != null)
            {
                mTabDailyLogin.pressed = true;
            }
        }
        else
        {
            // If the list is empty, no tab is pressed here, but the arguments are still removed.
            if (showParameters.Count >= 1)
            {
                NewServerRewardType tabIndex = NewServerRewardType.UnKnown;
                try
                {
                    // For example, "1" becomes FightRank. A non-numeric string throws, gets logged
                    // and leaves tabIndex as UnKnown, which the default branch turns into the
                    // daily-login tab. A number outside 0 to 2, such as 7, also reaches default.
                    tabIndex = (NewServerRewardType)Convert.ToInt32(showParameters[0]);
                }
                catch (Exception e)
                {
                    DebugLog.LogException(e.Message.ToString());
                }

                switch (tabIndex)
                {
                    case NewServerRewardType.LoginMission:
                        if (mTabDailyLogin != null)
                        {
                            mTabDailyLogin.pressed = true;
                        }
                        break;
                    case NewServerRewardType.FightRank:
                        if (mTabFightRank != null)
                        {
                            mTabFightRank.pressed = true;
                        }
                        break;
                    case NewServerRewardType.PvpRank:
                        if (mTabPvpRank != null)
                        {
                            mTabPvpRank.pressed = true;
                        }
                        break;
                    default:
                        if (mTabDailyLogin != null)
                        {
                            mTabDailyLogin.pressed = true;
                        }
                        break;
                }
            }

            GameUIManager.instance.RemoveShowArgs("PAs_NewServerActivity");
        }

        // Runs after the tab is chosen on every show, so the badges match quest state at opening
        // time even if no event fired while the panel was closed.
        SetRedIcon();//红点提示根据任务领取情况刷新数字
    }

    private void SetRedIcon()
    {
        // Each count comes from the quest manager for one quest type and is cast to uint for
        // ShowRedIcon. For example, three committable server-open quests put "3" on the login tab.
        ShowRedIcon((uint)(Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_SERVER_OPEN)), ref mLoginLabel, ref mLoginSprite);
        ShowRedIcon((uint)(Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_BATTLE_RANK)), ref mFightLabel, ref mFightSprite);
        ShowRedIcon((uint)(Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_PVP_RANK)), ref mPvpLabel, ref mPvpSprite);
    }

    //红点提示数据传递

    /// <param name="numbersOfAcievement">如果为0则隐藏，否则显示数值</param>
    private void ShowRedIcon(uint numbersOfAcievement, ref UILabel uiLabel, ref UISprite uiSprite)
    {
        // The early returns keep a label from being shown without its sprite, and the reverse.
        if (uiLabel == null)
        {
            return;
        }
        if (uiSprite == null)
        {
            return;
        }

        // A count of zero clears the text and hides the sprite. Any other count, for example 5,
        // writes "5" and shows the sprite.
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
    /// 刷新红点
    /// </summary>
    private void FlushRedIcon(ClientEvent eve)
    {
        // The event payload is not read; every event triggers a full recount of all three badges.
        SetRedIcon();
    }

    //------活动规则界面

    private void OnActivityRulesClicked()
    {
        // The shared rule list is emptied first, so rules added by an earlier caller do not stay
        // in it.
        if (Singleton<RuleManager>.GetInstance().mRuleList != null)
        {
            Singleton<RuleManager>.GetInstance().mRuleList.Clear();
        }

        Singleton<RuleManager>.GetInstance().mRuleFlush = true;                  //标志打开规则界面前，调整界面显示

        // Four localized rule strings and then one empty entry are added in this order, all before
        // the window is shown below.
        Singleton<RuleManager>.GetInstance().mRuleList.Add(StringManagerParser.instance().GetStaticStringVal("Rules_activity"));
        Singleton<RuleManager>.GetInstance().mRuleList.Add(StringManagerParser.instance().GetStaticStringVal("Rules_one"));
        Singleton<RuleManager>.GetInstance().mRuleList.Add(StringManagerParser.instance().GetStaticStringVal("Rules_two"));
        Singleton<RuleManager>.GetInstance().mRuleList.Add(StringManagerParser.instance().GetStaticStringVal("Rules_three"));
        Singleton<RuleManager>.GetInstance().mRuleList.Add(string.Empty);

        // Opens the shared rule window rather than a view belonging to this panel.
        GameUIManager.instance.ShowWindow("PIR_InviteRule", true);
    }

    public override void OnRemove()
    {
        if (!mInitLized)
        {
            return;
        }
        if (mButtonQuit != null)
        {
            mButtonQuit.OnButtonClick = null;
        }
        if(mTabDailyLogin != null)
        {
            mTabDailyLogin.OnClickHandler = null;
        }
        if(mTabFightRank != null)
        {
            mTabFightRank.OnClickHandler = null;
        }
        if(mTabPvpRank != null)
        {
            mTabPvpRank.OnClickHandler = null;
        }

        // These pair with the three AddProcessFunction calls in Awake and pass the same handler.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServerChange, FlushRedIcon);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServeFightStateChange, FlushRedIcon);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServePvpStateChange, FlushRedIcon);
    }

    /// <summary>
    /// 切换到战力排行界面
    /// </summary>
    private void OnTabFightRankClicked()
    {
        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(false);
        }

        if(mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(false);
        }

        if (mFightRankObj != null)
        {
            // The root is activated first, so a component added below starts on an active object.
            mFightRankObj.SetActive(true);

            if (mFightRankPanel == null)
            {
                mFightRankPanel = mFightRankObj.AddComponent<FightRankPanel>();
            }

            if (mFightRankPanel != null)
            {
                // Only this tab calls OnShow on its panel, and it does so on every switch, so the
                // fight ranking view is shown again each time its tab is chosen.
                mFightRankPanel.OnShow();
            }
        }
    }

    /// <summary>
    /// 切换到每日登陆界面
    /// </summary>
    private void OnTabDailyLoginClicked()
    {
        if (mFightRankObj != null)
        {
            mFightRankObj.SetActive(false);
        }

        if (mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(false);
        }

        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(true);
            if (mLoginRewardPanel == null)
            {
                // The component is added only on the first visit; later visits just reactivate the
                // root.
                mLoginRewardPanel = mDailyLoginObj.AddComponent<LoginRewardPanel>();
            }
        }
    }

    /// <summary>
    /// 切换到竞技挑战界面
    /// </summary>
    private void OnTabPvpRankClicked()
    {
        if (mFightRankObj != null)
        {
            mFightRankObj.SetActive(false);
        }

        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(false);
        }

        if (mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(true);

            if (mPvpRankPanel == null)
            {
                // As with the login tab, the component is added once and not shown explicitly
                // here.
                mPvpRankPanel = mPvpRankObj.AddComponent<PvpRankPanel>();
            }
        }
    }

    private void OnButtonQuitClicked()
    {
        // Hides this panel through the UI manager, using the same window name that keys its show
        // arguments.
        GameUIManager.instance.ShowWindow("PAs_NewServerActivity",false);
    }

    public override void OnClose()
    {
    }
}
