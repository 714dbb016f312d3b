/*
 * Fills the group information page from GroupManager and routes its buttons to other windows and
 * to group requests. Awake binds the child widgets, hooks the button handlers, and registers three
 * ClientEventManager handlers plus a capital-changed callback. OnRemove unregisters that same set
 * and clears the static notice callback that OnShow installs, so the two calls must be paired.
 * OnShow does a full refresh, including role-dependent buttons; OnUpdateData, run on a
 * grade-change event, refreshes only the numeric fields. Upgrade, notice edit and store entry
 * become confirmation windows, MsgGroup requests or window switches.
 */
using UnityEngine;
using FenteDex;
using Common;
using T3MsgHandle;
using System;
using System.Collections.Generic;
using StringManagerParser = T3StringManager.StringManagerParser;

class GroupInfoPanel : MonoBehaviour
{
    private UILabel mGroupPost;
    private ExUIRichLabel mContribution;
    private ExUIRichLabel mMyPKCount;
    private ExUIRichLabel mGroupPKCount;
    private UILabel mGroupGrade;
    private UILabel mGroupRank;
    private UILabel mContributionDegree;
    private UILabel mGroupName;
    private UILabel mGroupLeaderName;
    private UILabel mGroupNumber;
    private ExUIRichLabel mGroupMaintenanceFee;
    private ExUIRichLabel mGroupProperty;

    // 修改按钮
    private ExUIButton mModificationButton;
    private ExUIButton mUpgradeButton;
    private ExUIButton mDonateButton;
    private ExUIButton mOtherGroup;
    private ExUIButton mStoreButton;
    private ExUIButton mStudySkillButton;

    private UILabel mGroupChatCount;
    private UISprite mGroupChatRedIcon;

    private UIInput mGroupNotice;

    /// <summary>
    /// Reused by OnEnterUpgrade, which resets its length before each message so no text from an
    /// earlier message remains.
    /// </summary>
    private StringBuilderEx strBuilder = new StringBuilderEx(32);

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);

        if (null == window)
        {
            return;
        }

        mGroupPost = ObjectCommon.GetChildUILabel(window, "massage/l12");
        mMyPKCount = ObjectCommon.GetChildRichLabel(window, "massage/l14");
        mGroupPKCount = ObjectCommon.GetChildRichLabel(window, "massage/l6");
        mGroupGrade = ObjectCommon.GetChildUILabel(window, "massage/l10");
        mContribution = ObjectCommon.GetChildRichLabel(window, "massage/l13");
        mGroupRank = ObjectCommon.GetChildUILabel(window, "massage/l5");
        mContributionDegree = ObjectCommon.GetChildUILabel(window, "massage/l1");
        mGroupName = ObjectCommon.GetChildUILabel(window, "massage/l15");

        mGroupLeaderName = ObjectCommon.GetChildUILabel(window, "massage/l4");
        mGroupNumber = ObjectCommon.GetChildUILabel(window, "massage/l8");
        mGroupMaintenanceFee = ObjectCommon.GetChildRichLabel(window, "massage/l7");

        mGroupProperty = ObjectCommon.GetChildRichLabel(window, "massage/l9");
        mGroupNotice = ObjectCommon.GetChildComponent<UIInput>(window, "massage/Input/ss1");

        mModificationButton = ObjectCommon.GetChildExUIButton(window, "massage/b1");

        if (null != mModificationButton)
        {
            mModificationButton.OnButtonClick = OnEnterModification;
        }
        mUpgradeButton = ObjectCommon.GetChildExUIButton(window, "massage/b_levelup");

        if (null != mUpgradeButton)
        {
            mUpgradeButton.OnButtonClick = OnEnterUpgrade;
        }

        mDonateButton = ObjectCommon.GetChildExUIButton(window, "massage/b_donate");

        if (null != mDonateButton)
        {
            mDonateButton.OnButtonClick = OnEnterDonate;
        }

        mOtherGroup = ObjectCommon.GetChildExUIButton(window, "massage/b_other");

        if (null != mOtherGroup)
        {
            mOtherGroup.OnButtonClick = OnOtherGroupListClicked;
        }

        mStoreButton = ObjectCommon.GetChildExUIButton(window, "massage/b_mall");

        if (null != mStoreButton)
        {
            mStoreButton.OnButtonClick = OnEnterStore;
        }

        mStudySkillButton = ObjectCommon.GetChildExUIButton(window, "massage/b_skill");

        if (null != mStudySkillButton)
        {
            mStudySkillButton.OnButtonClick = OnStudySkillClick;
        }

        // Kept as a local variable because only its click handler is needed; nothing later reads
        // this button.
        ExUIButton mQiFuButton = ObjectCommon.GetChildExUIButton(window, "massage/b_qifu");

        if (null != mQiFuButton)
        {
            mQiFuButton.OnButtonClick = OnGuildLotteryBtnClick;
        }
        // Both parts of the chat badge start hidden. Only OnGroupChatCountChange shows them, and
        // only when the count is at least 1.
        mGroupChatCount = ObjectCommon.GetChildUILabel(window, "massage/b_chat/l1");

        if (null != mGroupChatCount)
        {
            mGroupChatCount.gameObject.SetActive(false);
        }
        mGroupChatRedIcon = ObjectCommon.GetChildUISprite(window, "massage/b_chat/s1");

        if (null != mGroupChatRedIcon)
        {
            mGroupChatRedIcon.gameObject.SetActive(false);
        }

        // These four registrations are matched one for one by the removals in OnRemove.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGROUPCHATCOUNTCHANGE, OnGroupChatCountChange);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGROUPGRADECHANGE, OnGroupGradeChange);
        Singleton<GroupManager>.GetInstance().RegisterCapticalChanged(OnCapitalChanged);
    }

    /// <summary>
    /// Refreshes only the treasure label, reading capitalSum from GroupManager's mGroupInfo at the
    /// moment of the callback.
    /// </summary>
    void OnCapitalChanged()
    {
        if (null != mGroupProperty)
        {
            mGroupProperty.text = Singleton<GroupManager>.GetInstance().mGroupInfo.capitalSum.ToString() + "<I=1,24,24>#item_1:xianmeng</I>";
        }
    }

    /// <summary>
    /// OnShow installs this as GroupManager.mOnNoticeChanged. It copies the edited input text into
    /// the stored group info's notice.
    /// </summary>
    void OnNoticeChanged()
    {
        Singleton<GroupManager>.GetInstance().getMyGroupInfo().notice = mGroupNotice.text;
    }

    /// <summary>
    /// Full refresh: every label is rewritten from getMyGroupInfo. If that returns null, only the
    /// chat-count event at the end happens. Personal fields and role-dependent buttons change only
    /// when member details are present.
    /// </summary>
    public void OnShow()
    {
        GroupManager.mOnNoticeChanged = OnNoticeChanged;
        GroupInfo info = Singleton<GroupManager>.GetInstance().getMyGroupInfo();

        if (info != null)
        {
            if (null != mGroupGrade)
            {
                mGroupGrade.text = info.level.ToString();
            }

            if (null != mGroupRank)
            {
                mGroupRank.text = Singleton<GroupManager>.GetInstance().getIURank().ToString();
            }

            if (null != mContributionDegree)
            {
                // The target growth value is passed to GroupManager, then the label shows progress
                // as sum/target, for example 350/1000.
                Singleton<GroupManager>.GetInstance().SetCurUpdateState(info.targetGrowUpValue);
                mContributionDegree.text = info.groupValueSum.ToString() + "/" + info.targetGrowUpValue;
            }

            if (null != mGroupName)
            {
                mGroupName.text = info.iuName;
            }

            if (null != mGroupLeaderName)
            {
                mGroupLeaderName.text = info.leaderName;
            }

            if (null != mGroupPKCount)
            {
                mGroupPKCount.text = info.hornourPoit.ToString() + "<I=1,30,30>#item_1:zhandou</I>";
            }

            if (null != mGroupNumber)
            {
                mGroupNumber.text = info.curMembers + "/" + info.maxMembers;
            }

            if (null != mGroupMaintenanceFee)
            {
                mGroupMaintenanceFee.text = info.repairCost.ToString() + "<I=1,24,24>#item_1:xianmeng</I>";
            }

            if (null != mGroupProperty)
            {
                mGroupProperty.text = info.capitalSum.ToString() + "<I=1,24,24>#item_1:xianmeng</I>";
            }

            if (null != mGroupNotice)
            {
                mGroupNotice.text = info.notice;
            }

            if (info.hadMemberInfo)
            {
                if (null != mGroupPost)
                {
                    // Titles 0 and 1 both show the notice edit button, and every other title hides
                    // it. The skill button is shown in all three cases.
                    if (info.iuTitle == 0u)
                    {
                        mGroupPost.text = StringManagerParser.instance().GetStaticStringVal("GroupLeader");
                        mModificationButton.gameObject.SetActive(true);

                        if (null != mStudySkillButton && null != mStudySkillButton.gameObject)
                        {
                            mStudySkillButton.gameObject.SetActive(true);
                        }
                    }
                    else if (info.iuTitle == 1u)
                    {
                        mGroupPost.text = StringManagerParser.instance().GetStaticStringVal("DeputyLeader");
                        mModificationButton.gameObject.SetActive(true);

                        if (null != mStudySkillButton && null != mStudySkillButton.gameObject)
                        {
                            mStudySkillButton.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        mGroupPost.text = StringManagerParser.instance().GetStaticStringVal("GroupMember");
                        mModificationButton.gameObject.SetActive(false);

                        if (null != mStudySkillButton && null != mStudySkillButton.gameObject)
                        {
                            mStudySkillButton.gameObject.SetActive(true);
                        }
                    }
                }

                if (null != mContribution)
                {
                    mContribution.text = info.capital + "/" + info.capitalSumPerson + "<I=1,24,24>#item_1:geren</I>";
                }

                if (null != mMyPKCount)
                {
                    mMyPKCount.text = info.hornourPoitPerson.ToString() + "<I=1,30,30>#item_1:zhandou</I>";
                }
            }

            if (null != mUpgradeButton)
            {
                // The upgrade button is shown when current riches reach the total, or when the
                // player is leader or deputy. For example, a plain member at 800 of 1000 sees it
                // hidden, and at 1000 of 1000 sees it shown.
                bool isRed = Singleton<GroupManager>.GetInstance().GetIUCurRiches() >= Singleton<GroupManager>.GetInstance().GetIUTotalRiches()
                || Singleton<GroupManager>.GetInstance().mIsLeader || Singleton<GroupManager>.GetInstance().mIsDeputyLeader;
                mUpgradeButton.gameObject.SetActive(isRed);
            }
        }

        // Posts the chat-count event that Awake subscribed OnGroupChatCountChange to, so each
        // showing also goes through the badge update.
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEGROUPCHATCOUNTCHANGE);
    }

    /// <summary>
    /// Converts text to an int. When Convert.ToInt32 throws, for example on "abc" or a value beyond
    /// the int range, it logs a warning and returns 0.
    /// </summary>
    int OnStringToInt32(string cha)
    {
        int output = 0;

        try
        {
            output = System.Convert.ToInt32(cha);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.ToString());
            return 0;
        }
        return output;
    }

    /// <summary>
    /// A count of 0 hides the badge. For 1 or more, both parts show and the label gets the count,
    /// fetched again from GroupManager.
    /// </summary>
    void OnGroupChatCountChange(ClientEvent eve)
    {
        uint nCount = Singleton<GroupManager>.GetInstance().getGroupChatCount();

        if (nCount < 1)
        {
            if (null != mGroupChatRedIcon)
            {
                mGroupChatRedIcon.gameObject.SetActive(false);
            }

            if (null != mGroupChatCount)
            {
                mGroupChatCount.gameObject.SetActive(false);
            }
        }
        else
        {
            if (null != mGroupChatRedIcon)
            {
                mGroupChatRedIcon.gameObject.SetActive(true);
            }

            if (null != mGroupChatCount)
            {
                mGroupChatCount.gameObject.SetActive(true);
                mGroupChatCount.text = Singleton<GroupManager>.GetInstance().getGroupChatCount().ToString();
            }
        }
    }

    /// <summary>
    /// Partial refresh for grade changes. It reads GroupManager.mGroupInfo directly instead of
    /// calling getMyGroupInfo, and leaves names, notice, PK counts and role buttons unchanged.
    /// Unlike OnShow, it writes the personal contribution without checking hadMemberInfo.
    /// </summary>
    void OnUpdateData()
    {
        GroupInfo info = Singleton<GroupManager>.GetInstance().mGroupInfo;

        if (null == info)
        {
            return;
        }

        if (null != mGroupGrade)
        {
            mGroupGrade.text = info.level.ToString();
        }

        if (null != mContributionDegree)
        {
            Singleton<GroupManager>.GetInstance().SetCurUpdateState(info.targetGrowUpValue);
            mContributionDegree.text = info.groupValueSum.ToString() + "/" + info.targetGrowUpValue;
        }

        if (null != mGroupMaintenanceFee)
        {
            mGroupMaintenanceFee.text = info.repairCost.ToString() + "<I=1,24,24>#item_1:xianmeng</I>";
        }

        if (null != mGroupProperty)
        {
            mGroupProperty.text = info.capitalSum.ToString() + "<I=1,24,24>#item_1:xianmeng</I>";
        }

        if (null != mContribution)
        {
            mContribution.text = info.capital + "/" + info.capitalSumPerson + "<I=1,24,24>#item_1:geren</I>";
        }

        if (null != mUpgradeButton)
        {
            mUpgradeButton.gameObject.SetActive(
                Singleton<GroupManager>.GetInstance().GetIUCurRiches() >= Singleton<GroupManager>.GetInstance().GetIUTotalRiches()
                || Singleton<GroupManager>.GetInstance().mIsLeader
                || Singleton<GroupManager>.GetInstance().mIsDeputyLeader
            );
        }

        if (null != mGroupNumber)
        {
            mGroupNumber.text = info.curMembers + "/" + info.maxMembers;
        }
    }

    /// <summary>
    /// A flush event redraws the whole page through OnShow, which also reinstalls the notice
    /// callback and posts the chat-count event again.
    /// </summary>
    void OnFlushGroupInfo(ClientEvent eve)
    {
        OnShow();
    }

    void OnGroupGradeChange(ClientEvent eve)
    {
        OnUpdateData();
    }

    /// <summary>
    /// Undoes all four registrations made in Awake and clears the static notice callback, which
    /// would otherwise still point at this panel's OnNoticeChanged.
    /// </summary>
    public void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushGroupInfo, OnFlushGroupInfo);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGROUPCHATCOUNTCHANGE, OnGroupChatCountChange);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGROUPGRADECHANGE, OnGroupGradeChange);
        Singleton<GroupManager>.GetInstance().UnRegisterCapticalChanged(OnCapitalChanged);
        GroupManager.mOnNoticeChanged = null;
    }

    void OnStudySkillClick()
    {
        GameUIManager.instance.ShowWindow("PRS_ResearchSkill", true);
    }

    void OnGuildLotteryBtnClick()
    {
        GameUIManager.instance.ShowWindow("PGB_GroupBlessing", true);
    }

    /// <summary>
    /// If the notice text equals the stored notice, a message code is shown and nothing is sent;
    /// only different text goes out through MsgGroup.ChangeNotice.
    /// </summary>
    void OnEnterModification()
    {
        FenteDex.GroupInfo info = Singleton<GroupManager>.GetInstance().getMyGroupInfo();

        if (mGroupNotice.text == info.notice)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("IU_MODIFY_NOTICE_NO_CHANGE");
            return;
        }
        MsgGroup.ChangeNotice(mGroupNotice.text);
    }

    /// <summary>
    /// Finds the cost of the next level by comparing level + 1, as a string, with each
    /// GroupUpdateInfo entry; at level 3 it looks for "4". If no entry matches, the cost stays
    /// empty and the message is built with an empty amount. Confirming the window calls toUpgrade.
    /// </summary>
    void OnEnterUpgrade()
    {
        uint nCur = FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().mGroupInfo.level + 1;
        List<GroupUpdateInfo> list = FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().mGroupUpdateInfo;
        string nCost = string.Empty;

        for (int i = 0; i < list.Count; ++i)
        {
            if (nCur.ToString() == list[i].level)
            {
                nCost = list[i].upgrade_cost;
                break;
            }
        }
        string tipCost = StringManagerParser.instance().GetStaticStringVal("IUUpGradeCost");
        strBuilder.Length = 0;
        strBuilder.AppendFormat(tipCost, nCost, "<I=1,24,24>#item_1:xianmeng</I>");
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(strBuilder.ToString(), toUpgrade);
    }

    void toUpgrade()
    {
        MsgGroup.ToUpgradeIU();
    }

    void OnEnterDonate()
    {
        // Posts GEINPUTCHANG before the donate window opens.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEINPUTCHANG);
        GameUIManager.instance.ShowWindow("PGD_GroupDonate", true);
    }

    void OnEnterStore()
    {
        // Building info is requested and the shop type set to Immortal before the group window
        // closes. The mall then opens on the tab given by the one-element parameter list.
        FenteDex.Singleton<GroupBuildingManager>.GetInstance().SendBuildInfo();
        FenteDex.Singleton<SuperTradeManager>.GetInstance().SetShopType(Common.TShopType.Immortal);
        GameUIManager.instance.ShowWindow("PGR_Group", false);

        List<string> param = new List<string>()
        {
            xyjClient.Setting.ImmortalShopTab
        };
        GameUIManager.instance.ShowWindow("PMl_Mall", true, param);
    }

    void OnOtherGroupListClicked()
    {
        // Opens the group list before hiding this page's window.
        GameUIManager.instance.ShowWindow("PGL_GroupList", true);
        GameUIManager.instance.ShowWindow("PGR_Group", false);
    }
}
