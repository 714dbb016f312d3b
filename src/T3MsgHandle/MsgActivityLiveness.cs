using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Liveness (daily activity) requests and the server's activity and reward bits.
    /// </summary>
    class MsgActivityLiveness : MsgSuperFather
    {
        public MsgActivityLiveness()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("LIVENESS:ACTIVITY_STATUS", ImpulseActivityStatus);
        }

        public static void ImpulseActivityStatus(ref BitMemStream impulse)
        {
            Singleton<DailyActivitiesManager>.GetInstance().OnSetActivitiesStatus(ref impulse);
            // The liveness pages redraw on this event.
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GESendAchieve);
        }

        public static void GetActivity()
        {
            BitMemStream msg = MsgClient.Begin("LIVENESS:GET_ACTIVITY");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        public static void GetReward()
        {
            BitMemStream msg = MsgClient.Begin("LIVENESS:GET_REWARD");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Takes the liveness reward of the given bit.
        /// </summary>
        public static void GetRewardEx(byte bit)
        {
            BitMemStream msg = MsgClient.Begin("LIVENESS:GET_REWARD_EX");
            if (msg != null)
            {
                msg.Serial(ref bit);
                PushToServer(msg);
            }
        }
    }
}
