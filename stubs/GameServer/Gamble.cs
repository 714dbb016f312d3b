// Stands in for the game's server (game server): the gamble of the gamble dungeon (DUNGN:LOTTERY): a draw paid in bound yuanbao at the price of the dungeon sheet's Gamble row gives the character's next loot of settings "gambleLoot" and tells it to the client's spoils (DUNGN:LOTTERY_LOOT); friend points, which this server keeps none of, pay for nothing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public static class Gamble
    {
        const uint BoundYuanbao = 0, FriendPoints = 2;
        /// <summary>The bound yuanbao a draw costs.</summary>
        static int sPrice;
        /// <summary>Each character's draws so far, which pick its next loot.</summary>
        static readonly Dictionary<uint, int> sDraws = new Dictionary<uint, int>();

        public static void Register()
        {
            XElement row = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet").Elements("Gamble")
                .First(e => (string)e.Attribute("moneyType") == "BoundYuanbao");
            sPrice = (int)row.Attribute("cost");
            GameConnection.OnGeneric("DUNGN:LOTTERY", Draw);
        }

        /// <summary>
        /// u32 the price's kind: bound yuanbao, refused when short of them (GAMBLE_BOUNDYUANBAO);
        /// friend points refused (GAMBLE_FRIENDPOINT); the others are not answered.
        /// </summary>
        static void Draw(GameConnection c, BitReader r)
        {
            uint kind = r.U32();
            if (c.Character == null)
                return;
            if (kind == FriendPoints)
            {
                c.SendMsgKey("GAMBLE_FRIENDPOINT");
                return;
            }
            if (kind != BoundYuanbao)
                return;
            const int bound = (int)FenteDex.T3MoneyType.BOUND_YUANBAO;
            int money = Items.Money(c.Character, bound);
            if (money < sPrice)
            {
                c.SendMsgKey("GAMBLE_BOUNDYUANBAO");
                return;
            }
            Items.SetMoney(c, bound, money - sPrice);
            int draws = sDraws.GetValueOrDefault(c.Character.Id);
            sDraws[c.Character.Id] = draws + 1;
            RewardInfo loot = World.Settings.GambleLoot[draws % World.Settings.GambleLoot.Length];
            Rewards.Give(c, loot.Sheet, loot.Quantity);
            c.SendGeneric("DUNGN:LOTTERY_LOOT", w => { w.U32(1); w.U32(World.SheetId(loot.Sheet)); w.S32(loot.Quantity); });
        }
    }
}
