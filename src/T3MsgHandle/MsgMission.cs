using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Mission requests: client events that count for missions, and quick team making for team
    /// play.
    /// </summary>
    public class MsgMission : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
        }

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
        /// Asks for a team for the activity of that sheet.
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
        /// Joins the team dataId formed for the activity of that sheet.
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
