// Stands in for the game's server (game server): the presents (PRESENT:*) that a character holds: the compensation of settings "compensation", taken once (the award window's compensation page), and the arena's rank reward of the day (type 20, which the arena window shows), by the character's PvP place and the rows of the rank reward sheet reward_pvp.rank_reward, taken once a day.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public static class Presents
    {
        /// <summary>The arena's rank reward: its present id and type (UIPvPAskForMatch's presents of type 20).</summary>
        const uint PvpRankId = 1;
        const int PvpRankType = 20;
        const string PvpRankSheet = "reward_pvp.rank_reward";
        /// <summary>The compensation's present id and type.</summary>
        const uint CompensationId = 2;
        const int CompensationType = 1;

        class Row
        {
            public int Min, Max;
            public (string Sheet, int Count)[] Items;
        }

        static readonly List<Row> sRows = new List<Row>();
        /// <summary>The day each character last took its rank reward.</summary>
        static readonly Dictionary<uint, int> sTaken = new Dictionary<uint, int>();
        /// <summary>The characters that took the compensation.</summary>
        static readonly HashSet<uint> sCompensated = new HashSet<uint>();

        public static void Register()
        {
            XElement sheet = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet")
                .FirstOrDefault(e => (string)e.Attribute("name") == PvpRankSheet);
            foreach (XElement e in sheet?.Elements("Rewards") ?? Enumerable.Empty<XElement>())
                sRows.Add(new Row { Min = (int)e.Attribute("RankMin"), Max = (int)e.Attribute("RankMax"), Items = e.Elements("Items").Select(i => ((string)i.Attribute("Item"), (int)i.Attribute("Count"))).ToArray() });
            GameConnection.OnGeneric("PRESENT:REQUIRE_PRESENT_LIST", (c, r) => Send(c));
            GameConnection.OnGeneric("PRESENT:GET_PRESENT", Take);
        }

        /// <summary>
        /// The rank reward's row of the character's PvP place and its status: 1 to take, 2 taken
        /// today, 0 without a place that a row rewards (the first place's row is shown then).
        /// </summary>
        static (Row Row, byte Status) PvpRank(Character ch)
        {
            int place = Ranks.Place(ch, "PVP_SCORE");
            Row row = sRows.FirstOrDefault(o => place >= o.Min && place <= o.Max);
            if (row == null)
                return (sRows.FirstOrDefault(), (byte)0);
            return (row, sTaken.GetValueOrDefault(ch.Id, -1) == Calendar.Today ? (byte)2 : (byte)1);
        }

        /// <summary>PRESENT:PUSH_PRESENT_LIST: a count, then each present (the compensation first): id, type, status, item count and each item's sheet id and count.</summary>
        static void Send(GameConnection c)
        {
            if (c.Character == null)
                return;
            (Row row, byte status) = PvpRank(c.Character);
            var presents = new List<(uint Id, int Type, byte Status, IEnumerable<(string Sheet, int Count)> Items)>
            {
                (CompensationId, CompensationType, sCompensated.Contains(c.Character.Id) ? (byte)2 : (byte)1, World.Settings.Compensation.Select(o => (o.Sheet, o.Quantity))),
                (PvpRankId, PvpRankType, status, row == null ? Enumerable.Empty<(string, int)>() : row.Items),
            };
            c.SendGeneric("PRESENT:PUSH_PRESENT_LIST", w =>
            {
                w.U32((uint)presents.Count);
                foreach (var present in presents)
                {
                    w.U32(present.Id);
                    w.S32(present.Type);
                    w.U8(present.Status);
                    w.U8((byte)present.Items.Count());
                    foreach (var item in present.Items)
                    {
                        w.U32(World.SheetId(item.Sheet));
                        w.U32((uint)item.Count);
                    }
                }
            });
        }

        /// <summary>u32 present id: its items, the compensation once, the rank reward once a day; refused when taken (MISSION_AWARDED) or not reached (MISSION_NOT_REACHED).</summary>
        static void Take(GameConnection c, BitReader r)
        {
            uint id = r.U32();
            if (c.Character != null && id == CompensationId)
            {
                if (!sCompensated.Add(c.Character.Id))
                    c.SendMsgKey("MISSION_AWARDED");
                else
                {
                    foreach (RewardInfo item in World.Settings.Compensation)
                        Rewards.Give(c, item.Sheet, item.Quantity);
                    Send(c);
                }
            }
            if (c.Character == null || id != PvpRankId)
                return;
            (Row row, byte status) = PvpRank(c.Character);
            if (status == 2)
                c.SendMsgKey("MISSION_AWARDED");
            else if (status == 0)
                c.SendMsgKey("MISSION_NOT_REACHED");
            else
            {
                sTaken[c.Character.Id] = Calendar.Today;
                foreach (var item in row.Items)
                    Rewards.Give(c, item.Sheet, item.Count);
                Send(c);
            }
        }
    }
}
