// Stands in for the game's server (game server): pet calls (summons) by the call list sheet (settings petCallList): each type's free calls a day and the wait between them (settings petCallCd), paid calls for the sheet's price, each call giving a pet item of settings petCallItems (ten for the ten-call).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public static class PetCalls
    {
        const int TypeCount = (int)Common.TCallType.CallTypeCount;
        /// <summary>Each character's free calls used and the time each type is free again, by call type.</summary>
        static readonly Dictionary<uint, (int[] Used, DateTime[] FreeAt)> sCalls = new Dictionary<uint, (int[], DateTime[])>();

        public static void Register()
        {
            GameConnection.OnGeneric("PET:REQUEST_CALL_INFO", (c, r) => c.SendGeneric("PET:CALL_INFO", w => WriteInfo(c.Character, w)));
            GameConnection.OnGeneric("PET:FREE_CALL", (c, r) => Call(c, (int)r.U32(), false));
            GameConnection.OnGeneric("PET:EXPENSIVE_CALL", (c, r) => Call(c, (int)r.U32(), true));
        }

        static (int[] Used, DateTime[] FreeAt) Of(Character ch)
        {
            if (!sCalls.TryGetValue(ch.Id, out var calls))
            {
                calls = (new int[TypeCount], new DateTime[TypeCount]);
                sCalls[ch.Id] = calls;
            }
            return calls;
        }

        /// <summary>Each type's seconds until it is free again and its free calls used (the client's serialCallInfo).</summary>
        static void WriteInfo(Character ch, BitWriter w)
        {
            var (used, freeAt) = Of(ch);
            for (int i = 0; i < TypeCount; ++i)
            {
                w.S32(Math.Max(0, (int)Math.Ceiling((freeAt[i] - DateTime.UtcNow).TotalSeconds)));
                w.S32(used[i]);
            }
        }

        /// <summary>
        /// A call of that type (its Calls row of the sheet): free while the type has free calls left
        /// (FreeCallMaxTime) and is not waiting; otherwise a free try is answered with the price
        /// (EXPENSIVE_TIP) and a paid call costs the row's Price of its MoneyType, refused when short.
        /// The pet items go to the bag and CALL_SUCCESS names them.
        /// </summary>
        static void Call(GameConnection c, int type, bool paid)
        {
            Character ch = c.Character;
            string name = ((Common.TCallType)type).ToString();
            XElement row = Pets.Sheet(World.Settings.PetCallList)?.Elements("Calls").FirstOrDefault(e => (string)e.Attribute("CallType") == name);
            if (row == null)
                return;
            var (used, freeAt) = Of(ch);
            int price = Pets.Int(row, "Price");
            bool free = used[type] < Pets.Int(row, "FreeCallMaxTime") && freeAt[type] <= DateTime.UtcNow;
            if (!free && !paid)
            {
                c.SendGeneric("PET:EXPENSIVE_TIP", w => { w.U32(0); w.S32(type); w.S32(price); WriteInfo(ch, w); });
                return;
            }
            int money = free ? 0 : (int)Shops.sMoneyTypes.GetValueOrDefault((string)row.Attribute("MoneyType"), FenteDex.T3MoneyType.UNBOUND_MONEY);
            if (!free && Items.Money(ch, money) < price)
            {
                c.SendMsgKey("TRADE_NOT_ENOUGH_MONEY");
                return;
            }
            if (free)
            {
                ++used[type];
                freeAt[type] = DateTime.UtcNow.AddSeconds(World.Settings.PetCallCd);
            }
            else
            {
                Items.SetMoney(c, money, Items.Money(ch, money) - price);
            }
            string[] pool = World.Settings.PetCallItems;
            var items = Enumerable.Range(0, type == (int)Common.TCallType.CallTenPerfect ? 10 : 1)
                .Select(i => World.SheetId(pool[Random.Shared.Next(pool.Length)])).GroupBy(id => id).ToList();
            foreach (var item in items)
                Items.Give(c, item.Key, item.Count());
            c.SendGeneric("PET:CALL_INFO", w => WriteInfo(ch, w));
            c.SendGeneric("PET:CALL_SUCCESS", w =>
            {
                w.U32((uint)type);
                w.U32((uint)items.Count);
                foreach (var item in items)
                {
                    w.U32(item.Key);
                    w.S32(item.Count());
                    w.Bool(false);
                }
            });
        }
    }
}
