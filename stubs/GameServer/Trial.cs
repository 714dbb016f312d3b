// Stands in for the game's server (game server): the trial (试炼之塔, SHILIAN_RUSH:*): joining its activity (counted by the activities) enters the run of its next floor, a clear of that run climbs the floor; the highest floor reached is what the trial's rank list (type 4) ranks by and goes back with the trial's state (SHILIAN_RUSH:SEND_SHILIAN_INFO).
using System.Collections.Generic;

namespace GameServer
{
    public static class Trial
    {
        const string Activity = "tz_shilian.activity";
        /// <summary>The dungeon of the trial's floors.</summary>
        const string Floors = "shilian_01.dungeon";

        /// <summary>The highest floor that each character reached.</summary>
        static readonly Dictionary<uint, long> sFloors = new Dictionary<uint, long>();

        public static void Register()
        {
            GameConnection.OnGeneric("SHILIAN_RUSH:GET_SHILIAN_INFO", (c, r) => SendInfo(c));
            Activities.Joined += (c, sheet) =>
            {
                Dungeons.Dungeon floors = Dungeons.Find(World.SheetId(Floors));
                if (sheet == World.SheetId(Activity) && floors != null)
                    Dungeons.Start(c, floors);
            };
            Dungeons.DungeonCleared += (c, d) =>
            {
                if (d.Sheet != World.SheetId(Floors))
                    return;
                sFloors[c.Character.Id] = Floor(c.Character) + 1;
                SendInfo(c);
            };
        }

        /// <summary>The highest floor that the character reached, 0 before its first clear.</summary>
        public static long Floor(Character ch)
        {
            return sFloors.GetValueOrDefault(ch.Id);
        }

        /// <summary>SEND_SHILIAN_INFO: the sweep's state (ShilianRushStatu, 1: free; no sweep runs here) and the highest floor.</summary>
        static void SendInfo(GameConnection c)
        {
            if (c.Character == null)
                return;
            c.SendGeneric("SHILIAN_RUSH:SEND_SHILIAN_INFO", w =>
            {
                w.U8(1);
                w.U8((byte)System.Math.Min(byte.MaxValue, Floor(c.Character)));
            });
        }
    }
}
