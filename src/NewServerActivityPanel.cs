/*
 * Drives the new-server activity window, which has three tabs: login rewards, fight ranking and
 * PvP ranking. Awake hides the content objects r1 to r3 and wires the tab handlers and the quit
 * and rules buttons. It also blanks the count labels, hides the count sprites and subscribes
 * FlushRedIcon to three events. OnShow presses the tab chosen by the first show argument and
 * refreshes the counts. A tab click activates that tab's content object, hides the other two and
 * adds its panel component the first time. OnRemove detaches handlers and events only if Awake got
 * past the window lookup.
 */
using System;
using System.Collections.Generic;
using Common;
using ZentaRix;
using UnityEngine;

public class NewServerActivityPanel : GameUIPanelBase
{
    /// <summary>
    /// The values match the show-argument codes in OnShow: 0 login, 1 fight rank and 2 PvP rank.
    /// UnKnown (3) and any other number fall to the login tab.
    /// </summary>
    public enum NewServerRewardType
    {
        LoginMission,
        FightRank,
        PvpRank,
        UnKnown
    }
    /// <summary>
    /// Content objects r1, r2 and r3 under Anchor/Window. All start hidden, and after any tab click
    /// at most one is active.
    /// </summary>
    private GameObject mDailyLoginObj = null;
    private GameObject mFightRankObj = null;
    private GameObject mPvpRankObj = null;

    private ExUITab mTabDailyLogin = null;
    private ExUITab mTabFightRank = null;
    private ExUITab mTabPvpRank = null;

    /// <summary>
    /// Count label and sprite for each tab under itemN/prompt. ShowRedIcon fills them from the
    /// QuestMgrEx count for that tab's quest type.
    /// </summary>
    private UILabel mLoginLabel = null;
    private UISprite mLoginSprite = null;

    private UILabel mFightLabel = null;
    private UISprite mFightSprite = null;

    private UILabel mPvpLabel = null;
    private UISprite mPvpSprite = null;

    private ExUIButton mButtonQuit = null;
    private ExUIButton mActivityRules = null;

    /// <summary>
    /// Panel components added by the tab handlers the first time each tab is clicked.
    /// </summary>
    public LoginRewardPanel mLoginRewardPanel = null;
    public FightRankPanel mFightRankPanel = null;
    public PvpRankPanel mPvpRankPanel = null;
    
    /// <summary>
    /// Set near the end of Awake, just before the event subscriptions. It stays false if the window
    /// node is missing, and OnRemove then skips all cleanup.
    /// </summary>
    private bool mInitLized = false;

    private void Awake()
    {
        // Without this node Awake returns before wiring any handler or subscribing to events.
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (window == null)
        {
            return;
        }

        mDailyLoginObj = ObjectCommon.GetChild(window, "r1", false);
        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(false);
        }

        mFightRankObj = ObjectCommon.GetChild(window, "r2", false);
        if (mFightRankObj != null)
        {
            mFightRankObj.SetActive(false);
        }

        mPvpRankObj = ObjectCommon.GetChild(window, "r3", false);
        if (mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(false);
        }

        // Tabs item1, item2 and item3 map in order to the content objects r1, r2 and r3 through
        // their click handlers.
        mTabDailyLogin = ObjectCommon.GetChildExUITab(window, "item1");
        if (mTabDailyLogin != null)
        {
            mTabDailyLogin.OnClickHandler = OnTabDailyLoginClicked;
        }

        mTabFightRank = ObjectCommon.GetChildExUITab(window, "item2");
        if (mTabFightRank != null)
        {
            mTabFightRank.OnClickHandler = OnTabFightRankClicked;
        }

        mTabPvpRank = ObjectCommon.GetChildExUITab(window, "item3");
        if (mTabPvpRank != null)
        {
            mTabPvpRank.OnClickHandler = OnTabPvpRankClicked;
        }

        mButtonQuit = ObjectCommon.GetChildExUIButton(window, "b1");
        if (mButtonQuit != null)
        {
            mButtonQuit.OnButtonClick = OnButtonQuitClicked;
        }

        mActivityRules = ObjectCommon.GetChildExUIButton(window, "b2");
        if (mActivityRules != null)
        {
            mActivityRules.OnButtonClick = OnActivityRulesClicked;
        }

        // Labels start blank and sprites hidden until SetRedIcon in OnShow or an event callback
        // fills them.
        mLoginLabel = ObjectCommon.GetChildUILabel(window, "item1/prompt/l1");
        if (mLoginLabel != null)
        {
            mLoginLabel.text = string.Empty;
        }

        mFightLabel = ObjectCommon.GetChildUILabel(window, "item2/prompt/l1");
        if (mFightLabel != null)
        {
            mFightLabel.text = string.Empty;
        }

        mPvpLabel = ObjectCommon.GetChildUILabel(window, "item3/prompt/l1");
        if (mPvpLabel != null)
        {
            mPvpLabel.text = string.Empty;
        }

        mLoginSprite = ObjectCommon.GetChildUISprite(window, "item1/prompt/s1");
        if (mLoginSprite != null)
        {
            mLoginSprite.gameObject.SetActive(false);
        }

        mFightSprite = ObjectCommon.GetChildUISprite(window, "item2/prompt/s1");
        if (mFightSprite != null)
        {
            mFightSprite.gameObject.SetActive(false);
        }

        mPvpSprite = ObjectCommon.GetChildUISprite(window, "item3/prompt/s1");
        if (mPvpSprite != null)
        {
            mPvpSprite.gameObject.SetActive(false);
        }

        // Set before the subscriptions below, so whenever OnRemove passes its check these three
        // events were registered.
        mInitLized = true;

        // All three events go to FlushRedIcon, which recomputes all three counts whichever event
        // fired.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServerChange, FlushRedIcon);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServeFightStateChange, FlushRedIcon);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENewServePvpStateChange, FlushRedIcon);
    }

    /// <summary>
    /// Arguments are read from GameUIManager under the new-server key; showParam is not used. A
    /// missing list presses the login tab.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        List<string> showParmsList = GameUIManager.instance.GetShowArgs(UiNameConst.PAs_NewServerActivity) as List<string>;
        if (showParmsList == null)
        {
            if (mTabDailyLogin != null)
                mTabDailyLogin.pressed = true;
        }
        else
        {
            // An empty list presses no tab, but the counts are still refreshed at the end.
            if (showParmsList.Count >= 1)
            {
                int ShowPanelType = 0;
                try
                {
                    // A non-integer first argument is logged and leaves the value at 0, which
                    // selects the login tab.
                    ShowPanelType = Convert.ToInt32(showParmsList[0]);
                }
                catch (Exception exception)
                {
                    DebugLog.LogException(exception.Message.ToString());
                }

                // Codes are compared with the enum. For example, "2" opens the PvP tab and "7"
                // takes the default branch and opens login.
                switch (ShowPanelType)
                {
                    case (int)NewServerRewardType.LoginMission:
                        if (mTabDailyLogin != null)
                            mTabDailyLogin.pressed = true;
                        break;
                    case (int)NewServerRewardType.FightRank:
                        if (mTabFightRank != null)
                            mTabFightRank.pressed = true;
                        break;
                    case (int)NewServerRewardType.PvpRank:
                        if (mTabPvpRank != null)
                            mTabPvpRank.pressed = true;
                        break;
                    default:
                        if (mTabDailyLogin != null)
                            mTabDailyLogin.pressed = true;
                        break;
                }
            }
            GameUIManager.instance.RemoveShowArgs(UiNameConst.PAs_NewServerActivity); ;
        }
        // Runs on every show, whichever branch ran above, so the counts reflect quest state when
        // the window opens.
        SetRedIcon();
    }

    /// <summary>
    /// Asks QuestMgrEx for one count per quest type: server open, battle rank and PvP rank. Each
    /// count is cast to uint and passed with that tab's label and sprite.
    /// </summary>
    private void SetRedIcon()
    {
        //检测是否红点显示
        ShowRedIcon(
            (uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_SERVER_OPEN),
            ref mLoginLabel, ref mLoginSprite);

        ShowRedIcon(
            (uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_BATTLE_RANK),
            ref mFightLabel, ref mFightSprite);

        ShowRedIcon(
            (uint)FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_PVP_RANK),
            ref mPvpLabel, ref mPvpSprite);
    }
    /// <summary>
    /// Does nothing if either widget is missing. A count of 0 clears the label and hides the
    /// sprite; any other count, such as 2, writes "2" and shows the sprite. The ref parameters are
    /// read but never reassigned.
    /// </summary>
    private void ShowRedIcon(UInt32 numbersOfAcievement, ref UILabel uiLabel, ref UISprite uiSprite)
    {
        if (uiLabel == null)
            return;

        if (uiSprite == null)
            return;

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
    /// Event callback that ignores the event's parameters and recomputes all counts.
    /// </summary>
    private void FlushRedIcon(ClientEvent eve)
    {
        SetRedIcon();
    }

    /// <summary>
    /// Fills the shared RuleManager list, sets mRuleFlush and opens the rule window only after the
    /// list is complete. Clearing the list first keeps entries from an earlier click from piling
    /// up.
    /// </summary>
    private void OnActivityRulesClicked()
    {
        if (FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList != null)
        {
            FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Clear();
        }
        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleFlush = true;
        // Entries are added in this order: Rules_activity, Rules_one, Rules_two, Rules_three, then
        // an empty string.
        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Rules_activity"));

        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Rules_one"));
        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Rules_two"));
        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Rules_three"));
        FenteDex.Singleton<FenteDex.RuleManager>.GetInstance().mRuleList.Add(string.Empty);
        GameUIManager.instance.ShowWindow(UiNameConst.PIR_InviteRule, true); 
    }

    /// <summary>
    /// Skipped entirely if Awake never finished. Otherwise it clears the quit button and tab
    /// handlers, then unsubscribes the three events using the same FlushRedIcon delegate registered
    /// in Awake.
    /// </summary>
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

        if (mTabDailyLogin != null)
        {
            mTabDailyLogin.OnClickHandler = null;
        }

        if (mTabFightRank != null)
        {
            mTabFightRank.OnClickHandler = null;
        }      

        if (mTabPvpRank != null)
        {
            mTabPvpRank.OnClickHandler = null;
        }

        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServerChange, FlushRedIcon);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServeFightStateChange, FlushRedIcon);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServePvpStateChange, FlushRedIcon);
    }

    /// <summary>
    /// Hides the other two content objects before activating r2. FightRankPanel is added on the
    /// first click, and its OnShow is called on every click, so it runs again each time this tab is
    /// chosen.
    /// </summary>
    private void OnTabFightRankClicked()
    {
        if (mDailyLoginObj != null)
        {
            mDailyLoginObj.SetActive(false);
        }

        if (mPvpRankObj != null)
        {
            mPvpRankObj.SetActive(false);
        }

        if (mFightRankObj != null)
        {
            mFightRankObj.SetActive(true);
            if (mFightRankPanel == null)
            {
                mFightRankPanel = mFightRankObj.AddComponent<FightRankPanel>();
            }
            if (mFightRankPanel != null)
            {
                mFightRankPanel.OnShow();
            }
            
        }
    }

    /// <summary>
    /// Same pattern for r1. LoginRewardPanel is added the first time the tab is chosen, and no
    /// OnShow call is made on it here.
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
                mLoginRewardPanel = mDailyLoginObj.AddComponent<LoginRewardPanel>();
            }            
        }
    }
 
    /// <summary>
    /// Same pattern for r3. PvpRankPanel is added the first time the tab is chosen.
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
                mPvpRankPanel = mPvpRankObj.AddComponent<PvpRankPanel>();
            }
        }
    }

    /// <summary>
    /// Hides the new-server window by calling ShowWindow with false.
    /// </summary>
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow(UiNameConst.PAs_NewServerActivity, false);  
    }
    public override void OnClose()
    {

    }
}
