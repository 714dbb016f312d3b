// Stands in for the game's server (game server): the experience of the days a character was not in the world (settings "offlineExp"), a day's worth by its level; each day's is taken once, once, twice or three times over (OFFLINE_EXP:OBTAIN), the more for a card of the bag.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class OfflineExp
    {
        /// <summary>Each character's last day in the world.</summary>
        static readonly Dictionary<uint, int> sSeen = new Dictionary<uint, int>();
        /// <summary>The experience of each character's days away, not taken yet.</summary>
        static readonly Dictionary<uint, List<int>> sDays = new Dictionary<uint, List<int>>();

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => Seen(c));
            GameConnection.OnGeneric("OFFLINE_EXP:OBTAIN", Obtain);
            Calendar.NewDay += Seen;
        }

        static List<int> Days(Character ch)
        {
            if (!sDays.TryGetValue(ch.Id, out List<int> days))
                sDays[ch.Id] = days = new List<int>();
            return days;
        }

        /// <summary>The days between the last one seen and today count as away (up to MaxDays); the list goes to the client.</summary>
        static void Seen(GameConnection c)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            List<int> days = Days(ch);
            if (sSeen.TryGetValue(ch.Id, out int last))
            {
                for (int day = last + 1; day < Calendar.Today && days.Count < World.Settings.OfflineExp.MaxDays; ++day)
                    days.Add(World.Settings.OfflineExp.PerLevel * (int)ch.Level);
            }
            sSeen[ch.Id] = Calendar.Today;
            Send(c);
        }

        /// <summary>u8 count, then each day's experience (s32).</summary>
        static void Send(GameConnection c)
        {
            List<int> days = Days(c.Character);
            c.SendGeneric("OFFLINE_EXP:EXP_INFO", w =>
            {
                w.U8((byte)days.Count);
                foreach (int exp in days)
                    w.S32(exp);
            });
        }

        /// <summary>
        /// u8 multiple (0 once, 1 twice, 2 three times), u8 day: that day's experience, once. Twice or
        /// three times uses one card of its multiple from the bag; refused without a day
        /// (OFFLINE_EXP_NONE) or a card (OFFLINE_EXP_NO_CARD).
        /// </summary>
        static void Obtain(GameConnection c, BitReader r)
        {
            int multiple = r.U8(), day = r.U8();
            if (c.Character == null || multiple > 2)
                return;
            List<int> days = Days(c.Character);
            if (day >= days.Count)
            {
                c.SendMsgKey("OFFLINE_EXP_NONE");
                return;
            }
            if (multiple > 0)
            {
                uint card = World.SheetId(World.Settings.OfflineExp.Cards[multiple - 1]);
                PBMsgInvSlot slot = Items.Bag(c.Character).FirstOrDefault(s => s.sheet_id == card);
                if (slot == null)
                {
                    c.SendMsgKey("OFFLINE_EXP_NO_CARD");
                    return;
                }
                Items.Consume(c, slot.slot, 1);
            }
            int exp = days[day] * (multiple + 1);
            days.RemoveAt(day);
            Gm.AddExp(c, exp.ToString());
            Send(c);
            Missions.Did(c, "offline");
        }
    }
}
