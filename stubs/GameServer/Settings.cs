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
        public int MaxHp { get; set; }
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
        /// <summary>The items of a new character's bag, one a slot from slot 0 (those marked Equip are worn).</summary>
        public StartingItem[] StartingItems { get; set; }
        public WelcomeMail WelcomeMail { get; set; }
        /// <summary>The pets of a new character, one a slot from slot 0.</summary>
        public StartingPet[] StartingPets { get; set; }
        /// <summary>What the shops pay for one of an item (by sheet name).</summary>
        public Dictionary<string, int> SellPrices { get; set; }
        /// <summary>The equipment slot (SLOTTYPE.TSlotEquipment) of each equipment (by sheet name).</summary>
        public Dictionary<string, int> EquipSlots { get; set; }
        /// <summary>Each attribute leaf below CHARACTER_INFO: its value at level 0 and its growth a level.</summary>
        public Dictionary<string, int[]> Attributes { get; set; }
        /// <summary>The most friends a character may have.</summary>
        public int FriendLimit { get; set; }
        /// <summary>The energy that a friend's gift brings.</summary>
        public int FriendEnergy { get; set; }

        public Shelf NpcShop { get; set; }
        public MallShop[] Mall { get; set; }
        /// <summary>The soul balls of an equipment, in order, that strengthening fills one by one.</summary>
        public VitalizeBall[] Vitalize { get; set; }
        /// <summary>The gem types (Common.TGemType names) that the sockets of each place (Common.TGemSlotType name) take.</summary>
        public Dictionary<string, string[]> GemSlotTypes { get; set; }

        public static Settings Load(string path)
        {
            return JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }
}
