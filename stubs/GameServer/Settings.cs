// Stands in for the game's servers (login service and game server): keeps their settings, from settings.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>State: 0 normal, 1 hot, 2 new, 3 recommended (the client's ServiceManager.EShardState).</summary>
    public class Shard
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int State { get; set; }
    }

    /// <summary>An item that a new character finds in its bag (Sheet: its name in sheet_index.txt).</summary>
    public class StartingItem
    {
        public string Sheet { get; set; }
        public int Quantity { get; set; }
        public bool Bind { get; set; }
        /// <summary>Worn from the start, in its slot of EquipSlots.</summary>
        public bool Equip { get; set; }
        /// <summary>Only for characters of this role (Common.ERole name); null for all.</summary>
        public string Role { get; set; }
    }

    /// <summary>A pet that a new character has (Sheet: its name in sheet_index.txt).</summary>
    public class StartingPet
    {
        public string Sheet { get; set; }
        public int Level { get; set; }
        public long MaxExp { get; set; }
    }

    /// <summary>What a formation's next level asks: the character's level (Grade), money and zhenqi.</summary>
    public class PetFormationLevel
    {
        public int Grade { get; set; }
        public int Money { get; set; }
        public int ZhenQi { get; set; }
    }

    /// <summary>A pet formation: its texts, the level its skill works from, its score a level, each place's factor (1/10000), what each level from 2 asks.</summary>
    public class PetFormationSetting
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string TypeDesc { get; set; }
        public string SkillDesc { get; set; }
        public string Desc { get; set; }
        public int SkillLevel { get; set; }
        public int ScorePerLevel { get; set; }
        public int[] Coefs { get; set; }
        public PetFormationLevel[] Levels { get; set; }
    }

    /// <summary>A mail that each new character finds in its mailbox, with its attachments.</summary>
    public class WelcomeMail
    {
        public string Sender { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public StartingItem[] Attachments { get; set; }
    }

    /// <summary>Goods of a shop: the item (Sheet), its price and the money sheet it is paid in.</summary>
    public class Goods
    {
        public string Sheet { get; set; }
        public int Price { get; set; }
        public string PriceType { get; set; }
    }

    /// <summary>A named list of goods: the NPC shop, or a mall shop's shelf (Name: a string key).</summary>
    public class Shelf
    {
        public string Name { get; set; }
        public Goods[] Goods { get; set; }
    }

    /// <summary>A shop of the mall (Name: a string key) and its shelves.</summary>
    public class MallShop
    {
        public string Name { get; set; }
        public Shelf[] Shelves { get; set; }
    }

    /// <summary>
    /// A quest: its id, type (Common.enQuestType), the string keys of its title, description and
    /// goal, its goal (the level to reach), the quest that must be handed in first (0: none), the
    /// NPC aliases that give and take it, its rewards and whether it may be given up; the string
    /// keys of what the NPC says when giving it and when taking it, and of the story told when it
    /// is handed in (none: null).
    /// </summary>
    public class QuestDef
    {
        public uint Id { get; set; }
        public uint Type { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        public string Goal { get; set; }
        public int Level { get; set; }
        public uint After { get; set; }
        public uint NpcAccept { get; set; }
        public uint NpcCommit { get; set; }
        public StartingItem[] Rewards { get; set; }
        public bool MayGiveup { get; set; }
        public string DlgAccept { get; set; }
        public string DlgCommit { get; set; }
        public string Story { get; set; }
    }

    /// <summary>A monster of a scene: its sheet, where it stands (millimetres), its hit points, attack and respawn time.</summary>
    public class MonsterSpawn
    {
        public int Map { get; set; }
        public string Sheet { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Hp { get; set; }
        public int Attack { get; set; }
        public int RespawnSeconds { get; set; }
    }

    /// <summary>An NPC of a scene: its sheet, alias, where it stands (millimetres), its welcome (a string key) and what it shouts (a static string key).</summary>
    public class NpcSpawn
    {
        public int Map { get; set; }
        public string Sheet { get; set; }
        public uint Alias { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public string Welcome { get; set; }
        public string Shout { get; set; }
    }

    /// <summary>The respawn in place that a dead character pays for: count of an item (sheet name) from its bag, or else money of unbound yuanbao; times a character may.</summary>
    public class PayRespawnSetting
    {
        public string Sheet { get; set; }
        public int Count { get; set; }
        public int Money { get; set; }
        public int Times { get; set; }
    }

    /// <summary>An item sheet (by name) and how many of it a reward gives.</summary>
    public class RewardInfo
    {
        public string Sheet { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// A mission that rewards once: its kind (a Common.enQuestType name), its title, description and
    /// progress text (string keys), what it counts (Event: "join", "offline", "login", "level",
    /// "vipLevel", "battleRank", "pvpRank") up to Count, and its rewards.
    /// </summary>
    public class MissionInfo
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        public string Goal { get; set; }
        public string Event { get; set; }
        public int Count { get; set; }
        public RewardInfo[] Rewards { get; set; }
    }

    /// <summary>A festival (Sheet: its FestActivitySheet by name), on for Days from the server's FirstDay.</summary>
    public class FestivalInfo
    {
        public string Sheet { get; set; }
        public int FirstDay { get; set; }
        public int Days { get; set; }
    }

    /// <summary>A day away's experience a level, the most days kept, and the cards (item sheets) that take a day's twice and three times over.</summary>
    public class OfflineExpInfo
    {
        public int PerLevel { get; set; }
        public int MaxDays { get; set; }
        public string[] Cards { get; set; }
    }

    /// <summary>The team dungeon: its times a day and the price in unbound yuanbao of one more.</summary>
    public class TeamDungeonInfo
    {
        public int Times { get; set; }
        public int Price { get; set; }
    }

    /// <summary>Energy bought: how many times a day, its price in unbound yuanbao, the energy it adds.</summary>
    public class EnergyBuyInfo
    {
        public int Times { get; set; }
        public int Price { get; set; }
        public int Energy { get; set; }
    }

    /// <summary>A portal of a scene: its sheet, where it stands and where it leads (a map and a place there, millimetres).</summary>
    public class PortalSpawn
    {
        public int Map { get; set; }
        public string Sheet { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int ToMap { get; set; }
        public int ToX { get; set; }
        public int ToY { get; set; }
    }

    /// <summary>The mystery shop: the goods its shelves are laid from, how many a shelf holds, the seconds a shelf lasts, the buys a day, the unbound yuanbao of a new shelf, the rare goods it names (sheet names).</summary>
    public class MysteryInfo
    {
        public Goods[] Goods { get; set; }
        public int Count { get; set; }
        public int Seconds { get; set; }
        public int MaxBuy { get; set; }
        public int RefreshPrice { get; set; }
        public string[] Lucky { get; set; }
    }

    public class Settings
    {
        public int HttpPort { get; set; }
        public int GamePort { get; set; }
        /// <summary>The shards of the server list; all of them are this one game server.</summary>
        public Shard[] Shards { get; set; }
        public int ListVersion { get; set; }
        public int DataVersion { get; set; }
        public int MaxCharacters { get; set; }
        public int DeleteDelaySeconds { get; set; }
        public int StartMap { get; set; }
        public int[] StartPosition { get; set; }
        /// <summary>The sheet of each race (Common.ERace order), by name in sheet_index.txt.</summary>
        public string[] RaceSheets { get; set; }
        /// <summary>The CHARACTER_INFO leaves that a new character starts with.</summary>
        public Dictionary<string, long> NewCharacter { get; set; }
        public int BagSize { get; set; }
        public int BagOpen { get; set; }
        public string[] Surnames { get; set; }
        public string[] MaleNames { get; set; }
        public string[] FemaleNames { get; set; }
        public int GmMaxQuestions { get; set; }
        /// <summary>The activation codes that each account may take once.</summary>
        public string[] ActivationCodes { get; set; }
        /// <summary>How many lines (branches) the world has.</summary>
        public int Lines { get; set; }
        /// <summary>The announcements sent to a character entering the world.</summary>
        public string[] Announcements { get; set; }
        /// <summary>Each role's skills (Common.ERole name), by phrase slot: 0 the xp skill, 1 the common attack.</summary>
        public Dictionary<string, int[]> RoleSkills { get; set; }
        /// <summary>The medicine on a new skill bar's medicine slot (the client's UISkillBar MEDICINE_SLOT).</summary>
        public string MedicineShortcut { get; set; }
        /// <summary>The items of a new character's bag, one a slot from slot 0 (those marked Equip are worn).</summary>
        public StartingItem[] StartingItems { get; set; }
        public WelcomeMail WelcomeMail { get; set; }
        /// <summary>The pets of a new character, one a slot from slot 0.</summary>
        public StartingPet[] StartingPets { get; set; }
        /// <summary>The lingqi that a new character has.</summary>
        public long StartingLingQi { get; set; }
        /// <summary>A pet's MAX_EXP is its level times this.</summary>
        public long PetExpPerLevel { get; set; }
        /// <summary>The experience that a pet eaten gives besides its own total experience.</summary>
        public long PetFoodExp { get; set; }
        /// <summary>The experience pill (sheet name) that a resolved pet's experience turns into.</summary>
        public string PetExpItem { get; set; }
        public PetFormationSetting[] PetFormations { get; set; }
        /// <summary>How many skill and gift slots a pet of each quality (Common.TItemClass name) has open.</summary>
        public Dictionary<string, int[]> PetOpenSlots { get; set; }
        /// <summary>The skill (phrase sheet name) that each pet skill book (sheet name) teaches as a gift.</summary>
        public Dictionary<string, string> PetBooks { get; set; }
        /// <summary>The skills (phrase sheet names) that a pet's knowledge draws its skills from.</summary>
        public string[] PetSkills { get; set; }
        /// <summary>The experience that playing with a friend's pet gives the pet out, and the seconds before the next play.</summary>
        public long PetPlayExp { get; set; }
        public int PetPlayCd { get; set; }
        /// <summary>The pet call list sheet (the client's Setting.PetCallPetListSheet).</summary>
        public string PetCallList { get; set; }
        /// <summary>The seconds between two free calls of a type.</summary>
        public int PetCallCd { get; set; }
        /// <summary>The pet items (sheet names) that a call draws from.</summary>
        public string[] PetCallItems { get; set; }
        /// <summary>What carrying a fashion's properties over to its advance costs, by its FashionQuality.</summary>
        public int[] FashionLegacyCosts { get; set; }
        /// <summary>What a fashion transform costs, by the fashion's series place (SeriseSlot).</summary>
        public int[] FashionTransPrices { get; set; }
        /// <summary>What the shops pay for one of an item (by sheet name).</summary>
        public Dictionary<string, int> SellPrices { get; set; }
        /// <summary>The equipment slot (SLOTTYPE.TSlotEquipment) of each equipment (by sheet name).</summary>
        public Dictionary<string, int> EquipSlots { get; set; }
        /// <summary>Each attribute leaf below CHARACTER_INFO: its value at level 0 and its growth a level.</summary>
        public Dictionary<string, int[]> Attributes { get; set; }
        /// <summary>The attribute leaves that an item's property (its battle property index) adds to: its value to the first, its maximum to the second (an attack's range).</summary>
        public Dictionary<int, string[]> PropLeaves { get; set; }
        /// <summary>The attribute leaves that an inlaid gem of each type (Common.TGemType name) adds its value to.</summary>
        public Dictionary<string, string[]> GemLeaves { get; set; }
        /// <summary>The most friends a character may have.</summary>
        public int FriendLimit { get; set; }
        /// <summary>The energy that a friend's gift brings.</summary>
        public int FriendEnergy { get; set; }
        /// <summary>What opening the group boss takes from the group's capital.</summary>
        public int GroupBossCost { get; set; }

        /// <summary>The missions that reward a character once.</summary>
        public MissionInfo[] Missions { get; set; }
        /// <summary>How many days from the server's opening the new server rewards last.</summary>
        public int NewServerDays { get; set; }
        public FestivalInfo[] Festivals { get; set; }
        public OfflineExpInfo OfflineExp { get; set; }
        /// <summary>The compensation that each character may take once (a present of the award window).</summary>
        public RewardInfo[] Compensation { get; set; }
        /// <summary>What opening a golden bag gives.</summary>
        public RewardInfo[] GoldenBagLoot { get; set; }
        public EnergyBuyInfo EnergyBuy { get; set; }
        public TeamDungeonInfo TeamDungeon { get; set; }
        public MysteryInfo Mystery { get; set; }
        /// <summary>What the gamble's draws give, in turn.</summary>
        public RewardInfo[] GambleLoot { get; set; }

        public Shelf NpcShop { get; set; }
        public MallShop[] Mall { get; set; }
        public QuestDef[] Quests { get; set; }
        /// <summary>The seconds a run of each dungeon (by sheet name) lasts before it fails.</summary>
        public Dictionary<string, int> DungeonSeconds { get; set; }
        /// <summary>The seconds a sky fight lasts.</summary>
        public int SkyFightSeconds { get; set; }
        /// <summary>The monsters of the scenes.</summary>
        public MonsterSpawn[] Monsters { get; set; }
        /// <summary>The NPCs of the scenes.</summary>
        public NpcSpawn[] Npcs { get; set; }
        /// <summary>The portals of the scenes.</summary>
        public PortalSpawn[] Portals { get; set; }
        /// <summary>The seconds that one sweep of a dungeon takes.</summary>
        public int SweepSeconds { get; set; }
        public PayRespawnSetting PayRespawn { get; set; }
        /// <summary>The soul balls of an equipment, in order, that strengthening fills one by one.</summary>
        public VitalizeBall[] Vitalize { get; set; }
        /// <summary>The gem types (Common.TGemType names) that the sockets of each place (Common.TGemSlotType name) take.</summary>
        public Dictionary<string, string[]> GemSlotTypes { get; set; }
        /// <summary>What a baptize of an equipment costs and the additional properties that it rolls.</summary>
        public EnchantSetting Enchant { get; set; }
        /// <summary>What an appraisal of an equipment costs.</summary>
        public WorkCost Evaluate { get; set; }
        /// <summary>What a day's renewal of each time-limited equipment (by sheet name) costs.</summary>
        public Dictionary<string, RenewPrice> Renew { get; set; }
        /// <summary>The consignment market's rules.</summary>
        public ConsignSetting Consign { get; set; }

        public static Settings Load(string path)
        {
            return JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }
}
