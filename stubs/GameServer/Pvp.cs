// Stands in for the game's server (game server): the arena (PVP:*): the queue of characters asking for a match on each shard, two of them matched, confirmed by both into the arena dungeon (PVP:ENTER, then the run), a match cancelled or refused by one (the other asks again), and the arena times of the day (MSG_SinglePvPTimes).
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Pvp
    {
        class Match
        {
            public GameConnection A, B;
            public bool AIn, BIn;

            public GameConnection Other(GameConnection c) { return c == A ? B : A; }
        }

        /// <summary>The arena dungeon (IsPvPDungeon).</summary>
        const string Arena = "pvp_01.dungeon";

        static readonly List<GameConnection> sQueue = new List<GameConnection>();
        static readonly List<Match> sMatches = new List<Match>();
        /// <summary>Each character's arena matches entered today.</summary>
        static readonly Dictionary<uint, uint> sTimes = new Dictionary<uint, uint>();

        public static void Register()
        {
            GameConnection.OnGeneric("PVP:ASK_FOR_MATCH", (c, r) => Ask(c));
            GameConnection.OnGeneric("PVP:CANCLE_MATCH", (c, r) => Cancel(c));
            GameConnection.OnGeneric("PVP:OK_IN", (c, r) => In(c));
            GameConnection.OnGeneric("PVP:CANCLE_IN", (c, r) => Cancel(c));
            GameConnection.OnProto(EDalrotecMessageId.MSG_SinglePvPTimes_Request, (c, pb) =>
            {
                if (c.Character != null)
                    c.SendProto(EDalrotecMessageId.MSG_SinglePvPTimes_Response, new PBSinglePvPTimes { times = sTimes.GetValueOrDefault(c.Character.Id) });
            });
        }

        static Match Find(GameConnection c)
        {
            return sMatches.FirstOrDefault(m => m.A == c || m.B == c);
        }

        /// <summary>
        /// Into the queue (PVP:ASK_MATCH_OK); with another character of the shard waiting (still
        /// logged in), both are matched (PVP:MATCH_OK) and wait for each other's confirmation.
        /// </summary>
        static void Ask(GameConnection c)
        {
            if (c.Character == null || sQueue.Contains(c) || Find(c) != null)
                return;
            c.SendGeneric("PVP:ASK_MATCH_OK", null);
            Queue(c);
        }

        static void Queue(GameConnection c)
        {
            sQueue.RemoveAll(o => o.Character == null);
            GameConnection other = sQueue.FirstOrDefault(o => o.Character.Shard == c.Character.Shard);
            if (other == null)
            {
                sQueue.Add(c);
                return;
            }
            sQueue.Remove(other);
            sMatches.Add(new Match { A = other, B = c });
            other.SendGeneric("PVP:MATCH_OK", null);
            c.SendGeneric("PVP:MATCH_OK", null);
        }

        /// <summary>
        /// Out of the queue, or out of a match: the other is told (PVP:OTHER_PLAYER_DENY_IN) and
        /// goes on asking.
        /// </summary>
        static void Cancel(GameConnection c)
        {
            sQueue.Remove(c);
            Match m = Find(c);
            if (m == null)
                return;
            sMatches.Remove(m);
            GameConnection other = m.Other(c);
            if (other.Character == null)
                return;
            other.SendGeneric("PVP:OTHER_PLAYER_DENY_IN", null);
            Queue(other);
        }

        /// <summary>
        /// A confirmation; when both have confirmed, each is told its enemy (PVP:ENTER: level,
        /// name, whether on the left side) and the arena run starts for both.
        /// </summary>
        static void In(GameConnection c)
        {
            Match m = Find(c);
            if (m == null)
                return;
            if (c == m.A)
                m.AIn = true;
            else
                m.BIn = true;
            if (!m.AIn || !m.BIn)
                return;
            sMatches.Remove(m);
            Dungeons.Dungeon arena = Dungeons.Find(World.SheetId(Arena));
            foreach (GameConnection one in new[] { m.A, m.B })
            {
                Character enemy = m.Other(one).Character;
                if (one.Character == null || enemy == null)
                    continue;
                sTimes[one.Character.Id] = sTimes.GetValueOrDefault(one.Character.Id) + 1;
                one.SendGeneric("PVP:ENTER", w =>
                {
                    w.U8((byte)enemy.Level);
                    w.Unicode(enemy.Name);
                    w.Bool(one == m.A);
                });
                if (arena != null)
                    Dungeons.Start(one, arena);
            }
        }
    }
}
