// Stands in for the game's server (game server): keeps each character's pets (a new one gets settings startingPets) and which one is out, sent as the MAGIC_WEAPON leaves of the database; its lingqi (USER:POINTS1); swallowing pets (upgrade), advancing and resolving them by the pet sheets (MagicWeaponSheet) the formations of settings petFormations (the first in use from the start); the pets' skills (knowledge) and gifts (skill books); feeding the pet out with items (ITEM:SWALLOW); friends' pets to borrow; pet houses and playing with a friend's pet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZentaRix;

namespace GameServer
{
    public class Pet
    {
        public ulong Id;
        public string Sheet;
        public int Level;
        public long Exp;
        public long MaxExp;
        /// <summary>All the experience it has taken in.</summary>
        public long TotalExp;
        /// <summary>Its skills and gifts (phrase sheet ids, 0: none), and the candidates that knowledge or a book gave.</summary>
        public uint[] Skills = new uint[4], SkillsFlushed = new uint[4], Gifts = new uint[8], GiftsFlushed = new uint[8];
    }

    /// <summary>A formation of a character: its level, what it took to raise it, the pet at each place (0: none).</summary>
    class Formation
    {
        public PetFormationSetting Setting;
        public int Level = 1;
        public int SpentMoney, SpentZhenQi;
        public ulong[] Members;
    }

    public static class Pets
    {
        /// <summary>Slots of the client's MAGIC_WEAPON branch.</summary>
        const int SlotCount = 50;
        /// <summary>USER:POINTSn of lingqi (the client's TRichesType.LingQi).</summary>
        const string LingQiLeaf = "USER:POINTS1:POINTVALUE";
        /// <summary>Each character's pets by slot (null: an empty slot).</summary>
        static readonly Dictionary<uint, Pet[]> sPets = new Dictionary<uint, Pet[]>();
        /// <summary>The id of the pet that each character has out (0: none).</summary>
        static readonly Dictionary<uint, ulong> sActive = new Dictionary<uint, ulong>();
        static readonly Dictionary<uint, long> sLingQi = new Dictionary<uint, long>();
        static readonly Dictionary<uint, List<Formation>> sFormations = new Dictionary<uint, List<Formation>>();
        /// <summary>The id of the formation that each character has chosen to use (InUse).</summary>
        static readonly Dictionary<uint, uint> sFormationInUse = new Dictionary<uint, uint>();
        /// <summary>When each character may play with a friend's pet again.</summary>
        static readonly Dictionary<uint, DateTime> sPlayAt = new Dictionary<uint, DateTime>();
        /// <summary>The sheets of sheet.xml by name (pets, item lists, items).</summary>
        static Dictionary<string, XElement> sSheets;
        static ulong sNextId = 1;

        public static void Register()
        {
            sSheets = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet")
                .ToDictionary(e => (string)e.Attribute("name"));
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, SceneReady);
            GameConnection.OnGeneric("PET:ACTIVE", Active);
            GameConnection.OnGeneric("PET:TRY_SWALLOW", (c, r) => Swallow(c, r, false));
            GameConnection.OnGeneric("PET:SWALLOW", (c, r) => Swallow(c, r, true));
            GameConnection.OnGeneric("PET:ADVANCE", Advance);
            GameConnection.OnGeneric("PET:RESOLVE", Resolve);
            GameConnection.OnGeneric("PET:REQUEST_FORMATION_INFO", (c, r) => SendFormations(c));
            GameConnection.OnGeneric("PET:FORM_USE", FormUse);
            GameConnection.OnGeneric("PET:FORM_UPGRADE", FormUpgrade);
            GameConnection.OnGeneric("PET:FORM_DOWNGRADE", FormDowngrade);
            GameConnection.OnGeneric("PET:FORM_MEMBER", FormMember);
            GameConnection.OnGeneric("PET:LEARN_SKILL", LearnSkill);
            GameConnection.OnGeneric("PET:LEARN_SKILL_AFFIRM", (c, r) => TakeCandidates(c, r, p => (p.Gifts, p.GiftsFlushed)));
            GameConnection.OnGeneric("PET:RECAST", Recast);
            GameConnection.OnGeneric("ITEM:SWALLOW", SwallowItem);
            GameConnection.OnGeneric("PET:REQUIRE_HELP", RequireHelp);
            GameConnection.OnGeneric("PET:ENTER_HOUSE", (c, r) => SendHouse(c, HouseOwner(r.U64())));
            GameConnection.OnGeneric("PET:PLAY", Play);
            GameConnection.OnGeneric("PET:SWAP_SKILL", (c, r) => TakeCandidates(c, r, p => (p.Skills, p.SkillsFlushed)));
        }

        static Pet[] Of(Character ch)
        {
            if (!sPets.TryGetValue(ch.Id, out Pet[] pets))
            {
                pets = new Pet[SlotCount];
                StartingPet[] starting = World.Settings.StartingPets;
                for (int i = 0; i < starting.Length; ++i)
                    pets[i] = new Pet { Id = sNextId++, Sheet = starting[i].Sheet, Level = starting[i].Level, MaxExp = starting[i].MaxExp };
                sPets[ch.Id] = pets;
            }
            return pets;
        }

        static Pet Find(Character ch, ulong id)
        {
            return id == 0 ? null : Of(ch).FirstOrDefault(p => p != null && p.Id == id);
        }

        internal static long LingQi(Character ch)
        {
            return sLingQi.TryGetValue(ch.Id, out long lingQi) ? lingQi : World.Settings.StartingLingQi;
        }

        /// <summary>Takes lingqi from the character and sends what is left.</summary>
        internal static void SpendLingQi(GameConnection c, long lingQi)
        {
            sLingQi[c.Character.Id] = LingQi(c.Character) - lingQi;
            SendLeaves(c, new List<(string, long)> { (LingQiLeaf, sLingQi[c.Character.Id]) });
        }

        internal static XElement Sheet(string name)
        {
            return name != null && sSheets.TryGetValue(name, out XElement e) ? e : null;
        }

        /// <summary>The sheet of that id in sheet_index.txt, null when none.</summary>
        internal static XElement SheetById(uint id)
        {
            return sSheets.Values.FirstOrDefault(e => World.SheetId((string)e.Attribute("name")) == id);
        }

        internal static int Int(XElement e, string attribute)
        {
            return (int?)e?.Attribute(attribute) ?? 0;
        }

        static void SendLeaves(GameConnection c, List<(string Path, long Value)> leaves)
        {
            c.SendGeneric("DB:UPDATE", w =>
            {
                w.U16((ushort)leaves.Count);
                foreach (var leaf in leaves)
                {
                    w.String(leaf.Path.StartsWith("USER:") ? leaf.Path : "MAGIC_WEAPON:" + leaf.Path);
                    w.S64(leaf.Value);
                }
            });
        }

        /// <summary>The five properties at the pet's level: the sheet's base plus growth times level, rounded (as the client's MagicWeapon).</summary>
        static int[] Properties(string sheet, int level)
        {
            XElement e = Sheet(sheet);
            int[] bases = ((string)e?.Attribute("PropertyBase") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            float[] growths = ((string)e?.Attribute("PropertyGrowth") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
            return Enumerable.Range(0, 5).Select(i => (int)Math.Round((i < bases.Length ? bases[i] : 0) + (i < growths.Length ? growths[i] : 0f) * level)).ToArray();
        }

        /// <summary>A slot's leaves (an empty slot's id and sheet are 0).</summary>
        static void AddSlot(List<(string, long)> leaves, int slot, Pet pet)
        {
            leaves.Add((slot + ":ID", (long)(pet?.Id ?? 0)));
            leaves.Add((slot + ":SHEET", pet == null ? 0 : World.SheetId(pet.Sheet)));
            leaves.Add((slot + ":LEVEL", pet?.Level ?? 0));
            leaves.Add((slot + ":EXP", pet?.Exp ?? 0));
            leaves.Add((slot + ":MAX_EXP", pet?.MaxExp ?? 0));
            leaves.Add((slot + ":TOTAL_EXP", pet?.TotalExp ?? 0));
            leaves.Add((slot + ":SCORE", pet == null ? 0 : Properties(pet.Sheet, pet.Level).Sum()));
            int[] open = OpenSlots(pet);
            leaves.Add((slot + ":OPEN_SKILL_NB", open[0]));
            leaves.Add((slot + ":OPEN_GIFT_NB", open[1]));
            for (int i = 0; i < 4; ++i)
            {
                leaves.Add((slot + ":SKILL" + i + ":ID", pet?.Skills[i] ?? 0));
                leaves.Add((slot + ":SKILL" + i + ":FLUSHED", pet?.SkillsFlushed[i] ?? 0));
            }
            for (int i = 0; i < 8; ++i)
            {
                leaves.Add((slot + ":GIFT" + i + ":ID", pet?.Gifts[i] ?? 0));
                leaves.Add((slot + ":GIFT" + i + ":FLUSHED", pet?.GiftsFlushed[i] ?? 0));
            }
        }

        /// <summary>The skill and gift slots open for the pet's quality (settings petOpenSlots).</summary>
        static int[] OpenSlots(Pet pet)
        {
            string quality = pet == null ? null : (string)Sheet(pet.Sheet)?.Attribute("Quality");
            return quality != null && World.Settings.PetOpenSlots.TryGetValue(quality, out int[] open) ? open : new[] { 0, 0 };
        }

        /// <summary>Each pet in its slot (MAGIC_WEAPON:n), then the one out, the lingqi, and the formations.</summary>
        static void SceneReady(GameConnection c, MemoryStream pb)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            var leaves = new List<(string, long)>();
            Pet[] pets = Of(ch);
            for (int i = 0; i < pets.Length; ++i)
            {
                if (pets[i] != null)
                    AddSlot(leaves, i, pets[i]);
            }
            leaves.Add(("ACTIVE_ID", (long)sActive.GetValueOrDefault(ch.Id)));
            leaves.Add((LingQiLeaf, LingQi(ch)));
            SendLeaves(c, leaves);
            SendFormations(c);
        }

        /// <summary>u64 pet id: that pet of the character goes out (the one out before comes back); another id is refused.</summary>
        static void Active(GameConnection c, BitReader r)
        {
            ulong id = r.U64();
            Character ch = c.Character;
            if (ch == null || Find(ch, id) == null)
            {
                c.SendMsgKey("GMPETSELECTFAIL");
                return;
            }
            sActive[ch.Id] = id;
            SendLeaves(c, new List<(string, long)> { ("ACTIVE_ID", (long)id) });
        }

        /// <summary>GM "sheet [level]": a pet of that sheet (at level 1 unless given) into the first free slot.</summary>
        public static bool Add(GameConnection c, string args)
        {
            string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int level = 1;
            if (a.Length < 1 || a.Length > 2 || (string)Sheet(a[0])?.Attribute("class") != "MagicWeaponSheet"
                || (a.Length == 2 && (!int.TryParse(a[1], out level) || level < 1 || level > Int(Sheet(a[0]), "MaxLevel"))))
                return false;
            Pet[] pets = Of(c.Character);
            int slot = Array.IndexOf(pets, null);
            if (slot < 0)
                return false;
            pets[slot] = new Pet { Id = sNextId++, Sheet = a[0], Level = level, MaxExp = level * World.Settings.PetExpPerLevel };
            var leaves = new List<(string, long)>();
            AddSlot(leaves, slot, pets[slot]);
            SendLeaves(c, leaves);
            return true;
        }

        /// <summary>Whether the pet may be eaten or resolved: not the one out, nor in the formation in use.</summary>
        static bool IsFree(Character ch, Pet pet)
        {
            if (pet.Id == sActive.GetValueOrDefault(ch.Id))
                return false;
            Formation used = FindFormation(ch, InUse(ch));
            return used == null || !used.Members.Contains(pet.Id);
        }

        /// <summary>u32 count and that many u64 pet ids (0s are skipped): the character's free pets among them, each once.</summary>
        static List<Pet> ReadPets(Character ch, BitReader r, ulong except)
        {
            var list = new List<Pet>();
            for (uint n = r.U32(); n > 0; --n)
            {
                Pet pet = Find(ch, r.U64());
                if (pet != null && pet.Id != except && IsFree(ch, pet) && !list.Contains(pet))
                    list.Add(pet);
            }
            return list;
        }

        internal static int UnboundMoney(Character ch)
        {
            return Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_MONEY);
        }

        /// <summary>
        /// u64 pet id, then the foods (ReadPets). Each food gives its total experience and settings
        /// petFoodExp (levels as Grown) and costs its sheet's mSwallowCost.
        /// A try answers what it would give (SWALLOW_PREVIEW); a swallow at the top level, without food
        /// or without the money is refused, otherwise the foods leave their slots.
        /// </summary>
        static void Swallow(GameConnection c, BitReader r, bool real)
        {
            Character ch = c.Character;
            Pet pet = Find(ch, r.U64());
            List<Pet> foods = ReadPets(ch, r, pet?.Id ?? 0);
            if (pet == null)
                return;
            int maxLevel = Int(Sheet(pet.Sheet), "MaxLevel");
            long gain = foods.Sum(f => f.TotalExp + World.Settings.PetFoodExp);
            int cost = foods.Sum(f => Int(Sheet(f.Sheet), "mSwallowCost"));
            var (level, exp, maxExp) = Grown(pet, gain);
            if (!real)
            {
                int[] properties = Properties(pet.Sheet, level);
                c.SendGeneric("PET:SWALLOW_PREVIEW", w =>
                {
                    w.U8((byte)level);
                    w.S64(exp);
                    w.S64(maxExp);
                    w.S32(cost);
                    foreach (int p in properties)
                        w.S32(p);
                });
                return;
            }
            string refusal = pet.Level >= maxLevel ? "Pet_Need_Advance" : foods.Count == 0 ? "Add_Pet_Mention" : cost > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            Pet[] pets = Of(ch);
            var leaves = new List<(string, long)>();
            foreach (Pet food in foods)
            {
                int slot = Array.IndexOf(pets, food);
                pets[slot] = null;
                AddSlot(leaves, slot, null);
            }
            Grow(pet, gain);
            AddSlot(leaves, Array.IndexOf(pets, pet), pet);
            SendLeaves(c, leaves);
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - cost);
        }

        /// <summary>
        /// The pet's level, experience and MAX_EXP after gain: each MAX_EXP of experience is a level
        /// (MAX_EXP = level times petExpPerLevel) up to the sheet's MaxLevel, where experience stops
        /// at MAX_EXP.
        /// </summary>
        static (int Level, long Exp, long MaxExp) Grown(Pet pet, long gain)
        {
            int maxLevel = Int(Sheet(pet.Sheet), "MaxLevel");
            int level = pet.Level;
            long exp = pet.Exp + gain, maxExp = pet.MaxExp;
            while (exp >= maxExp && level < maxLevel)
            {
                exp -= maxExp;
                ++level;
                maxExp = level * World.Settings.PetExpPerLevel;
            }
            return (level, Math.Min(exp, maxExp), maxExp);
        }

        static void Grow(Pet pet, long gain)
        {
            (pet.Level, pet.Exp, pet.MaxExp) = Grown(pet, gain);
            pet.TotalExp += gain;
        }

        /// <summary>
        /// u16 inventory, s32 bag slot, u32 count: the pet out eats that many of the item, gaining
        /// its mSwallowExp each (levels as Grown) for its mSwallowCost each. Refused with no pet out,
        /// for an item that gives no experience, too few of it, at the top level or short of money.
        /// </summary>
        static void SwallowItem(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            r.U16();
            int slot = r.S32(), count = (int)r.U32();
            Pet pet = Find(ch, sActive.GetValueOrDefault(ch.Id));
            PBMsgInvSlot item = Items.Bag(ch).FirstOrDefault(s => s.slot == slot);
            XElement sheet = item == null ? null : SheetById(item.sheet_id);
            int cost = Int(sheet, "mSwallowCost") * count;
            string refusal = pet == null ? "GMPETSELECTFAIL" : Int(sheet, "mSwallowExp") <= 0 || count <= 0 || count > item.quantity ? "NO_FOUND_PROP"
                : pet.Level >= Int(Sheet(pet.Sheet), "MaxLevel") ? "Pet_Need_Advance" : cost > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = (int)INVENTORY.TInventory.enBag, item_list = { Items.Take(ch, slot, count) } });
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - cost);
            Grow(pet, (long)Int(sheet, "mSwallowExp") * count);
            var leaves = new List<(string, long)>();
            AddSlot(leaves, Array.IndexOf(Of(ch), pet), pet);
            SendLeaves(c, leaves);
        }

        /// <summary>How many of an item (sheet name) the character's bag holds.</summary>
        internal static int Count(Character ch, string item)
        {
            uint id = World.SheetId(item);
            return Items.Bag(ch).Where(s => s.sheet_id == id).Sum(s => s.quantity);
        }

        /// <summary>Takes count of an item (sheet name) from the bag, slot by slot; the slots' new states go back.</summary>
        internal static void TakeItem(GameConnection c, string item, int count)
        {
            uint id = World.SheetId(item);
            List<PBMsgInvSlot> bag = Items.Bag(c.Character);
            PBMsgItemRemoveInform removed = new PBMsgItemRemoveInform { inv_type = (int)INVENTORY.TInventory.enBag };
            foreach (PBMsgInvSlot slot in bag.Where(s => s.sheet_id == id).OrderBy(s => s.slot).ToList())
            {
                if (count == 0)
                    break;
                int take = Math.Min(count, slot.quantity);
                count -= take;
                slot.quantity -= take;
                if (slot.quantity == 0)
                    bag.Remove(slot);
                removed.item_list.Add(slot.quantity == 0 ? new PBMsgInvSlot { slot = slot.slot } : slot);
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, removed);
        }

        /// <summary>
        /// u64 pet id: a pet at its sheet's MaxLevel whose sheet names an AdvanceSheet becomes that
        /// sheet (same level), for the sheet's ConsumeItems, ConsumeMoney and ConsumeLingQi; refused
        /// below the top level, without an advance sheet, or short of any of them.
        /// </summary>
        static void Advance(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Pet pet = Find(ch, r.U64());
            if (pet == null)
                return;
            XElement sheet = Sheet(pet.Sheet);
            var items = sheet.Elements("ConsumeItems").Select(e => ((string)e.Attribute("Sheet"), Int(e, "Number"))).ToList();
            int money = Int(sheet, "ConsumeMoney"), lingQi = Int(sheet, "ConsumeLingQi");
            string advance = (string)sheet.Attribute("AdvanceSheet");
            string refusal = pet.Level < Int(sheet, "MaxLevel") ? "PET_ADVANCE_NOT_LEVEL"
                : Sheet(advance) == null ? "PET_ADVANCE_CANNOT"
                : items.Any(i => Count(ch, i.Item1) < i.Item2) ? "MATERIAL_ONE_NOT_ENOUGH"
                : money > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH"
                : lingQi > LingQi(ch) ? "TRADE_NOT_ENOUGH_MONEY" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            foreach (var item in items)
                TakeItem(c, item.Item1, item.Item2);
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - money);
            sLingQi[ch.Id] = LingQi(ch) - lingQi;
            pet.Sheet = advance;
            var leaves = new List<(string, long)> { (LingQiLeaf, sLingQi[ch.Id]) };
            AddSlot(leaves, Array.IndexOf(Of(ch), pet), pet);
            SendLeaves(c, leaves);
            c.SendGeneric("PET:ADVANCE_SUCCESS", w => w.U64(pet.Id));
        }

        /// <summary>
        /// The pets (ReadPets) whose sheets allow it are resolved for their sheets' ResolveCost: each
        /// gives its ResolveItemTable (money.sitem as unbound money) and an experience pill
        /// (settings petExpItem) for each mSwallowExp of its total experience; RESOLVE_RESULT.
        /// Refused without such a pet or without the money.
        /// </summary>
        static void Resolve(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            List<Pet> pets = ReadPets(ch, r, 0).Where(p => Int(Sheet(p.Sheet), "Resolve") == 1).ToList();
            int cost = pets.Sum(p => Int(Sheet(p.Sheet), "ResolveCost"));
            if (pets.Count == 0 || cost > UnboundMoney(ch))
            {
                c.SendMsgKey(pets.Count == 0 ? "GMPETSELECTFAIL" : "GEM_MONEYNOTENOUGH");
                return;
            }
            Pet[] slots = Of(ch);
            var leaves = new List<(string, long)>();
            var gains = new Dictionary<string, int>();
            foreach (Pet pet in pets)
            {
                int slot = Array.IndexOf(slots, pet);
                slots[slot] = null;
                AddSlot(leaves, slot, null);
                foreach (XElement item in Sheet((string)Sheet(pet.Sheet).Attribute("ResolveItemTable"))?.Elements("Items") ?? Enumerable.Empty<XElement>())
                    gains[(string)item.Attribute("Item")] = gains.GetValueOrDefault((string)item.Attribute("Item")) + Int(item, "Count");
                int pills = (int)(pet.TotalExp / Math.Max(1, Int(Sheet(World.Settings.PetExpItem), "mSwallowExp")));
                if (pills > 0)
                    gains[World.Settings.PetExpItem] = gains.GetValueOrDefault(World.Settings.PetExpItem) + pills;
            }
            SendLeaves(c, leaves);
            int money = UnboundMoney(ch) - cost + gains.GetValueOrDefault("money.sitem");
            gains.Remove("money.sitem");
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, money);
            foreach (var gain in gains)
                Items.Give(c, World.SheetId(gain.Key), gain.Value);
            c.SendGeneric("PET:RESOLVE_RESULT", null);
        }

        static List<Formation> Formations(Character ch)
        {
            if (!sFormations.TryGetValue(ch.Id, out List<Formation> list))
            {
                list = World.Settings.PetFormations.Select(s => new Formation { Setting = s, Members = new ulong[s.Coefs.Length] }).ToList();
                sFormations[ch.Id] = list;
            }
            return list;
        }

        /// <summary>The formation in use, then each formation as the client's PetFormation reads it.</summary>
        static void SendFormations(GameConnection c)
        {
            Character ch = c.Character;
            List<Formation> list = Formations(ch);
            c.SendGeneric("PET:FORMATION_INFO", w =>
            {
                w.U32(InUse(ch));
                w.S32(list.Count);
                foreach (Formation f in list)
                {
                    PetFormationSetting s = f.Setting;
                    PetFormationLevel next = f.Level - 1 < s.Levels.Length ? s.Levels[f.Level - 1] : null;
                    w.U32(s.Id);
                    w.String(s.Name);
                    w.String(s.TypeDesc);
                    w.String(s.SkillDesc);
                    w.String(s.Desc);
                    w.S32(f.Level);
                    w.S32(f.Level * s.ScorePerLevel);
                    w.Bool(f.Level >= s.SkillLevel);
                    w.S32(next?.Grade ?? 0);
                    w.S32(next?.Money ?? 0);
                    w.S32(next?.ZhenQi ?? 0);
                    w.S32(f.SpentMoney);
                    w.S32(f.SpentZhenQi);
                    w.S32(s.Coefs.Length);
                    for (int i = 0; i < s.Coefs.Length; ++i)
                    {
                        w.S32(s.Coefs[i]);
                        w.U64(f.Members[i]);
                    }
                }
            });
        }

        static Formation FindFormation(Character ch, uint id)
        {
            return Formations(ch).FirstOrDefault(f => f.Setting.Id == id);
        }

        /// <summary>The id of the formation that the character uses: the first of settings petFormations until it uses another.</summary>
        static uint InUse(Character ch)
        {
            return sFormationInUse.GetValueOrDefault(ch.Id, World.Settings.PetFormations[0].Id);
        }

        /// <summary>u32 formation id: that formation is the one in use.</summary>
        static void FormUse(GameConnection c, BitReader r)
        {
            Formation f = FindFormation(c.Character, r.U32());
            if (f == null)
                return;
            sFormationInUse[c.Character.Id] = f.Setting.Id;
            SendFormations(c);
        }

        /// <summary>
        /// u32 formation id: its next level (settings levels, from level 2) for that level's money and
        /// zhenqi, when the character has its grade; refused at the top level or short of any.
        /// </summary>
        static void FormUpgrade(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Formation f = FindFormation(ch, r.U32());
            if (f == null)
                return;
            PetFormationLevel next = f.Level - 1 < f.Setting.Levels.Length ? f.Setting.Levels[f.Level - 1] : null;
            long zhenQi = ch.Info.GetValueOrDefault("ZHENQI");
            string refusal = next == null ? "FORMATION_MAX_LEVEL" : ch.Level < next.Grade ? "FORMATION_LEVEL_LOW"
                : next.ZhenQi > zhenQi ? "FORMATION_ZHENQI_LOW" : next.Money > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            ++f.Level;
            f.SpentMoney += next.Money;
            f.SpentZhenQi += next.ZhenQi;
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - next.Money);
            Gm.Set(c, ("ZHENQI", zhenQi - next.ZhenQi));
            SendFormations(c);
        }

        /// <summary>u32 formation id: back to level 1, the money and zhenqi spent on it given back.</summary>
        static void FormDowngrade(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Formation f = FindFormation(ch, r.U32());
            if (f == null || f.Level <= 1)
                return;
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) + f.SpentMoney);
            Gm.Set(c, ("ZHENQI", ch.Info.GetValueOrDefault("ZHENQI") + f.SpentZhenQi));
            f.Level = 1;
            f.SpentMoney = f.SpentZhenQi = 0;
            SendFormations(c);
        }

        /// <summary>
        /// u64 pet id, u32 place: the pet takes that place of the formation in use, leaving any other
        /// place it had; a pet set there before leaves it. The pet out cannot be set.
        /// </summary>
        static void FormMember(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Pet pet = Find(ch, r.U64());
            uint place = r.U32();
            Formation f = FindFormation(ch, InUse(ch));
            if (f == null || pet == null || place >= f.Members.Length || pet.Id == sActive.GetValueOrDefault(ch.Id))
            {
                c.SendMsgKey("GMPETSELECTFAIL");
                return;
            }
            for (int i = 0; i < f.Members.Length; ++i)
            {
                if (f.Members[i] == pet.Id)
                    f.Members[i] = 0;
            }
            f.Members[place] = pet.Id;
            SendFormations(c);
        }

        /// <summary>The pet's slot leaves and PET:FLUSH_SKILL, which the skill windows redraw on.</summary>
        static void SendSkills(GameConnection c, Pet pet)
        {
            var leaves = new List<(string, long)>();
            AddSlot(leaves, Array.IndexOf(Of(c.Character), pet), pet);
            SendLeaves(c, leaves);
            c.SendGeneric("PET:FLUSH_SKILL", null);
        }

        /// <summary>
        /// u64 pet id, u32 bag slot of a skill book (settings petBooks): the book's gift becomes the
        /// candidate of the pet's first open gift slot without one (a random open slot when all have
        /// one), for the book's ItemPetBook mMoneyNeed and the book. Refused without a book, for a
        /// pet with no gift slot open, short of money, or when the pet knows that gift already.
        /// </summary>
        static void LearnSkill(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Pet pet = Find(ch, r.U64());
            int slot = (int)r.U32();
            if (pet == null)
                return;
            PBMsgInvSlot book = Items.Bag(ch).FirstOrDefault(s => s.slot == slot);
            string bookName = book == null ? null : World.Settings.PetBooks.Keys.FirstOrDefault(b => World.SheetId(b) == book.sheet_id);
            uint gift = bookName == null ? 0 : World.SheetId(World.Settings.PetBooks[bookName]);
            int money = Int(Sheet(bookName)?.Element("ItemPetBook"), "mMoneyNeed");
            int open = Math.Min(OpenSlots(pet)[1], pet.Gifts.Length);
            string refusal = gift == 0 ? "PET_NOBOOK" : open == 0 ? "PET_WHITE" : money > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH"
                : pet.Gifts.Contains(gift) ? "PET_SKILL_KNOWN" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = (int)INVENTORY.TInventory.enBag, item_list = { Items.Take(ch, slot, 1) } });
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - money);
            int empty = Array.IndexOf(pet.Gifts, 0u, 0, open);
            Array.Copy(pet.Gifts, pet.GiftsFlushed, pet.Gifts.Length);
            pet.GiftsFlushed[empty >= 0 ? empty : Random.Shared.Next(open)] = gift;
            SendSkills(c, pet);
        }

        /// <summary>
        /// u64 pet id: each open skill slot gets a candidate drawn from settings petSkills (no skill
        /// twice), for the sheet's WashSkillMoney and WashSkillLingQi. Refused for a pet with no skill
        /// slot open or short of either.
        /// </summary>
        static void Recast(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            Pet pet = Find(ch, r.U64());
            if (pet == null)
                return;
            XElement sheet = Sheet(pet.Sheet);
            int money = Int(sheet, "WashSkillMoney"), lingQi = Int(sheet, "WashSkillLingQi");
            int open = Math.Min(OpenSlots(pet)[0], pet.Skills.Length);
            string refusal = open == 0 ? "PET_WHITE_LW" : money > UnboundMoney(ch) ? "GEM_MONEYNOTENOUGH" : lingQi > LingQi(ch) ? "TRADE_NOT_ENOUGH_MONEY" : null;
            if (refusal != null)
            {
                c.SendMsgKey(refusal);
                return;
            }
            Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_MONEY, UnboundMoney(ch) - money);
            SpendLingQi(c, lingQi);
            uint[] drawn = World.Settings.PetSkills.OrderBy(s => Random.Shared.Next()).Select(World.SheetId).ToArray();
            for (int i = 0; i < open; ++i)
                pet.SkillsFlushed[i] = i < drawn.Length ? drawn[i] : 0;
            SendSkills(c, pet);
        }

        /// <summary>u64 pet id: the candidates (skills or gifts, as row picks them) take their slots; nothing without candidates.</summary>
        static void TakeCandidates(GameConnection c, BitReader r, Func<Pet, (uint[] Now, uint[] Flushed)> row)
        {
            Pet pet = Find(c.Character, r.U64());
            if (pet == null)
                return;
            var (now, flushed) = row(pet);
            if (flushed.All(id => id == 0))
                return;
            for (int i = 0; i < now.Length; ++i)
            {
                if (flushed[i] != 0)
                    now[i] = flushed[i];
                flushed[i] = 0;
            }
            SendSkills(c, pet);
        }

        /// <summary>
        /// The pets that the character's friends have out, to borrow for a dungeon (HELP_LIST, as
        /// the client's TOfflineMW reads each: the friend's full id, name, role and level, then the
        /// pet's sheet, level, skills, gifts, properties and score).
        /// </summary>
        static void RequireHelp(GameConnection c, BitReader r)
        {
            var lent = Friends.FriendsOf(c.Character.Id).Select(f => (Friend: f, Pet: Find(f, sActive.GetValueOrDefault(f.Id)))).Where(l => l.Pet != null).ToList();
            c.SendGeneric("PET:HELP_LIST", w =>
            {
                w.S32(lent.Count);
                foreach (var (friend, pet) in lent)
                {
                    w.U64((ulong)friend.Id << 24);
                    w.String(friend.Name);
                    w.U8(friend.Role);
                    w.S32((int)friend.Level);
                    w.U32(World.SheetId(pet.Sheet));
                    w.U8((byte)pet.Level);
                    foreach (uint skill in pet.Skills)
                        w.U32(skill);
                    uint[] gifts = pet.Gifts.Where(g => g != 0).ToArray();
                    w.S32(gifts.Length);
                    foreach (uint gift in gifts)
                        w.U32(gift);
                    int[] properties = Properties(pet.Sheet, pet.Level);
                    foreach (int p in properties)
                        w.S32(p);
                    w.U32((uint)properties.Sum());
                }
            });
        }

        /// <summary>The character whose house an id names: the role id, or a friend's full id (role id above bit 24).</summary>
        static Character HouseOwner(ulong id)
        {
            uint owner = (uint)(id >= 1UL << 24 ? id >> 24 : id);
            return Accounts.All.SelectMany(a => a.Characters).FirstOrDefault(ch => ch.Id == owner);
        }

        static int PlayWait(Character ch)
        {
            return Math.Max(0, (int)Math.Ceiling((sPlayAt.GetValueOrDefault(ch.Id) - DateTime.UtcNow).TotalSeconds));
        }

        /// <summary>
        /// The owner's pet house as the visitor sees it (HOUSE_INFO): the pet the owner has out, the
        /// visitor's wait before playing again, then each pet of the owner (none hatching), that a
        /// visitor other than the owner may play with when not waiting.
        /// </summary>
        static void SendHouse(GameConnection c, Character owner)
        {
            if (owner == null)
                return;
            List<Pet> pets = Of(owner).Where(p => p != null).ToList();
            int wait = PlayWait(c.Character);
            c.SendGeneric("PET:HOUSE_INFO", w =>
            {
                w.U64(sActive.GetValueOrDefault(owner.Id));
                w.S32(wait);
                w.Bool(false);
                w.S32(pets.Count);
                foreach (Pet pet in pets)
                {
                    w.U64(pet.Id);
                    w.U32(World.SheetId(pet.Sheet));
                    w.U8((byte)pet.Level);
                    w.U32((uint)Properties(pet.Sheet, pet.Level).Sum());
                    w.U8(0);
                    w.S32(0);
                    w.Bool(owner != c.Character && wait == 0);
                }
            });
        }

        /// <summary>
        /// u64 pet id, u32 sheet id: playing with a friend's pet gives the visitor's pet out settings
        /// petPlayExp and a wait of petPlayCd seconds; the house is sent again. Refused for one's own
        /// pet, a pet of no friend, while waiting or with no pet out.
        /// </summary>
        static void Play(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            ulong id = r.U64();
            Character owner = Friends.FriendsOf(ch.Id).FirstOrDefault(f => Find(f, id) != null);
            Pet mine = Find(ch, sActive.GetValueOrDefault(ch.Id));
            if (owner == null || mine == null || PlayWait(ch) > 0)
            {
                c.SendMsgKey("GMPETSELECTFAIL");
                return;
            }
            sPlayAt[ch.Id] = DateTime.UtcNow.AddSeconds(World.Settings.PetPlayCd);
            Grow(mine, World.Settings.PetPlayExp);
            var leaves = new List<(string, long)>();
            AddSlot(leaves, Array.IndexOf(Of(ch), mine), mine);
            SendLeaves(c, leaves);
            SendHouse(c, owner);
        }
    }
}
