// Stands in for the game's server (game server): hands out the rewards of activities, tasks and gifts by their item sheet: a currency (the first four TItemType) goes to the purse, experience to the character, anything else to the bag with the reward's item notice.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public static class Rewards
    {
        /// <summary>The item notice (AddItemTips_config's op_id) of a reward.</summary>
        const int RewardNotice = 2;

        /// <summary>The m_ItemType of each item sheet (by name).</summary>
        static readonly Dictionary<string, Common.TItemType> sTypes = XDocument.Load(Path.Combine(World.DataDir, "sheet.ab", "data", "sheet.xml")).Root.Elements("sheet")
            .Where(e => (string)e.Attribute("class") == "ItemSheet" && e.Attribute("m_ItemType") != null)
            .ToDictionary(e => (string)e.Attribute("name"), e => System.Enum.Parse<Common.TItemType>((string)e.Attribute("m_ItemType")));

        /// <summary>count of the item sheet to the character; false when it does not fit in the bag.</summary>
        public static bool Give(GameConnection c, string sheet, int count)
        {
            Common.TItemType type = sTypes.GetValueOrDefault(sheet, Common.TItemType.UNDEFINED);
            if (type <= Common.TItemType.UnboundYuanbao)
            {
                Items.SetMoney(c, (int)type, Items.Money(c.Character, (int)type) + count);
                return true;
            }
            if (type == Common.TItemType.Exp)
                return Gm.AddExp(c, count.ToString());
            return Items.Give(c, World.SheetId(sheet), count, RewardNotice);
        }
    }
}
