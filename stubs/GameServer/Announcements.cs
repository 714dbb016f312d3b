// Stands in for the game's server (game server): sends the shard's announcements (settings announcements) to a character entering the world.
using System.IO;
using ZentaRix;

namespace GameServer
{
    public static class Announcements
    {
        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, Send);
        }

        /// <summary>Each one as a string that is not a top message (STRING:UCSTRING: text, isTop false).</summary>
        static void Send(GameConnection c, MemoryStream pb)
        {
            if (c.Character == null)
                return;
            foreach (string text in World.Settings.Announcements)
            {
                c.SendGeneric("STRING:UCSTRING", w =>
                {
                    w.String(text);
                    w.Bool(false);
                });
            }
        }
    }
}
