/*
 * Sends gem requests to the server and routes gem replies back into the client. Some requests are
 * written as named messages into the shared MsgClient.mOutMsg buffer, and others are built as
 * protobuf objects sent with a message id. RegisterMessageHandler must run before the transform
 * reply can raise GETransformGemAns and before the gem-state reply can reach GemSlotManager.
 */
using System;
using FenteDex;
using ZenraLix;
using Common;
using UnityEngine;

namespace T3MsgHandle
{
	public class MsgGem : MsgSuperFather
	{
		public MsgGem() { }
		public override void RegisterMessageHandler()
		{
			AddMessageHandler("GEM:TRANSFORM", ImpulseGemTransformAns);
			AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_GemState_Response, OnGemStateResponse);
		}

		/// <summary>
		/// The reply stream is never read, so listeners learn only that a transform answer arrived
		/// and get none of its data.
		/// </summary>
		public void ImpulseGemTransformAns(ref BitMemStream impulse)
		{
			ClientEventManager.GetInstance().AddEvent(GameEventID.GETransformGemAns);
		}

		public static void SendGemCompose(uint sheetID, Int32 count)
		{
			ZentaRix.PBGemComposeRequest req = new ZentaRix.PBGemComposeRequest();
			req.sheetid = sheetID;
			req.count = count;
			SendToServer(ZentaRix.EDalrotecMessageId.MSG_GemCompose_Request, req);
		}

		public static void SendGemTransform(uint sheetID, uint targetID, int count)
		{
			// Reset clears whatever the previous send left in the shared buffer. The fields after
			// the name are written in a fixed order, sheet id, target id, then count, and the
			// receiver reads them in that order.
			MsgClient.mOutMsg.Reset();
			BitMemStream		t_msgStream = MsgClient.mOutMsg;
			// If the message name cannot be written, the method returns without sending anything.
			if (!GenericXmlMsgHeaderManager.Instance.PushNameToStream("GEM:TRANSFORM", ref t_msgStream))
				return;

			t_msgStream.Serial(ref sheetID);
			t_msgStream.Serial(ref targetID);
			t_msgStream.Serial(ref count);

			PushToServer(t_msgStream);
		}

		public static void SendGemUnlock(byte type, byte index)
		{
			MsgClient.mOutMsg.Reset();
			BitMemStream t_msgStream = MsgClient.mOutMsg;
			if (!GenericXmlMsgHeaderManager.Instance.PushNameToStream("GEM:UNLOCK", ref t_msgStream))
				return;

			// Only the slot type and index are sent.
			t_msgStream.Serial(ref type);
			t_msgStream.Serial(ref index);

			PushToServer(t_msgStream);
		}

		public static void SendGemEnchase(byte type, byte index, uint sheetID)
		{
			MsgClient.mOutMsg.Reset();
			BitMemStream t_msgStream = MsgClient.mOutMsg;
			if (!GenericXmlMsgHeaderManager.Instance.PushNameToStream("GEM:ENCHASE", ref t_msgStream))
				return;

			t_msgStream.Serial(ref type);
			t_msgStream.Serial(ref index);
			t_msgStream.Serial(ref sheetID);

			PushToServer(t_msgStream);
		}

		public static void SendGemRemove(byte type, byte index)
		{
			MsgClient.mOutMsg.Reset();
			BitMemStream t_msgStream = MsgClient.mOutMsg;
			if (!GenericXmlMsgHeaderManager.Instance.PushNameToStream("GEM:REMOVE", ref t_msgStream))
				return;

			t_msgStream.Serial(ref type);
			t_msgStream.Serial(ref index);

			PushToServer(t_msgStream);
		}

        public static void SendOBOtherGem(UInt64 charId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream t_msgStream = MsgClient.mOutMsg;
            if (!GenericXmlMsgHeaderManager.Instance.PushNameToStream("GEM:OBOTHER", ref t_msgStream))
                return;

            // The character id goes through SerialUInt64 rather than the generic Serial overload
            // used by the other senders.
            t_msgStream.SerialUInt64(ref charId);

            PushToServer(t_msgStream);
        }

		/// <summary>
		/// Sends an empty request for the gem slot state. The answer arrives at OnGemStateResponse,
		/// which passes the whole response to GemSlotManager.Load.
		/// </summary>
		public static void SendGemStateRequest()
		{
			ZentaRix.PBCommonNoParam req = new ZentaRix.PBCommonNoParam();
			SendToServer(ZentaRix.EDalrotecMessageId.MSG_GemState_Request, req);
		}

		public static void OnGemStateResponse(ref BitMemStream msg)
		{
			ZentaRix.PBGemStateResponse resp = msg.ReadPB<ZentaRix.PBGemStateResponse>();
			GemSlotManager.GetInstance().Load(resp);
		}
	}
}
