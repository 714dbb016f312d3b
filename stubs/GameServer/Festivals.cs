// Stands in for the game's server (game server): the festivals of settings "festivals", each on for its days of the server's calendar; the ones on go to the client (ACTIVITY:FEST_INFO) as a character enters the world, when a day begins and when it asks (ACTIVITY:REQUIRE_FEST_INFO).
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Festivals
    {
        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => Send(c));
            GameConnection.OnGeneric("ACTIVITY:REQUIRE_FEST_INFO", (c, r) => Send(c));
            Calendar.NewDay += Send;
        }

        /// <summary>s32 count, then each festival's FestActivitySheet id (u32).</summary>
        static void Send(GameConnection c)
        {
            if (c.Character == null)
                return;
            uint[] on = World.Settings.Festivals.Where(f => Calendar.Today >= f.FirstDay && Calendar.Today < f.FirstDay + f.Days).Select(f => World.SheetId(f.Sheet)).ToArray();
            c.SendGeneric("ACTIVITY:FEST_INFO", w =>
            {
                w.S32(on.Length);
                foreach (uint id in on)
                    w.U32(id);
            });
        }
    }
}
