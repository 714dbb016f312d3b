// Stands in for the game's server (game server): the mystery shop (the shop type Immortal that the client asks for it): each character's shelf of goods from settings "mystery", sold once each, a few buys a day, a new shelf when its time is up or paid for; and the basic config (CONF:BASIC_INFO) that names its rare goods, its buys a day and the price of a new shelf.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class MysteryShop
    {
        /// <summary>A character's shelf: the goods (by their place in the pool) and which are sold, when it was laid, and the day's buys.</summary>
        class Shelf
        {
            public int First, Laid, Day, Bought;
            public bool[] Sold;
        }

        const int ImmortalShop = (int)Common.TShopType.Immortal;
        const int OnSold = 1;
        static readonly Dictionary<uint, Shelf> sShelves = new Dictionary<uint, Shelf>();
        /// <summary>How many shelves have been laid, so that each new one starts further on in the pool.</summary>
        static int sLaid;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) SendBasicInfo(c); });
            GameConnection.OnGeneric("BOTCHAT:MYSTERY_REFRESH", Refresh);
        }

        /// <summary>
        /// The mystery shop's rare goods (sheet names, comma separated), its buys a day and the
        /// unbound yuanbao of a new shelf; the renewal prices (Shops); no pet skill counts yet.
        /// </summary>
        static void SendBasicInfo(GameConnection c)
        {
            MysteryInfo m = World.Settings.Mystery;
            c.SendGeneric("CONF:BASIC_INFO", w =>
            {
                w.String(string.Join(",", m.Lucky));
                w.U32((uint)m.MaxBuy);
                w.S32(m.RefreshPrice);
                Shops.WriteRenewPrices(w);
                for (int i = 0; i < 10; ++i)
                    w.S32(0);
            });
        }

        static int Now()
        {
            return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>A new shelf: Count goods of the pool from the next place on, none sold.</summary>
        static Shelf Lay(Character ch)
        {
            Shelf old = sShelves.GetValueOrDefault(ch.Id);
            Shelf s = new Shelf { First = sLaid++ % World.Settings.Mystery.Goods.Length, Laid = Now(), Sold = new bool[World.Settings.Mystery.Count] };
            if (old != null)
                (s.Day, s.Bought) = (old.Day, old.Bought);
            sShelves[ch.Id] = s;
            return s;
        }

        /// <summary>The character's shelf, laid anew when its time is up; its buys start again each day.</summary>
        static Shelf Of(Character ch)
        {
            Shelf s = sShelves.GetValueOrDefault(ch.Id);
            if (s == null || Now() - s.Laid >= World.Settings.Mystery.Seconds)
                s = Lay(ch);
            if (s.Day != Calendar.Today)
                (s.Day, s.Bought) = (Calendar.Today, 0);
            return s;
        }

        static Goods At(Shelf s, int i)
        {
            Goods[] pool = World.Settings.Mystery.Goods;
            return pool[(s.First + i) % pool.Length];
        }

        /// <summary>
        /// BOTCHAT:SHOP_INFO_EX: the shop type, the seconds until a new shelf, the goods (sold, id
        /// = place + 1, item and price sheets, price, no conditions, one of each) and the day's buys.
        /// </summary>
        public static void Send(GameConnection c)
        {
            Shelf s = Of(c.Character);
            c.SendGeneric("BOTCHAT:SHOP_INFO_EX", w =>
            {
                w.S32(ImmortalShop);
                w.U32((uint)(s.Laid + World.Settings.Mystery.Seconds - Now()));
                w.U32((uint)s.Sold.Length);
                for (int i = 0; i < s.Sold.Length; ++i)
                {
                    Goods g = At(s, i);
                    w.Bool(s.Sold[i]);
                    w.S32(i + 1);
                    w.U32(World.SheetId(g.Sheet));
                    w.S32(g.Price);
                    w.S32(0);
                    w.U32(World.SheetId(g.PriceType));
                    w.U32(0);
                    w.U32(0);
                    w.Bool(false);
                    w.Bool(false);
                    w.S32(1);
                    w.Bool(false);
                    w.Bool(false);
                }
                w.U32((uint)s.Bought);
            });
        }

        /// <summary>
        /// One of the goods of id (the shop's only quantity): refused when it is sold
        /// (MYSTERY_SOLD_OUT), the day's buys are used up (MYSTERY_BUY_LIMIT) or the money is short
        /// (the message that names it: Short); else paid, given, told sold (BOTCHAT:MYSTERY_INFO) and the
        /// shelf sent again, which the shop's window shows.
        /// </summary>
        public static void Buy(GameConnection c, int id)
        {
            Shelf s = Of(c.Character);
            if (id < 1 || id > s.Sold.Length)
                return;
            Goods g = At(s, id - 1);
            int type = (int)Shops.sMoneyTypes.GetValueOrDefault(g.PriceType, FenteDex.T3MoneyType.NB_MoneyType);
            int money = type < (int)FenteDex.T3MoneyType.NB_MoneyType ? Items.Money(c.Character, type) : 0;
            if (s.Sold[id - 1])
                c.SendMsgKey("MYSTERY_SOLD_OUT");
            else if (s.Bought >= World.Settings.Mystery.MaxBuy)
                c.SendMsgKey("MYSTERY_BUY_LIMIT");
            else if (money < g.Price)
                c.SendMsgKey(Short(type));
            else if (!Items.Give(c, World.SheetId(g.Sheet), 1))
                c.SendMsgKey("BAG_FULL");
            else
            {
                Items.SetMoney(c, type, money - g.Price);
                s.Sold[id - 1] = true;
                ++s.Bought;
                c.SendGeneric("BOTCHAT:MYSTERY_INFO", w => { w.S32(OnSold); w.S32(id); w.U32((uint)s.Bought); });
                Send(c);
            }
        }

        /// <summary>The message that names the money (T3MoneyType) that is short.</summary>
        static string Short(int type)
        {
            return type == (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO ? "NO_UNBOUND_YUANBAO"
                : type == (int)FenteDex.T3MoneyType.BOUND_YUANBAO ? "GAMBLE_BOUNDYUANBAO" : "TRADE_NOT_ENOUGH_MONEY";
        }

        /// <summary>A new shelf for the unbound yuanbao of settings "mystery" refreshPrice; refused without them (NO_UNBOUND_YUANBAO).</summary>
        static void Refresh(GameConnection c, BitReader r)
        {
            const int yuanbao = (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO;
            if (c.Character == null)
                return;
            int money = Items.Money(c.Character, yuanbao);
            if (money < World.Settings.Mystery.RefreshPrice)
            {
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
                return;
            }
            Items.SetMoney(c, yuanbao, money - World.Settings.Mystery.RefreshPrice);
            Lay(c.Character);
            Send(c);
        }
    }
}
