// Stands in for the game's server (game server): the gem sockets of each character's equipment places (the places and the costs of the sheet gem.gem_rule, the gem types each place takes from settings gemSlotTypes): inlay, remove, open a socket, compose and transform gems; Of gives a character's sockets to other server files (another character's information).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common;
using ZentaRix;

namespace GameServer
{
    public static class Gems
    {
        const int SocketCount = 6;
        /// <summary>The sockets of each character (by id): (place, index) to the socket.</summary>
        static readonly Dictionary<uint, Dictionary<(int, int), PBGemState>> sSockets = new Dictionary<uint, Dictionary<(int, int), PBGemState>>();
        static XElement sRule;

        public static void Register()
        {
            sRule = Items.Sheets().First(e => (string)e.Attribute("name") == "gem.gem_rule");
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) SendAll(c); });
            GameConnection.OnProto(EDalrotecMessageId.MSG_GemState_Request, (c, pb) => SendAll(c));
            GameConnection.OnGeneric("GEM:ENCHASE", Enchase);
            GameConnection.OnGeneric("GEM:REMOVE", Remove);
            GameConnection.OnGeneric("GEM:UNLOCK", Unlock);
            GameConnection.OnProto(EDalrotecMessageId.MSG_GemCompose_Request, Compose);
            GameConnection.OnGeneric("GEM:TRANSFORM", Transform);
        }

        /// <summary>
        /// The character's sockets; a new character has six on each place of the rule's GemLocation:
        /// the first open, the others locked, each one that the rule says how to open unlockable.
        /// </summary>
        static Dictionary<(int, int), PBGemState> Sockets(Character ch)
        {
            if (!sSockets.TryGetValue(ch.Id, out var sockets))
            {
                sockets = new Dictionary<(int, int), PBGemState>();
                foreach (XElement place in sRule.Elements("GemLocation"))
                {
                    int type = (int)Enum.Parse<TGemSlotType>((string)place.Attribute("slotType"));
                    for (int i = 0; i < SocketCount; ++i)
                        sockets[(type, i)] = new PBGemState { gem_type = (uint)type, gem_index = (uint)i, gem_enable = i == 0, gem_unlockable = i > 0 && Rule("GemExcavate", "index", i + 1) != null };
                }
                sSockets[ch.Id] = sockets;
            }
            return sockets;
        }

        /// <summary>The character's sockets, in place and index order.</summary>
        internal static IEnumerable<PBGemState> Of(Character ch)
        {
            return Sockets(ch).Values.OrderBy(s => s.gem_type).ThenBy(s => s.gem_index);
        }

        static PBGemStateResponse All(Character ch)
        {
            PBGemStateResponse all = new PBGemStateResponse();
            all.statelist.AddRange(Of(ch));
            return all;
        }

        static void SendAll(GameConnection c)
        {
            c.SendProto(EDalrotecMessageId.MSG_GemState_Response, All(c.Character));
        }

        /// <summary>One socket's new state (the client raises its change).</summary>
        static void SendOne(GameConnection c, PBGemState socket)
        {
            c.SendProto(EDalrotecMessageId.MSG_GemState_Response, new PBGemStateResponse { statelist = { socket } });
        }

        /// <summary>The rule row of that kind whose attribute has the value, null when there is none.</summary>
        static XElement Rule(string kind, string attribute, int value)
        {
            return sRule.Elements(kind).FirstOrDefault(e => (int)e.Attribute(attribute) == value);
        }

        static XElement ItemSheet(uint id)
        {
            string name = Items.SheetName(id);
            return name == null ? null : Items.Sheets().FirstOrDefault(e => (string)e.Attribute("name") == name);
        }

        static int MoneyType(string sheetMoneyType)
        {
            return (int)(sheetMoneyType switch
            {
                "BoundMoney" => FenteDex.T3MoneyType.BOUND_MONEY,
                "BoundYuanbao" => FenteDex.T3MoneyType.BOUND_YUANBAO,
                "UnboundYuanbao" => FenteDex.T3MoneyType.UNBOUND_YUANBAO,
                _ => FenteDex.T3MoneyType.UNBOUND_MONEY,
            });
        }

        /// <summary>Pays times the rule row's cost (in its money type) and lingqi; false, paying nothing, when they are not there.</summary>
        static bool Pay(GameConnection c, XElement rule, int times)
        {
            if (rule == null)
                return false;
            int type = MoneyType((string)rule.Attribute("moneyType"));
            int cost = (int)rule.Attribute("cost") * times, lingQi = (int)rule.Attribute("lingQi") * times;
            int money = Items.Money(c.Character, type), have = (int)Pets.LingQi(c.Character);
            if (money < cost || have < lingQi)
            {
                c.SendMsgKey("TRADE_NOT_ENOUGH_MONEY");
                return false;
            }
            Items.SetMoney(c, type, money - cost);
            Pets.SpendLingQi(c, lingQi);
            return true;
        }

        /// <summary>
        /// u8 place, u8 socket, u32 gem sheet: a gem of the bag goes into the open, empty socket
        /// when the place takes gems of its type and the character pays the inlay of its level.
        /// </summary>
        static void Enchase(GameConnection c, BitReader r)
        {
            int type = r.U8(), index = r.U8();
            uint sheet = r.U32();
            PBGemState socket = Sockets(c.Character).GetValueOrDefault((type, index));
            XElement gem = ItemSheet(sheet);
            if (socket == null || !socket.gem_enable || socket.gem_sheet != 0 || gem == null || (string)gem.Attribute("m_ItemType") != "Gem" || Items.Count(c.Character, sheet) < 1)
                return;
            string[] takes = World.Settings.GemSlotTypes.GetValueOrDefault(((TGemSlotType)type).ToString()) ?? new string[0];
            if (!takes.Contains((string)gem.Attribute("gemType")))
            {
                c.SendMsgKey("GEM_TYPE_NOT_MATCH");
                return;
            }
            if (!Pay(c, Rule("GemEnchase", "level", (int)gem.Attribute("gemLevel")), 1))
                return;
            Items.TakeSheet(c, sheet, 1);
            socket.gem_sheet = sheet;
            SendOne(c, socket);
            Attributes.Update(c);
        }

        /// <summary>u8 place, u8 socket: the socket's gem goes back to the bag when the character pays the removal of its level.</summary>
        static void Remove(GameConnection c, BitReader r)
        {
            int type = r.U8(), index = r.U8();
            PBGemState socket = Sockets(c.Character).GetValueOrDefault((type, index));
            XElement gem = socket == null ? null : ItemSheet(socket.gem_sheet);
            if (gem == null)
                return;
            if (!Items.HasRoom(c.Character))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            if (!Pay(c, Rule("GemRemove", "level", (int)gem.Attribute("gemLevel")), 1))
                return;
            Items.Give(c, socket.gem_sheet, 1);
            socket.gem_sheet = 0;
            SendOne(c, socket);
            Attributes.Update(c);
        }

        /// <summary>u8 place, u8 socket: a locked socket whose earlier ones are open opens for the rule's material.</summary>
        static void Unlock(GameConnection c, BitReader r)
        {
            int type = r.U8(), index = r.U8();
            var sockets = Sockets(c.Character);
            PBGemState socket = sockets.GetValueOrDefault((type, index));
            XElement rule = Rule("GemExcavate", "index", index + 1);
            if (socket == null || socket.gem_enable || rule == null || Enumerable.Range(0, index).Any(i => !sockets[(type, i)].gem_enable))
                return;
            uint material = World.SheetId((string)rule.Attribute("strMaterial"));
            int count = (int)rule.Attribute("count");
            if (Items.Count(c.Character, material) < count)
            {
                c.SendMsgKey("MATERIAL_ONE_NOT_ENOUGH");
                return;
            }
            Items.TakeSheet(c, material, count);
            socket.gem_enable = true;
            socket.gem_unlockable = false;
            SendOne(c, socket);
        }

        /// <summary>
        /// sheet, count: count gems of the next level from the rule's material count of that gem each
        /// (the bag's gems of that sheet), when the character pays the compose of the next level.
        /// </summary>
        static void Compose(GameConnection c, MemoryStream pb)
        {
            PBGemComposeRequest request = ProtoBuf.Serializer.Deserialize<PBGemComposeRequest>(pb);
            XElement gem = ItemSheet(request.sheetid);
            if (gem == null || request.count <= 0)
                return;
            int level = (int)gem.Attribute("gemLevel") + 1;
            XElement rule = Rule("GemCompose", "level", level);
            XElement target = Items.Sheets().FirstOrDefault(e => (string)e.Attribute("m_ItemType") == "Gem" && (string)e.Attribute("gemType") == (string)gem.Attribute("gemType") && (int?)e.Attribute("gemLevel") == level);
            if (rule == null || target == null)
                return;
            int need = (int)rule.Attribute("materialCount") * request.count;
            if (Items.Count(c.Character, request.sheetid) < need)
            {
                c.SendMsgKey("MATERIAL_ONE_NOT_ENOUGH");
                return;
            }
            if (!Items.HasRoom(c.Character))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            if (!Pay(c, rule, request.count))
                return;
            Items.TakeSheet(c, request.sheetid, need);
            Items.Give(c, World.SheetId((string)target.Attribute("name")), request.count);
        }

        /// <summary>
        /// u32 gem sheet, u32 target sheet, s32 count: count gems become gems of the same level that
        /// the rule lists as their others, when the character pays the transform of that level; the
        /// answer GEM:TRANSFORM follows.
        /// </summary>
        static void Transform(GameConnection c, BitReader r)
        {
            uint sheet = r.U32(), targetId = r.U32();
            int count = r.S32();
            XElement gem = ItemSheet(sheet), target = ItemSheet(targetId);
            if (gem == null || target == null || count <= 0 || Items.Count(c.Character, sheet) < count)
                return;
            XElement rule = Rule("GemTransform", "level", (int)gem.Attribute("gemLevel"));
            string[] others = ((string)rule?.Attribute("otherGem") ?? "").Split(',');
            if (targetId == sheet || !others.Contains((string)target.Attribute("name")) || (int?)target.Attribute("gemLevel") != (int)gem.Attribute("gemLevel"))
                return;
            if (!Items.HasRoom(c.Character))
            {
                c.SendMsgKey("BAG_FULL");
                return;
            }
            if (!Pay(c, rule, count))
                return;
            Items.TakeSheet(c, sheet, count);
            Items.Give(c, targetId, count);
            c.SendGeneric("GEM:TRANSFORM", null);
        }
    }
}
