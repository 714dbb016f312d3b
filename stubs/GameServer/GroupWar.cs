// Stands in for the game's server (game server): the group war's bidding (IMBATTLE:GET_BATTLE, code 0): a member bids an amount of the group's capital for a battle; the amount leaves the capital for the group's stake in that battle, never more than the capital.
using System.Collections.Generic;

namespace GameServer
{
    public static class GroupWar
    {
        const byte Bid = 0;
        /// <summary>Each group's stake in each battle (by the battle's key).</summary>
        static readonly Dictionary<(Groups.Group, uint), long> sStakes = new Dictionary<(Groups.Group, uint), long>();

        public static void Register()
        {
            GameConnection.OnGeneric("IMBATTLE:GET_BATTLE", Get);
        }

        /// <summary>
        /// u8 code, u32 the battle's key, u32 the amount, u64 unused. A bid is refused outside a
        /// group (IMM_NONE) and beyond the group's capital (IMBATTLE_CAPITAL_SHORT); a bid taken is
        /// told (IMBATTLE_BID_TAKEN).
        /// </summary>
        static void Get(GameConnection c, BitReader r)
        {
            byte code = r.U8();
            uint key = r.U32(), amount = r.U32();
            if (c.Character == null || code != Bid || amount == 0)
                return;
            Groups.Group g = Groups.Of(c.Character.Id);
            if (g == null)
                c.SendMsgKey("IMM_NONE");
            else if (amount > g.Capital)
                c.SendMsgKey("IMBATTLE_CAPITAL_SHORT");
            else
            {
                g.Capital -= amount;
                sStakes[(g, key)] = sStakes.GetValueOrDefault((g, key)) + amount;
                c.SendMsgKey("IMBATTLE_BID_TAKEN");
            }
        }
    }
}
