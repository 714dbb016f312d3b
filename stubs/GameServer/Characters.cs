// Stands in for the game's server (game server): keeps the characters of each account and answers list, create, delete, random names, start play and scene ready.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using FenteDex;
using ZenraLix;
using ZentaRix;

namespace GameServer
{
    public class Character
    {
        public uint Id;
        /// <summary>The shard it was created on.</summary>
        public int Shard;
        public byte Slot;
        public string Name;
        /// <summary>The visual properties as the client packs them: role in VPB's low byte; race, sex, hair in VPC's bytes 0, 1, 2.</summary>
        public ulong VPA, VPB, VPC;
        public int Map;
        /// <summary>The line (branch) of the world it is on.</summary>
        public byte Line = 1;
        /// <summary>Millimetres: x, y on the ground, z up.</summary>
        public int X, Y, Z;
        public float Heading;
        /// <summary>Its hit points and their most (the 生命 attribute): the CHARACTER_INFO leaves SCORES0:Base and SCORES0:OriginMax.</summary>
        public int Hp { get { return (int)Info["SCORES0:Base"]; } }
        public int MaxHp { get { return (int)Info["SCORES0:OriginMax"]; } }
        public int BagOpen;
        /// <summary>When a deletion asked for ends; null when none is running.</summary>
        public DateTime? DeleteAt;
        /// <summary>The CHARACTER_INFO leaves of the server database (LEVEL, EXP, ENERGY...).</summary>
        public Dictionary<string, long> Info;

        public byte Role { get { return (byte)VPB; } }
        public byte Race { get { return (byte)VPC; } }
        public byte Sex { get { return (byte)(VPC >> 8); } }
        public uint Level { get { return (uint)Info["LEVEL"]; } }
        public uint Sheet { get { return World.SheetId(World.Settings.RaceSheets[Race]); } }
    }

    public static class Characters
    {
        static readonly Random sRandom = new Random();
        static uint sNextId = 1;

        public static void Register()
        {
            GameConnection.OnGeneric("CONNECTION:CREATE_CHAR", Create);
            GameConnection.OnGeneric("CONNECTION:DELETE_CHAR", (c, r) => SetDeletion(c, r.U8(), true));
            GameConnection.OnGeneric("CONNECTION:CANCEL_DELETE", (c, r) => SetDeletion(c, r.U8(), false));
            GameConnection.OnGeneric("CONNECTION:RANDOM_NAME", RandomNames);
            GameConnection.OnProto(EDalrotecMessageId.MSG_StartPlay_Request, StartPlay);
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnProto(EDalrotecMessageId.MSG_ChangeJob_Request, ChangeJob);
        }

        static Character FindByName(string name)
        {
            return Accounts.All.SelectMany(a => a.Characters).FirstOrDefault(ch => string.Equals(ch.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The account's characters on the shard of its login.</summary>
        static List<Character> Played(GameConnection c)
        {
            return c.Account.Characters.Where(ch => ch.Shard == c.Account.Shard).ToList();
        }

        /// <summary>The account's characters on its shard (those whose deletion ended are gone): a count (8 bits), then each summary.</summary>
        public static void SendUserChars(GameConnection c)
        {
            c.Account.Characters.RemoveAll(ch => ch.DeleteAt <= DateTime.UtcNow);
            List<Character> list = Played(c);
            c.SendGeneric("CONNECTION:USER_CHARS", w =>
            {
                w.U8((byte)list.Count);
                foreach (Character ch in list)
                {
                    w.U32((uint)(ch.DeleteAt == null ? TLoginState.TLoginState_Normal : TLoginState.TLoginState_Deleting));
                    w.Unicode(ch.Name);
                    w.S32(ch.Race);
                    w.U32((uint)ch.Map);
                    w.U32(ch.Level);
                    w.U64(ch.VPA);
                    w.U64(ch.VPB);
                    w.U64(ch.VPC);
                    w.U32(ch.Sheet);
                    w.S32(0); // no title
                    w.U8(ch.Slot);
                    w.Bool(false); // ring session
                    w.Bool(false); // edit session
                    w.Bool(false); // newbie land
                    w.S32(ch.X);
                    w.S32(ch.Y);
                    // z carries the seconds left of a running deletion
                    w.S32(ch.DeleteAt == null ? ch.Z : (int)Math.Ceiling((ch.DeleteAt.Value - DateTime.UtcNow).TotalSeconds));
                    w.U32(ch.Id);
                }
            });
        }

        /// <summary>
        /// A summary as the client fills it: the name and the visual properties are taken, the rest
        /// is the server's. An empty or taken name, a full account or an unknown role, sex or race
        /// is refused with a message.
        /// </summary>
        static void Create(GameConnection c, BitReader r)
        {
            r.U32();
            string name = r.Unicode().Trim();
            r.S32();
            r.U32();
            r.U32();
            Character ch = new Character { VPA = r.U64(), VPB = r.U64(), VPC = r.U64() };
            r.U32();
            r.S32();
            r.U8();
            r.Bits(3);
            r.S32();
            r.S32();
            r.S32();
            r.U32();

            Settings s = World.Settings;
            List<Character> list = Played(c);
            string error = name.Length == 0 ? "CREATE_NAME_EMPTY"
                : FindByName(name) != null ? "CREATE_NAME_USED"
                : list.Count >= s.MaxCharacters ? "CREATE_CHAR_FULL"
                : ch.Role <= (byte)ERole.unknown || ch.Role >= (byte)ERole.NB_ROLES || ch.Sex >= (byte)ESex.nbSex || ch.Race >= s.RaceSheets.Length ? "CREATE_CHAR_INVALID"
                : null;
            if (error != null)
            {
                c.SendMsgKey(error);
                return;
            }
            ch.Id = sNextId++;
            ch.Name = name;
            ch.Shard = c.Account.Shard;
            ch.Slot = 0;
            while (list.Any(other => other.Slot == ch.Slot))
                ++ch.Slot;
            ch.Map = s.StartMap;
            ch.X = s.StartPosition[0];
            ch.Y = s.StartPosition[1];
            ch.Z = s.StartPosition[2];
            ch.BagOpen = s.BagOpen;
            ch.Info = new Dictionary<string, long>(s.NewCharacter);
            c.Account.Characters.Add(ch);
            SendUserChars(c);
        }

        static void SetDeletion(GameConnection c, byte slot, bool delete)
        {
            Character ch = Played(c).FirstOrDefault(other => other.Slot == slot);
            if (ch != null)
                ch.DeleteAt = delete ? DateTime.UtcNow.AddSeconds(World.Settings.DeleteDelaySeconds) : (DateTime?)null;
            SendUserChars(c);
        }

        /// <summary>Up to count free names for a sex (1 boy, 2 girl): a surname and a given name.</summary>
        static void RandomNames(GameConnection c, BitReader r)
        {
            int sex = r.S32();
            int count = Math.Clamp(r.S32(), 0, 20);
            Settings s = World.Settings;
            string[] given = sex == (int)global::Sex.GIRL ? s.FemaleNames : s.MaleNames;
            List<string> names = new List<string>();
            for (int tries = 0; names.Count < count && tries < count * 20; ++tries)
            {
                string name = s.Surnames[sRandom.Next(s.Surnames.Length)] + given[sRandom.Next(given.Length)];
                if (!names.Contains(name) && FindByName(name) == null)
                    names.Add(name);
            }
            c.SendGeneric("CONNECTION:RANDOM_NAME", w =>
            {
                w.S32(sex);
                w.U8((byte)names.Count);
                foreach (string name in names)
                    w.String(name);
            });
        }

        /// <summary>
        /// The character in the world takes another role and sex (its race is the role's) for one
        /// change-job card (the client config's ChangeJobItemSheetID) from the bag; the same role and
        /// sex, an unknown one, or no card is refused.
        /// </summary>
        static void ChangeJob(GameConnection c, MemoryStream pb)
        {
            PBChangeJobRequest request = ProtoBuf.Serializer.Deserialize<PBChangeJobRequest>(pb);
            Character ch = c.Character;
            bool ok = ch != null && request.role > (int)ERole.unknown && request.role < (int)ERole.NB_ROLES
                && request.gender >= 0 && request.gender < (int)ESex.nbSex && request.role - 1 < World.Settings.RaceSheets.Length
                && (request.role != ch.Role || request.gender != ch.Sex) && Items.TakeSheet(c, World.SheetId(ChangeJobCard()), 1);
            if (ok)
            {
                ch.VPB = (ch.VPB & ~0xFFUL) | (byte)request.role;
                ch.VPC = (ch.VPC & ~0xFFFFUL) | ((ulong)request.gender << 8) | (byte)(request.role - 1);
            }
            c.SendProto(EDalrotecMessageId.MSG_ChangeJob_Response, new PBChangeJobResponse { result = ok });
        }

        static string ChangeJobCard()
        {
            string config = File.ReadAllText(Path.Combine(World.DataDir, "config.ab", "data", "common_logic.json"));
            return System.Text.Json.JsonDocument.Parse(config).RootElement.GetProperty("ChangeJobItemSheetID").GetString();
        }

        static PBCharPosition Position(Character ch)
        {
            return new PBCharPosition { x = ch.X, y = ch.Y, z = ch.Z, heading = ch.Heading, map_id = (uint)ch.Map };
        }

        /// <summary>The character of that slot enters the world: its map and position go back.</summary>
        static void StartPlay(GameConnection c, MemoryStream pb)
        {
            uint slot = ProtoBuf.Serializer.Deserialize<PBStartPlayRequest>(pb).char_slot;
            Character ch = Played(c).FirstOrDefault(other => other.Slot == slot && other.DeleteAt == null);
            if (ch == null)
            {
                c.SendMsgKey("ENTER_GAME_FAIL");
                return;
            }
            c.Character = ch;
            c.SendProto(EDalrotecMessageId.MSG_StartPlay_Response, Position(ch));
        }

        /// <summary>
        /// The scene is loaded: the user's entity in slot 0; then the CHARACTER_INFO leaves and the
        /// inventory.
        /// </summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            SendEntity(c, 0, ch);
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)ch.Info.Count);
                foreach (KeyValuePair<string, long> leaf in ch.Info)
                {
                    w.String("CHARACTER_INFO:" + leaf.Key);
                    w.S64(leaf.Value);
                }
            });
            PBMsgInvInfoInform inventory = new PBMsgInvInfoInform { bag_gird = new PBMsgInvGrid { total = World.Settings.BagSize, open = ch.BagOpen } };
            inventory.bag.AddRange(Items.Bag(ch));
            inventory.equip.AddRange(Items.Equipment(ch));
            c.SendProto(EDalrotecMessageId.MSG_Inv_Response, inventory);
        }

        /// <summary>
        /// A character's entity into the client's slot (0 its user, others another player's) with its
        /// position (centimetres, x in the low 32 bits and the ground's y in the high ones), mode,
        /// bars, looks and name.
        /// </summary>
        public static void SendEntity(GameConnection c, byte slot, Character ch)
        {
            var props = new (SpeedGameRT_VProperty Prop, long Value, string Text)[]
            {
                (SpeedGameRT_VProperty.RTVP_PositionX, ((long)(ch.Y / 10) << 32) | (uint)(ch.X / 10), string.Empty),
                (SpeedGameRT_VProperty.RTVP_Mode, (long)MBEHAV.EMode.NORMAL, string.Empty),
                (SpeedGameRT_VProperty.RTVP_Bars, ((long)ch.Hp << 32) | (uint)ch.MaxHp, string.Empty),
                (SpeedGameRT_VProperty.RTVP_VPA, (long)ch.VPA, string.Empty),
                (SpeedGameRT_VProperty.RTVP_VPB, (long)ch.VPB, string.Empty),
                (SpeedGameRT_VProperty.RTVP_VPC, (long)ch.VPC, string.Empty),
                (SpeedGameRT_VProperty.RTVP_Name, 0, ch.Name),
            };
            c.SendVpTree(1 + props.Length, w =>
            {
                w.U8(slot);
                w.U16(Change.AddNewEntity);
                w.U32(ch.Sheet);
                w.U32(ch.Id);
                w.U32(0);
                foreach (var p in props)
                {
                    w.U8(slot);
                    w.U16((ushort)p.Prop);
                    w.S64(p.Value);
                    w.String(p.Text);
                }
            });
        }
    }
}
