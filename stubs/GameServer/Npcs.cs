// Stands in for the game's server (game server): the NPCs of each scene (settings npcs), what they say (on entering the scene and on BOTCHAT:NPC_INFO) and shout to a character entering their scene (BOTCHAT:NPC_SHOUT) and the functions of the one talked to (BOTCHAT:NPC_FUNCTION).
using System.IO;
using System.Linq;
using FenteDex;
using ZentaRix;

namespace GameServer
{
    /// <summary>The scene's NPCs are in the clients' slots from FirstSlot on, by alias.</summary>
    public static class Npcs
    {
        const int FirstSlot = 200;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnGeneric("BOTCHAT:NPC_INFO", (c, r) => Info(c));
            GameConnection.OnGeneric("BOTCHAT:NPC_FUNCTION", Function);
        }

        static NpcSpawn[] Scene(Character ch)
        {
            return (World.Settings.Npcs ?? new NpcSpawn[0]).Where(n => n.Map == ch.Map).ToArray();
        }

        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            if (c.Character == null)
                return;
            NpcSpawn[] npcs = Scene(c.Character);
            c.SendVpTree(npcs.Length * 3, w =>
            {
                for (int i = 0; i < npcs.Length; ++i)
                {
                    byte slot = (byte)(FirstSlot + i);
                    w.U8(slot);
                    w.U16(ZenraLix.Change.AddNewEntity);
                    w.U32(World.SheetId(npcs[i].Sheet));
                    w.U32(slot);
                    w.U32(npcs[i].Alias);
                    foreach (var p in new (SpeedGameRT_VProperty Prop, long Value)[] {
                        (SpeedGameRT_VProperty.RTVP_PositionX, ((long)(npcs[i].Y / 10) << 32) | (uint)(npcs[i].X / 10)),
                        (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.NORMAL) })
                    {
                        w.U8(slot);
                        w.U16((ushort)p.Prop);
                        w.S64(p.Value);
                        w.String(string.Empty);
                    }
                }
            });
            foreach (NpcSpawn n in npcs.Where(n => n.Shout != null))
                c.SendGeneric("BOTCHAT:NPC_SHOUT", w => { w.U32(World.SheetId(n.Sheet)); w.String(n.Shout); });
            // the client reads them when a talk opens the NPC window, and to lead quests to their NPCs
            Info(c);
        }

        /// <summary>Where the scene's NPCs stand and their welcome (a string key).</summary>
        static void Info(GameConnection c)
        {
            if (c.Character == null)
                return;
            PBNPCInfoList list = new PBNPCInfoList();
            foreach (NpcSpawn n in Scene(c.Character))
                list.npc_info.Add(new PBNPCInfo { npc_alias = n.Alias, map_id = (uint)n.Map, pos_x = n.X, pos_y = n.Y, npc_name = n.Sheet, word_welcome = n.Welcome });
            c.SendProto(EDalrotecMessageId.MSG_NPCInfo_Response, list);
        }

        /// <summary>string sheet name: an NPC of the scene answers with its name; its functions are the client's.</summary>
        static void Function(GameConnection c, BitReader r)
        {
            string name = r.String();
            if (c.Character != null && Scene(c.Character).Any(n => n.Sheet == name))
                c.SendGeneric("BOTCHAT:NPC_FUNCTION", w => w.String(name));
        }
    }
}
