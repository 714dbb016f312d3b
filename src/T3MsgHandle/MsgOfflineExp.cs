using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Offline experience: the server's list of days and the request that takes one.
    /// </summary>
    class MsgOfflineExp : MsgSuperFather
    {
        public MsgOfflineExp()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("OFFLINE_EXP:EXP_INFO", ImpulseOfflineExpInfo);
        }

        public static void ImpulseOfflineExpInfo(ref BitMemStream impulse)
        {
            Singleton<OfflineExpManager>.GetInstance().reveiveOfflineExpInfo(ref impulse);
        }

        /// <summary>
        /// Takes the experience of a day; multiple 0, 1 or 2 for once, twice or three times.
        /// </summary>
        public static void ObtainOfflineExp(byte multiple, byte dayIndex)
        {
            BitMemStream msg = MsgClient.Begin("OFFLINE_EXP:OBTAIN");
            if (msg != null)
            {
                msg.Serial(ref multiple);
                msg.Serial(ref dayIndex);
                PushToServer(msg);
            }
        }
    }
}
