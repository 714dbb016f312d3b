// Stands in for the game's server (game server): the golden bags of a character's bag (the client's common logic config names the item and the unbound yuanbao of a paid opening), opened a few times a day (the VIP limit table's GoldenBagFreeTimes free, up to GoldenBagTotalTimes); each opening uses up one bag and gives the loot of settings "goldenBagLoot".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class GoldenBag
    {
        /// <summary>The free and total openings a day at each VIP level (the table's rows in order).</summary>
        static readonly List<(int Free, int Total)> sLimits = new List<(int, int)>();
        /// <summary>Each character's openings on a day.</summary>
        static readonly Dictionary<uint, (int Day, int Times)> sUsed = new Dictionary<uint, (int, int)>();
        const int GoldenBagLogic = 1;
        static string sSheet;
        static int sPrice;

        public static void Register()
        {
            XElement table = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet").First(e => (string)e.Attribute("class") == "VipLimitTableSheet");
            foreach (XElement row in table.Elements("Table"))
                sLimits.Add(((int?)row.Attribute("GoldenBagFreeTimes") ?? 0, (int?)row.Attribute("GoldenBagTotalTimes") ?? 0));
            JsonElement config = JsonDocument.Parse(File.ReadAllText(Path.Combine(World.DataDir, "config.ab", "data", "common_logic.json"))).RootElement;
            sSheet = config.GetProperty("GoldenBagItemSheetID").GetString();
            sPrice = config.GetProperty("GoldenBagRequireItemCount").GetInt32();
            GameConnection.OnProto(EDalrotecMessageId.MSG_GoldenBagTimes_Request, (c, pb) => { if (c.Character != null) c.SendProto(EDalrotecMessageId.MSG_GoldenBagTimes_Response, new PBMsgGoldenBagTimesResponse { times = (uint)Used(c.Character) }); });
            GameConnection.OnProto(EDalrotecMessageId.MSG_ItemUse_Special_Request, Open);
        }

        static int Used(Character ch)
        {
            return sUsed.TryGetValue(ch.Id, out var used) && used.Day == Calendar.Today ? used.Times : 0;
        }

        /// <summary>
        /// The golden bag at the request's bag slot: refused when it is none, the day's openings are
        /// used up (GOLDEN_BAG_UPPER_LIMIT) or a paid one finds too little unbound yuanbao
        /// (NO_UNBOUND_YUANBAO); else the bag is used up and its loot and the day's openings go back.
        /// </summary>
        static void Open(GameConnection c, MemoryStream pb)
        {
            PBMsgItemUseSpecialRequest request = ProtoBuf.Serializer.Deserialize<PBMsgItemUseSpecialRequest>(pb);
            if (c.Character == null || request.logic_code != GoldenBagLogic)
                return;
            uint bag = World.SheetId(sSheet);
            if (Items.Bag(c.Character).FirstOrDefault(s => s.slot == request.slot)?.sheet_id != bag)
            {
                c.SendMsgKey("GOLDEN_BAG_NOITEM");
                return;
            }
            int level = (int)c.Character.Info.GetValueOrDefault("VIP_LEVEL"), used = Used(c.Character);
            (int Free, int Total) limit = level < sLimits.Count ? sLimits[level] : (0, 0);
            int price = sPrice, yuanbao = Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO);
            if (used >= limit.Total)
            {
                c.SendMsgKey("GOLDEN_BAG_UPPER_LIMIT");
                return;
            }
            if (used >= limit.Free && yuanbao < price)
            {
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
                return;
            }
            if (used >= limit.Free)
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO, yuanbao - price);
            Items.Consume(c, request.slot, 1);
            sUsed[c.Character.Id] = (Calendar.Today, used + 1);
            PBMsgGoldenBagUseResponse answer = new PBMsgGoldenBagUseResponse { result = true, times = (uint)(used + 1) };
            foreach (RewardInfo loot in World.Settings.GoldenBagLoot)
            {
                Rewards.Give(c, loot.Sheet, loot.Quantity);
                answer.item_list.Add(new PBMsgItemQuantity { sheet_id = World.SheetId(loot.Sheet), count = loot.Quantity });
            }
            c.SendProto(EDalrotecMessageId.MSG_GoldenBagUse_Response, answer);
        }
    }
}
