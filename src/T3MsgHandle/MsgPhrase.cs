namespace T3MsgHandle
{
    /// <summary>
    /// Sends the user's skill and action requests; the server's PHRASE:LEARN fills the phrase book.
    /// </summary>
    public class MsgPhrase : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("PHRASE:LEARN", FenteDex.Singleton<FenteDex.PhraseManager>.GetInstance().OnLearnPhrase);
        }

        public static void SendCancelBuff(ushort buffId)
        {
            ZenraLix.BitMemStream msg = MsgClient.Begin("PHRASE:CANCEL_BUFF");
            if (msg != null)
            {
                msg.Serial(ref buffId);
                PushToServer(msg);
            }
        }

        public static void SendCollect(uint datasetId)
        {
            ZenraLix.BitMemStream msg = MsgClient.Begin("PHRASE:COLLECT");
            if (msg != null)
            {
                msg.Serial(ref datasetId);
                PushToServer(msg);
            }
        }

        public static void SendLearnSkillToServer(ushort skillId)
        {
            ZenraLix.BitMemStream msg = MsgClient.Begin("PHRASE:LEARN");
            if (msg != null)
            {
                msg.Serial(ref skillId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Casts the skill of a phrase slot on the entity of the target slot.
        /// </summary>
        public static void SendExecutePhrase(byte phraseSlot, byte targetSlot, byte level, bool xpSkill)
        {
            ZenraLix.BitMemStream msg = MsgClient.Begin("PHRASE:EXECUTE");
            if (msg != null)
            {
                msg.Serial(ref phraseSlot);
                msg.Serial(ref targetSlot);
                msg.Serial(ref level);
                msg.Serial(ref xpSkill);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// A request of the user that carries nothing but its name (respawns, unlock and teleport).
        /// </summary>
        public static void SendUserRequest(string name)
        {
            ZenraLix.BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                PushToServer(msg);
            }
        }
    }
}
