using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Talk with NPCs and the services they offer, named "BOTCHAT:..."; the answers tell what the
    /// NPCs say and that the functions of the one talked to are ready.
    /// </summary>
    public class MsgBotChat : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("BOTCHAT:NPC_FUNCTION", OnNpcFunction);
            AddMessageHandler("BOTCHAT:NPC_SHOUT", OnNpcShout);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_NPCInfo_Response, FenteDex.Singleton<NPCManager>.GetInstance().OnNPCInfoResponse);
        }

        /// <summary>
        /// The server's answer to getNpcFunctionInfo (the NPC's sheet name): the function list of
        /// the NPC talked to is ready.
        /// </summary>
        public void OnNpcFunction(ref BitMemStream impulse)
        {
            string npcName = string.Empty;
            impulse.Serial(ref npcName);
            if (npcName == FenteDex.Singleton<NpcFunctionManager>.GetInstance().GetCurrentNpcName())
            {
                FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GENpcFuncInfoReady);
            }
        }

        /// <summary>
        /// An NPC shouts: its sheet id (32 bits) and the key of its words; they wait in the
        /// HelperManager for the shout window, which shows them.
        /// </summary>
        public void OnNpcShout(ref BitMemStream impulse)
        {
            HelperManager helper = FenteDex.Singleton<HelperManager>.GetInstance();
            impulse.Serial(ref helper.mSheetid);
            impulse.Serial(ref helper.mContentId);
            helper.mShoutAlreadySet = false;
            GameUIManager.instance.ShowWindow("PNT_NpcTalk", true);
        }

        private static void Send(string name)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Uses a service of the NPC talked to: its type (32 bits) and the menu entry (8 bits).
        /// </summary>
        public static void SendBotChatService(int serviceType, byte index)
        {
            BitMemStream msg = MsgClient.Begin("BOTCHAT:SERVICE");
            if (msg != null)
            {
                msg.Serial(ref serviceType);
                msg.Serial(ref index);
                PushToServer(msg);
            }
        }

        public static void SendRequestNPCInfo() { Send("BOTCHAT:NPC_INFO"); }

        public static void getNpcFunctionInfo(string npcName)
        {
            BitMemStream msg = MsgClient.Begin("BOTCHAT:NPC_FUNCTION");
            if (msg != null)
            {
                msg.Serial(ref npcName);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Shows (1) or hides (0) the VIP mark by the user's name.
        /// </summary>
        public static void sendChangeVipNameFlag(int flag)
        {
            BitMemStream msg = MsgClient.Begin("BOTCHAT:VIP_NAME_FLAG");
            if (msg != null)
            {
                msg.Serial(ref flag);
                PushToServer(msg);
            }
        }

        public static void sendRepairUI() { Send("BOTCHAT:REPAIR_UI"); }

        public static void sendStoryEnd() { Send("BOTCHAT:STORY_END"); }
    }
}
