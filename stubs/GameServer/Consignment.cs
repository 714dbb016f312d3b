// Stands in for the game's server (game server): the consignment market: bag items that characters put on offer for unbound yuanbao (against a fee in unbound money, settings consign), found by their kind (Common's TConsignType names) or a part of their name, bought by others, taken back, and the yuanbao of the sold ones (or the goods of the run out ones) collected by their sellers.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    /// <summary>The consignment rules: how many a character may have on offer, the fee of one and the hours it stays on offer.</summary>
    public class ConsignSetting
    {
        public int Max { get; set; }
        public int Fee { get; set; }
        public int Hours { get; set; }
    }

    public static class Consignment
    {
        /// <summary>Goods on offer (or sold, until their seller collects).</summary>
        class Goods
        {
            public ulong Id;
            public uint Seller, Sheet, Quantity, EndTime;
            public int Price;
            public bool Sold;
        }

        static readonly List<Goods> sGoods = new List<Goods>();
        static ulong sNextId = 1;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) SendMine(c); });
            GameConnection.OnGeneric("BOTCHAT:REQUIR_CONSIGNEX", Find);
            GameConnection.OnGeneric("BOTCHAT:ADD_CONSIGN", Add);
            GameConnection.OnGeneric("BOTCHAT:BUY_CONSIGN", Buy);
            GameConnection.OnGeneric("BOTCHAT:CANCEL_CONSIGN", Cancel);
            GameConnection.OnGeneric("BOTCHAT:INSTAND", Collect);
        }

        static uint Now()
        {
            return (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static bool OnOffer(Goods g)
        {
            return !g.Sold && Now() < g.EndTime;
        }

        static void WriteMine(BitWriter w, Goods g)
        {
            w.U64(g.Id);
            w.U32(g.Sheet);
            w.U32(g.Quantity);
            w.S32(g.Price);
            w.Bool(g.Sold);
            w.U32(g.EndTime);
        }

        /// <summary>How many the character may have and its consignments (BOTCHAT:ANSWER_MY_CONSIGN).</summary>
        static void SendMine(GameConnection c)
        {
            Goods[] mine = sGoods.Where(g => g.Seller == c.Character.Id).ToArray();
            c.SendGeneric("BOTCHAT:ANSWER_MY_CONSIGN", w =>
            {
                w.U32((uint)World.Settings.Consign.Max);
                w.U32((uint)mine.Length);
                foreach (Goods g in mine)
                    WriteMine(w, g);
            });
        }

        /// <summary>Whether the item's sheet is of the kind (TConsignType name) or its name holds the key word.</summary>
        static bool Matches(uint sheet, string key)
        {
            System.Xml.Linq.XElement e = Pets.SheetById(sheet);
            string name = (string)e?.Attribute("m_Name") ?? "";
            Common.TItemType type = System.Enum.TryParse((string)e?.Attribute("m_ItemType"), out Common.TItemType t) ? t : Common.TItemType.UNDEFINED;
            string kind = Common.ItemTypeSupport.IsEquipment(type) ? nameof(global::TConsignType.Equipment) : type == Common.TItemType.PetItem ? nameof(global::TConsignType.Pet)
                : type == Common.TItemType.Material ? nameof(global::TConsignType.Material) : nameof(global::TConsignType.Other);
            return key == kind || (key.Length > 0 && name.Contains(key));
        }

        /// <summary>
        /// string key word, u32 first, u32 count: the page of the others' goods on offer that match
        /// (BOTCHAT:ANSWER_CONSIGN: u32 all that match, s32 1 when the page is the last, u32 count and the goods).
        /// </summary>
        static void Find(GameConnection c, BitReader r)
        {
            string key = r.String();
            uint first = r.U32(), count = r.U32();
            Goods[] found = sGoods.Where(g => OnOffer(g) && g.Seller != c.Character.Id && Matches(g.Sheet, key)).ToArray();
            Goods[] page = found.Skip((int)first).Take((int)count).ToArray();
            c.SendGeneric("BOTCHAT:ANSWER_CONSIGN", w =>
            {
                w.U32((uint)found.Length);
                w.S32(first + count >= found.Length ? 1 : 0);
                w.U32((uint)page.Length);
                foreach (Goods g in page)
                {
                    w.U64(g.Id);
                    w.U32(g.Sheet);
                    w.U32(g.Quantity);
                    w.S32(g.Price);
                }
            });
        }

        /// <summary>
        /// u32 bag slot, u32 quantity, s32 price: that many of the unbound item there go on offer at
        /// the price when the character pays the fee and has room for one more
        /// (BOTCHAT:Add_MY_CONSIGN); refused with CONSIGN_FEE_NOTENOUGH or CONSIGN_NB_FULL.
        /// </summary>
        static void Add(GameConnection c, BitReader r)
        {
            int slot = (int)r.U32();
            uint quantity = r.U32();
            int price = r.S32();
            ConsignSetting rules = World.Settings.Consign;
            PBMsgInvSlot item = Items.Bag(c.Character).FirstOrDefault(s => s.slot == slot);
            int money = Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            if (item == null || item.bind != 0 || quantity == 0 || quantity > item.quantity || price < 1)
                return;
            string refusal = money < rules.Fee ? "CONSIGN_FEE_NOTENOUGH" : sGoods.Count(g => g.Seller == c.Character.Id) >= rules.Max ? "CONSIGN_NB_FULL" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            Goods goods = new Goods { Id = sNextId++, Seller = c.Character.Id, Sheet = item.sheet_id, Quantity = quantity, Price = price, EndTime = Now() + (uint)rules.Hours * 3600 };
            Items.Consume(c, slot, (int)quantity);
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - rules.Fee);
            sGoods.Add(goods);
            c.SendGeneric("BOTCHAT:Add_MY_CONSIGN", w => WriteMine(w, goods));
        }

        /// <summary>
        /// u64 id: another's goods on offer come into the bag for their price in unbound yuanbao; they
        /// leave the market (BOTCHAT:REMOVE_CONSIGN) and are sold for their seller
        /// (BOTCHAT:UPDATE_MY_CONSIGN when it is online); refused with NO_UNBOUND_YUANBAO or BAG_FULL.
        /// </summary>
        static void Buy(GameConnection c, BitReader r)
        {
            ulong id = r.U64();
            Goods goods = sGoods.FirstOrDefault(g => g.Id == id && OnOffer(g) && g.Seller != c.Character.Id);
            if (goods == null)
                return;
            int yuanbao = Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO);
            if (yuanbao < goods.Price)
            {
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
                return;
            }
            if (!Items.Give(c, goods.Sheet, (int)goods.Quantity))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO, yuanbao - goods.Price);
            goods.Sold = true;
            c.SendGeneric("BOTCHAT:REMOVE_CONSIGN", w => w.U64(goods.Id));
            GameConnection seller = GameConnection.Sessions.FirstOrDefault(s => s.Character?.Id == goods.Seller);
            seller?.SendGeneric("BOTCHAT:UPDATE_MY_CONSIGN", w => WriteMine(w, goods));
        }

        /// <summary>u64 id: the character's goods still on offer come back into the bag (BOTCHAT:REMOVE_MY_CONSIGN).</summary>
        static void Cancel(GameConnection c, BitReader r)
        {
            ulong id = r.U64();
            Goods goods = sGoods.FirstOrDefault(g => g.Id == id && g.Seller == c.Character.Id && OnOffer(g));
            if (goods != null)
                TakeBack(c, goods);
        }

        /// <summary>u64 id: the yuanbao of the character's sold goods, or its goods run out unsold, are collected (BOTCHAT:REMOVE_MY_CONSIGN).</summary>
        static void Collect(GameConnection c, BitReader r)
        {
            ulong id = r.U64();
            Goods goods = sGoods.FirstOrDefault(g => g.Id == id && g.Seller == c.Character.Id && !OnOffer(g));
            if (goods == null)
                return;
            if (!goods.Sold)
            {
                TakeBack(c, goods);
                return;
            }
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO, Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO) + goods.Price);
            Remove(c, goods);
        }

        static void TakeBack(GameConnection c, Goods goods)
        {
            if (!Items.Give(c, goods.Sheet, (int)goods.Quantity))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            Remove(c, goods);
        }

        static void Remove(GameConnection c, Goods goods)
        {
            sGoods.Remove(goods);
            c.SendGeneric("BOTCHAT:REMOVE_MY_CONSIGN", w => w.U64(goods.Id));
        }
    }
}
