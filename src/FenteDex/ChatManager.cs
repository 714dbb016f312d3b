/*
 * Collects chat messages, formats them into rich-text lines and keeps per-channel histories for
 * the chat UI. The ReceivedChat overloads queue messages in mChatMsg. Update resolves their string
 * ids and hands them to processContent, which builds the sender tag and the line. It then feeds
 * refreshChat (text lines in mChatLists) and refreshNewChat with SendNewChatToWindow (ChatInfo
 * records in mChatInfoList). Both histories cap each channel at MaxLinePerChannel, mirror
 * non-system entries into lastest and announce every change through client events. SendChannelChat
 * goes the other way: it runs local commands, enforces per-channel cooldowns, filters the text and
 * turns inventory references into item links before sending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using T3MsgHandle;

namespace FenteDex
{
    internal class ChatManager : Singleton<ChatManager>
    {
        /// <summary>
        /// Item link markup filled by TransItemLink with the role id, inventory type, slot and the
        /// item's name text.
        /// </summary>
        private const string ItLinkSty = "<E=42,{0},{1},{2}>{3}</E>";
        public Common.VoidDelegate mUIClear;
        /// <summary>
        /// Creates an empty text list and ChatInfo list for every client channel index, so later
        /// code can index mChatLists and mChatInfoList without null checks. Per-channel cooldowns
        /// come from ChannelCD, a ';'-separated list whose n-th value goes to channel n. An entry
        /// that fails to parse writes 0, which turns that channel's cooldown off.
        /// </summary>
        public ChatManager()
        {
            for (int i = 0; i < (int)Common.TChatChannel.clientChannelCount; i++)
            {
                mChatLists[i] = new List<string>();
                mChatInfoList[i] = new List<ChatInfo>();
            }

            MaxLinePerChannel = (byte)xyjClient.Setting.Chat.ChatMaxLinePerChannel;

            try
            {
                string[] strDeltaTime = xyjClient.Setting.ChannelCD.Split(';');
                for (int i = 0; i < strDeltaTime.Length; ++i)
                {
                    float.TryParse(strDeltaTime[i], out mMinDeltaTime[i]);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Empties the pending queue, the pool and every history, then lets the UI clear itself
        /// through mUIClear if one is set.
        /// </summary>
        public void Reset()
        {
            mChatMsg.Clear();
            mFreeChatMsg.Clear();

            for (int i = 0; i < (int)Common.TChatChannel.clientChannelCount; ++i)
            {
                mChatLists[i].Clear();
                mChatInfoList[i].Clear();
            }

            if (mUIClear != null)
                mUIClear();
        }

        /// <summary>
        /// Only channels accepted by IsChannelValid open the window. The channel is remembered
        /// unless the IsGuild flag is set, so while that flag is on the stored channel stays as it
        /// was. Every branch opens the same window with the given args.
        /// </summary>
        public void ShowChatWindow(TChatChannel channel, List<string> args = null)
        {
            if (IsChannelValid(channel) || channel == TChatChannel.speackChannelCount)
            {
                if (!GetIsGuide())
                {
                    this.mUIChatChannel = channel;
                }

                switch (channel)
                {
                    case TChatChannel.guild:
                        GameUIManager.instance.ShowWindow("PC2_Chat", true, args);
                        break;
                    case TChatChannel.universe:
                        GameUIManager.instance.ShowWindow("PC2_Chat", true, args);
                        break;
                    case TChatChannel.team:
                        GameUIManager.instance.ShowWindow("PC2_Chat", true, args);
                        break;
                    default:
                        {
                            GameUIManager.instance.ShowWindow("PC2_Chat", true, args);
                        }
                        break;
                }

            }
        }

        public TChatChannel GetUIChatChannel()
        {
            return mUIChatChannel;
        }
        public void SetUIChatChannel(TChatChannel channel)
        {
            this.mUIChatChannel = channel;
        }
        public bool GetIsGuide()
        {
            return IsGuild;
        }
        public void SetIsGuide(bool value = false)
        {
            this.IsGuild = value;
        }

        /// <summary>
        /// clientChannelCount is a value IsChannelValid never accepts.
        /// </summary>
        public void ResetUIChatChannel()
        {
            mUIChatChannel = TChatChannel.clientChannelCount;
        }

        // 频道是否有效
        public bool IsChannelValid(TChatChannel channel)
        {
            if (channel == TChatChannel.speackChannelCount ||
                channel == TChatChannel.universe ||
                channel == TChatChannel.guild ||
                channel == TChatChannel.team ||
                channel == TChatChannel.activity)
            {
                return true;
            }
            return false;
        }
        //得到对应频道的聊天信息列表
        public List<ChatInfo> GetChatInfoList(TChatChannel channel)
        {
            // Returns null instead of throwing for a channel outside the array.
            int index = (int)channel;
            if (mChatInfoList == null || index < 0 || index >= mChatInfoList.Length)
            {
                return null;
            }
            return mChatInfoList[index];
        }
        // 服务器传来的
        public void ReceivedChat(ulong speakerId, uint senderNameId, byte channel, string content, byte vipLevel, ushort teamId)
        {
            // Server messages are only queued here, and Update formats them once their name id
            // resolves.
            CChatMsg chatMsg = CreateChatMsg(speakerId, senderNameId, channel, 0, content, vipLevel, teamId);
            mChatMsg.Add(chatMsg);
        }

        // 客户端欲发的
        public void ReceivedChat(byte channel, uint contentId)
        {
            // A message with a phrase id and no text; Update fills the content from the id.
            CChatMsg chatMsg = CreateChatMsg(0, 0, channel, contentId, null);
            mChatMsg.Add(chatMsg);
        }

        public void ReceivedChat(byte channel, string content)
        {
            CChatMsg chatMsg = CreateChatMsg(0, 0, channel, 0, content);
            mChatMsg.Add(chatMsg);
        }

        /// <summary>
        /// Unlike the other overloads this skips the queue: the content is looked up and processed
        /// at once, and the sender name is used as given.
        /// </summary>
        public void ReceivedChat(ZentaRix.PBChatContent chatContent)
        {
            StrMgrEx strMgrEx = Singleton<StrMgrEx>.GetInstance();
            processContent(chatContent.sender_id, chatContent.sender_name,
                (byte)chatContent.chat_channel, strMgrEx.GetStr(chatContent.chat_content), (byte)chatContent.vip_level, (ushort)chatContent.team_id);
        }

        /// <summary>
        /// Reuses the oldest pooled message when there is one and otherwise allocates. Every field
        /// is overwritten, so nothing from a previous message survives.
        /// </summary>
        private CChatMsg CreateChatMsg(ulong speakerId, uint senderNameId, byte channel, uint phraseID, string content, byte vipLvl = 0, ushort teamId = 0)
        {
            CChatMsg chatMsg = null;
            if (mFreeChatMsg.Count != 0)
            {
                chatMsg = mFreeChatMsg[0];
                mFreeChatMsg.RemoveAt(0);
            }
            else
            {
                chatMsg = new CChatMsg();
            }
            if (chatMsg == null)
            {
                return null;
            }
            chatMsg.CharId = speakerId;
            chatMsg.SenderNameId = senderNameId;
            chatMsg.Channel = channel;
            chatMsg.PhraseId = phraseID;
            chatMsg.Content = content;
            chatMsg.VipLevel = vipLvl;
            chatMsg.TeamId = teamId;
            return chatMsg;
        }

        //首页跑马灯
        public void disPlaySysChat(string content)
        {
            // Adds a system line only to the text history and leaves the ChatInfo history
            // untouched.
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("<S={0}>{1}{2}</S>\n"
                , "ChnSystem"
                , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_sys")
                , content);

            refreshChat(TChatChannel.system, mStrBuilder.ToString());
        }
        /// <summary>
        /// Adds a timestamped system record only to the ChatInfo history, with face phrases
        /// converted.
        /// </summary>
        public void disPlaySysNewChat(string content)
        {
            uint uHour = Singleton<CountDownManager>.GetInstance().GetTimeNow();
            string timeStr = string.Empty;
            ClientRTextSupport.GetLocalTimeRTextEx(uHour, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref timeStr);

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("<S={0}>{1}</S>{2}\n"
                , "ChnSystem"
                , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_sys")
                , timeStr);
            Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
            SendNewChatToWindow(TChatChannel.system, 0, mStrBuilder.ToString(), content);
        }
        /// <summary>
        /// Only the system channel gets a header (logo, time, sender name). For any other channel
        /// the header passed on is empty.
        /// </summary>
        public void DisPlaySysChat(TChatChannel channel, ulong speakerId, string senderName, string content
           , bool showName = false)
        {
            uint uHour = Singleton<CountDownManager>.GetInstance().GetTimeNow();
            string timeStr = string.Empty;
            ClientRTextSupport.GetLocalTimeRTextEx(uHour, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref timeStr);

            StringBuilderEx chatStr = new StringBuilderEx();
            if (channel == TChatChannel.system)
            {
                chatStr.AppendFormat("<S={0}>{1}</S>{2}<S={0}>{3}</S>"
                        , "ChnWorld"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_sys")
                        , timeStr, senderName
                        );
            }
            Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
            SendNewChatToWindow(channel, speakerId, chatStr.ToString(), content);
        }

        /// <summary>
        /// Handles queued messages that have no sender name. Server text goes into the system
        /// channel of both histories and group notices into guildNotice. Message codes are only
        /// shown as a prompt, and other channel values are dropped.
        /// </summary>
        public void processContent(byte channel, string content)
        {
            switch (channel)
            {
                case (byte)TChatChannel.server:
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat("<S={0}>{1}{2}</S>\n"
                        , "ChnSystem"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_sys")
                        , content);
                    refreshChat(TChatChannel.system, mStrBuilder.ToString());
                    DisPlaySysChat(TChatChannel.system, 0, null, content);
                    break;
                case (byte)TChatChannel.code:
                    RSingleton<Common.MessageCodeMgr>.GetInstance().ShowServerMessageCode(content);
                    break;
                case (byte)TChatChannel.groupNotice:
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat("<S={0}>{1}{2}</S>\n"
                        , "ChnSystem"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("GroupName")
                        , content);
                    refreshChat(TChatChannel.guildNotice, mStrBuilder.ToString());
                    DisPlaySysChat(TChatChannel.guildNotice, 0, null, content);
                    break;
            }
        }

        /// <summary>
        /// Formats a player's message. The sender becomes a link tag carrying id, name and team id,
        /// and a VIP icon is appended when vipLvl is between 1 and the maximum VIP level.
        /// senderName is then replaced by that markup.
        /// </summary>
        public void processContent(ulong speakerId, string senderName, byte channel, string content, byte vipLvl
            , ushort teamId)
        {
            getShortSenderName(ref senderName);
            mStrBuilder.Length = 0;
            if (vipLvl > 0 && vipLvl <= Singleton<VipManager>.GetInstance().GetVipMaxLevel())
            {
                // The builder is read for the icon text and reset before the link is built into
                // it.
                string vipIcon = mStrBuilder.AppendFormat("<I=1,47,46>#icon_ui_2:VIP{0}</I>", vipLvl).ToString();
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("<E=29,{0},{1},{2}>{3}</E>{4}", speakerId.ToString(), senderName, teamId, senderName,
                    vipIcon);
            }
            else
            {
                mStrBuilder.AppendFormat("<E=29,{0},{1},{2}>{3}</E>", speakerId.ToString(), senderName, teamId, senderName);
            }
            senderName = mStrBuilder.ToString();

            mStrBuilder.Length = 0;
            // Each channel gets its own style and logo, with leader and member variants for guild
            // and team. Every branch converts face phrases in content before formatting.
            switch (channel)
            {
                case (byte)TChatChannel.universe:	//普通世界聊天没有频道名，为了客户端对齐方便没有字符而已
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                        , "ChnCommon"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_present")
                        , senderName
                        , content);
                    break;
                case (byte)TChatChannel.guild:
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    if (FriendManager.IsShortIdEqual(speakerId, Singleton<GroupManager>.GetInstance().getLeaderId()))
                    {
                        mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                            , "ChnGroup"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("group_leader_speak")
                            , senderName
                            , content);
                    }
                    else
                    {
                        mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                        , "ChnGroup"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("normal_member_seeak")
                        , senderName
                        , content);
                    }
                    break;
                case (byte)TChatChannel.team:
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    if (TeamManager.IsShortIdEqual(speakerId, Singleton<TeamManager>.GetInstance().getLeaderId()))
                    {
                        mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                            , "ChnTeam"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("team_leader_speak")
                            , senderName
                            , content);
                    }
                    else
                    {
                        mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                            , "ChnTeam"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("team_member_speak")
                            , senderName
                            , content);
                    }
                    // Team messages also raise an event carrying the speaker id and the converted
                    // content.
                    ClientEvent oEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GETeamPoPChatInfoChanged);
                    if (oEvent != null)
                    {
                        oEvent.SetID(GameEventID.GETeamPoPChatInfoChanged);
                        oEvent.AddParameter(speakerId);
                        oEvent.AddParameter(content);
                    }
                    break;
                case (byte)TChatChannel.trumpet:
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                        , "ChnWorld"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_world")
                        , senderName
                        , content);
                    break;
                case (byte)TChatChannel.activity:
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    mStrBuilder.AppendFormat("<S={0}>{1}{2}: {3}</S>\n"
                        , "ChnGroup"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_battle")
                        , senderName
                        , content);
                    break;
                // Friend messages go only to FriendChatManager and skip both histories; channels
                // not listed here are dropped.
                case (byte)TChatChannel.friend:
                    Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
                    Singleton<FriendChatManager>.GetInstance().AddInfo(speakerId, senderName, content);
                    return;
                default:
                    return;
            }

            // refreshNewChat builds into its own builder, so mStrBuilder still holds this line
            // when refreshChat reads it next.
            refreshNewChat((TChatChannel)channel, speakerId, senderName, content);
            refreshChat((TChatChannel)channel, mStrBuilder.ToString());
        }

        /// <summary>
        /// Keeps only the part before the first '$', so "Name$abc" becomes "Name".
        /// </summary>
        private void getShortSenderName(ref string senderName)
        {
            int index = senderName.IndexOf("$");
            if (index != -1)
            {
                senderName = senderName.Substring(0, index);
            }
        }

        /// <summary>
        /// Builds the header (logo, name, time) for universe, guild, team and activity, and other
        /// channels return before anything is stored. With showName true the guild header leaves
        /// the name out. Guild messages also raise a group-chat-count event.
        /// </summary>
        public void refreshNewChat(TChatChannel channel, ulong speakerId, string senderName, string content
            , bool showName = false)
        {
            uint uHour = Singleton<CountDownManager>.GetInstance().GetTimeNow();
            string timeStr = string.Empty;
            ClientRTextSupport.GetLocalTimeRTextEx(uHour, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref timeStr);
            StringBuilderEx chatStr = new StringBuilderEx();

            if (channel == TChatChannel.universe)
            {
                //世界聊天logo + name  空格时间
                chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}"
                        , "ChnWorld"
                        , T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_world")
                        , senderName, timeStr);
            }
            else if (channel == TChatChannel.guild)
            {
                if (showName) senderName = string.Empty;
                if (FriendManager.IsShortIdEqual(speakerId, Singleton<GroupManager>.GetInstance().getLeaderId()))
                {
                    chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}"
                            , "ChnGroup"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("group_leader_speak")
                            , senderName, timeStr);
                }
                else
                {
                    chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}"
                            , "ChnGroup"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("normal_member_seeak")
                            , senderName, timeStr);
                }
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGROUPCHATCOUNTCHANGE);
            }
            else if (channel == TChatChannel.team)
            {
                if (TeamManager.IsShortIdEqual(speakerId, Singleton<TeamManager>.GetInstance().getLeaderId()))
                {
                    chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}"
                            , "ChnTeam"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("team_leader_speak")
                            , senderName, timeStr);
                }
                else
                {
                    chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}"
                            , "ChnTeam"
                            , T3StringManager.StringManagerParser.instance().GetStaticStringVal("team_member_speak")
                            , senderName, timeStr);
                }
            }
            else if (channel == TChatChannel.activity)
            {
                chatStr.AppendFormat("<S={0}>{1}{2}</S> {3}", "ChnGroup",
                     T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_battle")
                    , senderName, timeStr);
            }
            else
            {
                return;
            }
            Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref content);
            SendNewChatToWindow(channel, speakerId, chatStr.ToString(), content);
        }

        /// <summary>
        /// Channels at or past clientChannelCount are ignored. When the channel already holds
        /// MaxLinePerChannel records, the oldest is removed and reused for the new one, so the list
        /// never grows past the cap. Non-system records are also appended to lastest, which drops
        /// its own oldest entry at the cap.
        /// </summary>
        public void SendNewChatToWindow(TChatChannel channel, ulong speakerId, string name, string content)
        {
            int index = (int)channel;
            if (index >= (int)Common.TChatChannel.clientChannelCount)
            {
                return;
            }

            ChatInfo chatInfo = null;
            if (mChatInfoList[index].Count >= MaxLinePerChannel)
            {
                chatInfo = mChatInfoList[index][0];
                mChatInfoList[index].RemoveAt(0);
            }
            if (chatInfo == null)
            {
                chatInfo = new ChatInfo(channel, speakerId, name, content);
            }
            else
            {
                chatInfo.Reset(channel, speakerId, name, content);
            }
            mChatInfoList[index].Add(chatInfo);

            //非system类型的消息插入到最近消息队伍
            if (channel != TChatChannel.system)
            {
                if (mChatInfoList[(int)TChatChannel.lastest].Count == MaxLinePerChannel)
                {
                    mChatInfoList[(int)TChatChannel.lastest].RemoveAt(0);
                }
                mChatInfoList[(int)TChatChannel.lastest].Add(chatInfo);
            }

            // Listeners receive channel, header, content and speaker id, in that order.
            ClientEvent oEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GENewChatChanged);
            if (oEvent != null)
            {
                oEvent.SetID(GameEventID.GENewChatChanged);
                oEvent.AddParameter(channel);
                oEvent.AddParameter(name);
                oEvent.AddParameter(content);
                oEvent.AddParameter(speakerId);
            }
        }
        //告诉界面刷新聊天内容
        public void refreshChat(TChatChannel chatMode, string content)
        {
            // shrinkLen stays 0 unless the channel is full. In that case it is the dropped line's
            // length plus one, and it goes out with the change event.
            int shrinkLen = 0;
            if ((int)chatMode >= (int)Common.TChatChannel.clientChannelCount)
            {
                return;
            }

            if (mChatLists[(int)chatMode].Count == MaxLinePerChannel)
            {
                shrinkLen = mChatLists[(int)chatMode][0].Length + 1;
                mChatLists[(int)chatMode].RemoveAt(0);
            }
            mChatLists[(int)chatMode].Add(content);

            // Non-system lines are mirrored into lastest under the same cap.
            if (chatMode != TChatChannel.system)
            {
                if (mChatLists[(int)TChatChannel.lastest].Count == MaxLinePerChannel)
                {
                    mChatLists[(int)TChatChannel.lastest].RemoveAt(0);
                }
                mChatLists[(int)TChatChannel.lastest].Add(content);
            }
            ClientEvent oEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChatChanged);
            if (oEvent != null)
            {
                oEvent.SetID(GameEventID.GEChatChanged);
                oEvent.AddParameter(chatMode);
                oEvent.AddParameter(content);
                oEvent.AddParameter(shrinkLen);
            }

            // Spaces HUD display times by DeltaChatInfoTime. With a gap of 2 and a last time of
            // 10, a line at 11 is scheduled for 12. A line at 13 is shown at 13, since more than 2
            // has passed.
            mLastHudShowTime = UnityEngine.Time.time - mLastHudShowTime > xyjClient.Setting.DeltaChatInfoTime ? UnityEngine.Time.time : mLastHudShowTime + xyjClient.Setting.DeltaChatInfoTime;
            ClientEvent chatEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowChannelChanged);
            if (chatEvent != null)
            {
                chatEvent.SetID(GameEventID.GEShowChannelChanged);
                chatEvent.AddParameter(content);
                chatEvent.SetTimelock(mLastHudShowTime);
            }
        }

        //得到新的群聊内容的条数
        public uint getNewGroupChatCount()
        {
            // On the first call the current guild count is stored as the baseline and returned
            // whole. After that the result is the count minus that baseline. The first-call flag
            // is read here but never changed.
            uint iChatNum = 0;
            if (Singleton<GroupManager>.GetInstance().isFirstGetGroupChatCount)
            {
                iChatNum = getGroupAllChatInfoCount();
                Singleton<GroupManager>.GetInstance().mPreGroupChatCount = iChatNum;
            }
            else
            {
                iChatNum = getGroupAllChatInfoCount() - Singleton<GroupManager>.GetInstance().mPreGroupChatCount;
            }
            return iChatNum;
        }

        //得到群聊内容的总条数
        public uint getGroupAllChatInfoCount()
        {
            // Counts the guild ChatInfo history, which the cap keeps at MaxLinePerChannel or
            // fewer.
            uint iChatNum = 0;
            if (mChatInfoList[(int)TChatChannel.guild] == null) return 0;
            iChatNum = (uint)mChatInfoList[(int)TChatChannel.guild].Count;
            return iChatNum;
        }

        public void Update()
        {
            // Walks the queue from the end so RemoveAt(i) doesn't shift entries still to be
            // visited. A message whose name or phrase lookup fails stays queued and is tried again
            // on the next Update.
            for (int i = mChatMsg.Count - 1; i >= 0; i--)
            {
                CChatMsg chatMsg = mChatMsg[i];
                if (chatMsg == null)
                {
                    continue;
                }
                string senderName = string.Empty;
                string content = string.Empty;
                bool valid = true;

                if (chatMsg.SenderNameId != 0)
                {
                    valid &= T3StringManager.StringManagerClient.instance().getString(chatMsg.SenderNameId, ref senderName);
                    // Only the text before the first carriage return is kept as the name.
                    string[] subString = senderName.Split('\r');	// 截去"Guild Information"
                    if (subString.Length > 0)
                        senderName = subString[0];
                }

                if (chatMsg.PhraseId != 0)
                {
                    valid &= T3StringManager.StringManagerClient.instance().getDynString(chatMsg.PhraseId, ref content);
                }
                else
                {
                    content = chatMsg.Content;
                }

                if (valid)
                {
                    // An empty name marks a server message, which goes to the overload without a
                    // sender.
                    if (senderName == string.Empty)	//服务器聊天
                    {
                        processContent(chatMsg.Channel, content);
                    }
                    else
                    {
                        processContent(chatMsg.CharId, senderName, chatMsg.Channel, content, chatMsg.VipLevel, chatMsg.TeamId);
                    }

                    // Processed messages are cleared and moved to the pool that CreateChatMsg
                    // draws from.
                    mChatMsg[i].Clear();
                    mFreeChatMsg.Add(mChatMsg[i]);
                    mChatMsg.RemoveAt(i);
                }
            }
        }
        //发送聊天信息
        public void SendChannelChat(TChatChannel channel, string content, bool filterSymbol = false)
        {
            // On platform 0, text starting with "\sys " or "/sys " runs the rest as a GM command
            // and isn't sent. Any other text on platform 0, even on the system channel, goes on to
            // the send path. On other platforms everything typed in the system channel is treated
            // as a command and never sent.
            if (xyjClient.Setting.Platform == 0)
            {
                if (string.IsNullOrEmpty(content)) return;

                int index = content.IndexOf(' ');
                if (index != -1)
                {
                    string cmdStr = content.Substring(0, index);
                    if (cmdStr == @"\sys" || cmdStr == "/sys")
                    {
                        string gmCmdline = content.Substring(index + 1, content.Length - index - 1);
                        GMCommandManager.ExecuteCommand(gmCmdline);
                        return;
                    }
                }
            }
            else if (channel == TChatChannel.system)
            {
                // "repairmyui" returns right after its request. The fps and quality commands
                // change local state and still pass the full text to GMCommandManager.
                if (content == "repairmyui")
                {
                    MsgBotChat.sendRepairUI();
                    return;
                }
                else if (content == "fps on")
                {
                    ClientEvent oEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECHANGESHOWFPS);
                    if (oEvent != null)
                    {
                        oEvent.SetID(GameEventID.GECHANGESHOWFPS);
                        oEvent.AddParameter(true);
                    }
                }
                else if (content == "fps off")
                {
                    ClientEvent oEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECHANGESHOWFPS);
                    if (oEvent != null)
                    {
                        oEvent.SetID(GameEventID.GECHANGESHOWFPS);
                        oEvent.AddParameter(false);
                    }
                }
                else if (content.Contains("quality") && content.Length >= 9)
                {
                    // Everything after the first seven characters is passed on as the level.
                    HardWareQuality.SetForceLevel(content.Substring(7));
                }

                GMCommandManager.ExecuteCommand(content);

                return;
            }
            // Channel values beyond the six-entry per-channel arrays are not sent.
            if (mLastSpeechTime.Length <= (byte)channel || mMinDeltaTime.Length <= (byte)channel)
            {
                return;
            }

            // Text starting with a backslash skips the cooldown, though the speech time is still
            // updated. Any other message sent within mMinDeltaTime of the last one on its channel
            // shows a warning and is dropped.
            if (!content.StartsWith("\\") && UnityEngine.Time.time - mLastSpeechTime[(byte)channel] < mMinDeltaTime[(byte)channel])
            {
                RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("SPEAK_TOOFAST");
                return;
            }
            mLastSpeechTime[(byte)channel] = UnityEngine.Time.time;
            if (xyjClient.Setting.FilterChatFace)
            {
                content = FilterFace(content);
            }

            if (filterSymbol && xyjClient.Setting.FilterRTextSymbol)
            {
                content = FilterRichText(content);
            }

            // The face limit runs first, then rich-text symbol filtering, then item links, so the
            // link markup added last is never filtered.
            content = TransItemLink(content);
            MsgChat.SendChannelChat((byte)channel, ref content);
            if (channel == TChatChannel.guild)
            {
                MsgMission.SendClientEvent(-1);
            }
        }

        /// <summary>
        /// Cuts the text just before the '#' that would bring the count to ChatFaceMax*2+1. With
        /// ChatFaceMax 2 the limit is 5, so "#a##b##c#" becomes "#a##b#".
        /// </summary>
        public string FilterFace(string content)
        {
            if (string.IsNullOrEmpty(content))
                return content;

            int faceSymCount = 0;
            int MaxCharCount = xyjClient.Setting.ChatFaceMax * 2 + 1;
            for (int i = 0, size = content.Length; i < size; i++)
            {
                if (content[i] == mFilterFaceSymbol)
                    faceSymCount++;
                if (faceSymCount == MaxCharCount)
                {
                    content = content.Substring(0, i);
                    break;
                }
            }
            return content;
        }

        /// <summary>
        /// Replaces each of '[', ']', '&lt;' and '&gt;' with '*'; a null list leaves the text as it
        /// is.
        /// </summary>
        private string FilterRichText(string content)
        {
            if (string.IsNullOrEmpty(content))
                return content;

            if (mFilterCharList == null)
                return content;

            for (int i = 0; i < mFilterCharList.Length; i++)
            {
                content = content.Replace(mFilterCharList[i], mFilterReplaceSymbol);
            }
            return content;
        }

        /// <summary>
        /// Splits on '$' and gives every piece after the first its '$' back. A piece of six or more
        /// characters has its first six read as an inventory location. A filled slot turns the
        /// piece into an item link followed by the rest, with the '$' dropped. An empty slot or a
        /// short piece stays as text. One unparseable location returns the original content,
        /// discarding any links already built. Without a selected character nothing is converted.
        /// </summary>
        private string TransItemLink(string content)
        {
            mItLKStrBuilder.Length = 0;

            if (string.IsNullOrEmpty(content))
                return content;

            string[] arrFilterStr = content.Split('$');
            if (arrFilterStr == null || arrFilterStr.Length <= 1)
                return content;

            CharSummary character = Singleton<GameClient>.GetInstance().GetSelectChar();
            if (character == null)
            {
                return content;
            }
            uint roleId = character.RoleID;

            for (int i = 0, size = arrFilterStr.Length; i < size; i++)
            {
                string tempStr = arrFilterStr[i];
                string result = tempStr;
                if (i != 0)
                {
                    result = string.Format("{0}{1}", '$', result);
                }
                if (tempStr == null || tempStr.Length < 6)
                {
                    mItLKStrBuilder.Append(result);
                    continue;
                }
                string locStr = tempStr.Substring(0, 6);
                INVENTORY.TInvLocation location = new INVENTORY.TInvLocation();
                if (!location.FromChatString(locStr))
                    return content;

                GameItemSlot itemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(location);
                if (itemSlot == null || itemSlot.Empty())
                {
                    mItLKStrBuilder.Append(result);
                    continue;
                }

                string itEktStr = string.Format(ItLinkSty, roleId, (int)location.InvType, location.Slot, itemSlot.GetNameRText(true));
                itEktStr += tempStr.Substring(6);
                mItLKStrBuilder.Append(itEktStr);
            }

            return mItLKStrBuilder.ToString();
        }

        /// <summary>
        /// Stores the bytes decoded as UTF-8 text in mInvalidWords.
        /// </summary>
        public void Load(byte[] invalidWordsBytes)
        {
            mInvalidWords = Encoding.UTF8.GetString(invalidWordsBytes);
        }
        //是否是竞技场
        public bool IsBattlefield()
        {
            // True only while a dungeon is playing and its type is Battlefield.
            bool isPlay = Singleton<DungeonManager>.GetInstance().DungeonPlaying();
            if (isPlay)
            {
                Common.TDungeonType type = Singleton<DungeonManager>.GetInstance().GetDunType();

                if (type == Common.TDungeonType.Battlefield)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Record kept in mChatInfoList. Reset lets a capped history reuse its oldest record
        /// instead of allocating.
        /// </summary>
        public class ChatInfo
        {
            public Common.TChatChannel channel;
            public ulong fullId;
            public string name;
            public string content;

            public ChatInfo(Common.TChatChannel channel, ulong fullId, string name, string content)
            {
                this.Reset(channel, fullId, name, content);
            }
            public void Reset(Common.TChatChannel channel, ulong fullId, string name, string content)
            {
                this.channel = channel;
                this.fullId = fullId;
                this.name = name;
                this.content = content;
            }
        }

        /// <summary>
        /// Messages waiting for Update; processed ones move to mFreeChatMsg for reuse.
        /// </summary>
        private List<CChatMsg> mChatMsg = new List<CChatMsg>();
        private List<CChatMsg> mFreeChatMsg = new List<CChatMsg>(); //等待再利用的数据
        /// <summary>
        /// Both arrays are indexed by channel value and hold one list per client channel, lastest
        /// among them.
        /// </summary>
        private List<string>[] mChatLists = new List<string>[(int)Common.TChatChannel.clientChannelCount];
        private List<ChatInfo>[] mChatInfoList = new List<ChatInfo>[(int)Common.TChatChannel.clientChannelCount];//聊天信息
        private bool IsGuild;
        /// <summary>
        /// Replaced in the constructor by the configured maximum.
        /// </summary>
        private byte MaxLinePerChannel = 30;
        private string tempStr = string.Empty;
        private StringBuilderEx mStrBuilder = new StringBuilderEx(32);
        private StringBuilderEx mItLKStrBuilder = new StringBuilderEx(512);
        /// <summary>
        /// Last send time per channel value. Starting at -SpeakInternal lets the first message on a
        /// channel pass any cooldown of SpeakInternal or less.
        /// </summary>
        private float[] mLastSpeechTime = new float[]{
            -xyjClient.Setting.SpeakInternal,
            -xyjClient.Setting.SpeakInternal,
            -xyjClient.Setting.SpeakInternal,
            -xyjClient.Setting.SpeakInternal,
            -xyjClient.Setting.SpeakInternal,
            -xyjClient.Setting.SpeakInternal
        };
        /// <summary>
        /// Minimum seconds between sends per channel value; the constructor overwrites these from
        /// ChannelCD.
        /// </summary>
        private float[] mMinDeltaTime = new float[]{
            0,0,0,
            xyjClient.Setting.SpeakInternal,
            0,
            xyjClient.Setting.SpeakInternal
        };
        private char[] mFilterCharList = new char[]{
            '[',
            ']',
            '<',
            '>'
        };
        private char mFilterReplaceSymbol = '*';
        private char mFilterFaceSymbol = '#';
        /// <summary>
        /// Passed as the HUD timelock in refreshChat.
        /// </summary>
        private float mLastHudShowTime; //上次hud显示时间
        /// <summary>
        /// Starting channel returned by GetUIChatChannel.
        /// </summary>
        private Common.TChatChannel mUIChatChannel = TChatChannel.universe;
        public string mInvalidWords = string.Empty;
        public string replaceStr = "***";
    }
}
