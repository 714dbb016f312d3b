/*
 * Team window with a member tab and an applicant tab. Awake finds controls by child path under
 * Anchor/Window, hides the two row templates, wires the handlers and subscribes to team and
 * dungeon events. Both lists grow by cloning their template into a grid and never shrink; rows
 * left over are cleared and hidden. Action buttons walk the rows and collect each checked row
 * whose data is present. They pass each row's DataSetIndex to TeamManager, while SetButtonState
 * hides leader-only buttons and disables actions during a dungeon.
 */
using System;
using System.Collections.Generic;
using Common;
using ProtoTable;
using FenteDex;
using UnityEngine;

public class UITeamPanel : GameUIPanelBase
{
    public enum TTeamPanelView
    {
        enMemberList,
        enApplyerList,
        None
    }
    /// <summary>
    /// Makes RegisterEvent and UnRegisterEvent idempotent, so the four handlers are added once and
    /// removed once. This matters because Awake, OnShow, OnClose and OnRemove all call one or the
    /// other.
    /// </summary>
    bool mIsRegistered;
    TTeamPanelView mEnview;

    ExUIButton mBtnQuit;
    ExUITab mTabMember;
    ExUITab mTabApplyer;

    /// <summary>
    /// Background of the applicant count badge; FlushApplyerCount shows it together with
    /// mLabApplyerCount only when the count is positive.
    /// </summary>
    GameObject mObjApplyerBack;
    UILabel mLabApplyerCount;
    ExUIButton mBtnDisMiss;

    ExUIButton mBtnKick;
    ExUIButton mBtnLeave;
    ExUIButton mBtnSetLeader;

    /// <summary>
    /// Member row wrappers in grid order. After FlushTeamMembers, row i shows the i-th present
    /// member, and any rows beyond that are cleared.
    /// </summary>
    List<UITeamMemberNode> mLisMembers;
    GameObject mObjMemberTemplete;
    ExUIGrid mMemberGrid;

    ExUIDraggablePanel mMemberDraggablePanel;

    ExUIButton mBtnAccept;
    ExUIButton mBtnDeny;
    List<UITeamApplyerNode> mLisApplyers;
    GameObject mObjApplyerTemplete;
    ExUIGrid mApplyerGrid;
    ExUIDraggablePanel mApplyerDraggablePanel;

    /// <summary>
    /// Every lookup is null-checked, so a missing child leaves that control unwired instead of
    /// throwing. If Anchor/Window itself is missing, the method returns at once: no control is
    /// found, both lists stay null and no events are registered.
    /// </summary>
    void Awake()
    {
        mIsRegistered = false;
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if(anchor == null)
        {
            return;
        }

        mBtnQuit = ObjectCommon.GetChildExUIButton(anchor, "lv0/bquit");

        if(mBtnQuit != null)
        {
            // Quit and OnQuitClicked both call ShowWindow for PTM_Team with false.
            mBtnQuit.OnButtonClick = Quit;
        }

        mTabApplyer = ObjectCommon.GetChildExUITab(anchor, "lv0/tabs/t_examin");
        if(mTabApplyer != null)
        {
            // The applicant rows are rebuilt from this tab click or from an applicant-changed
            // event, never from OnShow.
            mTabApplyer.OnClickHandler = FlushApplyers;
        }

        mTabMember = ObjectCommon.GetChildExUITab(anchor, "lv0/tabs/t_list");
        if(mTabMember != null)
        {
            mTabMember.OnClickHandler = OnTabMemeberClicked;
        }

        mObjApplyerBack = ObjectCommon.GetChild(anchor, "lv0/tabs/t_examin/s1");
        mLabApplyerCount = ObjectCommon.GetChildUILabel(anchor, "lv0/tabs/l1");

        mBtnDisMiss = ObjectCommon.GetChildExUIButton(anchor, "list/b_disslove");
        if(mBtnDisMiss != null)
        {
            mBtnDisMiss.OnButtonClick = OnDisMissClicked;
        }

        mBtnKick = ObjectCommon.GetChildExUIButton(anchor, "list/b_kicking");
        if(mBtnKick != null)
        {
            mBtnKick.OnButtonClick = OnKickClicked;
        }


        mBtnLeave = ObjectCommon.GetChildExUIButton(anchor, "list/b_leave");
        if(mBtnLeave != null)
        {
            mBtnLeave.OnButtonClick = OnLeaveClicked;
        }

        mBtnSetLeader = ObjectCommon.GetChildExUIButton(anchor, "list/b_leader");
        if(mBtnSetLeader != null)
        {
            mBtnSetLeader.OnButtonClick = OnSetLeaderClicked;
        }

        mObjMemberTemplete = ObjectCommon.GetChild(anchor, "list/sv2/ExUIGrid/it0");

        if(mObjMemberTemplete != null)
        {
            // The template is only ever cloned and stays inactive; FlushTeamMembers activates each
            // clone.
            mObjMemberTemplete.SetActive(false);
        }

        mMemberGrid = ObjectCommon.GetChildComponent < ExUIGrid >(anchor, "list/sv2/ExUIGrid");
        mMemberDraggablePanel = ObjectCommon.GetChildComponent < ExUIDraggablePanel >(anchor, "list/sv2");
        mLisMembers = new List<UITeamMemberNode>();

        mBtnAccept = ObjectCommon.GetChildExUIButton(anchor, "examin/b_accept");
        if(mBtnAccept != null)
        {
            mBtnAccept.OnButtonClick = OnBtnAcceptClicked;
        }
        mBtnDeny = ObjectCommon.GetChildExUIButton(anchor, "examin/b_refuse");
        if(mBtnDeny != null)
        {
            mBtnDeny.OnButtonClick = OnBtnDenyClicked;
        }

        mObjApplyerTemplete = ObjectCommon.GetChild(anchor, "examin/sv2/ExUIGrid/it0");
        if(mObjApplyerTemplete != null)
        {
            mObjApplyerTemplete.SetActive(false);
        }

        mApplyerGrid = ObjectCommon.GetChildComponent < ExUIGrid >(anchor, "examin/sv2/ExUIGrid");
        mApplyerDraggablePanel = ObjectCommon.GetChildComponent < ExUIDraggablePanel >(anchor, "examin/sv2");
        mLisApplyers = new List<UITeamApplyerNode>();
        // Registering here covers the first showing; OnShow registers again, which the
        // mIsRegistered guard turns into a no-op.
        RegisterEvent();
    }

    /// <summary>
    /// Unsubscribing on close means hidden panels ignore team events; OnShow resubscribes and
    /// refreshes.
    /// </summary>
    public override void OnClose()
    {
        UnRegisterEvent();
    }

    /// <summary>
    /// Detaches every handler, frees each row wrapper and drops all references. The lists become
    /// null, and FlushTeamMembers or FlushApplyers would recreate them empty if called again.
    /// </summary>
    public override void OnRemove()
    {
        if(mBtnDisMiss != null)
        {
            mBtnDisMiss.OnButtonClick = null;
            mBtnDisMiss = null;
        }

        if(mBtnKick != null)
        {
            mBtnKick.OnButtonClick = null;
            mBtnKick = null;
        }
        if(mBtnLeave != null)
        {
            mBtnLeave.OnButtonClick = null;
            mBtnLeave = null;
        }
        if(mBtnSetLeader != null)
        {
            mBtnSetLeader.OnButtonClick = null;
            mBtnSetLeader = null;
        }
        if(mBtnAccept != null)
        {
            mBtnAccept.OnButtonClick = null;
            mBtnAccept = null;
        }
        if(mBtnDeny != null)
        {
            mBtnDeny.OnButtonClick = null;
            mBtnDeny = null;
        }
        if(mTabApplyer != null)
        {
            mTabApplyer.OnClickHandler = null;
            mTabApplyer = null;
        }
        if(mTabMember != null)
        {
            mTabMember.OnClickHandler = null;
            mTabMember = null;
        }
        if(mBtnQuit != null)
        {
            mBtnQuit.OnButtonClick = null;
            mBtnQuit = null;
        }
        mObjApplyerBack = null;
        mLabApplyerCount = null;

        if(mLisMembers != null)
        {
            for(int i = 0; i < mLisMembers.Count; i++)
            {
                if(mLisMembers[i] != null)
                {
                    mLisMembers[i].Free();
                    mLisMembers[i] = null;
                }
            }
            mLisMembers = null;
        }

        if(mLisApplyers != null)
        {
            for(int i = 0; i < mLisApplyers.Count; i++)
            {
                if(mLisApplyers[i] != null)
                {
                    mLisApplyers[i].Free();
                    mLisApplyers[i] = null;
                }
            }
            mLisApplyers = null;
        }

        mObjMemberTemplete = null;
        mMemberGrid = null;
        mMemberDraggablePanel = null;
        mObjApplyerTemplete = null;
        mApplyerGrid = null;
        mApplyerDraggablePanel = null;

        UnRegisterEvent();
    }

    /// <summary>
    /// The member tab is forced pressed and its rows rebuilt. The applicant badge count is
    /// refreshed here, but the applicant rows are not.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        RegisterEvent();
        FlushApplyerCount();
        TTeamPanelView tView = GetView();
        if(mTabMember != null)
        {
            mTabMember.pressed = true;
        }
        FlushTeamMembers();
        SetButtonState();
    }

    void Quit()
    {
        GameUIManager.instance.ShowWindow("PTM_Team", false, null);
    }

    void OnMemberChanged(ClientEvent eve)
    {
        FlushTeamMembers();
    }

    /// <summary>
    /// One applicant change updates both the rows and the badge count on the tab.
    /// </summary>
    void OnApplyerChanged(ClientEvent eve)
    {
        FlushApplyers();
        FlushApplyerCount();
    }

    /// <summary>
    /// When the player is no longer in a team, ShowWindow is called with false. The member list is
    /// still flushed, and since the collection loop breaks at once, every row is cleared.
    /// </summary>
    void OnTeamFlagChanged(ClientEvent eve)
    {
        if(TeamManager.GetInstance().IsInTeam() == false)
        {
            GameUIManager.instance.ShowWindow("PTM_Team", false, null);
        }
        FlushTeamMembers();
    }

    /// <summary>
    /// Only the button state depends on the dungeon flag, so no rows are rebuilt here.
    /// </summary>
    void OnDungeonRunChanged(ClientEvent eve)
    {
        SetButtonState();
    }

    /// <summary>
    /// Sends one ApplyAccept per qualifying row, so three checked applicants give three requests.
    /// Rows that are unchecked, have null data (as after Clear) or are not Present are skipped.
    /// </summary>
    void OnBtnAcceptClicked()
    {
        if(mLisApplyers == null)
        {
            return;
        }

        for(int i = 0; i < mLisApplyers.Count; i++)
        {
            if(mLisApplyers[i] == null)
            {
                continue;
            }

            if(mLisApplyers[i].IsChecked() == false)
            {
                continue;
            }

            CTMBasicData data = mLisApplyers[i].GetData();
            if(data == null)
            {
                continue;
            }

            if(data.Present == false)
            {
                continue;
            }
            TeamManager.GetInstance().ApplyAccept(data.DataSetIndex);
        }
    }

    /// <summary>
    /// Same selection rules as accept, but each qualifying row sends ApplyDecline instead.
    /// </summary>
    void OnBtnDenyClicked()
    {
        if(mLisApplyers == null)
        {
            return;
        }

        for(int i = 0; i < mLisApplyers.Count; i++)
        {
            if(mLisApplyers[i] == null)
            {
                continue;
            }

            if(mLisApplyers[i].IsChecked() == false)
            {
                continue;
            }

            CTMBasicData data = mLisApplyers[i].GetData();
            if(data == null)
            {
                continue;
            }

            if(data.Present == false)
            {
                continue;
            }
            TeamManager.GetInstance().ApplyDecline(data.DataSetIndex);
        }
    }

    void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PTM_Team", false, null);
    }

    void OnDisMissClicked()
    {
        TeamManager.GetInstance().DisMissTeam();
    }

    /// <summary>
    /// Kicks every checked, present member with one KickMember call each. Unlike set-leader, it
    /// puts no limit on how many are selected.
    /// </summary>
    void OnKickClicked()
    {
        if(mLisMembers == null)
        {
            return;
        }

        for(int i = 0; i < mLisMembers.Count; i++)
        {
            if(mLisMembers[i] == null)
            {
                continue;
            }

            if(mLisMembers[i].IsChecked() == false)
            {
                continue;
            }

            CTeamMemberDataEx data = mLisMembers[i].GetData();
            if(data == null)
            {
                continue;
            }

            if(data.Present == false)
            {
                continue;
            }
            TeamManager.GetInstance().KickMember(data.DataSetIndex);
        }
    }

    void OnLeaveClicked()
    {
        TeamManager.GetInstance().LeaveTeam();
    }

    /// <summary>
    /// Needs exactly one target. With no checked present members it shows SELECT_EMPTY, and with
    /// two or more it shows SELECT_DUP. Only a single selection reaches SetLeader.
    /// </summary>
    void OnSetLeaderClicked()
    {
        if(mLisMembers == null)
        {
            return;
        }

        List<uint> tempSelectUIDs = new List<uint>();
        for(int i = 0; i < mLisMembers.Count; i++)
        {
            if(mLisMembers[i] == null)
            {
                continue;
            }

            if(mLisMembers[i].IsChecked() == false)
            {
                continue;
            }

            CTeamMemberDataEx data = mLisMembers[i].GetData();
            if(data == null)
            {
                continue;
            }

            if(data.Present == false)
            {
                continue;
            }
            tempSelectUIDs.Add(data.DataSetIndex);
        }

        if(tempSelectUIDs.Count == 0)
        {
            RSingleton < MessageCodeMgr > .GetInstance().ShowMessage("SELECT_EMPTY");
            return;
        }

        if(tempSelectUIDs.Count > 1)
        {
            RSingleton < MessageCodeMgr > .GetInstance().ShowMessage("SELECT_DUP");
            return;
        }

        TeamManager.GetInstance().SetLeader(tempSelectUIDs[0]);
    }

    void RegisterEvent()
    {
        if(mIsRegistered)
        {
            return;
        }
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUITeamMemberChanged, OnMemberChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUITeamApplyerChanged, OnApplyerChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUITeamIdentityChanged, OnTeamFlagChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);

        mIsRegistered = true;
    }

    void UnRegisterEvent()
    {
        if(mIsRegistered == false)
        {
            return;
        }
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUITeamMemberChanged, OnMemberChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUITeamApplyerChanged, OnApplyerChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUITeamIdentityChanged, OnTeamFlagChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
        mIsRegistered = false;
    }

    /// <summary>
    /// The applicant tab wins if both tabs report pressed. The result is None when neither tab
    /// exists or neither is pressed.
    /// </summary>
    TTeamPanelView GetView()
    {
        if(mTabApplyer != null && mTabApplyer.pressed)
        {
            return TTeamPanelView.enApplyerList;
        }
        else if(mTabMember != null && mTabMember.pressed)
        {
            return TTeamPanelView.enMemberList;
        }
        return TTeamPanelView.None;
    }

    /// <summary>
    /// Activates the tab's related object before refreshing; the applicant side of the window is
    /// not touched here.
    /// </summary>
    void OnTabMemeberClicked()
    {
        if(mTabMember != null && mTabMember.relateObject != null)
        {
            mTabMember.relateObject.SetActive(true);
        }
        FlushTeamMembers();
    }
    /// <summary>
    /// Also refreshes the button state first, because membership changes can change leadership.
    /// </summary>
    void FlushTeamMembers()
    {

        SetButtonState();
        if(mLisMembers == null)
        {
            mLisMembers = new List<UITeamMemberNode>();
        }

        List<CTeamMemberDataEx> tempTeamList = new List<CTeamMemberDataEx>();
        // Only slots 0 to 2 are read, and empty or absent slots are skipped. For example, members
        // in slots 0 and 2 fill rows 0 and 1. IsInTeam is checked on every pass; when it is false
        // the list stays empty, so every existing row is cleared below.
        for(int i = 0; i < 3; i++)
        {
            if(TeamManager.GetInstance().IsInTeam() == false)
            {
                break;
            }
            CTeamMemberDataEx teamData = TeamManager.GetInstance().GetTeamMember(i);
            if(teamData == null || teamData.Present == false)
            {
                continue;
            }
            tempTeamList.Add(teamData);
        }

        // Zero or negative when there are already enough rows, so the loop does not run and no row
        // is removed. For example, 3 members and 1 row give 2 clones.
        int extCnt = tempTeamList.Count - mLisMembers.Count;
        for(int i = 0; i < extCnt; i++)
        {
            // Without a template or grid no row is added, and the fill loop below then skips the
            // indices it lacks.
            if(mObjMemberTemplete == null)
            {
                continue;
            }
            if(mMemberGrid == null)
            {
                continue;
            }
            UITeamMemberNode node = new UITeamMemberNode();
            GameObject newObj = NGUITools.AddChild(mMemberGrid.gameObject, mObjMemberTemplete);
            if(newObj == null)
            {
                continue;
            }
            // Named from the current row count plus one, so clones follow the template's it0 as
            // it1, it2 and so on.
            newObj.name = string.Format("it{0}", mLisMembers.Count + 1);
            newObj.SetActive(true);

            node.Init(newObj);
            mLisMembers.Add(node);

        }

        int refreshIndex = 0;
        for(; refreshIndex < tempTeamList.Count; refreshIndex++)
        {
            if(mLisMembers.Count <= refreshIndex || mLisMembers[refreshIndex] == null)
            {
                continue;
            }

            mLisMembers[refreshIndex].Flush(tempTeamList[refreshIndex]);
        }

        // Leftover rows are cleared (data set to null and hidden) rather than destroyed, so a
        // later flush can refill them.
        for(; refreshIndex < mLisMembers.Count; refreshIndex++)
        {
            if(mLisMembers[refreshIndex] == null)
            {
                continue;
            }

            mLisMembers[refreshIndex].Clear();
        }

        // Scrolls back to the top after every refresh, whether or not rows changed.
        if(mMemberDraggablePanel != null)
        {
            mMemberDraggablePanel.MoveToTop();
        }
    }

    /// <summary>
    /// Works the same way as FlushTeamMembers, but reads applicant slots 0 to 19 and leaves the
    /// button state alone.
    /// </summary>
    void FlushApplyers()
    {
        if(mLisApplyers == null)
        {
            mLisApplyers = new List<UITeamApplyerNode>();
        }

        List<CTMBasicData> tempTeamList = new List<CTMBasicData>();
        for(int i = 0; i < 20; i++)
        {
            if(TeamManager.GetInstance().IsInTeam() == false)
            {
                break;
            }
            CTMBasicData teamData = TeamManager.GetInstance().GetTeamApplyer(i);
            if(teamData == null || teamData.Present == false)
            {
                continue;
            }
            tempTeamList.Add(teamData);
        }

        int extCnt = tempTeamList.Count - mLisApplyers.Count;
        for(int i = 0; i < extCnt; i++)
        {
            if(mObjApplyerTemplete == null)
            {
                continue;
            }
            if(mApplyerGrid == null)
            {
                continue;
            }
            UITeamApplyerNode node = new UITeamApplyerNode();
            GameObject newObj = NGUITools.AddChild(mApplyerGrid.gameObject, mObjApplyerTemplete);
            if(newObj == null)
            {
                continue;
            }
            newObj.name = string.Format("it{0}", mLisApplyers.Count + 1);
            newObj.SetActive(true);

            node.Init(newObj);
            mLisApplyers.Add(node);
        }

        int refreshIndex = 0;
        for(; refreshIndex < tempTeamList.Count; refreshIndex++)
        {
            if(mLisApplyers.Count <= refreshIndex || mLisApplyers[refreshIndex] == null)
            {
                continue;
            }

            mLisApplyers[refreshIndex].Flush(tempTeamList[refreshIndex]);
        }

        for(; refreshIndex < mLisApplyers.Count; refreshIndex++)
        {
            if(mLisApplyers[refreshIndex] == null)
            {
                continue;
            }

            mLisApplyers[refreshIndex].Clear();
        }

        // Repositioning is requested only when rows were cloned on this call; rows that are merely
        // cleared do not trigger it.
        if((mApplyerGrid != null) && (extCnt > 0))
        {
            mApplyerGrid.repositionNow = true;
        }

        if(mApplyerDraggablePanel != null)
        {
            // The scroll position is reset on every refresh.
            mApplyerDraggablePanel.ResetPosition();
        }
    }

    /// <summary>
    /// Without the label this method returns at once and does not touch the background. A count of
    /// zero or less hides both the background and the label. The activeSelf checks mean SetActive
    /// is only called when the state actually changes.
    /// </summary>
    void FlushApplyerCount()
    {
        if(mLabApplyerCount == null)
        {
            return;
        }

        int count = TeamManager.GetInstance().GetApplyersCount();

        if(count <= 0)
        {
            if(mObjApplyerBack != null && mObjApplyerBack.activeSelf)
            {
                mObjApplyerBack.SetActive(false);
            }
            if(mLabApplyerCount.gameObject.activeSelf)
            {
                mLabApplyerCount.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            if(mObjApplyerBack != null && mObjApplyerBack.activeSelf == false)
            {
                mObjApplyerBack.SetActive(true);
            }
            if(mLabApplyerCount.gameObject.activeSelf == false)
            {
                mLabApplyerCount.gameObject.SetActive(true);
            }
        }

        mLabApplyerCount.text = count.ToString();
    }


    /// <summary>
    /// Two independent passes. Leadership decides whether dismiss, kick and set-leader are shown. A
    /// running dungeon decides the disable flag for those three plus leave and accept. Deny, quit
    /// and the tabs are affected by neither pass.
    /// </summary>
    void SetButtonState()
    {
        if(TeamManager.GetInstance().IsLeader())
        {
            if(mBtnDisMiss != null)
            {
                mBtnDisMiss.gameObject.SetActive(true);
            }
            if(mBtnKick != null)
            {
                mBtnKick.gameObject.SetActive(true);
            }
            if(mBtnSetLeader != null)
            {
                mBtnSetLeader.gameObject.SetActive(true);
            }
        }
        else
        {
            if(mBtnDisMiss != null)
            {
                mBtnDisMiss.gameObject.SetActive(false);
            }
            if(mBtnKick != null)
            {
                mBtnKick.gameObject.SetActive(false);
            }
            if(mBtnSetLeader != null)
            {
                mBtnSetLeader.gameObject.SetActive(false);
            }
        }

        // Hidden buttons still get their disable flag set here, so they come back with the right
        // state when leadership changes.
        bool isInDungeon = DungeonManager.GetInstance().DungeonPlaying();

        if(isInDungeon)
        {
            if(mBtnDisMiss != null)
            {
                mBtnDisMiss.disable = true;
            }
            if(mBtnKick != null)
            {
                mBtnKick.disable = true;
            }
            if(mBtnSetLeader != null)
            {
                mBtnSetLeader.disable = true;
            }

            if(mBtnLeave != null)
            {
                mBtnLeave.disable = true;
            }

            if(mBtnAccept != null)
            {
                mBtnAccept.disable = true;
            }
        }
        else
        {
            if(mBtnDisMiss != null)
            {
                mBtnDisMiss.disable = false;
            }
            if(mBtnKick != null)
            {
                mBtnKick.disable = false;
            }
            if(mBtnSetLeader != null)
            {
                mBtnSetLeader.disable = false;
            }

            if(mBtnLeave != null)
            {
                mBtnLeave.disable = false;
            }

            if(mBtnAccept != null)
            {
                mBtnAccept.disable = false;
            }
        }
    }
}
