// Stands in for the game's server (game server): relays chat lines to the characters of their channel, private lines to their addressee, horn lines (a horn from the bag used up) to everyone.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZentaRix;

namespace GameServer
{
    public static class Chat
    {
        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_Chat_Require, Say);
            GameConnection.OnProto(EDalrotecMessageId.MSG_Chat_Private_Require, Whisper);
            GameConnection.OnGeneric("ITEM:USE_HORN", Horn);
        }

        const string HornSheet = "h_lb_001_01.sitem";

        /// <summary>
        /// u16 bag slot, the text: one horn of that slot is used up and the text goes to every
        /// character in the world as a top line with the sender's name and id. No text, no horn.
        /// </summary>
        static void Horn(GameConnection c, BitReader r)
        {
            int slot = r.U16();
            string text = r.String();
            Character ch = c.Character;
            if (ch == null || string.IsNullOrEmpty(text) || Items.Bag(ch).FirstOrDefault(i => i.slot == slot)?.sheet_id != World.SheetId(HornSheet))
                return;
            c.SendProto(EDalrotecMessageId.MSG_ItemRm_Response, new PBMsgItemRemoveInform { inv_type = (int)INVENTORY.TInventory.enBag, item_list = { Items.Take(ch, slot, 1) } });
            foreach (GameConnection other in GameConnection.Sessions.Where(s => s.Character != null).ToList())
                other.SendGeneric("STRING:UCSTRING", w => { w.String(text); w.Bool(true); w.String(ch.Name); w.U64((ulong)ch.Id << 24); });
        }

        /// <summary>
        /// A world line goes to every character in the world, a team line to the sender's team, a
        /// group line to the sender's group; a line of another speakable channel goes back to its
        /// sender alone. The sender's id is its role id in the high bits, as the client reads it; its team's
        /// id goes with it (ushort.MaxValue for none), for the name link's menu to apply to that team.
        /// </summary>
        static void Say(GameConnection c, MemoryStream pb)
        {
            PBChatRequire request = ProtoBuf.Serializer.Deserialize<PBChatRequire>(pb);
            Character ch = c.Character;
            if (ch == null || string.IsNullOrEmpty(request.chat_content) || request.chat_channel >= (uint)TChatChannel.speackChannelCount)
                return;
            PBChatContent line = new PBChatContent
            {
                chat_channel = request.chat_channel,
                sender_id = (ulong)ch.Id << 24,
                sender_name = ch.Name,
                team_id = Teams.Of(ch.Id)?.Id ?? ushort.MaxValue,
                chat_content = new PBStr { original_str = request.chat_content },
            };
            bool world = request.chat_channel == (uint)TChatChannel.universe;
            IEnumerable<uint> members = request.chat_channel == (uint)TChatChannel.team ? Teams.Of(ch.Id)?.Members
                : request.chat_channel == (uint)TChatChannel.guild ? Groups.Of(ch.Id)?.Members : null;
            foreach (GameConnection other in GameConnection.Sessions.Where(s => s == c || s.Character != null && (world || members != null && members.Contains(s.Character.Id))).ToList())
                other.SendProto(EDalrotecMessageId.MSG_Chat_Response, line);
        }

        /// <summary>A private line goes on the friend channel to the character of role_id's short id, when it is online.</summary>
        static void Whisper(GameConnection c, MemoryStream pb)
        {
            PBPrivateChat request = ProtoBuf.Serializer.Deserialize<PBPrivateChat>(pb);
            GameConnection to = GameConnection.Sessions.FirstOrDefault(s => s.Character != null && s.Character.Id == request.role_id >> 24);
            if (c.Character == null || to == null || string.IsNullOrEmpty(request.chat_content))
                return;
            to.SendProto(EDalrotecMessageId.MSG_Chat_Response, new PBChatContent
            {
                chat_channel = (uint)TChatChannel.friend,
                sender_id = (ulong)c.Character.Id << 24,
                sender_name = c.Character.Name,
                chat_content = new PBStr { original_str = request.chat_content },
            });
        }
    }
}
