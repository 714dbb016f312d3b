// Stands in for the game's server (game server): keeps each character's pets (a new one gets settings startingPets) and which one is out, sent as the MAGIC_WEAPON leaves of the database.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public class Pet
    {
        public ulong Id;
        public string Sheet;
        public int Level;
        public long MaxExp;
    }

    public static class Pets
    {
        static readonly Dictionary<uint, List<Pet>> sPets = new Dictionary<uint, List<Pet>>();
        /// <summary>The id of the pet that each character has out (0: none).</summary>
        static readonly Dictionary<uint, ulong> sActive = new Dictionary<uint, ulong>();
        static ulong sNextId = 1;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnGeneric("PET:ACTIVE", Active);
        }

        static List<Pet> Of(Character ch)
        {
            if (!sPets.TryGetValue(ch.Id, out List<Pet> pets))
            {
                pets = World.Settings.StartingPets.Select(p => new Pet { Id = sNextId++, Sheet = p.Sheet, Level = p.Level, MaxExp = p.MaxExp }).ToList();
                sPets[ch.Id] = pets;
            }
            return pets;
        }

        static void SendLeaves(GameConnection c, List<(string Path, long Value)> leaves)
        {
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Count);
                foreach (var leaf in leaves)
                {
                    w.String("MAGIC_WEAPON:" + leaf.Path);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>Each pet in its slot (MAGIC_WEAPON:n), then the one out.</summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            var leaves = new List<(string, long)>();
            List<Pet> pets = Of(ch);
            for (int i = 0; i < pets.Count; ++i)
            {
                leaves.Add((i + ":ID", (long)pets[i].Id));
                leaves.Add((i + ":SHEET", World.SheetId(pets[i].Sheet)));
                leaves.Add((i + ":LEVEL", pets[i].Level));
                leaves.Add((i + ":MAX_EXP", pets[i].MaxExp));
            }
            leaves.Add(("ACTIVE_ID", (long)sActive.GetValueOrDefault(ch.Id)));
            SendLeaves(c, leaves);
        }

        /// <summary>u64 pet id: that pet of the character goes out (the one out before comes back); another id is refused.</summary>
        static void Active(GameConnection c, BitReader r)
        {
            ulong id = r.U64();
            Character ch = c.Character;
            if (ch == null || !Of(ch).Any(p => p.Id == id))
            {
                c.SendMsgKey("GMPETSELECTFAIL");
                return;
            }
            sActive[ch.Id] = id;
            SendLeaves(c, new List<(string, long)> { ("ACTIVE_ID", (long)id) });
        }
    }
}
