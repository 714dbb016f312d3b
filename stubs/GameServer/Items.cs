// Stands in for the game's server (game server): keeps each character's bag, equipment (first filled from settings startingItems) and money; answers item info, use (a medicine heals), sell, equip and unequip.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Items
    {
        /// <summary>Bag slots of each character (by id).</summary>
        static readonly Dictionary<uint, List<PBMsgInvSlot>> sBags = new Dictionary<uint, List<PBMsgInvSlot>>();
        /// <summary>Worn items of each character (by id), slot = SLOTTYPE.TSlotEquipment.</summary>
        static readonly Dictionary<uint, List<PBMsgInvSlot>> sEquips = new Dictionary<uint, List<PBMsgInvSlot>>();
        /// <summary>The money (unbound, yuanbao...) of each character, by (id, T3MoneyType).</summary>
        static readonly Dictionary<(uint, int), int> sPurses = new Dictionary<(uint, int), int>();
        const int BagInv = (int)INVENTORY.TInventory.enBag, EquipInv = (int)INVENTORY.TInventory.enEquipment;

        public static void Register()
        {
            GameConnection.OnGeneric("ITEM:ITEM_INFO", ItemInfo);
            GameConnection.OnGeneric("ITEM:USE", (c, r) => Use(c, r.S32(), r.S32()));
            GameConnection.OnGeneric("ITEM:SELL", Sell);
            GameConnection.OnGeneric("ITEM:EQUIP", Equip);
            GameConnection.OnGeneric("ITEM:UNEQUIP", Unequip);
        }

        /// <summary>The character's money of a type (T3MoneyType).</summary>
        internal static int Money(Character ch, int type)
        {
            return sPurses.GetValueOrDefault((ch.Id, type));
        }

        /// <summary>Sets the character's money of a type and sends it.</summary>
        internal static void SetMoney(GameConnection c, int type, int count)
        {
            sPurses[(c.Character.Id, type)] = count;
            c.SendProto(EDalrotecMessageId.MSG_Money_Inform, new PBMsgMoneyInform { money_list = { new PBMoneyInfo { money_type = type, count = count } } });
        }

        /// <summary>The cause (op_type) of items given: the client's AddItemTips config names how it tells the user.</summary>
        public const int GivenOp = 1;

        /// <summary>count of an item into the first free bag slot (sent, op the client's item notice of it), a time-limited one (its sheet's Limit, in seconds) lasting that long from now; false when the bag is full.</summary>
        internal static bool Give(GameConnection c, uint sheet, int count, int op = GivenOp)
        {
            List<PBMsgInvSlot> bag = Bag(c.Character);
            int free = Enumerable.Range(0, c.Character.BagOpen).Where(s => bag.All(i => i.slot != s)).DefaultIfEmpty(-1).First();
            if (free < 0)
                return false;
            uint limit = (uint?)Pets.SheetById(sheet)?.Attribute("Limit") ?? 0;
            PBMsgInvSlot item = NewSlot(free, sheet, count, false);
            item.expired_time = limit == 0 ? 0 : (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + limit;
            bag.Add(item);
            c.SendProto(EDalrotecMessageId.MSG_ItemAdd_Response, new PBMsgItemAddInform { inv_type = BagInv, op_type = op, item_list = { item }, delta_list = { new PBMsgItemQuantity { sheet_id = sheet, count = count } } });
            return true;
        }

        static XElement[] sSheets;

        /// <summary>The rows of sheet.xml.</summary>
        internal static XElement[] Sheets()
        {
            return sSheets ??= XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet").ToArray();
        }

        /// <summary>The sheet name of an id of sheet_index.txt, null when there is none.</summary>
        internal static string SheetName(uint id)
        {
            return id == 0 ? null : Sheets().Select(e => (string)e.Attribute("name")).FirstOrDefault(name => World.SheetId(name) == id);
        }

        /// <summary>How many of the item (sheet id) the bag holds.</summary>
        internal static int Count(Character ch, uint sheet)
        {
            return Bag(ch).Where(s => s.sheet_id == sheet).Sum(s => s.quantity);
        }

        /// <summary>Whether the bag has a free slot.</summary>
        internal static bool HasRoom(Character ch)
        {
            return Bag(ch).Count(s => s.slot < ch.BagOpen) < ch.BagOpen;
        }

        static PBMsgInvSlot NewSlot(int slot, StartingItem item)
        {
            return NewSlot(slot, World.SheetId(item.Sheet), item.Quantity, item.Bind);
        }

        /// <summary>
        /// A slot of quantity of an item (sheet id) with what the client reads of its sheet: the
        /// price the shops pay for one (settings sellPrices), the weight the bag sorts it by (its
        /// kind, Common.TItemType) and its own score.
        /// </summary>
        internal static PBMsgInvSlot NewSlot(int slot, uint sheet, int quantity, bool bind)
        {
            string kind = (string)Pets.SheetById(sheet)?.Attribute("m_ItemType");
            PBMsgInvSlot item = new PBMsgInvSlot
            {
                slot = slot,
                bind = bind ? 1 : 0,
                sheet_id = sheet,
                quantity = quantity,
                price = World.Settings.SellPrices.GetValueOrDefault(SheetName(sheet) ?? ""),
                sort_weight = kind == null ? 0 : (int)System.Enum.Parse<Common.TItemType>(kind),
            };
            item.bat_score = Attributes.ItemScore(item);
            return item;
        }

        /// <summary>The character's bag; a new character's holds the starting items of its role that it does not wear, one a slot.</summary>
        public static List<PBMsgInvSlot> Bag(Character ch)
        {
            if (!sBags.TryGetValue(ch.Id, out List<PBMsgInvSlot> bag))
            {
                bag = Starting(ch).Where(item => !item.Equip).Select((item, i) => NewSlot(i, item)).ToList();
                sBags[ch.Id] = bag;
            }
            return bag;
        }

        /// <summary>The character's worn items; a new character's are the starting items of its role marked equip.</summary>
        public static List<PBMsgInvSlot> Equipment(Character ch)
        {
            if (!sEquips.TryGetValue(ch.Id, out List<PBMsgInvSlot> equip))
            {
                equip = Starting(ch).Where(item => item.Equip).Select(item => NewSlot(World.Settings.EquipSlots[item.Sheet], item)).ToList();
                sEquips[ch.Id] = equip;
            }
            return equip;
        }

        static IEnumerable<StartingItem> Starting(Character ch)
        {
            return World.Settings.StartingItems.Where(item => item.Role == null || item.Role == ((Common.ERole)ch.Role).ToString());
        }

        internal static List<PBMsgInvSlot> Inventory(Character ch, int inv)
        {
            return inv == BagInv ? Bag(ch) : inv == EquipInv ? Equipment(ch) : null;
        }

        /// <summary>The equipment slot of an item, -1 when it is no equipment.</summary>
        internal static int EquipSlot(PBMsgInvSlot item)
        {
            return World.Settings.EquipSlots.Where(e => World.SheetId(e.Key) == item.sheet_id).Select(e => e.Value).DefaultIfEmpty(-1).First();
        }

        /// <summary>Takes count of the item at slot of the bag; the slot's new state, null when there are fewer.</summary>
        internal static PBMsgInvSlot Take(Character ch, int slot, int count)
        {
            PBMsgInvSlot item = Bag(ch).FirstOrDefault(s => s.slot == slot);
            if (item == null || count <= 0 || count > item.quantity)
                return null;
            item.quantity -= count;
            if (item.quantity > 0)
                return item;
            Bag(ch).Remove(item);
            return new PBMsgInvSlot { slot = slot };
        }

        /// <summary>Takes count of an item (by sheet) from the bag's slots in turn (their new states go back); false, taking none, when the bag holds fewer.</summary>
        internal static bool TakeSheet(GameConnection c, uint sheet, int count)
        {
            PBMsgInvSlot[] slots = Bag(c.Character).Where(s => s.sheet_id == sheet).OrderBy(s => s.slot).ToArray();
            if (count <= 0 || slots.Sum(s => s.quantity) < count)
                return false;
            PBMsgItemRemoveInform removed = new PBMsgItemRemoveInform { inv_type = BagInv };
            for (int i = 0; count > 0; ++i)
            {
                int n = System.Math.Min(count, slots[i].quantity);
                removed.item_list.Add(Take(c.Character, slots[i].slot, n));
                count -= n;
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, removed);
            return true;
        }

        /// <summary>
        /// s32 bag slot, s32 count: that many are used up (the bag slot's new state goes back); a
        /// medicine restores the hit points that its sheet gives (RecoverHp) each to a living
        /// character, which the client is told: the character's bars, and ITEM_RECOVER_HP with the
        /// item's name and the hit points that came back.
        /// </summary>
        internal static void Use(GameConnection c, int slot, int count)
        {
            XElement sheet = Pets.SheetById(Bag(c.Character).FirstOrDefault(s => s.slot == slot)?.sheet_id ?? 0);
            bool medicine = (string)sheet?.Attribute("m_ItemType") == "Medicine";
            if ((medicine && c.Character.Hp <= 0) || !Consume(c, slot, count) || !medicine)
                return;
            int hp = c.Character.Hp;
            Combat.SetHp(c, hp + ((int?)sheet.Attribute("RecoverHp") ?? 0) * count);
            c.SendProto(EDalrotecMessageId.MSG_DynamicNotice_Response, new PBDynStr
            {
                str_name = "ITEM_RECOVER_HP",
                str_params =
                {
                    new PBParam { param_type = (uint)param_type.param_str, param_str = (string)sheet.Attribute("m_Name") },
                    new PBParam { param_type = (uint)param_type.param_str, param_str = (c.Character.Hp - hp).ToString() },
                },
            });
        }

        /// <summary>count of the item at slot of the bag used up, its new state sent; false when there are fewer.</summary>
        internal static bool Consume(GameConnection c, int slot, int count)
        {
            PBMsgInvSlot left = Take(c.Character, slot, count);
            if (left != null)
                c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = BagInv, item_list = { left } });
            return left != null;
        }

        /// <summary>
        /// u32 count, then each place (s32 inventory, s32 slot) and s32 quantity: bag items are sold
        /// at their price for unbound money; the slots' new states and the money go back. An item whose
        /// sheet is not Saleable stays, refused (ITEM_CANNOT_SELL).
        /// </summary>
        static void Sell(GameConnection c, BitReader r)
        {
            PBMsgItemRemoveInform removed = new PBMsgItemRemoveInform { inv_type = BagInv };
            int money = Money(c.Character, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
            for (uint n = r.U32(); n > 0; --n)
            {
                int inv = r.S32(), slot = r.S32(), count = r.S32();
                PBMsgInvSlot item = Bag(c.Character).FirstOrDefault(s => s.slot == slot);
                if (inv == BagInv && item != null && (int?)Pets.SheetById(item.sheet_id)?.Attribute("Saleable") != 1)
                {
                    c.SendMsgKey("ITEM_CANNOT_SELL");
                    continue;
                }
                int price = item?.price ?? 0;
                PBMsgInvSlot left = inv == BagInv ? Take(c.Character, slot, count) : null;
                if (left == null)
                    continue;
                money += price * count;
                removed.item_list.Add(left);
            }
            if (removed.item_list.Count == 0)
                return;
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, removed);
            SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money);
        }

        /// <summary>s32 bag slot: the item goes to its equipment slot, what was worn there to that bag slot; the attributes go anew.</summary>
        static void Equip(GameConnection c, BitReader r)
        {
            int slot = r.S32();
            List<PBMsgInvSlot> bag = Bag(c.Character), equip = Equipment(c.Character);
            PBMsgInvSlot item = bag.FirstOrDefault(s => s.slot == slot);
            int to = item == null ? -1 : EquipSlot(item);
            if (to < 0)
                return;
            PBMsgInvSlot worn = equip.FirstOrDefault(s => s.slot == to);
            bag.Remove(item);
            equip.Remove(worn);
            item.slot = to;
            equip.Add(item);
            if (worn != null)
            {
                worn.slot = slot;
                bag.Add(worn);
            }
            Move(c, BagInv, worn ?? new PBMsgInvSlot { slot = slot }, EquipInv, item);
            Attributes.Update(c);
        }

        /// <summary>s32 equipment slot: the item goes to the first free bag slot (BAG_FULL when there is none); the attributes go anew.</summary>
        static void Unequip(GameConnection c, BitReader r)
        {
            int slot = r.S32();
            List<PBMsgInvSlot> bag = Bag(c.Character), equip = Equipment(c.Character);
            PBMsgInvSlot item = equip.FirstOrDefault(s => s.slot == slot);
            if (item == null)
                return;
            int free = Enumerable.Range(0, c.Character.BagOpen).Where(s => bag.All(i => i.slot != s)).DefaultIfEmpty(-1).First();
            if (free < 0)
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            equip.Remove(item);
            item.slot = free;
            bag.Add(item);
            Move(c, EquipInv, new PBMsgInvSlot { slot = slot }, BagInv, item);
            Attributes.Update(c);
        }

        static void Move(GameConnection c, int from, PBMsgInvSlot fromState, int to, PBMsgInvSlot toState)
        {
            c.SendProto(EDalrotecMessageId.MSG_ItemMove_Response, new PBMsgItemMoveInform { src_inv_type = from, src_item = fromState, dst_inv_type = to, dsc_item = toState });
        }

        /// <summary>
        /// u64 character id (0 = the user's own), s32 seq id, u32 count, then each place (s32
        /// inventory, s32 slot): the items found at those places go back with the seq id.
        /// </summary>
        static void ItemInfo(GameConnection c, BitReader r)
        {
            ulong charId = r.U64();
            int seq = r.S32();
            uint count = r.U32();
            Character ch = charId == 0 ? c.Character : Accounts.All.SelectMany(a => a.Characters).FirstOrDefault(other => other.Id == charId);
            PBMsgItemInfoResponse answer = new PBMsgItemInfoResponse { seq_id = seq };
            for (uint i = 0; i < count; ++i)
            {
                int inv = r.S32(), slot = r.S32();
                PBMsgInvSlot found = ch == null ? null : Inventory(ch, inv)?.FirstOrDefault(s => s.slot == slot);
                if (found != null)
                    answer.item_list.Add(EquipWork.Describe(inv, found));
            }
            c.SendProto(EDalrotecMessageId.MSG_Item_Response, answer);
        }
    }
}
