// Stands in for the game's server (game server): the change of scene: a character moved to another map (MSG_Teleport_Inform) leaves the entities of the map it was on; the portals of each scene (settings portals) move who walks onto them; a dungeon's map (the map of the client's map table that names the dungeon) is entered with its run, with its monsters all standing, and left back to where the character stood.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenteDex;
using ZentaRix;

namespace GameServer
{
    /// <summary>The scene's portals are in the clients' slots from FirstSlot on.</summary>
    public static class Scenes
    {
        const int FirstSlot = 180;
        const int NpcSlot = 200;
        /// <summary>How near (millimetres) to a portal a character must come to be moved.</summary>
        const int Reach = 600;

        /// <summary>The map of each dungeon (by sheet name).</summary>
        static readonly Dictionary<string, int> sDungeonMaps = new Dictionary<string, int>();
        /// <summary>Where each character moved to another map lands, until its client is there (the positions that it sends before are of the old map).</summary>
        static readonly Dictionary<GameConnection, (int X, int Y)> sLanding = new Dictionary<GameConnection, (int, int)>();
        /// <summary>Where each character in a dungeon came from.</summary>
        static readonly Dictionary<uint, (int Map, int X, int Y)> sBack = new Dictionary<uint, (int, int, int)>();

        public static void Register()
        {
            foreach (XElement map in XDocument.Load(Path.Combine(World.DataDir, "lang_cn.ab", "data", "mapidtoscenename_cn.xml")).Root.Elements("map"))
            {
                string dungeon = (string)map.Attribute("dungeon");
                if (!string.IsNullOrEmpty(dungeon))
                    sDungeonMaps[dungeon] = (int)map.Attribute("id");
            }
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            Movement.Moved += Moved;
        }

        static PortalSpawn[] Portals(int map)
        {
            return (World.Settings.Portals ?? new PortalSpawn[0]).Where(p => p.Map == map).ToArray();
        }

        /// <summary>The map of a dungeon, 0 when it has none.</summary>
        public static int MapOf(Dungeons.Dungeon d)
        {
            return d != null && sDungeonMaps.TryGetValue(d.Name, out int map) ? map : 0;
        }

        public static bool IsDungeonMap(int map)
        {
            return sDungeonMaps.ContainsValue(map);
        }

        /// <summary>The map's portals enter the client's slots with their positions.</summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            if (c.Character == null)
                return;
            PortalSpawn[] portals = Portals(c.Character.Map);
            sLanding.Remove(c);
            c.SendVpTree(portals.Length * 2, w =>
            {
                for (int i = 0; i < portals.Length; ++i)
                {
                    byte slot = (byte)(FirstSlot + i);
                    w.U8(slot);
                    w.U16(ZenraLix.Change.AddNewEntity);
                    w.U32(World.SheetId(portals[i].Sheet));
                    w.U32(slot);
                    w.U32(0);
                    w.U8(slot);
                    w.U16((ushort)SpeedGameRT_VProperty.RTVP_PositionX);
                    w.S64(((long)(portals[i].Y / 10) << 32) | (uint)(portals[i].X / 10));
                    w.String(string.Empty);
                }
            });
        }

        /// <summary>
        /// A character that came within reach of a portal of its map goes where the portal leads;
        /// one on its way to another map stays where it lands.
        /// </summary>
        static void Moved(GameConnection c)
        {
            Character ch = c.Character;
            if (sLanding.TryGetValue(c, out var landing))
            {
                (ch.X, ch.Y) = landing;
                return;
            }
            PortalSpawn portal = Portals(ch.Map).FirstOrDefault(p => (long)(p.X - ch.X) * (p.X - ch.X) + (long)(p.Y - ch.Y) * (p.Y - ch.Y) <= (long)Reach * Reach);
            if (portal != null)
                Teleport(c, portal.ToMap, portal.ToX, portal.ToY);
        }

        /// <summary>
        /// The character goes to that place (millimetres) of a map. From another map, the entities
        /// that the client had of the old one (monsters from slot 1, portals, NPCs) leave it first.
        /// </summary>
        public static void Teleport(GameConnection c, int map, int x, int y)
        {
            Character ch = c.Character;
            if (map != ch.Map)
            {
                List<int> slots = Enumerable.Range(1, (World.Settings.Monsters ?? new MonsterSpawn[0]).Count(m => m.Map == ch.Map))
                    .Concat(Enumerable.Range(FirstSlot, Portals(ch.Map).Length))
                    .Concat(Enumerable.Range(NpcSlot, (World.Settings.Npcs ?? new NpcSpawn[0]).Count(n => n.Map == ch.Map))).ToList();
                c.SendVpTree(slots.Count, w =>
                {
                    foreach (int slot in slots)
                    {
                        w.U8((byte)slot);
                        w.U16(ZenraLix.Change.RemoveOldEntity);
                    }
                });
            }
            ch.Map = map;
            ch.X = x;
            ch.Y = y;
            sLanding[c] = (x, y);
            c.SendProto(EDalrotecMessageId.MSG_Teleport_Inform, new PBCharPosition { x = x, y = y, z = ch.Z, heading = ch.Heading, map_id = (uint)map });
        }

        /// <summary>
        /// A run of the dungeon starts: the character goes to its map, whose monsters all stand
        /// again when no one else is there (it keeps where it came from, unless it is in a dungeon
        /// already).
        /// </summary>
        public static void EnterDungeon(GameConnection c, Dungeons.Dungeon d)
        {
            int map = MapOf(d);
            if (map == 0)
                return;
            Character ch = c.Character;
            if (!sBack.ContainsKey(ch.Id))
                sBack[ch.Id] = (ch.Map, ch.X, ch.Y);
            if (!GameConnection.Sessions.Any(s => s.Character != null && s.Character.Map == map))
                Combat.Restore(map);
            Teleport(c, map, World.Settings.StartPosition[0], World.Settings.StartPosition[1]);
        }

        /// <summary>The character is out of its dungeon: back where it came from.</summary>
        public static void LeaveDungeon(GameConnection c)
        {
            if (!sBack.Remove(c.Character.Id, out var back))
                return;
            Teleport(c, back.Map, back.X, back.Y);
        }
    }
}
