/*
 * Hosts the group window with five tabs: info, members, activity, building and join-request
 * review. Each tab has a content object and a sub-panel component that Awake adds to this same
 * GameObject. A tab's click handler sends that tab's MsgGroup request, turns on only its content
 * object and calls the sub-panel's OnShow. OnShow picks the first tab from show arguments stored
 * under "PGR_Group". ClientEventManager events registered in Awake keep the online count, the
 * review tab's visibility and its pending-request badge current, and OnRemove unregisters them and
 * forwards removal to the sub-panels.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using FenteDex;
using T3MsgHandle;

internal class GroupRelatedPanel : GameUIPanelBase
{
    private GameObject mInfo;
    private GameObject mGroupMember;
    private GameObject mActivity;
    private GameObject mGroupMemberCheck;
    private GameObject mGroupBuild;

    private ExUITab mInfoTab;
    private ExUITab mMemberTab;
    private ExUITab mActivityTab;
    private ExUITab mGroupMemberCheckTab;

    private UILabel mMemberOnLineCount;
    private UILabel mGroupMemberCheckCount;
    private UISprite mRedIcon;

    private ExUIButton mQuitButton;

    /// <summary>
    /// Sub-panels added in Awake; this panel drives their OnShow and OnRemove itself.
    /// </summary>
    private GroupInfoPanel groupInfo;
    private GroupMemberPanel groupMember;
    private GroupActivityExPanel groupActivityEx;
    private GroupMemberCheckPanel groupMemberCheck;
    private GroupBuildPanel groupBuild;

    private ExUITab mBuildTab;

    /// <summary>
    /// Each early return below leaves the later tabs, sub-panels and event subscriptions unset, so
    /// a missing "Anchor/Window", "lv0" or "tabs" node gives a panel that only partly works.
    /// </summary>
    void Awake()
    {
        var window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (window == null)
            return;

        var lv0 = ObjectCommon.GetChild(window, "lv0", false);
        if (lv0 == null)
            return;

        mQuitButton = ObjectCommon.GetChildExUIButton(lv0, "bquit");
        if (mQuitButton != null)
            mQuitButton.OnButtonClick = OnQuitButtonClicked;

        mMemberOnLineCount = ObjectCommon.GetChildUILabel(lv0, "l3");

        var tabs = ObjectCommon.GetChild(lv0, "tabs", false);
        if (tabs == null)
            return;

        mInfoTab = ObjectCommon.GetChildExUITab(tabs, "t_massage");
        if (mInfoTab != null)
        {
            // relateObject is cleared on each tab, and showing or hiding content is left to the
            // OnClickHandler methods, which switch all five content objects themselves.
            mInfoTab.relateObject = null;
            mInfoTab.OnClickHandler = showInfoPanel;
        }

        mMemberTab = ObjectCommon.GetChildExUITab(tabs, "t_people");
        if (mMemberTab != null)
        {
            mMemberTab.relateObject = null;
            mMemberTab.OnClickHandler = showGroupMemberPanel;
        }

        mActivityTab = ObjectCommon.GetChildExUITab(tabs, "t_activity");
        if (mActivityTab != null)
        {
            mActivityTab.relateObject = null;
            mActivityTab.OnClickHandler = showActivityPanel;
        }

        mBuildTab = ObjectCommon.GetChildExUITab(tabs, "t_building");
        if (mBuildTab != null)
        {
            mBuildTab.relateObject = null;
            mBuildTab.OnClickHandler = showBuildPanel;
        }

        mGroupMemberCheckTab = ObjectCommon.GetChildExUITab(tabs, "t_exmine");
        if (mGroupMemberCheckTab != null)
        {
            mGroupMemberCheckTab.relateObject = null;
            mGroupMemberCheckTab.OnClickHandler = showGroupMemberCheckPanel;
        }

        // The pending-request count and red dot start hidden; OnGroupMemberCheckCountChanged shows
        // them once the approve count is above zero.
        mGroupMemberCheckCount = ObjectCommon.GetChildUILabel(tabs, "t_exmine/l1");
        if (mGroupMemberCheckCount != null)
        {
            mGroupMemberCheckCount.gameObject.SetActive(false);
        }

        mRedIcon = ObjectCommon.GetChildUISprite(tabs, "t_exmine/s1");
        if (mRedIcon != null)
        {
            mRedIcon.gameObject.SetActive(false);
        }

        mInfo = ObjectCommon.GetChild(window, "massage", false);
        mGroupMember = ObjectCommon.GetChild(window, "people", false);
        mActivity = ObjectCommon.GetChild(window, "activity", false);
        mGroupMemberCheck = ObjectCommon.GetChild(window, "exmine", false);
        // "buiding" is the child's name as it stands in the hierarchy; changing it here without
        // the prefab leaves mGroupBuild null and the building tab shows no content.
        mGroupBuild = ObjectCommon.GetChild(window, "buiding", false);

        groupInfo = gameObject.AddComponent<GroupInfoPanel>();
        groupMember = gameObject.AddComponent<GroupMemberPanel>();
        groupActivityEx = gameObject.AddComponent<GroupActivityExPanel>();
        groupMemberCheck = gameObject.AddComponent<GroupMemberCheckPanel>();
        groupBuild = gameObject.AddComponent<GroupBuildPanel>();

		// Each handler registered here is unregistered in OnRemove; adding a subscription means
		// adding the matching RemoveProcessFunction there as well.
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUpdateMemberIUSatus,updateBottom);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMemberStatuChange, OnMemberStatusChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEBeHandedSuccess, OnBeHandSuccess);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEAPPROVECOUNTCHANGED, OnGroupMemberCheckCountChanged);
    }


    /// <summary>
    /// Shows the review tab only to a leader or deputy leader. OnShow hides it on every show, so it
    /// becomes visible again only through this event or OnBeHandSuccess.
    /// </summary>
    void OnFlushGroupInfo(ClientEvent eve)
    {
        if (null != mGroupMemberCheckTab && null != mGroupMemberCheckTab.gameObject)
        {
            if (Singleton<GroupManager>.GetInstance().mIsLeader || Singleton<GroupManager>.GetInstance().isDeputyLeader())
            {
                mGroupMemberCheckTab.gameObject.SetActive(true);
            }
            else
            {
                mGroupMemberCheckTab.gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Any member status update switches the view to the members tab, whichever tab is open at the
	/// time.
	/// </summary>
	void updateBottom(ClientEvent eve)
    {
		showGroupMemberPanel();
	}

    public override void OnShow(object showParam = null)
    {
        // Hidden first on every show; OnFlushGroupInfo decides later whether the current player
        // may see it.
        if (mGroupMemberCheckTab != null)
        {
            mGroupMemberCheckTab.gameObject.SetActive(false);
        }

        if (mMemberOnLineCount != null)
        {
            // Text is "online/total", e.g. 3 members online out of 12 gives "3/12".
            mMemberOnLineCount.text = Singleton<GroupManager>.GetInstance().getOnlineMemberCount() + "/" + Singleton<GroupManager>.GetInstance().mAllMemberList.Count;
        }

        // Without a group the window shows the "IMM_NONE" message and closes itself before any tab
        // is selected or data requested.
        if (!Singleton<GroupManager>.GetInstance().hasGroup())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("IMM_NONE");
            GameUIManager.instance.ShowWindow("PGR_Group", false);
            return;
        }

        // The first show argument is parsed as a tab index: 0 info, 1 members, 2 activity, 3
        // building, 4 review; any other number falls back to info. For example args {"3"} presses
        // the building tab. Text that is not a number throws inside the try, is logged, and no tab
        // is pressed.
        List<string> args = GameUIManager.instance.GetShowArgs("PGR_Group") as List<string>;
        if (args != null && args.Count >= 1)
        {
            try
            {
                int index = Convert.ToInt32(args[0]);
                switch (index)
                {
                    case 0:
                        {
                            if (mInfoTab != null)
                                mInfoTab.pressed = true;
                            break;
                        }
                    case 1:
                        {
                            if (mMemberTab != null)
                                mMemberTab.pressed = true;
                            break;
                        }
                    case 2:
                        {
                            if (mActivityTab != null)
                                mActivityTab.pressed = true;
                            break;
                        }
                    case 3:
                        {
                            if (mBuildTab != null)
                                mBuildTab.pressed = true;
                            break;
                        }
                    case 4:
                        {
                            if (mGroupMemberCheckTab != null)
                                mGroupMemberCheckTab.pressed = true;
                            break;
                        }
                    default:
                        {
                            if (mInfoTab != null)
                                mInfoTab.pressed = true;
                            break;
                        }
                }
            }
            catch (Exception except)
            {
                DebugLog.LogException(except.Message);
            }

            // The arguments are removed after use, so a later show without new arguments falls to
            // the else branch and opens the info tab.
            GameUIManager.instance.RemoveShowArgs("PGR_Group");
        }
        else
        {
            if (mInfoTab != null)
                mInfoTab.pressed = true;
        }
        Singleton<GroupBossManager>.GetInstance().GetBossStatus();

        // Raises the approve-count event that this panel handles in
        // OnGroupMemberCheckCountChanged, so the badge is refreshed on each show.
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEAPPROVECOUNTCHANGED);
    }

    /// <summary>
    /// Each show*Panel method follows the same order: send its data request, turn on its own
    /// content object and turn off the other four, then call its sub-panel's OnShow.
    /// </summary>
    void showInfoPanel()
    {
        MsgGroup.GetIuInfo();

        if (mInfo != null)
        {
            mInfo.SetActive(true);
        }
        if (mGroupMember != null)
        {
            mGroupMember.SetActive(false);
        }
        if (mActivity != null)
        {
            mActivity.SetActive(false);
        }
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.SetActive(false);
        }
        if (mGroupBuild != null && mGroupBuild.gameObject != null)
        {
            mGroupBuild.gameObject.SetActive(false);
        }
        if (groupInfo != null)
        {
            groupInfo.OnShow();
        }
    }

    void showGroupMemberPanel()
    {
        MsgGroup.GetIuMembers();
        if (mInfo != null)
        {
            mInfo.SetActive(false);
        }
        if (mGroupMember != null)
        {
            mGroupMember.SetActive(true);
        }
        if (mActivity != null)
        {
            mActivity.SetActive(false);
        }
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.SetActive(false);
        }
        if (mGroupBuild != null && mGroupBuild.gameObject != null)
        {
            mGroupBuild.gameObject.SetActive(false);
        }
        if (groupMember != null)
        {
            groupMember.OnShow();
        }
    }

    /// <summary>
    /// The activity tab sends no MsgGroup request before switching; it asks GroupMeetManager for
    /// open times after its sub-panel is shown.
    /// </summary>
    void showActivityPanel()
    {
        if (mInfo != null)
        {
            mInfo.SetActive(false);
        }
        if (mGroupMember != null)
        {
            mGroupMember.SetActive(false);
        }
        if (mActivity != null)
        {
            mActivity.SetActive(true);
        }
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.SetActive(false);
        }
        if (mGroupBuild != null && mGroupBuild.gameObject != null)
        {
            mGroupBuild.gameObject.SetActive(false);
        }
        if (groupActivityEx != null)
        {
            groupActivityEx.OnShow();
        }

        Singleton<GroupMeetManager>.GetInstance().GetOpenTimes();
    }

    private void showBuildPanel()
    {
        MsgGroup.SendBuildInfo();

        if (mInfo != null)
        {
            mInfo.SetActive(false);
        }
        if (mGroupMember != null)
        {
            mGroupMember.SetActive(false);
        }
        if (mActivity != null)
        {
            mActivity.SetActive(false);
        }
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.SetActive(false);
        }
        if (mGroupBuild != null && mGroupBuild.gameObject != null)
        {
            mGroupBuild.gameObject.SetActive(true);
        }
        if (groupBuild != null && groupBuild.gameObject != null)
        {
            groupBuild.OnShow();
        }
    }

    void showGroupMemberCheckPanel()
    {
        MsgGroup.GetApplyList();

        if (mInfo != null)
        {
            mInfo.SetActive(false);
        }
        if (mGroupMember != null)
        {
            mGroupMember.SetActive(false);
        }
        if (mActivity != null)
        {
            mActivity.SetActive(false);
        }
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.SetActive(true);
        }
        if (mGroupBuild != null && mGroupBuild.gameObject != null)
        {
            mGroupBuild.gameObject.SetActive(false);
        }
        if (groupMemberCheck != null)
        {
            groupMemberCheck.OnShow();
        }
    }

    /// <summary>
    /// The count is unsigned, so below 1 means exactly 0: badge and number are hidden. Otherwise
    /// both show, e.g. 4 pending requests displays "4".
    /// </summary>
    void OnGroupMemberCheckCountChanged(ClientEvent eve)
    {
        uint approveCount = Singleton<GroupManager>.GetInstance().getGroupApproveCount();
        if (approveCount < 1)
        {
            if (mRedIcon != null)
            {
                mRedIcon.gameObject.SetActive(false);
            }
            if (mGroupMemberCheckCount != null)
            {
                mGroupMemberCheckCount.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mRedIcon != null)
            {
                mRedIcon.gameObject.SetActive(true);
            }
            if (mGroupMemberCheckCount != null)
            {
                mGroupMemberCheckCount.gameObject.SetActive(true);
                mGroupMemberCheckCount.text = Singleton<GroupManager>.GetInstance().getGroupApproveCount().ToString();
            }
        }
    }

    /// <summary>
    /// Shows the review tab on this event whatever the player's role, without the leader check that
    /// OnFlushGroupInfo makes.
    /// </summary>
    void OnBeHandSuccess(ClientEvent eve)
    {
        if (mGroupMemberCheckTab != null)
        {
            mGroupMemberCheckTab.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the "online/total" label in step with member status events, skipping the update while
    /// getMyGroupInfo returns null.
    /// </summary>
    void OnMemberStatusChanged(ClientEvent eve)
    {
        if (mMemberOnLineCount != null)
        {
            GroupInfo myGroup = Singleton<GroupManager>.GetInstance().getMyGroupInfo();
            if (myGroup == null)
                return;
            mMemberOnLineCount.text = Singleton<GroupManager>.GetInstance().getOnlineMemberCount() + "/" + Singleton<GroupManager>.GetInstance().mAllMemberList.Count;
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Clears cached widgets, forwards OnRemove to each added sub-panel, and unregisters the same
    /// five handlers Awake registered.
    /// </summary>
    public override void OnRemove()
    {
        mActivity = null;
        mActivityTab = null;
        mQuitButton = null;
        mGroupMemberCheck = null;
        mGroupMemberCheckTab = null;
        mGroupMember = null;
        mInfo = null;
        mInfoTab = null;
        mMemberTab = null;
        mMemberOnLineCount = null;
        mGroupMemberCheckCount = null;
        mRedIcon = null;

        mGroupBuild = null;

        if (groupInfo != null)
        {
            groupInfo.OnRemove();
        }
        if (groupMember != null)
        {
            groupMember.OnRemove();
        }
        if (groupActivityEx != null)
        {
            groupActivityEx.OnRemove();
        }
        if (groupMemberCheck != null)
        {
            groupMemberCheck.OnRemove();
        }
        if (groupBuild != null)
        {
            groupBuild.OnRemove();
        }

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMemberStatuChange, OnMemberStatusChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEBeHandedSuccess, OnBeHandSuccess);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEAPPROVECOUNTCHANGED, OnGroupMemberCheckCountChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUpdateMemberIUSatus,updateBottom);
    }

    void OnQuitButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGR_Group", false);
    }
}
