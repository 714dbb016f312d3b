using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Friend requests, named "FRIEND:..."; each carries the other character's id (64 bits).
    /// </summary>
    public class MsgFriend : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("FRIEND:UPDATE", FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().OnImpulseFriend);
        }

        private static void Send(string name, ulong id)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                msg.SerialUInt64(ref id);
                PushToServer(msg);
            }
        }

        public static void FindFriend(ulong id) { Send("FRIEND:FIND", id); }

        public static void ApplyForFriend(ulong id) { Send("FRIEND:APPLY", id); }

        public static void ApproveAddFriend(ulong id) { Send("FRIEND:APPROVE", id); }

        public static void RefuseAddFriend(ulong id) { Send("FRIEND:REFUSE", id); }

        public static void DeleteFriend(ulong id) { Send("FRIEND:DELETE", id); }

        public static void GiveEnergyToFriend(ulong id) { Send("FRIEND:GIVE_ENERGY", id); }

        public static void GetEnergyFromFriend(ulong id) { Send("FRIEND:GET_ENERGY", id); }

        /// <summary>
        /// Puts the character in or out of the blacklist.
        /// </summary>
        public static void SendAddOrRemoveBlacklist(ulong id) { Send("FRIEND:BLACKLIST", id); }

        /// <summary>
        /// Adds the character the user chatted with last to the friend list.
        /// </summary>
        public static void RequestAddLastChat(ulong id) { Send("FRIEND:ADD_LAST_CHAT", id); }
    }
}
