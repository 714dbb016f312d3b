// Stands in for the game's server (game server): keeps each character's bag (first filled from settings startingItems) and answers item info.
using System.Collections.Generic;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Items
    {
        /// <summary>Bag slots of each character (by id).</summary>
        static readonly Dictionary<uint, List<PBMsgInvSlot>> sBags = new Dictionary<uint, List<PBMsgInvSlot>>();

        public static void Register()
        {
            GameConnection.OnGeneric("ITEM:ITEM_INFO", ItemInfo);
        }

        static PBMsgInvSlot NewSlot(int slot, StartingItem item)
        {
            return new PBMsgInvSlot
            {
                slot = slot,
                bind = item.Bind ? 1 : 0,
                sheet_id = World.SheetId(item.Sheet),
                quantity = item.Quantity,
                price = World.Settings.SellPrices.GetValueOrDefault(item.Sheet),
            };
        }

        /// <summary>The character's bag; a new character's holds the starting items, one a slot.</summary>
        public static List<PBMsgInvSlot> Bag(Character ch)
        {
            if (!sBags.TryGetValue(ch.Id, out List<PBMsgInvSlot> bag))
            {
                bag = World.Settings.StartingItems.Select((item, i) => NewSlot(i, item)).ToList();
                sBags[ch.Id] = bag;
            }
            return bag;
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
                PBMsgInvSlot found = ch != null && inv == (int)INVENTORY.TInventory.enBag ? Bag(ch).FirstOrDefault(s => s.slot == slot) : null;
                if (found != null)
                    answer.item_list.Add(new PBMsgItem { inv_id = (uint)inv, slot_info = found });
            }
            c.SendProto(EDalrotecMessageId.MSG_Item_Response, answer);
        }
    }
}
