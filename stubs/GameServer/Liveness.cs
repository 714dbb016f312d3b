// Stands in for the game's server (game server): each character's liveness of the day, from the client's daily activities config: an activity counts once it is done (a daily task handed in, an activity joined), its chests (LIVENESS:GET_REWARD_EX) are taken once each, when the day's liveness reaches them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Liveness
    {
        class Activity
        {
            public int Bit, Points;
            /// <summary>The window its JumpPanel names: what the character does there counts.</summary>
            public string Window;
        }

        class Chest
        {
            public int Bit, Points;
            public string Sheet;
        }

        /// <summary>A character's day: the activities done and the chests taken, as status bits.</summary>
        class Day
        {
            public int Number;
            public uint Done, Taken;
        }

        static readonly List<Activity> sActivities = new List<Activity>();
        static readonly List<Chest> sChests = new List<Chest>();
        static readonly Dictionary<uint, Day> sDays = new Dictionary<uint, Day>();

        public static void Register()
        {
            XElement conf = XDocument.Load(Path.Combine(World.DataDir, "lang_cn.ab", "data", "daily_activities_conf_cn.xml")).Root;
            foreach (XElement e in conf.Elements("ACTIVITIES"))
                sActivities.Add(new Activity { Bit = (int)e.Attribute("ID"), Points = (int)e.Attribute("Liveness"), Window = ((string)e.Attribute("JumpPanel")).Split(':')[0] });
            foreach (XElement e in conf.Elements("REWARD"))
                sChests.Add(new Chest { Bit = (int)e.Attribute("Bit"), Points = (int)e.Attribute("Liveness"), Sheet = (string)e.Attribute("SHEET") });
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendStatus(c));
            GameConnection.OnGeneric("LIVENESS:GET_ACTIVITY", (c, r) => SendStatus(c));
            GameConnection.OnGeneric("LIVENESS:GET_REWARD", TakeAll);
            GameConnection.OnGeneric("LIVENESS:GET_REWARD_EX", (c, r) => Take(c, r.U8()));
            Calendar.NewDay += SendStatus;
        }

        /// <summary>The character's day, a new one once the calendar has gone on.</summary>
        static Day Today(Character ch)
        {
            if (!sDays.TryGetValue(ch.Id, out Day day) || day.Number != Calendar.Today)
                sDays[ch.Id] = day = new Day { Number = Calendar.Today };
            return day;
        }

        static int Points(Day day)
        {
            return sActivities.Where(a => (day.Done & (1u << a.Bit)) != 0).Sum(a => a.Points);
        }

        /// <summary>u32: the bits of the activities done and the chests taken.</summary>
        static void SendStatus(GameConnection c)
        {
            if (c.Character == null)
                return;
            Day day = Today(c.Character);
            c.SendGeneric("LIVENESS:ACTIVITY_STATUS", w => w.U32(day.Done | day.Taken));
        }

        /// <summary>What the character did in the window counts for the activities that lead there.</summary>
        public static void Done(GameConnection c, string window)
        {
            Day day = Today(c.Character);
            uint done = day.Done;
            foreach (Activity a in sActivities.Where(a => a.Window == window))
                day.Done |= 1u << a.Bit;
            if (done != day.Done)
                SendStatus(c);
        }

        /// <summary>A chest by its bit: refused when there is none, it was taken today (LIVENESS_REWARD_TAKEN) or the liveness is short (LIVENESS_NOT_ENOUGH).</summary>
        static void Take(GameConnection c, int bit)
        {
            Chest chest = sChests.FirstOrDefault(ch => ch.Bit == bit);
            if (c.Character == null || chest == null)
                return;
            Day day = Today(c.Character);
            if ((day.Taken & (1u << bit)) != 0)
                c.SendMsgKey("LIVENESS_REWARD_TAKEN");
            else if (Points(day) < chest.Points)
                c.SendMsgKey("LIVENESS_NOT_ENOUGH");
            else if (!Rewards.Give(c, chest.Sheet, 1))
                c.SendMsgKey("BAG_FULL");
            else
            {
                day.Taken |= 1u << bit;
                SendStatus(c);
            }
        }

        /// <summary>Every chest reached and not taken.</summary>
        static void TakeAll(GameConnection c, BitReader r)
        {
            if (c.Character == null)
                return;
            Day day = Today(c.Character);
            foreach (Chest chest in sChests.Where(ch => (day.Taken & (1u << ch.Bit)) == 0 && Points(day) >= ch.Points).ToList())
                Take(c, chest.Bit);
        }
    }
}
