/*
 * Holds the client's view of the user's group: the group record, the member, applicant and browse
 * lists, the user's role flags and a set of counters. Stream handlers such as GroupCapticalChanged
 * and OnReceiveGroupPageInfo write this state, plain setters fill the rest, and the UI reads it
 * through the getters. Actions such as donating, recruiting and sending chat lines forward to
 * MsgGroup or ChatManager. Four XML configs load through LoadRows into lists of attribute rows;
 * Clear resets only the session's group state and leaves them in place.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using T3MsgHandle;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The user's group (immortal union) as MsgGroup's messages give it: the group's data, its
    /// members, the applicants, the browse list and the user's role, plus the group configs that
    /// ScriptsLoader loads.
    /// </summary>
    public class GroupManager : Singleton<GroupManager>
    {
        /// <summary>
        /// Static, and Clear does not reset it.
        /// </summary>
        public static Common.VoidDelegate mOnNoticeChanged;

        public GroupInfo mGroupInfo = new GroupInfo();
        public List<MemberInfo> mAllMemberList = new List<MemberInfo>();
        public List<ApproveMemberInfo> mApproveMemberList = new List<ApproveMemberInfo>();
        public List<MyGroupInfo> mGroupList = new List<MyGroupInfo>();
        public List<GroupUpdateInfo> mGroupUpdateInfo = new List<GroupUpdateInfo>();
        /// <summary>
        /// Filled by RegisterCapticalChanged. This is a separate list from the private
        /// mGroupCaptichanged, which is the one GroupCapticalChanged calls.
        /// </summary>
        public Common.VoidDelegate mCaptichanged;
        public bool mIsLeader;
        public bool mIsDeputyLeader;
        public bool mShowOffline;
        public bool isShowLeader;
        public bool justShowMember;
        public int mHadApplyTotalCount;
        public uint mPreGroupChatCount;
        public bool isFirstGetGroupChatCount = true;

        private Common.VoidDelegate mGroupCaptichanged;
        private bool mHasIU;
        private ulong mTitleMemberId;
        private List<MemberInfo> mCurrentListMemberInfo;
        private int mMyContribution;
        private int mMyGroupTreasure;
        private uint mTotalRiches;
        private int mGroupPkLimit;
        private int mGuildLotteryTimes;
        private byte mGroupPageIndex;
        private List<Dictionary<string, string>> mGroupSkillConf = new List<Dictionary<string, string>>();
        private List<Dictionary<string, string>> mGuildLotteryConf = new List<Dictionary<string, string>>();
        private List<Dictionary<string, string>> mGuildLotteryBestRewardConf = new List<Dictionary<string, string>>();

        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Forgets the session's group; the configs stay.
        /// </summary>
        public void Clear()
        {
            // A new GroupInfo is assigned, so callers still holding the old object keep its
            // values. Clear leaves mShowOffline, mGroupPageIndex, mGroupUpdateInfo, the configs
            // and the callbacks as they were.
            mGroupInfo = new GroupInfo();
            mAllMemberList.Clear();
            mApproveMemberList.Clear();
            mGroupList.Clear();
            mCurrentListMemberInfo = null;
            mHasIU = false;
            mIsLeader = false;
            mIsDeputyLeader = false;
            isShowLeader = false;
            justShowMember = false;
            mHadApplyTotalCount = 0;
            mPreGroupChatCount = 0;
            isFirstGetGroupChatCount = true;
            mTitleMemberId = 0;
            mMyContribution = 0;
            mMyGroupTreasure = 0;
            mTotalRiches = 0;
            mGroupPkLimit = 0;
            mGuildLotteryTimes = 0;
        }

        public bool hasGroup()
        {
            return mHasIU;
        }

        public void SetHasIU(bool hasIU)
        {
            mHasIU = hasIU;
        }

        public GroupInfo getMyGroupInfo()
        {
            // mGroupInfo is never null, so a null here means only that mHasIU is false.
            return mHasIU ? mGroupInfo : null;
        }

        public bool isDeputyLeader()
        {
            return mIsDeputyLeader;
        }

        /// <summary>
        /// Whether the member list shows the user with the leader's title (0).
        /// </summary>
        public bool isGroupLeader()
        {
            for (int i = 0; i < mAllMemberList.Count; i++)
            {
                // Title 0 marks the leader. The user is recognised by short id through
                // FriendManager.IsMySelf, so this needs a selected character.
                if (mAllMemberList[i].iuTitle == 0 && Singleton<FriendManager>.GetInstance().IsMySelf(mAllMemberList[i].mId))
                {
                    return true;
                }
            }
            return false;
        }

        public ulong getLeaderId()
        {
            for (int i = 0; i < mAllMemberList.Count; i++)
            {
                if (mAllMemberList[i].iuTitle == 0)
                {
                    return mAllMemberList[i].mId;
                }
            }
            // Returns 0 when no member holds title 0; with several, the first in list order.
            return 0;
        }

        public int getOnlineMemberCount()
        {
            int count = 0;
            for (int i = 0; i < mAllMemberList.Count; i++)
            {
                if (mAllMemberList[i].isOnline)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The members by title (leader, deputies, members), online ones first within a title.
        /// </summary>
        public List<MemberInfo> getResultMemberList()
        {
            List<MemberInfo> list = new List<MemberInfo>(mAllMemberList);
            // Example: titles 1 offline, 0 offline, 1 online sort as 0 offline, 1 online, 1
            // offline. Because true compares greater than false, comparing b against a puts online
            // members first. Sorting a copy leaves mAllMemberList's order alone.
            list.Sort(delegate(MemberInfo a, MemberInfo b)
            {
                if (a.iuTitle != b.iuTitle)
                {
                    return a.iuTitle.CompareTo(b.iuTitle);
                }
                return b.isOnline.CompareTo(a.isOnline);
            });
            return list;
        }

        public void setMcurrentListMemberInfo(List<MemberInfo> list)
        {
            mCurrentListMemberInfo = list;
        }

        public List<MemberInfo> getMcurrentListMemebrInfo()
        {
            return mCurrentListMemberInfo;
        }

        public uint getGroupApproveCount()
        {
            return (uint)mApproveMemberList.Count;
        }

        public void removeApproveMember(ulong id)
        {
            // Drops every applicant with exactly this 64-bit id.
            mApproveMemberList.RemoveAll(delegate(ApproveMemberInfo info) { return info.mId == id; });
        }

        public uint getGroupLevel()
        {
            return mGroupInfo.level;
        }

        public uint getIURank()
        {
            return mGroupInfo.iuRank;
        }

        public int getCapital()
        {
            return mGroupInfo.capital;
        }

        /// <summary>
        /// Guild chat lines not read yet: at first every line, then those after mPreGroupChatCount.
        /// </summary>
        public uint getGroupChatCount()
        {
            uint count = Singleton<ChatManager>.GetInstance().getNewGroupChatCount();
            // The flag turns false on every call, whatever the count.
            isFirstGetGroupChatCount = false;
            return count;
        }

        /// <summary>
        /// The member whose title is being changed (the posts window).
        /// </summary>
        public void SetItitle(ulong memberId)
        {
            mTitleMemberId = memberId;
        }

        public ulong GetItitle()
        {
            return mTitleMemberId;
        }

        public void SetMyContribution(int value) { mMyContribution = value; }

        public int GetMyContribution() { return mMyContribution; }

        public void SetMyGroupTreasure(int value) { mMyGroupTreasure = value; }

        public int GetMyGroupTreasure() { return mMyGroupTreasure; }

        /// <summary>
        /// The growth the group needs for its next level.
        /// </summary>
        public void SetCurUpdateState(uint target)
        {
            // Stores the target that GetIUTotalRiches returns, while GetIUCurRiches reads the
            // group's running sum; together they give the growth progress.
            mTotalRiches = target;
        }

        public uint GetIUCurRiches()
        {
            return mGroupInfo.groupValueSum;
        }

        public uint GetIUTotalRiches()
        {
            return mTotalRiches;
        }

        public int GetGroupPkLimit()
        {
            return mGroupPkLimit;
        }

        public void SetGuildLotteryTimes(int times)
        {
            mGuildLotteryTimes = times;
        }

        public void Donate(int amount, uint payType)
        {
            // Only sends the request; no local value changes here.
            MsgGroup.ToDonateIU(amount, payType);
        }

        public void Recruit(int cost)
        {
            MsgGroup.InviteMembers(cost);
        }

        public void RegisterCapticalChanged(Common.VoidDelegate fun) { mCaptichanged += fun; }

        public void UnRegisterCapticalChanged(Common.VoidDelegate fun) { mCaptichanged -= fun; }

        public void RegisterGroupCapitcalChanged(Common.VoidDelegate fun) { mGroupCaptichanged += fun; }

        public void UnRegisterGroupCapitcalChanged(Common.VoidDelegate fun) { mGroupCaptichanged -= fun; }

        public void OnNoticeChanged()
        {
            if (mOnNoticeChanged != null)
            {
                mOnNoticeChanged();
            }
        }

        /// <summary>
        /// The group's capital (64 bits).
        /// </summary>
        public void GroupCapticalChanged(ref BitMemStream stream)
        {
            // The value is written straight into mGroupInfo, and then only the private callbacks
            // run; mCaptichanged is not called here.
            stream.Serial(ref mGroupInfo.capitalSum);
            if (mGroupCaptichanged != null)
            {
                mGroupCaptichanged();
            }
        }

        /// <summary>
        /// The honour the group asks of applicants (32 bits).
        /// </summary>
        public void OnGroupPkLimitChanged(ref BitMemStream stream)
        {
            // Stored without any callback, so readers must poll GetGroupPkLimit.
            stream.Serial(ref mGroupPkLimit);
        }

        /// <summary>
        /// A page of the group list: its index (8 bits), a count (32 bits), the groups.
        /// </summary>
        public void OnReceiveGroupPageInfo(ref BitMemStream stream)
        {
            uint count = 0;
            stream.Serial(ref mGroupPageIndex);
            stream.Serial(ref count);
            // The page replaces the whole list, and the applied count is recomputed from it. It
            // therefore counts only groups on this page whose hadAppliedFor is 1.
            mGroupList.Clear();
            mHadApplyTotalCount = 0;
            for (int i = 0; i < count; i++)
            {
                MyGroupInfo info = new MyGroupInfo();
                info.SerialInfo(ref stream);
                mGroupList.Add(info);
                if (info.hadAppliedFor == 1)
                {
                    mHadApplyTotalCount++;
                }
            }
            // The window opens after the list is filled, so it reads the new page.
            GameUIManager.instance.ShowWindow("PGL_GroupList", true);
        }

        /// <summary>
        /// The user left a group lately and must wait before joining another.
        /// </summary>
        public void checkToRemoveJoInCd(int hour, int minute, int second)
        {
            // The wait arrives as hours, minutes and seconds, which are formatted into the
            // localized IUJoinInCd text.
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("IUJoinInCd"), hour, minute, second));
        }

        /// <summary>
        /// Offers to end the wait for cost.
        /// </summary>
        public void toRemoveJoInCd(uint cost)
        {
            // Confirming calls MsgGroup.CheckOutRemoveJoInCd; no action is given for cancel.
            AffrimManager.GetInstance().ShowAffrimWindow(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("IURemoveJoInCd"), cost), MsgGroup.CheckOutRemoveJoInCd, null);
        }

        public void sendMsgToGuildIU(string content)
        {
            Singleton<ChatManager>.GetInstance().SendChannelChat(TChatChannel.guild, content);
        }

        public void sendMsgToUniverseIU(string content)
        {
            Singleton<ChatManager>.GetInstance().SendChannelChat(TChatChannel.universe, content);
        }

        /// <summary>
        /// The recruiting the user paid for: a line on the world channel that names the group and
        /// the recruiter.
        /// </summary>
        public void sendInviteMsg(ulong playerId, string playerName)
        {
            // Format arguments in order: the group's name, the player's name, the player's id.
            sendMsgToUniverseIU(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("IUInviteMsg"), mGroupInfo.iuName, playerName, playerId));
        }

        /// <summary>
        /// A group skill can be opened: the group is told what it costs.
        /// </summary>
        public void sendOpenSkillMsg(uint cost)
        {
            sendMsgToGuildIU(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("IUOpenSkillMsg"), cost));
        }

        public void LoadGroupSkillConfig(string xml)
        {
            // The assignment happens only after parsing succeeds, so malformed XML throws and the
            // previous rows stay.
            mGroupSkillConf = LoadRows(xml);
        }

        /// <summary>
        /// One row a level: level and upgrade_cost.
        /// </summary>
        public void LoadGroupUpdateConfig(string xml)
        {
            // This list is cleared before LoadRows parses, so malformed XML throws and leaves it
            // empty, while the other configs keep their previous rows.
            mGroupUpdateInfo.Clear();
            foreach (Dictionary<string, string> row in LoadRows(xml))
            {
                GroupUpdateInfo info = new GroupUpdateInfo();
                // TryGetValue sets the field to null when a row lacks the attribute.
                row.TryGetValue("level", out info.level);
                row.TryGetValue("upgrade_cost", out info.upgrade_cost);
                mGroupUpdateInfo.Add(info);
            }
        }

        public void LoadGuildLotteryConfig(string xml)
        {
            mGuildLotteryConf = LoadRows(xml);
        }

        public void LoadGuildLotteryBestRewardConfig(string xml)
        {
            mGuildLotteryBestRewardConf = LoadRows(xml);
        }

        /// <summary>
        /// The attributes of each element below the root, one row an element.
        /// </summary>
        private static List<Dictionary<string, string>> LoadRows(string xml)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Text and comment nodes have no attribute collection and are skipped. Every
                // element becomes a row, and one with no attributes gives an empty row.
                if (node.Attributes == null)
                {
                    continue;
                }
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (XmlAttribute attr in node.Attributes)
                {
                    // Attribute names are unique within an element in well-formed XML, so no value
                    // overwrites another.
                    row[attr.Name] = attr.Value;
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
