using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Mission requests, named "MISSION:...": a client event for the server's missions, and the
    /// quick team and quick join of team activities.
    /// </summary>
    public class MsgMission : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
        }

        /// <summary>
        /// The event's id (32 bits); -1 stands for a guild chat line.
        /// </summary>
        public static void SendClientEvent(int eventId)
        {
            BitMemStream msg = MsgClient.Begin("MISSION:CLIENT_EVENT");
            if (msg != null)
            {
                msg.Serial(ref eventId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Asks for a team for the activity of sheetId.
        /// </summary>
        public static void SendQuickTeam(uint sheetId)
        {
            BitMemStream msg = MsgClient.Begin("MISSION:QUICK_TEAM");
            if (msg != null)
            {
                msg.Serial(ref sheetId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Joins the team dataId that was offered for the activity of sheetId.
        /// </summary>
        public static void SendQuickJoin(uint sheetId, int dataId)
        {
            BitMemStream msg = MsgClient.Begin("MISSION:QUICK_JOIN");
            if (msg != null)
            {
                msg.Serial(ref sheetId);
                msg.Serial(ref dataId);
                PushToServer(msg);
            }
        }
    }
}
