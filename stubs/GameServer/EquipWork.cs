// Stands in for the game's server (game server): equipment work on the character's items: strengthen (the soul balls of each equipment, from settings vitalize, paid in lingqi (the pets' store of it, USER:POINTS1) and money), compose of equipment and of items (the rows of the sheet ItemCombineListSheet2), baptize (the additional properties of each equipment, rolled from settings enchant) single baptize (some of them rolled anew against enchant stones) appraisal (the static properties of each equipment, rolled within the maxima of its sheet, MaxStaticProp) inherit (the strengthening passed on to another equipment, priced by the sheet LegacyCostSheet) and split (bag equipment broken into lingqi by its sheet and the config lingqi_back).
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    /// <summary>A soul ball: the value (%) it adds when full, what filling it costs and its success ratio (%).</summary>
    public class VitalizeBall
    {
        public int Value { get; set; }
        public int LingQi { get; set; }
        public int Money { get; set; }
        public int Ratio { get; set; }
    }

    /// <summary>An additional property that a baptize rolls: the battle property's index and the range of its value.</summary>
    public class EnchantProp
    {
        public int Index { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
    }

    /// <summary>What a work on an equipment costs: lingqi and unbound money.</summary>
    public class WorkCost
    {
        public int LingQi { get; set; }
        public int Money { get; set; }
    }

    /// <summary>What a baptize costs and the properties it rolls, each once.</summary>
    public class EnchantSetting : WorkCost
    {
        public EnchantProp[] Props { get; set; }
    }

    public static class EquipWork
    {
        /// <summary>The full soul balls of each equipment (the item itself is the key, wherever it lies).</summary>
        static readonly Dictionary<PBMsgInvSlot, int> sFullBalls = new Dictionary<PBMsgInvSlot, int>();
        /// <summary>The additional properties of each equipment (the item is the key) and the ones rolled by its last baptize.</summary>
        static readonly Dictionary<PBMsgInvSlot, List<PBMsgProp>> sProps = new Dictionary<PBMsgInvSlot, List<PBMsgProp>>(), sRolled = new Dictionary<PBMsgInvSlot, List<PBMsgProp>>();
        /// <summary>The static properties of each appraised equipment and the ones rolled by its last appraisal.</summary>
        static readonly Dictionary<PBMsgInvSlot, List<PBMsgProp>> sStatic = new Dictionary<PBMsgInvSlot, List<PBMsgProp>>(), sAppraised = new Dictionary<PBMsgInvSlot, List<PBMsgProp>>();
        static readonly System.Random sRandom = new System.Random();
        /// <summary>
        /// The answers' ret_code: done, or the cause of a refusal, which the windows show by that key
        /// of the client's string_cache_ex_cn.xml: no equipment there or none that fits the work, too
        /// little money, lingqi, materials or stones, too low a level.
        /// </summary>
        const int Done = 1, Unfit = 1100, NoMoney = 1101, NoLingQi = 1102, NoMaterial = 1103, NoStone = 1104, LowLevel = 1105;

        public static void Register()
        {
            GameConnection.OnGeneric("ITEM:VITA_INFO", (c, r) =>
            {
                int inv = r.S32(), slot = r.S32();
                PBMsgVitaInfo info = VitaInfo(c.Character, inv, slot);
                c.SendProto(EDalrotecMessageId.MSG_VitaInfo_Response, new PBMsgVitInfoResponse { ret_code = info == null ? Unfit : Done, vita_info = info });
            });
            GameConnection.OnGeneric("ITEM:VITALIZE", Vitalize);
            GameConnection.OnGeneric("ITEM:COMPOSE", Compose);
            GameConnection.OnGeneric("ITEM:COMPOSE_PROP", (c, r) => c.SendProto(EDalrotecMessageId.MSG_MatComb_Response, new PBMsgMatComResponse { ret_code = Combine(c, r.S32(), r.S32()) }));
            GameConnection.OnGeneric("ITEM:ENCHANT_INFO", (c, r) =>
            {
                PBMsgEchInfo info = EchInfo(c.Character, r.S32(), r.S32());
                c.SendProto(EDalrotecMessageId.MSG_EchInfo_Response, new PBMsgEchInfoResponse { ret_code = info == null ? Unfit : Done, ech_info = info });
            });
            GameConnection.OnGeneric("ITEM:ENCHANT", Enchant);
            GameConnection.OnGeneric("ITEM:SINGLE_ENCHANT", EnchantOne);
            GameConnection.OnGeneric("ITEM:EVA_INFO", (c, r) =>
            {
                PBMsgEvaInfo info = EvaInfo(c.Character, r.S32(), r.S32());
                c.SendProto(EDalrotecMessageId.MSG_EvaInfo_Response, new PBMsgEvaInfoResponse { ret_code = info == null ? Unfit : Done, eva_info = info });
            });
            GameConnection.OnGeneric("ITEM:EVALUATE", Evaluate);
            GameConnection.OnGeneric("ITEM:LEGACY", Legacy);
            GameConnection.OnGeneric("ITEM:DISINTEGRATE", Disintegrate);
        }

        /// <summary>The equipment at (inventory, slot) of the bag or the worn items; null when there is none.</summary>
        internal static PBMsgInvSlot Equipment(Character ch, int inv, int slot)
        {
            PBMsgInvSlot item = Items.Inventory(ch, inv)?.FirstOrDefault(s => s.slot == slot);
            return item != null && Items.EquipSlot(item) >= 0 ? item : null;
        }

        /// <summary>
        /// The item's soul balls: the full ones (state Full), then the one to fill (Normal) with its
        /// costs, then the locked ones (NoCanVitalize).
        /// </summary>
        static PBMsgVitaInfo VitaInfo(Character ch, int inv, int slot)
        {
            PBMsgInvSlot item = Equipment(ch, inv, slot);
            if (item == null)
                return null;
            int full = sFullBalls.GetValueOrDefault(item);
            PBMsgVitaInfo info = new PBMsgVitaInfo { item_slot = new PBMsgSlot { inv_type = inv, slot = slot } };
            VitalizeBall[] balls = World.Settings.Vitalize;
            for (int i = 0; i < balls.Length; ++i)
            {
                TItemSoulState state = i < full ? TItemSoulState.Full : i == full ? TItemSoulState.Normal : TItemSoulState.NoCanVitalize;
                info.ball_info.Add(new PBMsgVitBall { slot = i, state = (int)state, value = balls[i].Value, cost_lq = balls[i].LingQi, cost_my = balls[i].Money, sus_ration = balls[i].Ratio });
            }
            info.score = balls.Take(full).Sum(b => b.Value);
            return info;
        }

        /// <summary>
        /// s32 inventory, s32 slot, s32 ball: when the character has the lingqi and money of the ball to
        /// fill (the first that is not full), they are paid and the ball is filled by its success
        /// ratio; the balls go back.
        /// </summary>
        static void Vitalize(GameConnection c, BitReader r)
        {
            int inv = r.S32(), slot = r.S32(), ball = r.S32();
            Character ch = c.Character;
            PBMsgInvSlot item = Equipment(ch, inv, slot);
            VitalizeBall[] balls = World.Settings.Vitalize;
            int full = item == null ? -1 : sFullBalls.GetValueOrDefault(item);
            int money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            int code = item == null || ball != full || ball >= balls.Length ? Unfit : Pets.LingQi(ch) < balls[ball].LingQi ? NoLingQi : money < balls[ball].Money ? NoMoney : Done;
            if (code != Done)
            {
                c.SendProto(EDalrotecMessageId.MSG_Vita_Response, new PBMsgVitResponse { ret_code = code, vit_slot = ball });
                return;
            }
            Pets.SpendLingQi(c, balls[ball].LingQi);
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - balls[ball].Money);
            bool hit = sRandom.Next(100) < balls[ball].Ratio;
            if (hit)
            {
                sFullBalls[item] = full + 1;
                item.enchant_lv = full + 1;
                item.prop_up_total = balls.Take(full + 1).Sum(b => b.Value);
                item.bat_score = Attributes.ItemScore(item);
                c.SendProto(EDalrotecMessageId.MSG_Slot_Inform, new PBMsgSlotInform { inv_type = inv, slot_info = item });
                Attributes.Update(c);
            }
            c.SendProto(EDalrotecMessageId.MSG_Vita_Response, new PBMsgVitResponse { ret_code = Done, vit_slot = ball, ration_hit = hit ? 1 : 0, vita_info = VitaInfo(ch, inv, slot) });
        }

        /// <summary>The equipment's properties, the ones rolled, their scores (sums of the values) and what a baptize costs; null when there is no equipment there.</summary>
        static PBMsgEchInfo EchInfo(Character ch, int inv, int slot)
        {
            PBMsgInvSlot item = Equipment(ch, inv, slot);
            if (item == null)
                return null;
            WorkCost enchant = World.Settings.Enchant;
            PBMsgEchInfo info = new PBMsgEchInfo { item_slot = new PBMsgSlot { inv_type = inv, slot = slot }, cost_lq = enchant.LingQi, cost_my = enchant.Money };
            (info.score_cur, info.score_ech) = Fill(item, sProps, sRolled, info.pro_cur, info.pro_ech);
            return info;
        }

        /// <summary>The item's properties and the ones rolled, copied into cur and next; their scores, the sums of their values.</summary>
        static (int, int) Fill(PBMsgInvSlot item, Dictionary<PBMsgInvSlot, List<PBMsgProp>> props, Dictionary<PBMsgInvSlot, List<PBMsgProp>> rolled,
            List<PBMsgProp> cur, List<PBMsgProp> next)
        {
            cur.AddRange(props.GetValueOrDefault(item) ?? new List<PBMsgProp>());
            next.AddRange(rolled.GetValueOrDefault(item) ?? new List<PBMsgProp>());
            return (cur.Sum(p => p.value), next.Sum(p => p.value));
        }

        /// <summary>
        /// s32 inventory, s32 slot, s32 operation: 1 rolls the properties of settings enchant anew when
        /// the character pays its lingqi and money; 2 puts the rolled ones in place of the item's own.
        /// MSG_Enchant_Response gives the item's state afterwards, refused for no item, too little
        /// lingqi or money, or nothing rolled to put in place.
        /// </summary>
        static void Enchant(GameConnection c, BitReader r)
        {
            int inv = r.S32(), slot = r.S32(), op = r.S32();
            int code = RollOrPut(c, Equipment(c.Character, inv, slot), op, World.Settings.Enchant, sProps, sRolled, item => World.Settings.Enchant.Props.Select(Roll).ToList());
            c.SendProto(EDalrotecMessageId.MSG_Enchant_Response, new PBMsgEchResponse { ret_code = code, oper = op, ech_info = code == Done ? EchInfo(c.Character, inv, slot) : null });
        }

        /// <summary>
        /// Operation 1 pays the cost (lingqi, unbound money) and keeps what roll gives as the item's
        /// rolled properties; 2 puts the rolled ones in place of its own (the item's score and the
        /// attributes go anew). Done, or the cause of doing nothing: no item or nothing rolled, too
        /// little lingqi or money.
        /// </summary>
        static int RollOrPut(GameConnection c, PBMsgInvSlot item, int op, WorkCost cost, Dictionary<PBMsgInvSlot, List<PBMsgProp>> props,
            Dictionary<PBMsgInvSlot, List<PBMsgProp>> rolled, System.Func<PBMsgInvSlot, List<PBMsgProp>> roll)
        {
            int money = Items.Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            int code = item == null || (op != 1 && !(op == 2 && rolled.ContainsKey(item))) ? Unfit
                : op == 1 && Pets.LingQi(c.Character) < cost.LingQi ? NoLingQi : op == 1 && money < cost.Money ? NoMoney : Done;
            if (code == Done && op == 1)
            {
                Pets.SpendLingQi(c, cost.LingQi);
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - cost.Money);
                rolled[item] = roll(item);
            }
            else if (code == Done)
            {
                props[item] = rolled[item];
                rolled.Remove(item);
                item.bat_score = Attributes.ItemScore(item);
                Attributes.Update(c);
            }
            return code;
        }

        /// <summary>
        /// s32 inventory, s32 slot, s32 stone (1 the lock stone s_xl_201, 2 the unlock stone s_xl_101):
        /// the lock stone rolls the equipment's leading properties anew, as many as its quality locks
        /// (Common.ItemCommonConf.GetAddPrpLockCount), the unlock stone the ones after them; the others
        /// stay as they are among the ones rolled, which ITEM:ENCHANT 2 puts in place. It takes the
        /// stones that the equipment's sheet asks (LockCostCount, UnLockCostCount) and the baptize's
        /// money; refused when there are fewer or no property to roll (MSG_EchOne_Response).
        /// </summary>
        static void EnchantOne(GameConnection c, BitReader r)
        {
            int inv = r.S32(), slot = r.S32(), op = r.S32();
            Character ch = c.Character;
            PBMsgInvSlot item = Equipment(ch, inv, slot);
            System.Xml.Linq.XElement sheet = item == null ? null : Pets.SheetById(item.sheet_id);
            List<PBMsgProp> props = item == null ? null : sProps.GetValueOrDefault(item);
            int locked = sheet == null ? 0 : Common.ItemCommonConf.GetAddPrpLockCount(System.Enum.Parse<Common.TItemClass>((string)sheet.Attribute("ItemClass")));
            uint stone = World.SheetId(op == 1 ? "s_xl_201.sitem" : "s_xl_101.sitem");
            int stones = sheet == null ? 0 : (int?)sheet.Attribute(op == 1 ? "LockCostCount" : "UnLockCostCount") ?? 0;
            int money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY), cost = World.Settings.Enchant.Money;
            bool Rolls(int i) => op == 1 ? i < locked : i >= locked;
            int code = props == null || (op != 1 && op != 2) || !Enumerable.Range(0, props.Count).Any(Rolls) ? Unfit
                : Items.Count(ch, stone) < stones ? NoStone : money < cost ? NoMoney : Done;
            if (code == Done)
            {
                Items.TakeSheet(c, stone, stones);
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - cost);
                sRolled[item] = props.Select((p, i) => Rolls(i) ? Roll(World.Settings.Enchant.Props.FirstOrDefault(e => (ulong)e.Index == p.prop_id)) ?? p : p).ToList();
            }
            c.SendProto(EDalrotecMessageId.MSG_EchOne_Response, new PBMsgEchOneResponse { ret_code = code, ech_info = code == Done ? EchInfo(ch, inv, slot) : null });
        }

        /// <summary>The equipment's static properties, the ones rolled, their scores (sums of the values) and what an appraisal costs; null when there is no equipment there.</summary>
        static PBMsgEvaInfo EvaInfo(Character ch, int inv, int slot)
        {
            PBMsgInvSlot item = Equipment(ch, inv, slot);
            if (item == null)
                return null;
            PBMsgEvaInfo info = new PBMsgEvaInfo { item_slot = new PBMsgSlot { inv_type = inv, slot = slot }, cost_lq = World.Settings.Evaluate.LingQi, cost_my = World.Settings.Evaluate.Money };
            (info.score_cur, info.score_ech) = Fill(item, sStatic, sAppraised, info.pro_cur, info.pro_ech);
            return info;
        }

        /// <summary>
        /// s32 inventory, s32 slot, s32 operation: 1 rolls the static properties of the equipment's
        /// sheet (MaxStaticProp: an attack from half its Modifier up to it, its maximum from there up
        /// to mMaxValue; the others up to mMaxValue) when the character pays the appraisal; 2 puts the
        /// rolled ones in place. MSG_Evaluate_Response gives the item's state, refused for too little
        /// lingqi or money or nothing rolled to put in place.
        /// </summary>
        static void Evaluate(GameConnection c, BitReader r)
        {
            int inv = r.S32(), slot = r.S32(), op = r.S32();
            int code = RollOrPut(c, Equipment(c.Character, inv, slot), op, World.Settings.Evaluate, sStatic, sAppraised, item =>
                Pets.SheetById(item.sheet_id).Elements("MaxStaticProp").Select(e =>
                {
                    int index = (int)e.Attribute("TypeIndex"), max = (int)e.Attribute("mMaxValue"), modifier = (int?)e.Element("mModifierValue")?.Attribute("Modifier") ?? max;
                    int value = index == 1 || index == 2 ? sRandom.Next(modifier / 2, modifier + 1) : sRandom.Next(1, max + 1);
                    return new PBMsgProp { prop_id = (ulong)index, value = value, max_value = index == 1 || index == 2 ? sRandom.Next(value, max + 1) : max, is_fixed = 1 };
                }).ToList());
            c.SendProto(EDalrotecMessageId.MSG_Evaluate_Response, new PBMsgEvaResponse { ret_code = code, oper = op, eva_info = EvaInfo(c.Character, inv, slot) });
        }

        /// <summary>The item at a place with its static and additional properties (its score with it).</summary>
        internal static PBMsgItem Describe(int inv, PBMsgInvSlot item)
        {
            item.bat_score = Attributes.ItemScore(item);
            PBMsgItem described = new PBMsgItem { inv_id = (uint)inv, slot_info = item };
            described.stat_prop.AddRange(sStatic.GetValueOrDefault(item) ?? new List<PBMsgProp>());
            described.add_prop.AddRange(sProps.GetValueOrDefault(item) ?? new List<PBMsgProp>());
            return described;
        }

        /// <summary>The equipment's static properties: the appraised ones, else its sheet's (MaxStaticProp, from its Modifier to mMaxValue).</summary>
        internal static IEnumerable<PBMsgProp> StaticProps(PBMsgInvSlot item)
        {
            return sStatic.GetValueOrDefault(item) ?? Pets.SheetById(item.sheet_id)?.Elements("MaxStaticProp").Select(e => new PBMsgProp
            {
                prop_id = (ulong)(int)e.Attribute("TypeIndex"),
                value = (int?)e.Element("mModifierValue")?.Attribute("Modifier") ?? 0,
                max_value = (int)e.Attribute("mMaxValue"),
                is_fixed = 1,
            }) ?? Enumerable.Empty<PBMsgProp>();
        }

        /// <summary>The equipment's additional properties (put in place by baptizes).</summary>
        internal static IEnumerable<PBMsgProp> AddProps(PBMsgInvSlot item)
        {
            return sProps.GetValueOrDefault(item) ?? new List<PBMsgProp>();
        }

        /// <summary>
        /// u32 count, then the old and the new equipment's places: the old one's strengthening (its
        /// level, full soul balls and what they add) passes to the new one, of the same type, no
        /// lower quality or level and a lower strengthening, for the product of LegacyCostSheet's
        /// factors of the old one's type, the new one's quality and the old one's level in unbound
        /// money; the old one is left unstrengthened. MSG_Legacy_Response gives both, refused when
        /// one of those does not hold.
        /// </summary>
        static void Legacy(GameConnection c, BitReader r)
        {
            uint count = r.U32();
            var places = Enumerable.Range(0, (int)count).Select(i => (Inv: r.S32(), Slot: r.S32())).ToArray();
            Character ch = c.Character;
            PBMsgInvSlot old = count == 2 ? Equipment(ch, places[0].Inv, places[0].Slot) : null, heir = count == 2 ? Equipment(ch, places[1].Inv, places[1].Slot) : null;
            System.Xml.Linq.XElement oldSheet = old == null ? null : Pets.SheetById(old.sheet_id), newSheet = heir == null ? null : Pets.SheetById(heir.sheet_id);
            System.Xml.Linq.XElement costs = Pets.Sheet("legacy.legacy_cost");
            int Factor(string list, int index) => ((string)costs.Attribute(list)).Split(',').Select(int.Parse).ElementAtOrDefault(index);
            int Class(System.Xml.Linq.XElement sheet) => (int)System.Enum.Parse<Common.TItemClass>((string)sheet.Attribute("ItemClass"));
            bool fits = old != null && heir != null && old != heir && old.enchant_lv > 0 && heir.enchant_lv < old.enchant_lv
                && (string)oldSheet.Attribute("m_ItemType") == (string)newSheet.Attribute("m_ItemType") && Class(newSheet) >= Class(oldSheet);
            bool level = fits && ((int?)newSheet.Attribute("userMinLevel") ?? 0) >= ((int?)oldSheet.Attribute("userMinLevel") ?? 0);
            int price = !level ? 0 : Factor("TypeFactors", (int)System.Enum.Parse<Common.TItemType>((string)oldSheet.Attribute("m_ItemType"))) * Factor("ClassFactors", Class(newSheet)) * Factor("SoulFactors", old.enchant_lv);
            int money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            int code = !fits ? Unfit : !level ? LowLevel : money < price ? NoMoney : Done;
            bool done = code == Done;
            if (done)
            {
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - price);
                sFullBalls[heir] = sFullBalls.GetValueOrDefault(old);
                sFullBalls.Remove(old);
                (heir.enchant_lv, heir.prop_up_total, old.enchant_lv, old.prop_up_total) = (old.enchant_lv, old.prop_up_total, 0, 0);
                (old.bat_score, heir.bat_score) = (Attributes.ItemScore(old), Attributes.ItemScore(heir));
                c.SendProto(EDalrotecMessageId.MSG_Slot_Inform, new PBMsgSlotInform { inv_type = places[0].Inv, slot_info = old });
                c.SendProto(EDalrotecMessageId.MSG_Slot_Inform, new PBMsgSlotInform { inv_type = places[1].Inv, slot_info = heir });
                Attributes.Update(c);
            }
            c.SendProto(EDalrotecMessageId.MSG_Legacy_Response, new PBMsgLegacyResponse
            {
                ret_code = code,
                old_item = done ? Describe(places[0].Inv, old) : null,
                new_item = done ? Describe(places[1].Inv, heir) : null,
            });
        }

        /// <summary>
        /// u32 count, then bag places: the equipment there is broken up when the character pays the
        /// sum of their sheets' DisintegrateCost (unbound money); it gives their DisintegrateZQ and the
        /// lingqi that the config lingqi_back returns for their strengthening level.
        /// MSG_ItemDis_Response says whether, with the lingqi gained and each slot.
        /// </summary>
        static void Disintegrate(GameConnection c, BitReader r)
        {
            uint count = r.U32();
            var places = Enumerable.Range(0, (int)count).Select(i => (Inv: r.S32(), Slot: r.S32())).ToArray();
            Character ch = c.Character;
            PBMsgInvSlot[] items = places.Select(p => p.Inv == (int)INVENTORY.TInventory.enBag ? Equipment(ch, p.Inv, p.Slot) : null).ToArray();
            System.Xml.Linq.XElement[] sheets = items.Select(item => item == null ? null : Pets.SheetById(item.sheet_id)).ToArray();
            System.Xml.Linq.XElement backs = System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(World.DataDir, "config.ab", "data", "lingqi_back.xml")).Root;
            int cost = sheets.Sum(e => (int?)e?.Attribute("DisintegrateCost") ?? 0), money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            int gain = items.Zip(sheets, (item, e) => item == null ? 0 : ((int?)e.Attribute("DisintegrateZQ") ?? 0)
                + ((int?)backs.Elements("LQBack").FirstOrDefault(b => (string)b.Attribute("level") == item.enchant_lv.ToString())?.Attribute("lingqi") ?? 0)).Sum();
            int code = count == 0 || items.Any(item => item == null) ? Unfit : money < cost ? NoMoney : Done;
            bool done = code == Done;
            PBMsgItemDisResponse answer = new PBMsgItemDisResponse { ret_code = code, gain_lq = done ? gain : 0 };
            if (done)
            {
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - cost);
                foreach (PBMsgInvSlot item in items)
                {
                    Items.Consume(c, item.slot, item.quantity);
                    answer.ret_list.Add(new PBMsgItemDisRet { slot = item.slot });
                }
                Pets.SpendLingQi(c, -gain);
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemDis_Response, answer);
        }

        /// <summary>A value of the property drawn from its range; null for none.</summary>
        static PBMsgProp Roll(EnchantProp p)
        {
            return p == null ? null : new PBMsgProp { prop_id = (ulong)p.Index, value = sRandom.Next(p.Min, p.Max + 1), max_value = p.Max, is_fixed = 1 };
        }

        /// <summary>
        /// u32 count, then the design's and the inherited item's places: the design is combined
        /// (Combine); MSG_Combine_Response says whether.
        /// </summary>
        static void Compose(GameConnection c, BitReader r)
        {
            uint count = r.U32();
            int inv = r.S32(), slot = r.S32();
            for (uint i = 1; i < count; ++i)
            {
                r.S32();
                r.S32();
            }
            c.SendProto(EDalrotecMessageId.MSG_Combine_Response, new PBMsgCombineResponse { ret_code = Combine(c, inv, slot) });
        }

        /// <summary>
        /// The combine row of the bag's design (at inv, slot) makes its target when the bag holds the
        /// row's materials and the character its cost (unbound money), which are taken with the
        /// design; done, or the cause of taking nothing: no design, too few materials, too little money.
        /// </summary>
        static int Combine(GameConnection c, int inv, int slot)
        {
            Character ch = c.Character;
            PBMsgInvSlot design = inv == (int)INVENTORY.TInventory.enBag ? Items.Bag(ch).FirstOrDefault(s => s.slot == slot) : null;
            string name = design == null ? null : Items.SheetName(design.sheet_id);
            System.Xml.Linq.XElement row = name == null ? null : Items.Sheets().Where(e => (string)e.Attribute("class") == "ItemCombineListSheet2")
                .SelectMany(e => e.Elements("Combines")).FirstOrDefault(e => (string)e.Attribute("Designer") == name);
            int money = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY), cost = row == null ? 0 : (int)row.Attribute("Cost");
            var materials = row == null ? null : row.Elements("MaterialInfoList").Select(m => (Sheet: World.SheetId((string)m.Attribute("Material")), Count: (int)m.Attribute("Count"))).ToList();
            int code = row == null ? Unfit : materials.Any(m => Items.Count(ch, m.Sheet) < m.Count) ? NoMaterial : money < cost ? NoMoney : Done;
            if (code == Done)
            {
                Items.TakeSheet(c, design.sheet_id, 1);
                foreach (var m in materials)
                    Items.TakeSheet(c, m.Sheet, m.Count);
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money - cost);
                Items.Give(c, World.SheetId((string)row.Attribute("Target")), 1);
            }
            return code;
        }

        /// <summary>GM "addLingQi count": count added to the character's lingqi.</summary>
        internal static bool AddLingQi(GameConnection c, string args)
        {
            if (!int.TryParse(args, out int count) || count <= 0)
                return false;
            Pets.SpendLingQi(c, -count);
            return true;
        }
    }
}
