/*
 * Carries guild-related traffic between client and server in both directions.
 * RegisterMessageHandler binds message names, plus one Dalrotec message id, to static handlers.
 * Each handler reads fields from a BitMemStream in the exact order the server wrote them, then
 * updates shared state on the GroupManager singleton, passes work to other managers, raises
 * ClientEventManager events or opens and closes UI windows. The static request methods go the
 * other way: each resets the shared MsgClient.mOutMsg buffer, writes a message name, appends
 * arguments and calls PushToServer, so one request must be pushed before the next one starts. Some
 * handlers fire requests such as GetIuMembers themselves, and the replies come back through
 * handlers registered here.
 */
using System;
using System.Collections.Generic;
using Common;
using FenteDex;
using UnityEngine;
using ZenraLix;
using T3StringManager;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Message handler set for guild features, built on MsgSuperFather, which supplies
    /// AddMessageHandler, AddDalrotecMessageHandler, PushToServer and SendToServer. Every handler
    /// and request method is static. The object exists so RegisterMessageHandler can be called on
    /// it, and all state it touches lives on the manager singletons or in the static callback
    /// fields below.
    /// </summary>
    class MsgGroup : MsgSuperFather
    {
        #region 拥有帮委托
        /// <summary>
        /// Callback that receives the decoded skill table from ImpulseGetSkillTableInfo. It stays
        /// null until outside code assigns it. The handler checks for null before invoking, so the
        /// stream is still fully read and simply dropped when nobody is listening.
        /// </summary>
        public static ReciveIUSkills mOnReciveIUSkills = null;
        /// <summary>
        /// Callback that receives the opened-skill id list from ImpulseToOpenSkillIU. The same null
        /// rule applies: the message is parsed even when no callback is set.
        /// </summary>
        public static ReciveIUOpenSkills mOnReciveIUOpenSkills = null;
        /// <summary>
        /// The arguments arrive in the same order they are read from the stream: guild level,
        /// title, then the opened list and the learned list, each built from its own count-prefixed
        /// block.
        /// </summary>
        public delegate void ReciveIUSkills(UInt32 guildLevel, int title, List<UInt32> openSkill, List<UInt32> learnSkill);
        /// <summary>
        /// The single argument is the list of skill ids read after a UInt32 count. A count of zero
        /// still produces an empty list, and that empty list is still delivered.
        /// </summary>
        public delegate void ReciveIUOpenSkills(List<UInt32> openSkill);
        #endregion
        /// <summary>
        /// Empty constructor. Handlers are bound only when RegisterMessageHandler is called, not on
        /// construction.
        /// </summary>
        public MsgGroup()
        {
           
        }
        /// <summary>
        /// Binds each incoming message name to the static handler that decodes it. A name must
        /// match the server's spelling exactly, including the unusual spellings here, or its
        /// messages never reach a handler. The last binding goes through the Dalrotec id path,
        /// whose payload is decoded as a protobuf message rather than read field by field.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_MEMBERS", ImpulseGetIuMembers);
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_INFO", ImpulseGetIuInfo);
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_LIST", ImpulseGetIuList);
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_STATUS", ImpulseGetIuStatus);
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_ACT_STATUS", ImpulseGetIuActStatus);
            AddMessageHandler("IMMORTAL_UNION:SEND_APPLIED_PLAYERS", ImpulseGetIuApplyPlayers);

            // Battle traffic arrives under one name. ImpulseIMBattles then picks the real handler
            // from a leading sub-id byte.
            AddMessageHandler("IMBATTLE:SET_BATTLE", ImpulseIMBattles);

            AddMessageHandler("IMMORTAL_UNION:SEND_SKILL_OPENED_LEARNED", ImpulseToLearnSkillIU);
            AddMessageHandler("IMMORTAL_UNION:SEND_SKILL_TABLE_INFO", ImpulseGetSkillTableInfo);
            AddMessageHandler("IMMORTAL_UNION:SEND_DONATE_RESULT", ImpulseToDonateIU);
            AddMessageHandler("IMMORTAL_UNION:SEND_SKILL_LIST_OPENED", ImpulseToOpenSkillIU);

            AddMessageHandler("IMMORTAL_UNION:UPDATE_INFO_IU", ImpulseSendUpdateInfoIU);
            AddMessageHandler("IMMORTAL_UNION:UPDATE_PERSON_INFO_IU", ImpulseGetOnlineIuStatus);
            AddMessageHandler("IMMORTAL_UNION:SEND_REMOVE_JOIN", ImpulseGetRomveJoINCd);

            // This name carries two kinds of request, told apart by a chat type field inside the
            // payload. See ImpulseSendInviteMsg.
            AddMessageHandler("IMMORTAL_UNION:SEND_CHAT_MSG", ImpulseSendInviteMsg);

            AddMessageHandler("IMMORTAL_UNION:RECEIVE_BUILD_INFO", ImpulseReceiveBuildInfoMsg);
            AddMessageHandler("IMMORTAL_UNION:RECEIVE_LEVELUP_BUILD", ImpulseReceiveLevelUpInfoMsg);
            AddMessageHandler("IMMORTAL_UNION:RECEIVE_KILL_BUILD_CD", ImpulseReceiKillBuildCdMsg);
            //公会首都改变
            AddMessageHandler("IMMORTAL_UNION:CHANGE_CAPITAL_PERSON", ImpulseOnChangeCapitalPerson);
            AddMessageHandler("IMMORTAL_UNION:PK_LIMIT_CHANGED", ImplusePkLimitChanged);
            AddMessageHandler("IMMORTAL_UNION:SEL_RWD", ImpulseOnGuildSelectRewardAns);
            AddMessageHandler("IMMORTAL_UNION:CHANGE_LOTTERY_TIMES", ImpulseOnChangeLotteryTimes);
            AddMessageHandler("IMMORTAL_UNION:SEND_IU_LIST_PAGE", ImpulseOnGroupListReceive);

            AddMessageHandler("IMMORTAL_UNION:FLUSH_ENTER_BUTTON", ImpulseFlushMeetButton);

            AddMessageHandler("IMMORTAL_UNION:RECEIEVE_MEET_TIMES", ImpulseOnReceiveMeetTimes);

            AddMessageHandler("IMMORTAL_UNION:CHANGE_GROUP_CAPITAL", ImpulseGroupCapticalChanged);

            // Reply to SendBossStatusRequest. It is keyed by message id instead of by name because
            // the request goes out through SendToServer with a protobuf body.
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_EventLeagueBossStatus_Response, OnLeagueBossStatusRespone);

        }
        /// <summary>
        /// Pure forwarder, like the small handlers that follow. The stream is passed by ref, so the
        /// target manager reads the payload from the current position onward.
        /// </summary>
        public static void ImpulseGroupCapticalChanged(ref BitMemStream impluse)
        {
            Singleton<GroupManager>.GetInstance().GroupCapticalChanged(ref impluse);
        }
        public static void ImplusePkLimitChanged(ref BitMemStream bms)
        {
            Singleton<GroupManager>.GetInstance().OnGroupPkLimitChanged(ref bms);
        }
        /// <summary>
        /// Meeting-count replies, requested through GetMeetTimes, are decoded by GroupMeetManager
        /// rather than here.
        /// </summary>
        public static void  ImpulseOnReceiveMeetTimes(ref BitMemStream bms)
        {
            Singleton<GroupMeetManager>.GetInstance().OnReceiveMeetTimes(ref bms);
        }
        /// <summary>
        /// Handles one page of the guild list, the reply to the previous, next and current page
        /// requests near the end of this class.
        /// </summary>
        public static void ImpulseOnGroupListReceive(ref BitMemStream impluse)
        {
            Singleton<GroupManager>.GetInstance().OnReceiveGroupPageInfo(ref impluse);
        }
        public static void ImpulseFlushMeetButton(ref BitMemStream impulse)
        {
            Singleton<GroupMeetManager>.GetInstance().FlushMeetButton(ref impulse);
        }
        /// <summary>
        /// Building messages are split across three handlers, one per message name, and all three
        /// forward to GroupBuildingManager.
        /// </summary>
        public static void ImpulseReceiKillBuildCdMsg(ref BitMemStream impulse)
        {
            Singleton<GroupBuildingManager>.GetInstance().ReceiKillBuildCd(ref impulse);
        }
        public static void ImpulseReceiveLevelUpInfoMsg(ref BitMemStream impulse)
        {
            Singleton<GroupBuildingManager>.GetInstance().ReceiveLevelUpBuild(ref impulse);
        }
        public static void ImpulseReceiveBuildInfoMsg(ref BitMemStream impulse)
        {
            Singleton<GroupBuildingManager>.GetInstance().ReceiveBuildInfo(ref impulse);
        }
        /// <summary>
        /// All four fields are read before the switch, whatever the chat type. This keeps the
        /// stream layout fixed: type, player id, player name, cost. Chat type 0 uses only the id
        /// and name; type 1 uses only the cost. Any other type reads the fields and does nothing
        /// with them.
        /// </summary>
        public static  void  ImpulseSendInviteMsg(ref BitMemStream impluse)
        {
            UInt32 chatType = 0;
            UInt64 playId = 0;
            string playName = string.Empty;
            UInt32 buildLevelCost = 0;
            // UInt32 read, then 64-bit id, then a Unicode string, then a UInt32. Changing this
            // order would misread every field after the change.
            impluse.Serial(ref chatType);
            impluse.SerialUInt64(ref playId);
            impluse.SerialUnicodeString(ref playName);
            impluse.Serial(ref buildLevelCost);
            switch (chatType)
            {
                //离线加入公会请求
                case 0:
                    Singleton<GroupManager>.GetInstance().sendInviteMsg(playId, playName);
                    break;//离线加入公会请求
                //解锁公会技能请求
                case 1:
                    Singleton<GroupManager>.GetInstance().sendOpenSkillMsg(buildLevelCost);
                    break;//解锁公会技能请求
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads two booleans in wire order. Only the first is handed to GroupManager.SetHasIU; the
        /// second is read so the stream position stays in step with the layout.
        /// </summary>
        public  static  void  ImpulseGetOnlineIuStatus(ref BitMemStream impluse)
        {
            bool isLeader = false;
            impluse.Serial(ref isLeader);
            bool isDeputyLeader = false;
            impluse.Serial(ref isDeputyLeader);
            Singleton<GroupManager>.GetInstance().SetHasIU(isLeader);
        }
        /// <summary>
        /// Three Int32 values are read in hour, minute, second order and forwarded as separate
        /// arguments. No range check is done here, so a value such as 90 minutes reaches
        /// checkToRemoveJoInCd unchanged.
        /// </summary>
        public  static  void  ImpulseGetRomveJoINCd(ref BitMemStream impluse)
        {
            Int32 hour = 0;
            Int32 minute = 0;
            Int32 second = 0;
            impluse.Serial(ref hour);
            impluse.Serial(ref minute);
            impluse.Serial(ref second);
            Singleton<GroupManager>.GetInstance().checkToRemoveJoInCd(hour, minute, second);
        }
        /// <summary>
        /// When GroupManager has no mGroupInfo object, the payload is not read at all and no
        /// GEGROUPGRADECHANGE event is raised. The grade-change event fires only after
        /// OnDonateInfoChanged has consumed the stream.
        /// </summary>
        public  static  void  ImpulseSendUpdateInfoIU(ref BitMemStream impluse)
        {
            if (Singleton<GroupManager>.GetInstance().mGroupInfo != null)
            {
                Singleton<GroupManager>.GetInstance().mGroupInfo.OnDonateInfoChanged(ref impluse);
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGROUPGRADECHANGE);
            }
        }
        /// <summary>
        /// Reads a UInt32 count and then that many UInt32 skill ids. For example, count 3 followed
        /// by 101, 102, 103 yields the list [101, 102, 103] for mOnReciveIUOpenSkills.
        /// </summary>
        public  static  void  ImpulseToOpenSkillIU(ref BitMemStream impluse)
        {
            UInt32 skillCount = 0;
            impluse.Serial(ref skillCount);
            List<UInt32> openSkill = new List<uint>();
            // The int loop index is compared with a UInt32 count, so C# widens both to long. A
            // large count therefore cannot wrap the comparison.
            for (int i = 0; i< skillCount; ++i)
            {
                UInt32 skillId = 0;
                impluse.Serial(ref skillId);
                openSkill.Add(skillId);

            }
            if (null != mOnReciveIUOpenSkills)
            {
                mOnReciveIUOpenSkills(openSkill);
            }
        }
        /// <summary>
        /// Consumes the single Int32 result field so the stream is fully read. Nothing else is done
        /// with it here.
        /// </summary>
        public  static  void  ImpulseToDonateIU(ref BitMemStream impluse)
        {
            Int32 donateResult = 0;
            impluse.Serial(ref donateResult);
        }
        /// <summary>
        /// Reads three Int32 values and passes them, in read order, as parameters of a
        /// GELearnGroupSkillAns event. Listeners must read the parameters in the same order: skill
        /// id, level, new skill id.
        /// </summary>
        public  static  void  ImpulseToLearnSkillIU(ref BitMemStream impluse)
        {
            Int32 skillId = 0;
            impluse.Serial(ref skillId);
            Int32 skillLevel = 0;
            impluse.Serial(ref skillLevel);
            Int32 newSkillId = 0;
            impluse.Serial(ref newSkillId);
            ClientEvent nEvent = null;
            // AddEvent can return null, and in that case the three values are read but not
            // delivered. SetID repeats the id given to AddEvent on the returned event.
            nEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELearnGroupSkillAns);
            if (nEvent != null)
            {
                nEvent.SetID(GameEventID.GELearnGroupSkillAns);
                nEvent.AddParameter(skillId);
                nEvent.AddParameter(skillLevel);
                nEvent.AddParameter(newSkillId);
            }
        }
        /// <summary>
        /// Layout: UInt32 guild level, Int32 title, Int32 opened count with that many UInt32 ids,
        /// then Int32 learned count with that many ids. The counts are signed, so a negative count
        /// makes its loop run zero times. The reader would then take the next field as the
        /// following count.
        /// </summary>
        public  static  void  ImpulseGetSkillTableInfo(ref BitMemStream impluse)
        {
            UInt32 guildLevel = 0;
            impluse.Serial(ref guildLevel);
            Int32 title = 0;
            impluse.Serial(ref title);
            Int32 skillCount = 0;
            impluse.Serial(ref skillCount);
            List<UInt32> openSkill = new List<uint>();
            // Example: opened count 2 with ids 5 and 9, then learned count 1 with id 5, gives
            // openSkill [5, 9] and learnSkill [5].
            for (int i = 0; i < skillCount; ++i)
            {
                UInt32 skillId = 0;
                impluse.Serial(ref skillId);
                openSkill.Add(skillId);

            }
            Int32 learnSkillCount = 0;
            impluse.Serial(ref learnSkillCount);
            List<UInt32> learnSkill = new List<uint>();
            for (int i = 0; i < learnSkillCount; i++)
            {
                UInt32 skillId = 0;
                impluse.Serial(ref skillId);
                learnSkill.Add(skillId);
            }
            // The title is passed as the int read from the stream. The guild level stays a UInt32,
            // matching the delegate signature.
            if (null != mOnReciveIUSkills)
            {
                mOnReciveIUSkills(guildLevel, title, openSkill, learnSkill);
            }
        }
        //审核消息
        public  static  void  ImpulseGetIuApplyPlayers(ref BitMemStream impluse)
        {
            // Replaces the pending-applicant list wholesale. It is cleared first, then refilled
            // from count entries, each of which parses itself from the stream through
            // ApproveMemberInfo.SerialInfo. A count of zero leaves the list empty, but both
            // refresh events are still raised.
            UInt32 count = 0;
            impluse.Serial(ref count);
            Singleton<GroupManager>.GetInstance().mApproveMemberList.Clear();
            for (int i = 0; i < count; i++)
            {
                ApproveMemberInfo mMemberInfo = new ApproveMemberInfo();
                mMemberInfo.SerialInfo(ref impluse);
                Singleton<GroupManager>.GetInstance().mApproveMemberList.Add(mMemberInfo);
            }
            // Two events are raised after the list is rebuilt: one so open list views redraw, and
            // one so approval counters update from the new list size.
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushApplyList);
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEAPPROVECOUNTCHANGED);
        }
        /// <summary>
        /// Reads four fields on every call, whatever the status: UInt32 code, 64-bit errId, 64-bit
        /// capital and a signed 64-bit needCapital. The switch decides which of these a case uses.
        /// errId is passed as a string event parameter (cases 6 and 17); capital identifies the
        /// applicant to remove (cases 0 and 10); needCapital fills format placeholders or, in case
        /// 39, a cooldown argument. Unlisted codes fall to default and do nothing.
        /// </summary>
        public  static  void  ImpulseGetIuActStatus(ref BitMemStream impluse)
        {
            UInt32 statuCode = 0;
            UInt64 errId = 0;
            UInt64 capital = 0;
			Int64 needCapital = 0;
            impluse.Serial(ref statuCode);
            impluse.SerialUInt64(ref errId);
            impluse.SerialUInt64(ref capital);
			impluse.Serial(ref needCapital);
            ClientEvent clientEvent = null;
            switch (statuCode)
            {
                // Each successful application increments mHadApplyTotalCount. Case 17 decrements
                // it when an application is cancelled, and ImpulseGetIuList recounts it from
                // scratch.
                case 6://联盟申请成功
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEApplyForGroupStateChange);
                    if (clientEvent != null)
                    {
                        clientEvent.SetID(GameEventID.GEApplyForGroupStateChange);
                        clientEvent.AddParameter(errId.ToString());

                    }
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("IUApplyForSuc"));
                    Singleton<GroupManager>.GetInstance().mHadApplyTotalCount++;
                    break;
                // Most failure codes follow the same pattern. msgType and msgText are set on
                // MsgPanelManager first, so the text is in place when the PBB_BulletinBoard window
                // is opened.
                case 30://"工会名字太短"
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("group_name_too_short");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // Disband success. GroupManager.Clear runs first, then the group window closes,
                // the bulletin shows, the application count resets to 0 and SetHasIU(false) marks
                // the player as having no guild.
                case 4://解散公会成功
                    Singleton<GroupManager>.GetInstance().Clear();
                    GameUIManager.instance.ShowWindow("PGR_Group", false);
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("xianmeng_disband_success");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    Singleton<GroupManager>.GetInstance().mHadApplyTotalCount = 0;
                    Singleton<GroupManager>.GetInstance().SetHasIU(false);
                    break;
                // Only raises GEFireOutSuccess. Member lists are not changed here, so listeners or
                // a later member refresh must update them.
                case 12: //开除成功
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFireOutSuccess);
                    break;
                case 31://向玩家申请公会成功
                    break;
                // Leadership passed on. The player loses the leader flag and the applicant list is
                // cleared, since the code treats applicant data as a leader-only concern.
                case 15:
                    Singleton<GroupManager>.GetInstance().mIsLeader = false;
                    Singleton<GroupManager>.GetInstance().mApproveMemberList.Clear();
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEHandToOther);
                    break;
                case 17://取消申请成功
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECancelForJoinSuccess);
                    if (clientEvent != null)
                    {
                        clientEvent.SetID(GameEventID.GECancelForJoinSuccess);
                        clientEvent.AddParameter(errId.ToString());
                    }
                    // Paired with the increment in case 6, so the count follows applications sent
                    // minus applications cancelled.
                    Singleton<GroupManager>.GetInstance().mHadApplyTotalCount--;
                    break;
                // mGroupInfo is replaced with a fresh GroupInfo rather than set to null. This
                // keeps it non-null for ImpulseGetIuInfo, which calls mGroupInfo.SerialInfo
                // without a null check.
                case 2:// 没有工会
                    Singleton<GroupManager>.GetInstance().mAllMemberList.Clear();
                    Singleton<GroupManager>.GetInstance().mGroupInfo = new GroupInfo();
                    Singleton<GroupManager>.GetInstance().SetHasIU(false);
                    GameUIManager.instance.ShowWindow("PGR_Group", false);
                    break;
                // Cases 0 and 10 run the same steps. The capital field holds the applicant's id
                // here: it is removed from the local list, then passed as a string with
                // GEApproveStatusChanged, and the count-changed event follows.
                case 0:
                    // For example, capital 12345 removes that applicant and sends "12345" as the
                    // event parameter.
                    Singleton<GroupManager>.GetInstance().removeApproveMember(capital);
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEApproveStatusChanged);
                    if (clientEvent != null)
                    {
                        clientEvent.SetID(GameEventID.GEApproveStatusChanged);
                        clientEvent.AddParameter(capital.ToString());
                    }
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEAPPROVECOUNTCHANGED);
                    break;
                case 21:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("illegal_group_name");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 19:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("create_group_level_not_enouth");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 20:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("create_group_money_not_enough");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // Creation success. mIsLeader is set before GetIuMembers sends its request, so
                // when ImpulseGetIuMembers handles the reply, its not-yet-leader branch does not
                // fire GEBeHandedSuccess for the creator.
                case 22://创建联盟成功
                    Singleton<GroupManager>.GetInstance().SetHasIU(true);
                    Singleton<GroupManager>.GetInstance().mIsLeader = true;
                    ClientCommon.Log("true here-------------------------------------------1");
                    GameUIManager.instance.ShowWindow("PGR_Group", true);
                    // Sends the member request through the shared output buffer. Its reply arrives
                    // later through ImpulseGetIuMembers.
                    GetIuMembers();
                    RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("IUCreatedSuc"));
                    break;
                case 24:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("group_exist");
                    // Both group_exist and the following GROUP_EXIST_IN_WORLD case report an
                    // existing group, but through different display paths: the bulletin board
                    // here, MessageCodeMgr.ShowMessage in case 25.
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 25:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GROUP_EXIST_IN_WORLD");
                    break;
                case 10:
                    Singleton<GroupManager>.GetInstance().removeApproveMember(capital);
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEApproveStatusChanged);
                    if (clientEvent != null)
                    {
                        clientEvent.SetID(GameEventID.GEApproveStatusChanged);
                        clientEvent.AddParameter(capital.ToString());
                    }
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEAPPROVECOUNTCHANGED);
                    break;
                case 26:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("had_join_group");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 23:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("wrong_char");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 27:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("be_refused");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // Kicked from the guild. After the notice, the group window closes if open, and
                // the chat window closes only when it is open on the guild channel, so other chat
                // channels stay visible. SetHasIU(false) and GEBEKICKED follow.
                case 28:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("be_kicked");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    if (GameUIManager.instance.IsPanelVisible("PGR_Group"))
                    {
                        GameUIManager.instance.ShowWindow("PGR_Group", false);
                    }
                    if (GameUIManager.instance.IsPanelVisible("PC2_Chat") && Singleton<ChatManager>.GetInstance().GetUIChatChannel() == TChatChannel.guild)
                    {
                        GameUIManager.instance.ShowWindow("PC2_Chat", false);
                    }
                    Singleton<GroupManager>.GetInstance().SetHasIU(false);
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEBEKICKED);
                    break;
                case 29:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("group_is_full");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 32:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("create_group_ubyb_not_enough");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // The localized text is used as a composite format string with needCapital as
                // argument {0}. For example, a template with {0} and needCapital 500 shows 500 in
                // that spot. Cases 34, 49 and 54 fill their templates the same way.
                case 33:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    string content33 = StringManagerParser.instance().GetStaticStringVal("need_more_capital");
                    content33 = string.Format(content33, needCapital);
                    Singleton<MsgPanelManager>.GetInstance().msgText = content33;
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 34:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = string.Format(StringManagerParser.instance().GetStaticStringVal("need_more_growup"), needCapital);
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 35:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("level_upgread_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 36:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("not_leader");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 37:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("learned_skill_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 38:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("open_skill_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // needCapital is cast from a signed 64-bit value to uint before the call, so only
                // values within the uint range arrive as written.
                case 39:
                    Singleton<GroupManager>.GetInstance().toRemoveJoInCd((uint)needCapital);
                    break;
                case 40:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("set_joinin_condition_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 41:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("need_more_pk_value");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // The notice state is updated through OnNoticeChanged before the success text is
                // shown.
                case 42:
                    Singleton<GroupManager>.GetInstance().OnNoticeChanged();
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("notice_changed_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 43:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("neek_more_time");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 49:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    string content = StringManagerParser.instance().GetStaticStringVal("need_more_per_contribute");
                    Singleton<MsgPanelManager>.GetInstance().msgText = string.Format(content,needCapital);
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 44:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("grade_down");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 45:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("num_assistant_max_over");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 46:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("invoit_to_iu_suc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 47:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GROUP_SKILL_CANT_LEARN");
                    break;
                case 48:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("need_more_contribute");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 53:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUWrongCharInNoticeIu");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 50:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUremoveJoInCdSuc");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 54:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = string.Format(StringManagerParser.instance().GetStaticStringVal("IUUnderAssignedAmount"), needCapital);
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // Cases 55 to 58 set mIsLeader and mIsDeputyLeader as a pair, and never both to
                // true, then raise GEUpdateMemberIUSatus so member views refresh. Cases 57 and 58
                // also show a promotion notice first.
                case 55:
                    Singleton<GroupManager>.GetInstance().mIsLeader = false;
                    Singleton<GroupManager>.GetInstance().mIsDeputyLeader = true;
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateMemberIUSatus);
                    break;
                case 56:
                    Singleton<GroupManager>.GetInstance().mIsLeader = false;
                    Singleton<GroupManager>.GetInstance().mIsDeputyLeader = false;
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateMemberIUSatus);
                    break;
                case 57:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUUptoLeader");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    Singleton<GroupManager>.GetInstance().mIsLeader = true;
                    Singleton<GroupManager>.GetInstance().mIsDeputyLeader = false;
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateMemberIUSatus);
                    break;
                case 58:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUUptoAssiant");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    Singleton<GroupManager>.GetInstance().mIsLeader = false;
                    Singleton<GroupManager>.GetInstance().mIsDeputyLeader = true;
                    clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateMemberIUSatus);
                    break;
                case 59:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUUpgradedTop");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                case 60:
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("IUNoPowerAsMember");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                // Codes 61 to 67 go through MessageCodeMgr.ShowMessage with a message key instead
                // of filling the bulletin board.
                case 61:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("BUILD_CANNOT_LEVELUP");
                    break;
                case 62:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("BUILD_MAX_LEVEL");
                    break;
                case 63:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("BUILD_TIME_NOT_OVER");
                    break;
                case 64:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("IU_LISET_LAST_PAGE");
                    break;
                case 66:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("MEET_OPEN_SUCCESS");
                    break;
                case 65:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("IU_LIST_FIRST_PAGE");
                    break;
                case 67:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("IU_APPLY_FAILED_LEVEL_LIMIT");
                    break;
                // Despite its position at the end, this is an ordinary case label. Case order in a
                // C# switch does not affect which branch runs.
                case 7://请等待联盟以通过申请
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("apply_too_much");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reads a UInt32 status and a 64-bit errId. Only three codes act; others are read and
        /// ignored.
        /// </summary>
        public  static  void  ImpulseGetIuStatus(ref BitMemStream impluse)
        {
            UInt32 statuCode = 0;
            UInt64 errId = 0;
            impluse.Serial(ref statuCode);
            impluse.SerialUInt64(ref errId);
            switch (statuCode)
            {
                // Code 8 marks the player as in a guild but not leader, swaps the create window
                // for the group window and requests members. With mIsLeader false,
                // ImpulseGetIuMembers raises GEBeHandedSuccess if isGroupLeader() then returns
                // true.
                case 8://没有联盟信息，直接创建
                    Singleton<GroupManager>.GetInstance().mIsLeader = false;
                    Singleton<GroupManager>.GetInstance().SetHasIU(true);
                    GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
                    GameUIManager.instance.ShowWindow("PGR_Group", true);
                    GetIuMembers();
                    break;
                // Code 9 clears membership state and opens the group list window.
                case 9://已经申请
                    Singleton<GroupManager>.GetInstance().SetHasIU(false);
                    Singleton<GroupManager>.GetInstance().mAllMemberList.Clear();
                    GameUIManager.instance.ShowWindow("PGL_GroupList", true);
                    break;
                // Code 14 matches code 8 except that mIsLeader is set to true before the member
                // request.
                case 14://已经是联盟（已经有联盟）
                    Singleton<GroupManager>.GetInstance().SetHasIU(true);
                    Singleton<GroupManager>.GetInstance().mIsLeader = true;
                    GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
                    GameUIManager.instance.ShowWindow("PGR_Group", true);
                    GetIuMembers();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the guild list from count entries read through MyGroupInfo.SerialInfo, and
        /// recounts mHadApplyTotalCount from entries whose hadAppliedFor equals 1. For example, 3
        /// entries with two flagged give a count of 2. If reading throws, the catch ends the
        /// handler: the list window is not opened, and mGroupList keeps whatever entries were added
        /// before the failure.
        /// </summary>
        public  static  void  ImpulseGetIuList(ref BitMemStream impluse)
        {
            try
            {
                UInt32 count = 0;
                impluse.Serial(ref count);
                Singleton<GroupManager>.GetInstance().mHadApplyTotalCount = 0;
                Singleton<GroupManager>.GetInstance().mGroupList.Clear();
                for (int i = 0; i < count; i++)
                {
                    MyGroupInfo mMemberInfo = new MyGroupInfo();
                    mMemberInfo.SerialInfo(ref impluse);
                    Singleton<GroupManager>.GetInstance().mGroupList.Add(mMemberInfo);
                    if (mMemberInfo.hadAppliedFor == 1)
                    {
                        ///已经申请（当前播放器申请）
                        Singleton<GroupManager>.GetInstance().mHadApplyTotalCount++;
                    }
                }
                // The list window opens only after the whole list has been parsed and counted.
                GameUIManager.instance.ShowWindow("PGL_GroupList", true);
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Parses guild info into the existing mGroupInfo object, then runs the mCaptichanged
        /// callback if set, then raises GEFlushGroupInfo. This relies on mGroupInfo being non-null,
        /// which case 2 above keeps true by assigning a new GroupInfo.
        /// </summary>
        public  static  void  ImpulseGetIuInfo(ref BitMemStream impluse)
        {

            Singleton<GroupManager>.GetInstance().mGroupInfo.SerialInfo(ref impluse);
            if (Singleton<GroupManager>.GetInstance().mCaptichanged != null)
            {
                Singleton<GroupManager>.GetInstance().mCaptichanged();
            }
            
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushGroupInfo);
        }
        /// <summary>
        /// Replaces the member list from count MemberInfo entries, then decides what the refresh
        /// means. If GroupManager.hasGroup() returns false, the refresh counts as joining a guild:
        /// the group list closes if visible, the "you_enter_group" notice shows and SetHasIU(true)
        /// is set. Otherwise, a player not yet flagged as leader whom isGroupLeader() now reports
        /// as leader gets the flag and GEBeHandedSuccess, and GEMemberStatuChange is raised in
        /// every such case.
        /// </summary>
        public  static  void  ImpulseGetIuMembers(ref BitMemStream impluse)
        {
            try
            {
                UInt32 count = 0;
                impluse.Serial(ref count);
                // The list is cleared before parsing, so a read that throws partway through leaves
                // a partial list. The catch below then stops the rest of the handler.
                Singleton<GroupManager>.GetInstance().mAllMemberList.Clear();
                for (int i = 0; i < count; i++)
                {
                    MemberInfo mMemberInfo = new MemberInfo();
                    mMemberInfo.SerialInfo(ref impluse);
                    Singleton<GroupManager>.GetInstance().mAllMemberList.Add(mMemberInfo);
                }
                //没有联盟
                if (Singleton<GroupManager>.GetInstance().hasGroup() == false)
                {
                    if (GameUIManager.instance.IsPanelVisible("PGL_GroupList"))
                    {
                        GameUIManager.instance.ShowWindow("PGL_GroupList", false);
                    }
                    Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = StringManagerParser.instance().GetStaticStringVal("you_enter_group");
                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
                    Singleton<GroupManager>.GetInstance().SetHasIU(true);
                }
                else
                {
                    // Both checks are needed. Testing only isGroupLeader() would raise
                    // GEBeHandedSuccess on every member refresh for an existing leader, not just
                    // when leadership is gained.
                    if (!Singleton<GroupManager>.GetInstance().mIsLeader && Singleton<GroupManager>.GetInstance().isGroupLeader())
                    {
                        Singleton<GroupManager>.GetInstance().mIsLeader = true;
                        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEBeHandedSuccess);
                    }
                    RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEMemberStatuChange);
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// The first byte selects the battle sub-message, and the rest of the stream goes to the
        /// matching IMBattleManager handler. Sub-ids 0 to 8 and 10 are handled; 9 and any other
        /// value are consumed as the id byte and the remaining payload is left unread.
        /// </summary>
        public  static  void  ImpulseIMBattles(ref BitMemStream impulse)
        {
            byte nMessageId = 0;
            impulse.Serial(ref nMessageId);
            if (nMessageId == 0)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseApplyRank(ref impulse);
            }
            else if (nMessageId == 1)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseBattleLord(ref impulse);
            }
            else if (nMessageId == 2)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseBattleMembers(ref impulse);
            }
            else if (nMessageId == 3)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseBattlePVPInfo(ref impulse);
            }
            else if (nMessageId == 4)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseSyncBattlePVPInfo(ref impulse);
            }
            else if (nMessageId == 5)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseIMBattleReward(ref impulse);
            }
            else if (nMessageId == 6)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseIMBattleSetMemeber(ref impulse);
            }
            else if (nMessageId == 8)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseIMBattleDeleteMember(ref impulse);
            }
            else if (nMessageId == 7)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseIMBattleAddMember(ref impulse);
            }
            else if (nMessageId == 10)
            {
                Singleton<IMBattleManager>.GetInstance().OnImpulseKillInfos(ref impulse);
            }
            else
            {
            }
        }
        /// <summary>
        /// The event is created before anything is read. If AddEvent returns null, none of the
        /// payload is read. Otherwise the parameters are the error id, the pair count and then
        /// count pairs of card id and times. For example, count 2 gives six parameters: error, 2,
        /// card1, times1, card2, times2.
        /// </summary>
        public  static  void  ImpulseOnGuildSelectRewardAns(ref BitMemStream msg)
        {
            UInt32 ncardId = 0;
            UInt32 ntimes = 0;
            UInt32 nrewardId = 0;
            Int32 nerrorId = 0;
            ClientEvent eventAns = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGuildRewardAns);
            if (eventAns != null)
            {
                msg.Serial(ref nerrorId);
                eventAns.AddParameter(nerrorId);
                msg.Serial(ref nrewardId);
                eventAns.AddParameter(nrewardId);
                // nrewardId serves as the loop count here. Each iteration reuses ncardId and
                // ntimes, so each pair must be added to the event before the next read overwrites
                // them.
                for (int i = 0; i < nrewardId; i++)
                {
                    msg.Serial(ref ncardId);
                    eventAns.AddParameter(ncardId);
                    msg.Serial(ref ntimes);
                    eventAns.AddParameter(ntimes);
                }
            }
        }
        /// <summary>
        /// A single Int32 lottery count is forwarded unchanged to GroupManager.
        /// </summary>
        public  static  void  ImpulseOnChangeLotteryTimes(ref BitMemStream msg)
        {
            Int32 times = 0;
            msg.Serial(ref times);
            Singleton<GroupManager>.GetInstance().SetGuildLotteryTimes(times);
        }
        /// <summary>
        /// The Int32 read is stored into mGroupInfo.capital, and mCaptichanged runs afterwards so
        /// listeners see the new value. When mGroupInfo is null, the value is read and dropped and
        /// no callback runs.
        /// </summary>
        public  static  void  ImpulseOnChangeCapitalPerson(ref BitMemStream msg)
        {
            Int32 uniqueId = 0;
            msg.Serial(ref uniqueId);
            if (Singleton<GroupManager>.GetInstance().mGroupInfo != null)
            {
                Singleton<GroupManager>.GetInstance().mGroupInfo.capital = uniqueId;
                if (Singleton<GroupManager>.GetInstance().mCaptichanged != null)
                {
                    Singleton<GroupManager>.GetInstance().mCaptichanged();
                }
            }
        }
        /// <summary>
        /// Request pattern shared by every sender below. Reset clears the single shared output
        /// buffer, PushNameToStream writes the message header, and the message is pushed only when
        /// that succeeds. A name the header manager rejects sends nothing, without any error.
        /// Because mOutMsg is shared, a request must not be built while another one is
        /// half-written.
        /// </summary>
        public  static  void  GetIuList()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_IU_LIST", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// Writes the group name and then the money type as a uint. The enum is copied to a local
        /// first because Serial needs a ref variable of the wire type.
        /// </summary>
        public  static  void  CreateGroup(ref string groupName, GroupCreateMoneyType moneyType)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:CREATE", ref outMessage))
            {
                uint mType = (uint)moneyType;
                outMessage.Serial(ref groupName);
                outMessage.Serial(ref mType);
                PushToServer(outMessage, false);
            }
        }
        public  static  void  DisBandGroup()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:DISBAND", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// DelayDisBandGroup and CancelDisBand send header-only messages, like DisBandGroup. Only
        /// the message name differs.
        /// </summary>
        public  static  void  DelayDisBandGroup()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:DELAY_DISBAND", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        public  static  void  CancelDisBand()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:CANCEL_DISBAND", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Also called from ImpulseGetIuActStatus case 22 and ImpulseGetIuStatus cases 8 and 14.
        /// The reply is handled by ImpulseGetIuMembers.
        /// </summary>
        public  static  void  GetIuMembers()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_IU_MEMBERS", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// The reply arrives under SEND_APPLIED_PLAYERS and rebuilds the applicant list in
        /// ImpulseGetIuApplyPlayers.
        /// </summary>
        public  static  void  GetApplyList()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_APPLIED_LIST", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// Writes the 64-bit guild id after the header. ApplyForJoin and CancenForJoin share this
        /// layout and differ only in message name.
        /// </summary>
        public  static  void  ApplyForJoin(UInt64 groupId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:APPLY_FOR_JOIN_IN", ref outMessage))
            {
                outMessage.SerialUInt64(ref groupId);
                PushToServer(outMessage, false);
            }
        }
        public  static  void  CancenForJoin(UInt64 groupId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:CANCLE_JOIN_IN", ref outMessage))
            {
                outMessage.SerialUInt64(ref groupId);
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// FireOutMember, AgreeMemberJoin, RefuseMemberJoin and HandToOther each send one 64-bit
        /// player id after the header.
        /// </summary>
        public  static  void  FireOutMember(UInt64 memberId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:FIRE_OUT", ref outMessage))
            {
                outMessage.SerialUInt64(ref memberId);
                PushToServer(outMessage, false);
            }
        }
        public  static  void  MemberLeave()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:LEAVE", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        public  static  void  AgreeMemberJoin(UInt64 playId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:AGREE_JOIN_IN", ref outMessage))
            {
                outMessage.SerialUInt64(ref playId);
                PushToServer(outMessage, false);
            }
        }
        public  static  void  RefuseMemberJoin(UInt64 playId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:REFUSE", ref outMessage))
            {
                outMessage.SerialUInt64(ref playId);
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// Header-only request. ImpulseGetIuStatus handles the status reply, acting on codes 8, 9
        /// and 14.
        /// </summary>
        public  static  void  GetIuStatus()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_IU_STATUS", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        public  static  void  GetIuInfo()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_IU_INFO", ref outMessage))
            {
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// Uses the same message name as the incoming UPDATE_INFO_IU binding, whose handler
        /// ImpulseSendUpdateInfoIU parses the donate-related info.
        /// </summary>
        public  static  void  GetUpdateInfo()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:UPDATE_INFO_IU", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Writes the 64-bit member id, then the UInt32 title, in that order.
        /// </summary>
        public  static  void  SetTitle(UInt64 id, UInt32 iTitle)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SET_TITLE", ref msg))
            {
                msg.SerialUInt64(ref id);
                msg.Serial(ref iTitle);
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// The notice text is written with Serial on a string, not SerialUnicodeString, which the
        /// incoming chat handler uses for names.
        /// </summary>
        public  static  void  ChangeNotice(string s)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:CHANGE_NOTICE", ref msg))
            {
                msg.Serial(ref s);
                PushToServer(msg, false);
            }
        }
        public  static  void  CheckOutRemoveJoInCd()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:REMOVE_JOININ_CD", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Sends one Int32 condition value. A success reply shows set_joinin_condition_suc through
        /// case 40 of ImpulseGetIuActStatus.
        /// </summary>
        public  static  void  SetJoinInCondition(Int32 value)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SET_APPLY_FOR_CONDITION", ref msg))
            {
                msg.Serial(ref value);
                PushToServer(msg, false);
            }
        }
        public  static  void  ToUpgradeIU()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:UPGRADE_IU", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Writes the Int32 amount, then the UInt32 pw value. No range check is done here, so zero
        /// or negative amounts are sent as given.
        /// </summary>
        public  static  void  ToDonateIU(Int32 amount, UInt32 pw)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:DONATE", ref msg))
            {
                msg.Serial(ref amount);
                msg.Serial(ref pw);
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Sends one Int32 value named amount and nothing else.
        /// </summary>
        public  static  void  InviteMembers(Int32 amount)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:INVITE_MEMBERS", ref msg))
            {
                msg.Serial(ref amount);
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Reply is decoded by ImpulseGetSkillTableInfo and delivered through mOnReciveIUSkills.
        /// </summary>
        public  static  void  GetSkillTableInfo()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_SKILL_TABLE_INFO", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Sends the same message name as GetSkillListOpened below, so the two calls produce
        /// identical requests.
        /// </summary>
        public  static  void  GetOpenSkillInfo()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_SKILL_LIST_OPENED", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// ToLearnSkillIU and ToOpenSkillIU each send one Int32 skill id and differ only in message
        /// name.
        /// </summary>
        public  static  void  ToLearnSkillIU(Int32 idSkill)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:TO_LEARN_SKILL", ref msg))
            {
                msg.Serial(ref idSkill);
                PushToServer(msg, false);
            }
        }
        public  static  void  ToOpenSkillIU(Int32 idSkill)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:TO_OPEN_SKILL", ref msg))
            {
                msg.Serial(ref idSkill);
                PushToServer(msg, false);
            }
        }
        public  static  void  GetSkillListOpened()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_SKILL_LIST_OPENED", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        public  static  void  HandToOther(UInt64 playId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:DEMISS", ref outMessage))
            {
                outMessage.SerialUInt64(ref playId);
                PushToServer(outMessage, false);
            }
        }
        /// <summary>
        /// The layout is fixed: a code byte, two UInt32 values and one 64-bit value, with unused
        /// parameters sent as their default 0. The server reads every field, so callers that need
        /// only the code still send all four. Replies return through ImpulseIMBattles.
        /// </summary>
        public  static  void  IMBattleGet(byte code, uint param1 = 0, uint param2 = 0, ulong param3 = 0)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outMessage = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMBATTLE:GET_BATTLE", ref outMessage))
            {
                outMessage.Serial(ref code);
                outMessage.Serial(ref param1);
                outMessage.Serial(ref param2);
                outMessage.SerialUInt64(ref param3);
                PushToServer(outMessage, false);
            }
            else
            {
            }
        }
        //构建
        public  static  void  SendBuildInfo()
        {
            // Reply arrives under RECEIVE_BUILD_INFO and is decoded by
            // GroupBuildingManager.ReceiveBuildInfo.
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SEND_BUILD_INFO", ref msg))
            {
                PushToServer(msg, false);
            }
        }

        //建筑升级
        public  static  void  SendLevelUpBuild(uint buildType)
        {
            // Sends the building type as a UInt32. Refusals come back as codes 61 to 63 in
            // ImpulseGetIuActStatus.
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SEND_LEVELUP_BUILD", ref msg))
            {
                msg.Serial(ref buildType);
                PushToServer(msg, false);
            }
        }
        public  static  void  SendKillBuildCd()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SEND_KILL_BUILD_CD", ref msg))
            {
                PushToServer(msg, false);
            }
        }
        /// <summary>
        /// Header-only request. The answer is parsed by ImpulseOnGuildSelectRewardAns under the
        /// same SEL_RWD name.
        /// </summary>
        public  static  void  SendSelectGuidReward()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SEL_RWD", ref msg))
            {
                PushToServer(msg, false);
            }

        }
        //申请开启聚会
        public  static  void  SendOpenMeetMsg()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:SEND_OPEN_MEET", ref msg))
            {
                PushToServer(msg, false);
            }

        }
        /// <summary>
        /// SendCheckMeetOpen and SendCheckBossOpen are header-only checks that follow the same
        /// reset, header and push steps.
        /// </summary>
        public  static  void  SendCheckMeetOpen()
        {

            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:MEET_OPEN_OR_NOT", ref msg))
            {
                PushToServer(msg, false);
            }

        }
        public  static  void  SendCheckBossOpen()
        {

            MsgClient.mOutMsg.Reset();
            BitMemStream msg = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:BOSS_OPEN_OR_NOT", ref msg))
            {
                PushToServer(msg, false);
            }

        }
        /// <summary>
        /// Takes the protobuf path. A PBEventLeagueBossOpenRequest carrying the sheet id is handed
        /// to SendToServer under its message id, and the shared mOutMsg buffer is not touched.
        /// </summary>
        public  static  void  SendOpenBoss(UInt32 sheetId)
        {
            PBEventLeagueBossOpenRequest request = new PBEventLeagueBossOpenRequest();
            request.sheet_id = sheetId;
            SendToServer<PBEventLeagueBossOpenRequest>(EDalrotecMessageId.MSG_EventLeagueBossOpen_Request, request);
        }
        //请求获取上一页所有的工会
        public  static void getPrePageGroupList(byte currentIndex)
        {

            // Sends the caller's current page index as one byte, so indexes run from 0 to 255. The
            // reply page is handled by ImpulseOnGroupListReceive, and edge pages are reported
            // through codes 64 and 65.
            MsgClient.mOutMsg.Reset();
            BitMemStream mBmsStream = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:IU_LIST_PRE_PAGE", ref mBmsStream))
            {
                mBmsStream.Serial(ref currentIndex);
                DebugLog.Log("the get pre message has being send");
                PushToServer(mBmsStream, false);
            }

        }
        //请求获取所有下一页的工会
        public static void getNextPageGroupList(byte currentIndex)
        {

            // Same layout as the previous-page request. Only the message name tells the server
            // which direction to move.
            MsgClient.mOutMsg.Reset();
            BitMemStream mBmsStream = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:IU_LIST_NEXT_PAGE", ref mBmsStream))
            {
                mBmsStream.Serial(ref currentIndex);
                PushToServer(mBmsStream, false);
            }

        }
        //请求获取当前页的工会
        public static void getCurrentPageGroupList(byte currentIndex)
        {
            // Re-requests the page at the given index, using the same one-byte layout as the
            // previous-page and next-page requests.
            MsgClient.mOutMsg.Reset();
            BitMemStream mBmsStream = MsgClient.mOutMsg;

            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:IU_LIST_CURRENT_PAGE", ref mBmsStream))
            {
                mBmsStream.Serial(ref currentIndex);
                PushToServer(mBmsStream, false);
            }

        }
        /// <summary>
        /// Reply is decoded by GroupMeetManager.OnReceiveMeetTimes through the RECEIEVE_MEET_TIMES
        /// binding.
        /// </summary>
        public  static  void  GetMeetTimes() {
            

            MsgClient.mOutMsg.Reset();
            BitMemStream mBmsStream = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("IMMORTAL_UNION:GET_MEET_TIMES", ref mBmsStream))
            {
                PushToServer(mBmsStream, false);
            }


        }
        //请求联盟boss状态信息
        public static void SendBossStatusRequest(UInt32 sheetId)
        {
            // Sent through SendToServer with a protobuf body. Its response is bound in
            // RegisterMessageHandler by message id to OnLeagueBossStatusRespone.
            PBEventLeagueBossStatusRequest request = new PBEventLeagueBossStatusRequest();
            request.sheet_id = sheetId;
            SendToServer<PBEventLeagueBossStatusRequest>(EDalrotecMessageId.MSG_EventLeagueBossStatus_Request, request);
        }
        public static void OnLeagueBossStatusRespone(ref BitMemStream msg)
        { 
            // ReadPB decodes the whole protobuf response from the stream, and the result goes to
            // GroupBossManager unchanged.
            PBEventLeagueBossStatusResponse response = msg.ReadPB<PBEventLeagueBossStatusResponse>();
            Singleton<GroupBossManager>.GetInstance().GroupBossStatusRespone(response);
            
        }
    }
}
