/*
 * Every sender builds a PBQuest holding only the quest id and sends it under its own Dalrotec
 * message id, so accept, commit, abandon, daily, other-quest and VIP actions differ only in that
 * id. Each registered handler decodes a PBQuestChangeResponse from the stream and hands it to one
 * QuestMgrEx callback. Handlers go straight to DalrotecMessageManager, not into the base class's
 * name-keyed list.
 */
namespace T3MsgHandle
{
    /// <summary>
    /// Sends quest actions as Dalrotec messages and passes each response to QuestMgrEx.
    /// </summary>
    public class MsgQuest : MsgSuperFather
    {
        public MsgQuest()
        {
            
        }

        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_QuestAccept_Request, OnAccQuestResponse);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_QuestAbandon_Request, OnAcceptedQuestResponse);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_Daily_RESPONSE, OnDailyResponse);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_QuestOther_Response, OnOtherQuestResponse);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_QuestVIP_Response, OnVIPQuestResponse);
        }

        /// <summary>
        /// All five handlers decode the same PBQuestChangeResponse type; they differ only in which
        /// QuestMgrEx method receives it.
        /// </summary>
        public static void OnAccQuestResponse(ref ZenraLix.BitMemStream msg)
        {
            ZentaRix.PBQuestChangeResponse pbResponse = msg.ReadPB<ZentaRix.PBQuestChangeResponse>();
            FenteDex.Singleton<QuestMgrEx>.GetInstance().OnCacAccQuestResonse(pbResponse);
        }

        public static void OnAcceptedQuestResponse(ref ZenraLix.BitMemStream msg)
        {
            ZentaRix.PBQuestChangeResponse pbResponse = msg.ReadPB<ZentaRix.PBQuestChangeResponse>();
            FenteDex.Singleton<QuestMgrEx>.GetInstance().OnAcceptedQuestResponse(pbResponse);
        }

        public static void OnDailyResponse(ref ZenraLix.BitMemStream msg)
        {
            ZentaRix.PBQuestChangeResponse pbResponse = msg.ReadPB<ZentaRix.PBQuestChangeResponse>();
            FenteDex.Singleton<QuestMgrEx>.GetInstance().OnDailyResponse(pbResponse);
        }

        public static void OnOtherQuestResponse(ref ZenraLix.BitMemStream msg)
        {
            ZentaRix.PBQuestChangeResponse pbResponse = msg.ReadPB<ZentaRix.PBQuestChangeResponse>();
            FenteDex.Singleton<QuestMgrEx>.GetInstance().OnOtherQuestResponse(pbResponse);
        }

        public static void OnVIPQuestResponse(ref ZenraLix.BitMemStream msg)
        {
            ZentaRix.PBQuestChangeResponse pbResponse = msg.ReadPB<ZentaRix.PBQuestChangeResponse>();
            FenteDex.Singleton<QuestMgrEx>.GetInstance().OnVIPQuestResponse(pbResponse);
        }

        public static void SendAcceptQuest(uint questId)
        {
            // Each call builds a new PBQuest with only quest_id set, so unlike the named-message
            // senders nothing here touches the shared MsgClient.mOutMsg buffer.
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestAccept_Request, pbQuest);
        }

        public static void SendCommitQuest(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestCommit_Request, pbQuest);
        }

        public static void SendAbandonQuest(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestAbandon_Request, pbQuest);
        }

        /// <summary>
        /// Daily, other and VIP quests use their own request ids, but the payload is the same
        /// PBQuest holding one quest id.
        /// </summary>
        public static void SendCommitDaily(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_DailyCommit_Request, pbQuest);
        }

        public static void SendCommitOther(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestOther_Commit, pbQuest);
        }

        /// <summary>
        /// Award and commit for other quests go out under different ids with identical bodies, so
        /// the message id is the only thing that separates the two.
        /// </summary>
        public static void SendAwardOther(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestAward_Ruquest, pbQuest);
        }

        public static void SendAwardVIP(uint questId)
        {
            ZentaRix.PBQuest pbQuest = new ZentaRix.PBQuest();
            pbQuest.quest_id = questId;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_QuestVIPAward_Request, pbQuest);
        }
    }
}
