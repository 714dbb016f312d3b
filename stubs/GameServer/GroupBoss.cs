// Stands in for the game's server (game server): each group's bosses (the activities of the UnionBoss types in sheet.xml), open or not and the times opened; the group's leader opens one for its cost (settings groupBossCost) from the group's capital, while its times last; the boss window asks their state.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class GroupBoss
    {
        class Boss
        {
            public bool Open;
            public int Times;
        }

        static readonly string[] BossTypes = { "UnionBoss", "unionBossJ", "unionBossH" };
        /// <summary>The boss activities' sheet ids with their times, in the order of sheet.xml.</summary>
        static readonly Dictionary<uint, int> sSheets = new Dictionary<uint, int>();
        static readonly Dictionary<(Groups.Group, uint), Boss> sBosses = new Dictionary<(Groups.Group, uint), Boss>();

        public static void Register()
        {
            foreach (XElement e in XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet")
                .Where(e => (string)e.Attribute("class") == "ActivitySheet" && BossTypes.Contains((string)e.Attribute("ActivityType"))))
                sSheets[World.SheetId((string)e.Attribute("name"))] = (int?)e.Attribute("MaxTimes") ?? 0;
            GameConnection.OnProto(EDalrotecMessageId.MSG_EventLeagueBossStatus_Request, (c, pb) => Status(c));
            GameConnection.OnProto(EDalrotecMessageId.MSG_EventLeagueBossOpen_Request, Open);
        }

        static Boss Of(Groups.Group g, uint sheet)
        {
            if (!sBosses.TryGetValue((g, sheet), out Boss b))
                sBosses[(g, sheet)] = b = new Boss();
            return b;
        }

        /// <summary>The bosses of the asking character's group: sheet, open, cost and times opened.</summary>
        static void Status(GameConnection c)
        {
            Groups.Group g = Groups.Of(c.Character?.Id ?? 0);
            if (g == null)
                return;
            PBEventLeagueBossStatusResponse answer = new PBEventLeagueBossStatusResponse();
            foreach (uint sheet in sSheets.Keys)
            {
                Boss b = Of(g, sheet);
                answer.event_info.Add(new PBEventLeagueInfo { sheet_id = sheet, open_status = b.Open ? 1u : 0u, boss_cost = World.Settings.GroupBossCost, boss_times = b.Times });
            }
            c.SendProto(EDalrotecMessageId.MSG_EventLeagueBossStatus_Response, answer);
        }

        /// <summary>
        /// The leader opens the boss of sheet_id, not open yet, with times left and the cost in the
        /// group's capital; every member online gets the new state.
        /// </summary>
        static void Open(GameConnection c, MemoryStream pb)
        {
            uint sheet = ProtoBuf.Serializer.Deserialize<PBEventLeagueBossOpenRequest>(pb).sheet_id;
            Groups.Group g = Groups.Of(c.Character?.Id ?? 0);
            if (g == null || g.Leader != c.Character.Id || !sSheets.TryGetValue(sheet, out int max))
                return;
            Boss b = Of(g, sheet);
            if (b.Open || b.Times >= max || g.Capital < World.Settings.GroupBossCost)
                return;
            g.Capital -= World.Settings.GroupBossCost;
            b.Open = true;
            b.Times++;
            foreach (GameConnection member in GameConnection.Sessions.Where(s => s.Character != null && g.Members.Contains(s.Character.Id)).ToList())
                Status(member);
        }
    }
}
