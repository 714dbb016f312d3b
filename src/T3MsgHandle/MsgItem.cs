/*
 * Turns item actions into server requests and routes the server's item answers to the inventory,
 * money and item windows. Named requests are built by a few helpers: SerialLoc writes one place,
 * SendLoc writes one place and an optional operation, SendLocs writes a count and then places, and
 * SendInts writes a run of ints. Answers arrive as protobuf messages decoded with ReadPB. They go
 * to PlayerInvManager or MoneyManger, to VitalizeInvPc and EvaluateInvPc only while those windows
 * exist, or out as client events built by RaiseOn.
 */
using System;
using System.Collections.Generic;
using FenteDex;
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Item messages. Requests are named messages "ITEM:..."; an item's place travels as its
    /// inventory (32 bits) and slot (32 bits). The inventory, its items and money come back as
    /// protobuf messages.
    /// </summary>
    public class MsgItem : MsgSuperFather
    {
        /// <summary>
        /// Every handler here is keyed by a protobuf message id; the named "ITEM:..." messages are
        /// only sent, never received here.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Inv_Response, OnInvResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Item_Response, OnItemResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_ItemAdd_Response, OnItemAddResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_ItemRm_Response, OnItemRemoveResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_ItemMove_Response, OnItemMoveResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Slot_Inform, OnSlotInform);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Money_Inform, OnMoneyInform);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_VitaInfo_Response, OnVitaInfoResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Vita_Response, OnVitaResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Combine_Response, OnCombineResponse);
            // RaiseOn builds a separate handler for each answer type, and each handler raises its
            // own event with the decoded answer.
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_EchInfo_Response, RaiseOn<PBMsgEchInfoResponse>(Common.GameEventID.enGEItemEchInfoRet));
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Enchant_Response, RaiseOn<PBMsgEchResponse>(Common.GameEventID.enGEItemEchRet));
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_EchOne_Response, RaiseOn<PBMsgEchOneResponse>(Common.GameEventID.enGEItemEchOneRet));
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_EvaInfo_Response, OnEvaInfoResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Evaluate_Response, OnEvaluateResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Legacy_Response, RaiseOn<PBMsgLegacyResponse>(Common.GameEventID.enGEItemLegacyRet));
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_ItemDis_Response, RaiseOn<PBMsgItemDisResponse>(Common.GameEventID.enGEItemDisRet));
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_MatComb_Response, RaiseOn<PBMsgMatComResponse>(Common.GameEventID.enGEItemPropComRet));
        }

        /// <summary>
        /// Both parts are cast to int so that each goes out as a 32-bit value, inventory first and
        /// then slot, which matches the order the server reads.
        /// </summary>
        private static void SerialLoc(BitMemStream msg, INVENTORY.TInvLocation loc)
        {
            int inv = (int)loc.InvType;
            int slot = (int)loc.Slot;
            msg.Serial(ref inv);
            msg.Serial(ref slot);
        }

        /// <summary>
        /// Only an op of 0 or more is written. The default of -1, or any negative op, sends the
        /// place alone: SendEnchantItem(loc, -3) sends just inv and slot.
        /// </summary>
        private static void SendLoc(string name, INVENTORY.TInvLocation loc, int op = -1)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                SerialLoc(msg, loc);
                if (op >= 0)
                {
                    msg.Serial(ref op);
                }
                PushToServer(msg);
            }
        }

        /// <summary>
        /// The count comes first so the server knows how many places follow. A list of two places
        /// sends 2 followed by two inv and slot pairs.
        /// </summary>
        private static void SendLocs(string name, List<INVENTORY.TInvLocation> locs)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                // The list must not be null, since its Count is read here; an empty list sends
                // only a count of 0.
                uint count = (uint)locs.Count;
                msg.Serial(ref count);
                foreach (INVENTORY.TInvLocation loc in locs)
                {
                    SerialLoc(msg, loc);
                }
                PushToServer(msg);
            }
        }

        /// <summary>
        /// The values are written in argument order, so SendUseItemEx sends the bag slot and then
        /// the count.
        /// </summary>
        private static void SendInts(string name, params int[] values)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                for (int i = 0; i < values.Length; ++i)
                {
                    msg.Serial(ref values[i]);
                }
                PushToServer(msg);
            }
        }

        public static void SendComponse(INVENTORY.TInvLocation designer, INVENTORY.TInvLocation legacy)
        {
            // The designer's place goes before the legacy item's place, and the server tells them
            // apart only by this order.
            SendLocs("ITEM:COMPOSE", new List<INVENTORY.TInvLocation> { designer, legacy });
        }

        public static void SendComposePropRequest(INVENTORY.TInvLocation designer)
        {
            SendLoc("ITEM:COMPOSE_PROP", designer);
        }

        public static void SendDisintegrateItem(List<INVENTORY.TInvLocation> locs)
        {
            SendLocs("ITEM:DISINTEGRATE", locs);
        }

        public static void SendEnchantInfoItem(INVENTORY.TInvLocation loc)
        {
            SendLoc("ITEM:ENCHANT_INFO", loc);
        }

        public static void SendEnchantItem(INVENTORY.TInvLocation loc, int op)
        {
            SendLoc("ITEM:ENCHANT", loc, op);
        }

        public static void SendSingleEnchant(INVENTORY.TInvLocation loc, int op)
        {
            SendLoc("ITEM:SINGLE_ENCHANT", loc, op);
        }

        public static void SendEvaInfoRequest(INVENTORY.TInvLocation loc)
        {
            SendLoc("ITEM:EVA_INFO", loc);
        }

        public static void SendEvaluateRequest(INVENTORY.TInvLocation loc, int op)
        {
            SendLoc("ITEM:EVALUATE", loc, op);
        }

        public static void SendVitaInfo(INVENTORY.TInvLocation loc)
        {
            SendLoc("ITEM:VITA_INFO", loc);
        }

        public static void SendVitalize(INVENTORY.TInvLocation loc, int ballSlot)
        {
            SendLoc("ITEM:VITALIZE", loc, ballSlot);
        }

        public static void SendLegacyRequest(INVENTORY.TInvLocation oldItem, INVENTORY.TInvLocation newItem)
        {
            // The old item goes first and the new item second, in the same two-place layout as
            // SendComponse.
            SendLocs("ITEM:LEGACY", new List<INVENTORY.TInvLocation> { oldItem, newItem });
        }

        /// <summary>
        /// Asks for the items at these places, of the user (charId 0) or of another character;
        /// the answer (MSG_Item_Response) carries seqId back.
        /// </summary>
        public static void SendItemRequest(ulong charId, int seqId, List<INVENTORY.TInvLocation> locs)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:ITEM_INFO");
            if (msg != null)
            {
                // The layout is the character id (64 bits), the sequence id, the place count, then
                // each place.
                msg.SerialUInt64(ref charId);
                msg.Serial(ref seqId);
                uint count = (uint)locs.Count;
                msg.Serial(ref count);
                foreach (INVENTORY.TInvLocation loc in locs)
                {
                    SerialLoc(msg, loc);
                }
                PushToServer(msg);
            }
        }

        public static void SendEquip(int bagSlot)
        {
            // A single int is sent, the bag slot to equip from.
            SendInts("ITEM:EQUIP", bagSlot);
        }

        public static void SendUnequip(int equipSlot)
        {
            SendInts("ITEM:UNEQUIP", equipSlot);
        }

        public static void SendUseItemEx(int bagSlot, int count)
        {
            SendInts("ITEM:USE", bagSlot, count);
        }

        /// <summary>
        /// A count (32 bits), then each place and quantity (32 bits each).
        /// </summary>
        public static void SendSellItem(List<PBMsgSlotQuantity> slots)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:SELL");
            if (msg != null)
            {
                // The list must not be null. Each entry writes three ints in the order inventory,
                // slot, quantity; two entries make 1 + 6 values.
                uint count = (uint)slots.Count;
                msg.Serial(ref count);
                foreach (PBMsgSlotQuantity slot in slots)
                {
                    int inv = slot.inv_type;
                    int index = slot.slot;
                    int quantity = slot.count;
                    msg.Serial(ref inv);
                    msg.Serial(ref index);
                    msg.Serial(ref quantity);
                }
                PushToServer(msg);
            }
        }

        public static void SendPickItem(uint dataSetId)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:PICK");
            if (msg != null)
            {
                // The id goes out as one 32-bit value.
                msg.Serial(ref dataSetId);
                PushToServer(msg);
            }
        }

        public static void SendReNewItem(uint slot, int days)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:RENEW");
            if (msg != null)
            {
                msg.Serial(ref slot);
                msg.Serial(ref days);
                PushToServer(msg);
            }
        }

        public static void SendSwallowItem(ushort invType, int slot, uint count)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:SWALLOW");
            if (msg != null)
            {
                // The inventory type comes first as a ushort, then the slot and the count.
                msg.Serial(ref invType);
                msg.Serial(ref slot);
                msg.Serial(ref count);
                PushToServer(msg);
            }
        }

        public static void SendUseHorn(ushort bagSlot, string text)
        {
            BitMemStream msg = MsgClient.Begin("ITEM:USE_HORN");
            if (msg != null)
            {
                msg.Serial(ref bagSlot);
                // The horn text is written after the bag slot in the stream's own string format.
                msg.Serial(ref text);
                PushToServer(msg);
            }
        }

        public static void OnInvResponse(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnMsgPlayerInvInfo(msg.ReadPB<PBMsgInvInfoInform>());
        }

        public static void OnItemResponse(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnMsgItemInfo(msg.ReadPB<PBMsgItemInfoResponse>());
        }

        public static void OnItemAddResponse(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnMsgItemAdd(msg.ReadPB<PBMsgItemAddInform>());
        }

        public static void OnItemRemoveResponse(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnMsgItemRemove(msg.ReadPB<PBMsgItemRemoveInform>());
        }

        public static void OnItemMoveResponse(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnMsgItemMove(msg.ReadPB<PBMsgItemMoveInform>());
        }

        public static void OnSlotInform(ref BitMemStream msg)
        {
            Singleton<PlayerInvManager>.GetInstance().OnSlotInform(msg.ReadPB<PBMsgSlotInform>());
        }

        public static void OnMoneyInform(ref BitMemStream msg)
        {
            Singleton<MoneyManger>.GetInstance().OnMoneyInform(msg.ReadPB<PBMsgMoneyInform>());
        }

        public static void OnVitaInfoResponse(ref BitMemStream msg)
        {
            PBMsgVitInfoResponse pb = msg.ReadPB<PBMsgVitInfoResponse>();
            // The answer is decoded even when the window is closed; in that case it is thrown
            // away.
            if (VitalizeInvPc.Instance != null)
            {
                VitalizeInvPc.Instance.OnVitaInfoResponse(pb);
            }
        }

        public static void OnCombineResponse(ref BitMemStream msg)
        {
            // The combine answer is read only if the event could be added; otherwise the body
            // stays unread.
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEComposeSuccess);
            if (eve != null)
            {
                eve.AddParameter(msg.ReadPB<PBMsgCombineResponse>());
            }
        }

        /// <summary>A handler that raises the event with the answer (a T) as its parameter, for the window that listens to it.</summary>
        private static MsgHeaderDelegate RaiseOn<T>(Common.GameEventID id)
        {
            // The returned lambda keeps id, so each registration raises its own event with its own
            // answer type.
            return (ref BitMemStream msg) =>
            {
                ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(id);
                // If AddEvent returns null, the body is never decoded and the answer is lost.
                if (eve != null)
                {
                    eve.AddParameter(msg.ReadPB<T>());
                }
            };
        }

        public static void OnEvaInfoResponse(ref BitMemStream msg)
        {
            PBMsgEvaInfoResponse pb = msg.ReadPB<PBMsgEvaInfoResponse>();
            // GetInstance is called twice, and the answer reaches the window only if both calls
            // return it.
            if (EvaluateInvPc.GetInstance() != null)
            {
                EvaluateInvPc.GetInstance().OnEvaInfoResponse(pb);
            }
        }

        public static void OnEvaluateResponse(ref BitMemStream msg)
        {
            PBMsgEvaResponse pb = msg.ReadPB<PBMsgEvaResponse>();
            if (EvaluateInvPc.GetInstance() != null)
            {
                EvaluateInvPc.GetInstance().OnEvaResponse(pb);
            }
        }

        public static void OnVitaResponse(ref BitMemStream msg)
        {
            // This is the same pattern as OnVitaInfoResponse: decode first, then forward only if
            // the vitalize window exists.
            PBMsgVitResponse pb = msg.ReadPB<PBMsgVitResponse>();
            if (VitalizeInvPc.Instance != null)
            {
                VitalizeInvPc.Instance.OnVitalizeResponse(pb);
            }
        }
    }
}
