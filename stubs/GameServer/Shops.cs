// Stands in for the game's server (game server): the NPC shop (its goods in the database's TRADING:SHOP0 branch) and the mall, both from settings; a purchase pays the price from the character's money and puts the items into the bag; the skill bar's medicine bought and used at once (BOTCHAT:BUYUSE); the renewal of time-limited equipment for honour and money a day (settings renew); pet items exchanged for their fragments (the sheet ExchangeSheetList), and the fragments held that the pet window asks for.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    /// <summary>What a day's renewal of a time-limited equipment costs: honour and unbound money.</summary>
    public class RenewPrice
    {
        public uint Honor { get; set; }
        public int Money { get; set; }
    }

    public static class Shops
    {
        /// <summary>The money (T3MoneyType) of each price sheet.</summary>
        internal static readonly Dictionary<string, FenteDex.T3MoneyType> sMoneyTypes = new Dictionary<string, FenteDex.T3MoneyType>
        {
            { "money.sitem", FenteDex.T3MoneyType.UNBOUND_MONEY },
            { "bangdingyuanbao.sitem", FenteDex.T3MoneyType.BOUND_YUANBAO },
            { "yuanbao.sitem", FenteDex.T3MoneyType.UNBOUND_YUANBAO },
        };

        /// <summary>The price sheet of goods paid in honour.</summary>
        const string Honour = "glory.sitem";

        /// <summary>GM "addHonor count": count added to the character's honour.</summary>
        internal static bool AddHonour(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int count) || count <= 0)
                return false;
            Gm.Set(c, ("PVP_HONOR", c.Character.Info.GetValueOrDefault("PVP_HONOR") + count));
            return true;
        }

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) SendNpcShop(c); });
            GameConnection.OnGeneric("BOTCHAT:REQUIRE_SHOP_EX", (c, r) => { if (r.S32() == (int)Common.TShopType.Immortal) MysteryShop.Send(c); else c.SendProto(EDalrotecMessageId.MSG_ShopList_Response, Mall()); });
            GameConnection.OnGeneric("BOTCHAT:BUY", (c, r) =>
            {
                ulong id = r.U64();
                Goods[] goods = World.Settings.NpcShop.Goods;
                Buy(c, id > 0 && id <= (ulong)goods.Length ? goods[id - 1] : null, r.U32());
            });
            GameConnection.OnGeneric("BOTCHAT:BUYUSE", BuyUse);
            GameConnection.OnGeneric("ITEM:RENEW", Renew);
            GameConnection.OnGeneric("PET:EXCHANGE", Exchange);
            GameConnection.OnGeneric("PET:REQUEST_DEBRIS_INFO", (c, r) => c.SendGeneric("PET:REQUEST_DEBRIS_INFO", w => WriteDebris(c, w)));
            GameConnection.OnGeneric("BOTCHAT:SUPER_BUY", (c, r) =>
            {
                int type = r.S32();
                int id = r.S32();
                if (type == (int)Common.TShopType.Immortal)
                {
                    MysteryShop.Buy(c, id);
                    return;
                }
                Buy(c, MallGoods().ElementAtOrDefault(id - 1), r.U32());
            });
        }

        /// <summary>The renewal prices of the basic config (CONF:BASIC_INFO): s32 count, then each sheet id (u32), honour (u32) and money (s32) a day.</summary>
        internal static void WriteRenewPrices(BitWriter w)
        {
            w.S32(World.Settings.Renew.Count);
            foreach (var renew in World.Settings.Renew)
            {
                w.U32(World.SheetId(renew.Key));
                w.U32(renew.Value.Honor);
                w.S32(renew.Value.Money);
            }
        }

        /// <summary>
        /// u32 bag slot, s32 days (1 to 30): the time-limited equipment there lasts that many days
        /// longer when the character pays its renewal price for them (honour, PVP_HONOR, and unbound
        /// money); its new state goes back. Refused with NO_PVP_HONOR or TRADE_NOT_ENOUGH_MONEY.
        /// </summary>
        static void Renew(GameConnection c, BitReader r)
        {
            int slot = (int)r.U32(), days = r.S32();
            PBMsgInvSlot item = Items.Bag(c.Character).FirstOrDefault(s => s.slot == slot);
            RenewPrice price = item == null || item.expired_time == 0 || days < 1 || days > 30 ? null : World.Settings.Renew.GetValueOrDefault(Items.SheetName(item.sheet_id));
            if (price == null)
                return;
            long honour = c.Character.Info.GetValueOrDefault("PVP_HONOR"), honourCost = (long)price.Honor * days;
            int money = Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_MONEY), moneyCost = price.Money * days;
            if (honour < honourCost || money < moneyCost)
            {
                c.SendMsgKey(honour < honourCost ? "NO_PVP_HONOR" : "TRADE_NOT_ENOUGH_MONEY");
                return;
            }
            Gm.Set(c, ("PVP_HONOR", honour - honourCost));
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - moneyCost);
            item.expired_time += (uint)days * 86400;
            c.SendProto(EDalrotecMessageId.MSG_Slot_Inform, new PBMsgSlotInform { inv_type = (int)INVENTORY.TInventory.enBag, slot_info = item });
        }

        /// <summary>
        /// u32 sheet, the medicine of the skill bar's slot (settings medicineShortcut) when the bag
        /// has none: one is bought at the character's RECOVER_MEDICINE_PRICE, in bound yuanbao or,
        /// when they do not cover it, unbound yuanbao (as the slot shows the price), and used at once.
        /// Refused with NO_UNBOUND_YUANBAO when neither covers it.
        /// </summary>
        static void BuyUse(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            if (ch == null || ch.Hp <= 0 || r.U32() != World.SheetId(World.Settings.MedicineShortcut))
                return;
            int price = (int)ch.Info.GetValueOrDefault("RECOVER_MEDICINE_PRICE"), type = (int)FenteDex.T3MoneyType.BOUND_YUANBAO;
            if (Items.Money(ch, type) < price)
                type = (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO;
            int money = Items.Money(ch, type);
            if (money < price)
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
            else if (!Items.Give(c, World.SheetId(World.Settings.MedicineShortcut), 1))
                c.SendMsgKey("BAG_FULL");
            else
            {
                Items.SetMoney(c, type, money - price);
                Items.Use(c, Items.Bag(ch).Last().slot, 1);
            }
        }

        /// <summary>The rows of the exchange list (ExchangeSheetList): each pet item, its fragments and their counts.</summary>
        static System.Xml.Linq.XElement[] ExchangeRows()
        {
            return Items.Sheets().Where(e => (string)e.Attribute("class") == "ExchangeSheetList").SelectMany(e => e.Elements("Pets")).ToArray();
        }

        /// <summary>The fragments of each exchange row that the bag holds: s32 count, then u32 sheet and s32 count each.</summary>
        static void WriteDebris(GameConnection c, BitWriter w)
        {
            uint[] kinds = ExchangeRows().Select(e => World.SheetId((string)e.Attribute("Debris"))).Distinct().ToArray();
            w.S32(kinds.Length);
            foreach (uint kind in kinds)
            {
                w.U32(kind);
                w.S32(Items.Count(c.Character, kind));
            }
        }

        /// <summary>
        /// u32 pet item sheet: the exchange list's row of the item takes its fragments (DebrisCount
        /// of Debris) from the bag and gives the item; PET:EXCHANGE_SUCCESS then gives the fragments
        /// that the bag holds (WriteDebris) and the item. Nothing when the bag holds fewer or has no
        /// room.
        /// </summary>
        static void Exchange(GameConnection c, BitReader r)
        {
            uint item = r.U32();
            System.Xml.Linq.XElement row = ExchangeRows().FirstOrDefault(e => World.SheetId((string)e.Attribute("Item")) == item);
            uint debris = row == null ? 0 : World.SheetId((string)row.Attribute("Debris"));
            int count = row == null ? 0 : (int)row.Attribute("DebrisCount");
            if (row == null || !Items.HasRoom(c.Character) || !Items.TakeSheet(c, debris, count))
                return;
            Items.Give(c, item, 1);
            c.SendGeneric("PET:EXCHANGE_SUCCESS", w =>
            {
                WriteDebris(c, w);
                w.U32(item);
            });
        }

        /// <summary>The NPC shop's name and its goods: goods i at TRADING:SHOP0:i, goods id i + 1.</summary>
        static void SendNpcShop(GameConnection c)
        {
            Shelf shop = World.Settings.NpcShop;
            c.SendGeneric("BOTCHAT:SHOP_NAME", w => { w.U8(0); w.String(shop.Name); });
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)(shop.Goods.Length * 4));
                for (int i = 0; i < shop.Goods.Length; ++i)
                {
                    Goods g = shop.Goods[i];
                    foreach (var (leaf, value) in new[] { ("ITEMID", i + 1L), ("SHEET", World.SheetId(g.Sheet)), ("PRICETYPE", World.SheetId(g.PriceType)), ("PRICE", (long)g.Price) })
                    {
                        w.String("TRADING:SHOP0:" + i + ":" + leaf);
                        w.S64(value);
                    }
                }
            });
        }

        /// <summary>The mall's goods in order, over all shops and shelves; goods id = place + 1.</summary>
        static IEnumerable<Goods> MallGoods()
        {
            return World.Settings.Mall.SelectMany(shop => shop.Shelves).SelectMany(shelf => shelf.Goods);
        }

        static PBGoodsShopAll Mall()
        {
            PBGoodsShopAll all = new PBGoodsShopAll();
            uint id = 0;
            foreach (MallShop shop in World.Settings.Mall)
            {
                PBGoodsShopType type = new PBGoodsShopType { type_name = shop.Name };
                foreach (Shelf shelf in shop.Shelves)
                {
                    PBGoodsShelfTmpl tmpl = new PBGoodsShelfTmpl { shelf_name = shelf.Name };
                    tmpl.goods_list.AddRange(shelf.Goods.Select(g => new PBGoodsTmpl { goods_id = ++id, item_sheet_id = World.SheetId(g.Sheet), price_type = World.SheetId(g.PriceType), price = g.Price, pack_unit_num = 1, active = true }));
                    type.shelf_list.Add(tmpl);
                }
                all.shop_list.Add(type);
            }
            return all;
        }

        /// <summary>count of the goods, when the character has the money (or the honour, CHARACTER_INFO:PVP_HONOR) and a free bag slot.</summary>
        static void Buy(GameConnection c, Goods goods, uint count)
        {
            if (goods != null && count > 0 && goods.PriceType == Honour)
            {
                long honour = c.Character.Info.GetValueOrDefault("PVP_HONOR"), cost = (long)goods.Price * count;
                if (cost <= honour && Items.Give(c, World.SheetId(goods.Sheet), (int)count))
                    Gm.Set(c, ("PVP_HONOR", honour - cost));
                return;
            }
            if (goods == null || count == 0 || !sMoneyTypes.TryGetValue(goods.PriceType, out FenteDex.T3MoneyType type))
                return;
            int money = Items.Money(c.Character, (int)type);
            long price = (long)goods.Price * count;
            if (price > money)
                return;
            if (!Items.Give(c, World.SheetId(goods.Sheet), (int)count))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            Items.SetMoney(c, (int)type, money - (int)price);
        }
    }
}
