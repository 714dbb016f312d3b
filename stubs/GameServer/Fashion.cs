// Stands in for the game's server (game server): fashion shown or hidden (the flag asked is the flag set), fashion advance (a fashion and a second of its kind become its FashionAdvanceSheet, for the sheet's materials, money and lingqi, plus the legacy cost of settings fashionLegacyCosts) and transform (a fashion takes the look of its series place in another fashion's series, for the price of settings fashionTransPrices, sent at scene ready).
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Fashion
    {
        const int BagInv = (int)INVENTORY.TInventory.enBag;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SendTransPrices);
            GameConnection.OnGeneric("FASHION:CLIENT_COMBINE_COST", (c, r) => CombineCost(c, r.S32()));
            GameConnection.OnGeneric("FASHION:SEND_ADVANCE", Advance);
            GameConnection.OnGeneric("FASHION:FASHION_TRANS", Trans);
            GameConnection.OnGeneric("HIDEORSHOW:CLIENT_HIDE_SHOW", (c, r) => { uint flag = r.U32(); c.SendGeneric("HIDEORSHOW:SERVER_RECEIEVE_FLAG", w => w.U32(flag)); });
        }

        /// <summary>The bag item at slot and its sheet, when it is a fashion.</summary>
        static (PBMsgInvSlot Item, XElement Sheet) At(Character ch, int slot)
        {
            PBMsgInvSlot item = Items.Bag(ch).FirstOrDefault(s => s.slot == slot);
            XElement sheet = item == null ? null : Pets.SheetById(item.sheet_id);
            return ((string)sheet?.Attribute("m_ItemType"))?.StartsWith("Fashion_") == true ? (item, sheet) : (null, null);
        }

        /// <summary>What carrying a fashion's properties over costs, by its FashionQuality (settings fashionLegacyCosts).</summary>
        static int LegacyCost(XElement sheet)
        {
            int[] costs = World.Settings.FashionLegacyCosts;
            int quality = Pets.Int(sheet, "FashionQuality");
            return quality < costs.Length ? costs[quality] : 0;
        }

        /// <summary>The item at slot takes the sheet of that name (sent as the slot's new state).</summary>
        static void Become(GameConnection c, PBMsgInvSlot item, string sheet)
        {
            item.sheet_id = World.SheetId(sheet);
            c.SendProto(EDalrotecMessageId.MSG_ItemAdd_Response, new PBMsgItemAddInform { inv_type = BagInv, item_list = { item } });
        }

        /// <summary>s32 main slot (s32 vice slot unread): the legacy cost of the main fashion (SERVER_COMBINE_COST).</summary>
        static void CombineCost(GameConnection c, int main)
        {
            XElement sheet = At(c.Character, main).Sheet;
            if (sheet != null)
                c.SendGeneric("FASHION:SERVER_COMBINE_COST", w => w.S32(LegacyCost(sheet)));
        }

        /// <summary>
        /// s32 main slot, s32 vice slot: the main fashion becomes its FashionAdvanceSheet; the vice,
        /// another of the same sheet, is used up with the sheet's FashionComsume materials 1 and 2
        /// (material 0, that sheet, counts main and vice), FashionComsumeMoney plus the legacy cost
        /// and FashionComsumeLingQi. Refused without an advance, for a vice that is the main or
        /// another sheet, or short of any.
        /// </summary>
        static void Advance(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            var (main, sheet) = At(ch, r.S32());
            var (vice, viceSheet) = At(ch, r.S32());
            if (main == null)
                return;
            var materials = sheet.Elements("FashionComsume").Select(e => ((string)e.Attribute("Sheet"), Pets.Int(e, "Number"))).ToList();
            int money = Pets.Int(sheet, "FashionComsumeMoney") + LegacyCost(sheet), lingQi = Pets.Int(sheet, "FashionComsumeLingQi");
            string advance = (string)sheet.Attribute("FashionAdvanceSheet");
            string refusal = Pets.Sheet(advance) == null ? "MAX_QUALITY_FASHION" : vice == null ? "NO_FASHION" : vice == main ? "SAME_FASHION"
                : viceSheet != sheet ? "NOT_SAME_SHEET_FASHION" : materials.Count < 3 || Pets.Count(ch, materials[0].Item1) < materials[0].Item2 ? "NO_FASHION"
                : Pets.Count(ch, materials[1].Item1) < materials[1].Item2 ? "MATERIAL_ONE_NOT_ENOUGH"
                : Pets.Count(ch, materials[2].Item1) < materials[2].Item2 ? "MATERIAL_TWO_NOT_ENOUGH"
                : money > Pets.UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH" : lingQi > Pets.LingQi(ch) ? "TRADE_NOT_ENOUGH_MONEY" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = BagInv, item_list = { Items.Take(ch, vice.slot, 1) } });
            Pets.TakeItem(c, materials[1].Item1, materials[1].Item2);
            Pets.TakeItem(c, materials[2].Item1, materials[2].Item2);
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, Pets.UnboundMoney(ch) - money);
            Pets.SpendLingQi(c, lingQi);
            Become(c, main, advance);
            c.SendGeneric("FASHION:RECEIVE_ADVANCE", null);
        }

        /// <summary>Each series place's price of a transform (settings fashionTransPrices), FASHION:TRANS_PRICE.</summary>
        static void SendTransPrices(GameConnection c, MemoryStream pb)
        {
            int[] prices = World.Settings.FashionTransPrices;
            c.SendGeneric("FASHION:TRANS_PRICE", w =>
            {
                w.S32(prices.Length);
                for (int i = 0; i < prices.Length; ++i)
                {
                    w.S32(i);
                    w.S32(prices[i]);
                }
            });
        }

        /// <summary>
        /// u32 main slot, u32 vice slot: the main fashion becomes the vice's mSeriesItems at the
        /// main's SeriseSlot, for that place's price; the vice (the first of its own series, of the
        /// main's type) is used up. Refused for other fashions or short of money.
        /// </summary>
        static void Trans(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            var (main, sheet) = At(ch, (int)r.U32());
            var (vice, viceSheet) = At(ch, (int)r.U32());
            string[] series = ((string)viceSheet?.Attribute("mSeriesItems"))?.Split(',') ?? new string[0];
            int place = Pets.Int(sheet, "SeriseSlot");
            int[] prices = World.Settings.FashionTransPrices;
            int price = place < prices.Length ? prices[place] : 0;
            if (main == null || vice == null || main == vice || series.Length <= place || series[0] != (string)viceSheet.Attribute("name")
                || (string)sheet.Attribute("m_ItemType") != (string)viceSheet.Attribute("m_ItemType") || price == 0)
            {
                c.SendMsgKey("NO_FASHION");
                return;
            }
            if (price > Pets.UnboundMoney(ch))
            {
                c.SendMsgKey("GEM_MONEYNOTENOUGH");
                return;
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = BagInv, item_list = { Items.Take(ch, vice.slot, 1) } });
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, Pets.UnboundMoney(ch) - price);
            Become(c, main, series[place]);
            c.SendGeneric("FASHION:FASHION_TRANS_SUCCESS", w => w.S32(price));
        }
    }
}
