// Stands in for the game's server (game server): the rank lists (RANK:*), made from the characters of the asker's shard. Registers the presents (the rank rewards).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class Ranks
    {
        /// <summary>What each rank type ranks by: a CHARACTER_INFO leaf, or the trial's highest floor (4); other types are empty lists.</summary>
        static readonly Dictionary<byte, System.Func<Character, long>> sValues = new Dictionary<byte, System.Func<Character, long>>
        {
            { 0, Leaf("LEVEL") }, { 1, Leaf("BATTLE_SCORE") }, { 2, Leaf("PVP_SCORE") }, { 4, Trial.Floor },
        };
        const int Top = 50, Peers = 3;

        public static void Register()
        {
            GameConnection.OnGeneric("RANK:REQUIRE", Require);
            Presents.Register();
        }

        static System.Func<Character, long> Leaf(string leaf)
        {
            return ch => ch.Info.GetValueOrDefault(leaf);
        }

        /// <summary>
        /// A type byte: RANK:LIST (type, time to the next refresh (0: live), count, the top nodes),
        /// then RANK:PEER_LIST (type, the asker's 0-based rank, the first rank of the nodes around it, count, nodes): the
        /// three above the asker, itself and three below, as the arena reads it (the rival above at index 2, the asker at 3).
        /// </summary>
        static void Require(GameConnection c, BitReader r)
        {
            byte type = r.U8();
            if (c.Character == null || type >= 9)
                return;
            List<Character> list = new List<Character>();
            if (sValues.TryGetValue(type, out System.Func<Character, long> value))
                list = Ranked(c.Character, value);
            int mine = list.IndexOf(c.Character), begin = System.Math.Max(0, mine - Peers);
            List<Character> top = list.Take(Top).ToList(), peers = mine < 0 ? new List<Character>() : list.Skip(begin).Take(2 * Peers + 1).ToList();
            c.SendGeneric("RANK:LIST", w =>
            {
                w.U8(type);
                w.U32(0);
                Nodes(w, top, value);
            });
            c.SendGeneric("RANK:PEER_LIST", w =>
            {
                w.U8(type);
                w.U32((uint)System.Math.Max(0, mine));
                w.U32((uint)begin);
                Nodes(w, peers, value);
            });
        }

        /// <summary>The characters of ch's shard, highest value first.</summary>
        static List<Character> Ranked(Character ch, System.Func<Character, long> value)
        {
            return Accounts.All.SelectMany(a => a.Characters).Where(o => o.Shard == ch.Shard)
                .OrderByDescending(value).ThenBy(o => o.Id).ToList();
        }

        /// <summary>The character's place (from 1) on its shard by the leaf, as its rank list gives it.</summary>
        public static int Place(Character ch, string leaf)
        {
            return Ranked(ch, Leaf(leaf)).IndexOf(ch) + 1;
        }

        static void Nodes(BitWriter w, List<Character> list, System.Func<Character, long> value)
        {
            w.S32(list.Count);
            foreach (Character ch in list)
            {
                w.U64(ch.Id);
                w.String(ch.Name);
                w.U8(ch.Role);
                w.U8(ch.Sex);
                w.S32((int)ch.Level);
                w.S32((int)(value == null ? 0 : value(ch)));
            }
        }
    }
}
