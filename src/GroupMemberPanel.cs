/*
 * Drives the group member window: Awake finds the member list, offline checkbox, count label and
 * five buttons under Anchor/Window, wires their clicks and subscribes six client events that
 * OnRemove detaches again. Member rows are rebuilt from GroupManager lists by flushMemberInfo or
 * flushMemberInfoOnShowOfflineClicked, and mMemberItemList keeps the built rows so the count,
 * post, fire-out and success handlers can read their checkboxes. OnShow sets button visibility
 * from the local player's role and the number of checked rows. Disband, leave and fire-out all
 * share the PAF_Affirm window by setting AffrimManager text and callbacks before showing it, and
 * Update ticks the disband countdown once per second.
 */
using UnityEngine;

using System.Collections.Generic;
using FenteDex;
using Common;
using T3MsgHandle;

internal class GroupMemberPanel : MonoBehaviour
{
  private ExUIListViewTest mMemberList;

  private ExUIButton mPostButton = null;


  private ExUIButton mKeepAwayButton = null;


  private ExUIButton mRecruitButton = null;

  private ExUIButton mLeaveButton = null;

  /// <summary>
  /// Holds the rows currently in mMemberList in display order; both are cleared together before
  /// each rebuild so indexes match. OnRemove sets it to null, after which getCheckItems,
  /// fireOutMembers and the click handlers return early.
  /// </summary>
  private List<MemberListItem> mMemberItemList = null;

  private ExUICheckbox mCheckBox = null;

  private ExUIButton mDissolveButton = null;

  private UILabel mMemberOnLineCount;

  /// <summary>
  /// While true, every frame rewrites the affirm text with the remaining disband time and shows
  /// PAF_Affirm again. OnEnterDissolve sets it only when the group is disbanding; DisBandGroup and
  /// CancelDisBand clear it.
  /// </summary>
  private bool mShowDissolveCountDown;

  /// <summary>
  /// Accumulates frame time for the one-second countdown tick; the remainder above one second is
  /// kept, not discarded.
  /// </summary>
  public float mDeltaTime = 0;

  /// <summary>
  /// If Anchor/Window or the list view is missing, Awake returns before finding the buttons and
  /// before subscribing any event. The row list is created first so later counts see an empty list
  /// instead of null.
  /// </summary>
  void Awake()
  {
    mMemberItemList = new List<MemberListItem>();

    GameObject winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
    if (winObj == null)
      return;

    mMemberList = ObjectCommon.GetChildExUIListViewTest(winObj, "people/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
    if (mMemberList == null)
      return;


    mCheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(winObj, "people/fuxuankuang");
    if( mCheckBox != null )
    {
      // Starts unchecked; flushMemberInfo later sets it to GroupManager's mShowOffline.
      mCheckBox.isChecked = false;
      mCheckBox.onClickEvent = OnShowOfflineClicked;
    }

    mMemberOnLineCount = ObjectCommon.GetChildUILabel(winObj, "people/number");

    mPostButton = ObjectCommon.GetChildExUIButton(winObj, "b_post");
    if (mPostButton != null)
    {
		  mPostButton.OnButtonClick = OnPostButtonClicked;
    }

    mKeepAwayButton = ObjectCommon.GetChildExUIButton(winObj, "b_out");
    if (mKeepAwayButton != null)
    {
      mKeepAwayButton.OnButtonClick = OnOutButtonClicked;
    }

    mRecruitButton = ObjectCommon.GetChildExUIButton(winObj, "b_takein");
    if (mRecruitButton != null)
    {
      mRecruitButton.OnButtonClick = OnRecruitButtonClicked;
    }

    mLeaveButton = ObjectCommon.GetChildExUIButton(winObj, "b_leave");
    if (mLeaveButton != null)
    {
      mLeaveButton.OnButtonClick = OnLeaveButtonClicked;
    }

    mDissolveButton = ObjectCommon.GetChildExUIButton(winObj, "b_dissolve");
    if( mDissolveButton != null )
    {
      mDissolveButton.OnButtonClick = OnEnterDissolve;
    }
    mShowDissolveCountDown = false;

    // Each of these six registrations is removed in OnRemove; until it runs, the handlers stay
    // attached to this component.
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEMemberStatuChange, OnMemberStatusChanged);
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEFireOutSuccess, OnFireOutMemberSuccess);
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEMemberExitGroup, OnMemberExitGroup);
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEBeHandedSuccess, OnBeHandedSuccess);
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEGROUPMEMBERCHECKCHANGED, OnMemberCheckChanged);
    ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
  }

  public void OnRemove()
  {
    mMemberList = null;

    mPostButton = null;

    mRecruitButton = null;

    mLeaveButton = null;

    mKeepAwayButton = null;

    // Clear runs before the reference is dropped.
    mMemberItemList.Clear();
    mMemberItemList = null;
    mCheckBox = null;
		mDissolveButton = null;

    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEMemberStatuChange, OnMemberStatusChanged);
    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEFireOutSuccess, OnFireOutMemberSuccess);
    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEMemberExitGroup, OnMemberExitGroup);
    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEGROUPMEMBERCHECKCHANGED, OnMemberCheckChanged);
    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEBeHandedSuccess, OnBeHandedSuccess);
    ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
  }

  /// <summary>
  /// Leader: leave is hidden, recruit shown, and post and fire-out shown but disabled until at
  /// least one row is checked. Deputy leader and every other member see the same set: recruit and
  /// leave shown, post and fire-out hidden. Called at the start of both rebuilds and on every
  /// check-change event, so the enable state follows the checkboxes.
  /// </summary>
  public void OnShow()
  {
    if (GroupManager.GetInstance().mIsLeader)
    {
      if (mLeaveButton != null)
      {
        mLeaveButton.gameObject.SetActive(false);
      }
      // The count includes the player's own row and rows with iuTitle 0u, so checking only those
      // still enables the buttons; the click handlers skip such rows.
      if (getCheckItems() < 1)
      {
        if (mKeepAwayButton != null)
        {
          mKeepAwayButton.gameObject.SetActive(true);
          mKeepAwayButton.disable = true;
        }
        if (mPostButton != null)
        {
          mPostButton.gameObject.SetActive(true);
          mPostButton.disable = true;
        }

				if (mRecruitButton != null)
				{
					mRecruitButton.gameObject.SetActive(true);
				}
      }
      else
      {
        if (mKeepAwayButton != null)
        {
          mKeepAwayButton.gameObject.SetActive(true);
          mKeepAwayButton.disable = false;
        }
        if (mPostButton != null)
        {
          mPostButton.gameObject.SetActive(true);
          mPostButton.disable = false;
        }
				if (mRecruitButton != null)
				{
					mRecruitButton.gameObject.SetActive(true);
				}
      }
    }
    else if (GroupManager.GetInstance().mIsDeputyLeader)
    {
      if (mKeepAwayButton != null)
      {
        mKeepAwayButton.gameObject.SetActive(false);
        mKeepAwayButton.disable = false;
      }
      if (mRecruitButton != null)
      {
        mRecruitButton.gameObject.SetActive(true);
      }
      if (mLeaveButton != null)
      {
        mLeaveButton.gameObject.SetActive(true);
      }
      if (mPostButton != null)
      {
        mPostButton.gameObject.SetActive(false);
      }
    }
    else
    {
      if (mKeepAwayButton != null)
      {
        mKeepAwayButton.gameObject.SetActive(false);
      }
      if (mPostButton != null)
      {
        mPostButton.gameObject.SetActive(false);
      }
      if (mRecruitButton != null)
      {
        mRecruitButton.gameObject.SetActive(true);
      }
      if (mLeaveButton != null)
      {
        mLeaveButton.gameObject.SetActive(true);
      }
    }

    // The dissolve button is shown only when the own group's iuTitle is 0u; OnFlushGroupInfo then
    // picks its label and ignores its null argument. Without group info its visibility is left as
    // it was.
    if (mDissolveButton != null)
    {
			FenteDex.GroupInfo _GroupInfo =  GroupManager.GetInstance().getMyGroupInfo();
      if (_GroupInfo != null)
      {
				if( _GroupInfo.iuTitle == 0u)
				{
					mDissolveButton.gameObject.SetActive(true);
          OnFlushGroupInfo(null);
				}
				else
				{
					mDissolveButton.gameObject.SetActive(false);
				}
      }  
    }    

    if (mMemberOnLineCount != null)
    {
      // Text is online count over total, e.g. 3 online of 10 gives "3/10"; the total is all of
      // mAllMemberList whatever the offline filter shows.
      mMemberOnLineCount.text = GroupManager.GetInstance().getOnlineMemberCount() + "/" + GroupManager.GetInstance().mAllMemberList.Count;
    }
  }

  /// <summary>
  /// Confirm callback of the dissolve dialog: state 0 requests a delayed disband, Disbanding
  /// cancels it, and any other state sends nothing. The countdown display stops either way.
  /// </summary>
  void DisBandGroup()
  {
    GroupInfo _GroupInfo = GroupManager.GetInstance().getMyGroupInfo();
    if (_GroupInfo == null)
      return;

    if ((int)_GroupInfo.iuState == 0)
    {
      MsgGroup.DelayDisBandGroup();
    }
    else if (_GroupInfo.iuState == IUState.IUState_Disbanding)
    {
      MsgGroup.CancelDisBand();      
    }

    mShowDissolveCountDown = false;
  }

  /// <summary>
  /// Hides the dialog and stops the countdown refresh; it sends no request, so the group's disband
  /// state is unchanged.
  /// </summary>
  void CancelDisBand()
  {
    GameUIManager.instance.ShowWindow("PAF_Affirm", false);
    mShowDissolveCountDown = false;
  }

	void Update()
	{

		updateDissolve();
	}

  /// <summary>
  /// Ticks at most once per frame: 0.98 plus a 0.05 frame gives 1.03, one tick, 0.03 carried. A
  /// single 2.5-second frame still ticks only once. The decrement is made on the GroupInfo returned
  /// by GroupManager and stops at 0.
  /// </summary>
  void updateDissolve()
  {
    GroupInfo _GroupInfo = GroupManager.GetInstance().getMyGroupInfo();
    if (_GroupInfo != null)
    {
	    bool secondRefresh = false;
	    mDeltaTime += Time.deltaTime;
		  if (mDeltaTime >= 1.0f)
		  {
			  secondRefresh = true;
			  mDeltaTime -= 1.0f;
		  }

		  if( secondRefresh  &&   _GroupInfo.disbandTime > 0)
      {        
		    _GroupInfo.disbandTime--;
      }

      // Text and ShowWindow are applied every frame while the flag holds, so the shown time
      // follows disbandTime.
      if (mShowDissolveCountDown)
      {      
        string warnWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("CancelDisbandTip");
        string timestring = CountDownManager.GetInstance().GetSecondMinuteHourStr(_GroupInfo.disbandTime);
        string leftWord = string.Format(warnWords, timestring);
        AffrimManager.GetInstance().WarningWords = leftWord;
        GameUIManager.instance.ShowWindow("PAF_Affirm", true);
      }
    }
  }

  /// <summary>
  /// 得到选中成员的个数
  /// </summary>
  /// <returns></returns>
  public int getCheckItems()
  {
    int result = 0;
    if (mMemberItemList == null)
      return 0;
    // Null entries are skipped; the player's own row and iuTitle 0u rows are counted like any
    // other.
    for (int i = 0, length = mMemberItemList.Count; i < length; i++)
    {
      if (mMemberItemList[i] == null)
        continue;

      if (mMemberItemList[i].uiCheckBox.isChecked)
      {
        result++;
      }
    }
    return result;
  }
  /**
   * 刷新成员列表
   * */
  private void flushMemberInfo()
  {
    // OnShow runs before the rows are cleared, so button enable state is taken from the previous
    // rows' checks. The fetched list is stored as the current list, even when null, and the
    // offline toggle later rebuilds from it.
    OnShow();
    mMemberList.Clear();
    mMemberItemList.Clear();
		if(mCheckBox != null )    
			mCheckBox.isChecked = GroupManager.GetInstance().mShowOffline;
    List<MemberInfo> memberList = GroupManager.GetInstance().getResultMemberList();
    GroupManager.GetInstance().setMcurrentListMemberInfo(memberList);
    if (memberList == null)
      return;
    // Numbers only rows actually added, from 1: with online, offline, online and offline hidden,
    // the rows get 1 and 2.
    uint count = 1;
    for (int i = 0; i < memberList.Count; i++)
    {
      if (memberList[i] == null)
        continue;

      //只显示玩家在线 过滤偷懒的玩家
      if (!memberList[i].isOnline && !GroupManager.GetInstance().mShowOffline)
        continue;

      MemberListItem item = mMemberList.AddElmToList<MemberListItem>();
      item.setMemberByInfo(memberList[i], count);
      count++;
      mMemberItemList.Add(item);
    }

    if (mMemberOnLineCount != null)
    {
      GroupInfo _GroupInfo = GroupManager.GetInstance().getMyGroupInfo();
      if (_GroupInfo != null)
      {
        // The label changes only when own group info exists.
        mMemberOnLineCount.text = GroupManager.GetInstance().getOnlineMemberCount() + "/" + GroupManager.GetInstance().mAllMemberList.Count;       
      }
    }
  }
  /**
   * 显示在线玩家
   * */
  private void flushMemberInfoOnShowOfflineClicked()
  {
    // Rebuilds from the list cached by flushMemberInfo without fetching again, and leaves the
    // offline checkbox and the count label as they are.
    OnShow();
    mMemberList.Clear();
    mMemberItemList.Clear();
    List<MemberInfo> memberList = GroupManager.GetInstance().getMcurrentListMemebrInfo();
    if (memberList == null)
      return;
    uint count = 1;
    for (int i = 0; i < memberList.Count; i++)
    {
      if (memberList[i] == null)
        continue;

      //只显示玩家在线 过滤偷懒的玩家
      if (!memberList[i].isOnline && !GroupManager.GetInstance().mShowOffline)
        continue;

      MemberListItem item = mMemberList.AddElmToList<MemberListItem>();
      item.setMemberByInfo(memberList[i], count);
      count++;
      mMemberItemList.Add(item);
    }
  }
  /***
   * 清理选中玩家
   * */
  private void fireOutMembers()
  {
    // Confirm callback of the fire-out dialog; the player's own row and iuTitle 0u rows are never
    // sent.
    if (mMemberItemList == null)
      return;
    for (int i = 0, length = mMemberItemList.Count; i < length; i++)
    {
      if (mMemberItemList[i] == null)
        return;

      MemberListItem it = mMemberItemList[i];
      if (it.mMemberInfo.name.Equals(UserEntity.UserName) || it.mMemberInfo.iuTitle.Equals(0u))
        continue;

      if (it.uiCheckBox != null && it.uiCheckBox.isChecked)
      {
        // Sends one fire-out request per eligible checked row. The success handler relies on those rows
        // still being checked when the reply arrives.
        MsgGroup.FireOutMember(it.mMemberInfo.mId);
      }
    }
  }

  void ToLeaveGroup()
  {
    // Confirm callback of the leave dialog.
    MsgGroup.MemberLeave();
  }
  /// <summary>
  /// 点击传位
  /// </summary>
  void OnPostButtonClicked()
  {
    //先判断是否只有一个
    if (getCheckItems() > 1)
    {
      // Stops when more than one row is checked, counting rows the loop below would skip.
      MessageCodeMgr.GetInstance().ShowMessage("IU_POST_NUMBER_LIMIT");
      return;
    }


    // The role check comes after the count check, so a non-leader with several rows checked sees
    // the count message.
    if (!GroupManager.GetInstance().mIsLeader)
    {
      MessageCodeMgr.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("not_power"));
      return;
    }
    /**
     * 判断有没有选中可传的人员
     */
    bool HasSelectMember = false;
    if (mMemberItemList == null)
      return;
    int postCount = 0;
    for (int i = 0, length = mMemberItemList.Count; i < length; i++)
    {
      if (mMemberItemList[i] == null)
        continue;

      if (mMemberItemList[i].mMemberInfo.name.Equals(UserEntity.UserName) || mMemberItemList[i].mMemberInfo.iuTitle.Equals(0u))
        continue;

      if (mMemberItemList[i].uiCheckBox.isChecked)
      {
        // Each eligible checked row is passed to SetItitle; isShowLeader follows the first such
        // row and is true only when its iuTitle is 1u.
        GroupManager.GetInstance().SetItitle(mMemberItemList[i].mMemberInfo.mId);
        postCount++;
        if (postCount == 1)
        {
          if(mMemberItemList[i].mMemberInfo.iuTitle.Equals(1u))
          {
            GroupManager.GetInstance().isShowLeader = true;
          }
          else
          {
            GroupManager.GetInstance().isShowLeader = false;
          }
        }
        HasSelectMember = true;
      }
    }

    if (postCount > 1)
    {
      GroupManager.GetInstance().justShowMember = true;
      GroupManager.GetInstance().isShowLeader = false;
    }
    else
    {
      GroupManager.GetInstance().justShowMember = false;
    }


    // Checking only the player's own row or an iuTitle 0u row opens no window and shows no
    // message.
    if (HasSelectMember )
    {

      GameUIManager.instance.ShowWindow("PGP_GroupPosts");
    }
  }
  /// <summary>
  /// 点击招募
  /// </summary>
  void OnRecruitButtonClicked()
  {
    // The cost is a fixed 5; the prompt shows that number followed by the inline markup string
    // into the vitem_consume text.
    int costVal = 0;
    costVal = System.Convert.ToInt32(5);

    string moneyString = costVal + "<I=1,30,30>#item_1:bule</I>";
    string affirmWord = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("vitem_consume"), moneyString);
    AffrimManager.GetInstance().ShowAffrimWindow( affirmWord, OnClickAccessOK, null );
  }

  void OnClickAccessOK()
  {
    int costVal = 0;
    costVal = System.Convert.ToInt32(5);
    // Affordability of the same 5 is checked in UNBOUND_YUANBAO at confirm time; when short, a
    // message is shown and no recruit request is made.
    if (!MoneyManger.GetInstance().CanAfford(T3MoneyType.UNBOUND_YUANBAO, costVal))
    {
      MessageCodeMgr.GetInstance().ShowMessage("GMPETHATCHFIALTIPS");
      return;
    }
    GroupManager.GetInstance().Recruit(costVal);
  }

  void OnEnterDissolve()
  {
    // Default prompt; replaced below by the remaining-time prompt when the group is already
    // disbanding.
    string warnWord = T3StringManager.StringManagerParser.instance().GetStaticStringVal("DisbandGroupTip");

    GroupInfo _GroupInfo = GroupManager.GetInstance().getMyGroupInfo();
    if (_GroupInfo != null && _GroupInfo.iuState == IUState.IUState_Disbanding)
    {
      string warnWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("CancelDisbandTip");
      string timestring = CountDownManager.GetInstance().GetSecondMinuteHourStr(_GroupInfo.disbandTime);
      warnWord = string.Format(warnWords, timestring);
      // Makes updateDissolve keep the shown time current while the dialog is open.
      mShowDissolveCountDown = true;
    }

    AffrimManager.GetInstance().WarningWords = warnWord;
    // Both callbacks are set each time because PAF_Affirm is shared with the leave and fire-out
    // dialogs.
    AffrimManager.GetInstance().OnAffirmed = DisBandGroup;
    AffrimManager.GetInstance().OnCanceled = CancelDisBand;


    GameUIManager.instance.ShowWindow("PAF_Affirm");
  }

  /// <summary>
  /// 退出公会
  /// </summary>
  void OnLeaveButtonClicked()
  {
    AffrimManager.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warn_to_leave_group");
    AffrimManager.GetInstance().OnAffirmed = ToLeaveGroup;

    GameUIManager.instance.ShowWindow("PAF_Affirm");
  }
  /// <summary>
  /// 点击逐出
  /// </summary>
  void OnOutButtonClicked()
  {
    // Stops at the first eligible checked row; with none, no dialog opens.
    bool HasSelectMember = false;
    if (mMemberItemList == null)
      return;
    for (int i = 0, length = mMemberItemList.Count; i < length; i++)
    {
      if (mMemberItemList[i] == null)
        continue;

      if (mMemberItemList[i].mMemberInfo.name.Equals(UserEntity.UserName) || mMemberItemList[i].mMemberInfo.iuTitle.Equals(0u))
        continue;

      if (mMemberItemList[i].uiCheckBox.isChecked)
      {
        HasSelectMember = true;
        break;
      }
    }

    if (HasSelectMember)
    {
      AffrimManager.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warn_to_fire_member");
      AffrimManager.GetInstance().OnAffirmed = fireOutMembers;

      GameUIManager.instance.ShowWindow("PAF_Affirm");
    }
  }
  /// <summary>
  /// 显示下线玩家
  /// </summary>
  void OnShowOfflineClicked()
  {
    // Flips the shared flag, then rebuilds from the cached list so offline rows appear or vanish.
    if (GroupManager.GetInstance().mShowOffline)
    {
      GroupManager.GetInstance().mShowOffline = false;
    }
    else
    {
      GroupManager.GetInstance().mShowOffline = true;
    }
		flushMemberInfoOnShowOfflineClicked();
  }

  /// <summary>
  /// 成员选中状态改变事件
  /// </summary>
  /// <param name="eve"></param>
  void OnMemberCheckChanged(ClientEvent eve)
  {
    // Recomputes button enable state after a row's checkbox changes.
    OnShow();
  }
  /**
   * 监听成员状态（主要是说上下线状态）
   * */
  void OnMemberStatusChanged(ClientEvent eve)
  {
    // Fetches a fresh list and rebuilds the rows.
    flushMemberInfo();
  }
  /**
  * 监听成员踢除成功
  * */
  void OnFireOutMemberSuccess(ClientEvent eve)
  {
    // Removes from mAllMemberList, by object reference, the member of each row still checked, then
    // rebuilds the rows from a fresh fetch.
    if (mMemberItemList == null)
      return;
    for (int i = 0, length = mMemberItemList.Count; i < length; i++)
    {
      if (mMemberItemList[i] == null)
        continue;

      MemberListItem item = mMemberItemList[i];
      if (item.uiCheckBox != null && item.uiCheckBox.isChecked)
      {
        GroupManager.GetInstance().mAllMemberList.Remove(item.mMemberInfo);
      }
    }
    flushMemberInfo();
  }
  /**
   * 监听公会成员退出
   * */
  void OnMemberExitGroup(ClientEvent eve)
  {

    string memberId = string.Empty;
    // Parameter 0 holds the leaving member's id as text; it is parsed with ulong.Parse on each
    // comparison, which throws on a non-numeric value.
    eve.GetParameterString(ref memberId, 0);
    if (GroupManager.GetInstance().mAllMemberList == null)
      return;

    for (int i = 0; i < GroupManager.GetInstance().mAllMemberList.Count; i++)
    {
      if (GroupManager.GetInstance().mAllMemberList[i] == null)
        continue;

      // Only the first match is removed; breaking right after also avoids indexing the shifted
      // list.
      if (GroupManager.GetInstance().mAllMemberList[i].mId == ulong.Parse(memberId))
      {
        GroupManager.GetInstance().mAllMemberList.Remove(GroupManager.GetInstance().mAllMemberList[i]);
        break;
      }
    }
    flushMemberInfo();
  }

  /// <summary>
  /// After a successful hand-over the leave, post and recruit buttons are hidden and fire-out is
  /// shown; the next OnShow sets them again from the role flags.
  /// </summary>
  void OnBeHandedSuccess(ClientEvent eve)
  {
    if (mLeaveButton != null)
    {
      mLeaveButton.gameObject.SetActive(false);
    }
    if (mKeepAwayButton != null)
    {
      mKeepAwayButton.gameObject.SetActive(true);
    }
    if (mPostButton != null)
    {
      mPostButton.gameObject.SetActive(false);
    }
    if (mRecruitButton != null)
    {
      mRecruitButton.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Shows the cancel-disband label while the group is disbanding and the disband label otherwise;
  /// without group info the label is left unchanged.
  /// </summary>
  void OnFlushGroupInfo(ClientEvent eve)
  {
    FenteDex.GroupInfo _GroupInfo = FenteDex.GroupManager.GetInstance().getMyGroupInfo();
    if (_GroupInfo == null)
      return;
    if( _GroupInfo.iuState == FenteDex.IUState.IUState_Disbanding )
    {
      mDissolveButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("CancelDisband");
    }
    else
    {
      mDissolveButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("DisbandUnion");
    }
  }
}
