// Stands in for the game's server (game server): the activities of the ActivitySheet rows, with each character's times joined today, sent as the Activity leaves of the database for those of limited times and those that the dungeons' seek lists name (the others the client lists from its sheets; the world boss and the team dungeon go as team activities, Fights and MultiPvE); joining (ACTIVITY:JOIN_ACTIVITY) counts a time, for the day's missions and liveness too; leaving the wait for a team activity (ACTIVITY:CANCEL_TEAMPVE) goes to the activity's file. Registers the server files of the other activities.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Activities
    {
        class Activity
        {
            public uint Sheet;
            public int Id, OpenLevel, MaxTimes;
            public bool Seek, Team;
        }

        /// <summary>A character joined the activity of that sheet id.</summary>
        public static event System.Action<GameConnection, uint> Joined;
        /// <summary>A character left the wait for the team activity of that sheet id.</summary>
        public static event System.Action<GameConnection, uint> Cancelled;

        static readonly List<Activity> sActivities = new List<Activity>();
        /// <summary>Each character's times joined on a day, by activity slot.</summary>
        static readonly Dictionary<uint, (int Day, int[] Times)> sTimes = new Dictionary<uint, (int, int[])>();

        public static void Register()
        {
            IEnumerable<XElement> sheets = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet");
            HashSet<string> seek = sheets.Where(e => (string)e.Attribute("class") == "DgActivitySheet").SelectMany(e => ((string)e.Attribute("ActivityList") ?? "").Split(',')).ToHashSet();
            foreach (XElement e in sheets.Where(e => (string)e.Attribute("class") == "ActivitySheet"))
                sActivities.Add(new Activity { Sheet = World.SheetId((string)e.Attribute("name")), Id = (int?)e.Attribute("ActivityId") ?? 0, OpenLevel = (int?)e.Attribute("OpenLevel") ?? 0, MaxTimes = (int?)e.Attribute("MaxTimes") ?? 0,
                    Seek = seek.Contains((string)e.Attribute("name")), Team = (string)e.Attribute("ActivityType") == "PVE" || (string)e.Attribute("name") == WorldBoss.Activity });
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnGeneric("ACTIVITY:JOIN_ACTIVITY", Join);
            GameConnection.OnGeneric("ACTIVITY:CANCEL_TEAMPVE", (c, r) => Cancelled?.Invoke(c, r.U32()));
            Calendar.NewDay += c => SceneReady(c, null);
            Liveness.Register();
            Missions.Register();
            Festivals.Register();
            OfflineExp.Register();
            GoldenBag.Register();
            Energy.Register();
            MysteryShop.Register();
            Gamble.Register();
            GroupWar.Register();
            TeamDungeons.Register();
        }

        /// <summary>The character's times of today.</summary>
        static int[] Times(Character ch)
        {
            if (!sTimes.TryGetValue(ch.Id, out var times) || times.Day != Calendar.Today)
                sTimes[ch.Id] = times = (Calendar.Today, new int[sActivities.Count]);
            return times.Times;
        }

        /// <summary>Whether the activity of that slot is sent as Activity leaves: the seek tab binds its entries' buttons to those only.</summary>
        static bool Sent(int i)
        {
            return (sActivities[i].MaxTimes > 0 || sActivities[i].Seek) && !sActivities[i].Team;
        }

        static void SendLeaves(GameConnection c, IEnumerable<int> slots)
        {
            int[] times = Times(c.Character);
            List<(string Path, long Value)> leaves = new List<(string, long)>();
            foreach (int i in slots)
            {
                leaves.Add(("Activity:" + i + ":SHEET", sActivities[i].Sheet));
                leaves.Add(("Activity:" + i + ":CURTIMES", times[i]));
                leaves.Add(("Activity:" + i + ":MAXTIMES", sActivities[i].MaxTimes));
                leaves.Add(("Activity:" + i + ":ID", sActivities[i].Id));
            }
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Count);
                foreach (var leaf in leaves)
                {
                    w.String(leaf.Path);
                    w.S64(leaf.Value);
                }
            });
        }

        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            if (c.Character != null)
                SendLeaves(c, Enumerable.Range(0, sActivities.Count).Where(Sent));
        }

        /// <summary>u32 activity sheet id; refused below its open level (ACTIVITY_LEVEL_LIMIT) or with no times left of limited ones (ACTIVITY_TIMES_OUT).</summary>
        static void Join(GameConnection c, BitReader r)
        {
            uint sheet = r.U32();
            int i = sActivities.FindIndex(a => a.Sheet == sheet);
            if (c.Character == null || i < 0)
                return;
            int[] times = Times(c.Character);
            if (c.Character.Level < sActivities[i].OpenLevel)
                c.SendMsgKey("ACTIVITY_LEVEL_LIMIT");
            else if (sActivities[i].MaxTimes > 0 && times[i] >= sActivities[i].MaxTimes)
                c.SendMsgKey("ACTIVITY_TIMES_OUT");
            else
            {
                ++times[i];
                if (Sent(i))
                    SendLeaves(c, new[] { i });
                Missions.Did(c, "join");
                Liveness.Done(c, "PAT_Activity");
                Joined?.Invoke(c, sheet);
            }
        }
    }
}
