/*
 * Routes activity messages from the server to their managers or client events, and builds the
 * activity requests the client sends. Each incoming handler reads its fields from the BitMemStream
 * in the same order the server wrote them, then hands the values on. Each request starts a named
 * message with MsgClient.Begin, writes its arguments in a fixed order and pushes the message to
 * the server. If Begin returns null, the request is dropped without notice.
 */
using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Activity requests (join, buy times, leave a team PvE, the VIP card gift, festival info) and
    /// the server's festival, VIP card, activity start and team PvE wait messages.
    /// </summary>
    class MsgActivity : MsgSuperFather
    {
        public MsgActivity()
        {
        }

        /// <summary>
        /// Each name is bound to its static handler, and the handler gets the message body
        /// positioned after the name.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("ACTIVITY:FEST_INFO", ImpulseFestInfo);
            AddMessageHandler("ACTIVITY:VIPCARD_INFO", ImpulseVipCardInfo);
            AddMessageHandler("ACTIVITY:ACTIVITY_START", ImpulseActivityStart);
            AddMessageHandler("ACTIVITY:TEAMPVE_STATE", ImpulseTeamPvEState);
        }

        public static void ImpulseFestInfo(ref BitMemStream impulse)
        {
            Singleton<FestivalManager>.GetInstance().OnFestActivityReceived(ref impulse);
        }

        public static void ImpulseVipCardInfo(ref BitMemStream impulse)
        {
            Singleton<VipManager>.GetInstance().OnVipCardChanged(ref impulse);
        }

        // the sheet id of the activity that starts
        public static void ImpulseActivityStart(ref BitMemStream impulse)
        {
            uint sheetId = 0;
            // The sheet id is the only field, and it must be read before the event is raised.
            impulse.Serial(ref sheetId);
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEActivityStart);
            // If no event could be added, the sheet id is read but not used.
            if (eve != null)
            {
                eve.AddParameter(sheetId);
            }
        }

        // the sheet id of a team PvE and whether the user waits for its team
        public static void ImpulseTeamPvEState(ref BitMemStream impulse)
        {
            uint sheetId = 0;
            bool matching = false;
            impulse.Serial(ref sheetId);
            // The matching flag comes after the sheet id, so this read order has to match the
            // server's write order.
            impulse.Serial(ref matching);
            // The manager gets both values together: the sheet id and whether the user is still
            // waiting for a team.
            Singleton<TeamPvEManager>.GetInstance().OnApplyTeamPvEOK(sheetId, matching);
        }

        public static void SendJoinActivity(uint sheetId)
        {
            BitMemStream msg = MsgClient.Begin("ACTIVITY:JOIN_ACTIVITY");
            if (msg != null)
            {
                msg.Serial(ref sheetId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Writes the fields in the order type, sheetId, times, which is the order the server reads
        /// them.
        /// </summary>
        public static void BugActivityTimes(byte type, uint sheetId, byte times)
        {
            BitMemStream msg = MsgClient.Begin("ACTIVITY:BUY_ACTIVITY_TIMES");
            if (msg != null)
            {
                msg.Serial(ref type);
                msg.Serial(ref sheetId);
                msg.Serial(ref times);
                PushToServer(msg);
            }
        }

        public static void SendCancleTeamPvE(uint sheetId)
        {
            BitMemStream msg = MsgClient.Begin("ACTIVITY:CANCEL_TEAMPVE");
            if (msg != null)
            {
                msg.Serial(ref sheetId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// The request has no body, so its name alone is the whole request.
        /// </summary>
        public static void GetVipCardGift()
        {
            BitMemStream msg = MsgClient.Begin("ACTIVITY:GET_VIPCARD_GIFT");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        public static void RequireFestInfo()
        {
            BitMemStream msg = MsgClient.Begin("ACTIVITY:REQUIRE_FEST_INFO");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }
    }
}
