// Stands in for the game's server (game server): the fights in the dungeons: a monster killed on a dungeon's map counts toward the clear of the killer's run (Dungeons.MonsterKilled), a blow on the world boss's map counts as damage to the boss (WorldBoss.Damage), and the world boss activity, offered as the team activity (MultiPvE leaves) that the client joins it as, enters its fight when joined (WorldBoss.Join).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Fights
    {
        /// <summary>The times that each character joined the world boss today.</summary>
        static readonly Dictionary<uint, int> sBossJoins = new Dictionary<uint, int>();
        static int sBossMaxTimes;

        public static void Register()
        {
            sBossMaxTimes = (int?)XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet")
                .FirstOrDefault(e => (string)e.Attribute("name") == WorldBoss.Activity)?.Attribute("MaxTimes") ?? 0;
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendBoss(c));
            Combat.MonsterKilled += (ch, sheet) =>
            {
                GameConnection c = Friends.Session(ch.Id);
                if (c != null && Scenes.IsDungeonMap(ch.Map))
                    Dungeons.MonsterKilled(c, Combat.Alive(ch.Map));
            };
            Combat.MonsterHit += (ch, sheet, damage) =>
            {
                GameConnection c = Friends.Session(ch.Id);
                if (c != null && ch.Map == Scenes.MapOf(Dungeons.Find(World.SheetId(WorldBoss.Boss))))
                    WorldBoss.Damage(c, damage);
            };
            Activities.Joined += (c, sheet) =>
            {
                if (sheet != World.SheetId(WorldBoss.Activity))
                    return;
                sBossJoins[c.Character.Id] = sBossJoins.GetValueOrDefault(c.Character.Id) + 1;
                SendBoss(c);
                WorldBoss.Join(c);
            };
        }

        /// <summary>The world boss activity as the first team activity (MultiPvE:0), with the times joined.</summary>
        static void SendBoss(GameConnection c)
        {
            if (c.Character == null || World.SheetId(WorldBoss.Activity) == 0)
                return;
            var leaves = new (string Leaf, long Value)[] { ("SHEET", World.SheetId(WorldBoss.Activity)), ("CURTIMES", sBossJoins.GetValueOrDefault(c.Character.Id)), ("MAXTIMES", sBossMaxTimes) };
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Length);
                foreach (var leaf in leaves)
                {
                    w.String("MultiPvE:0:" + leaf.Leaf);
                    w.S64(leaf.Value);
                }
            });
        }
    }
}
