/*
 * Requests and handles golden bag use counts and golden bag use through protobuf messages keyed by
 * message id. A times reply is stored in GoldenBagManager, and then GEFlushGoldenBag is raised. A
 * use reply is handed straight to GoldenBagManager.OnMsgItemInfo. Using a bag goes out as a
 * special item-use request, not as a golden-bag message.
 */
using System;
using FenteDex;
using ZenraLix;
using Common;

namespace T3MsgHandle
{
	class MsgGoldenBag : MsgSuperFather
	{
        public MsgGoldenBag()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_GoldenBagTimes_Response, OnGoldenBagTimesResponse);
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_GoldenBagUse_Response, OnGoldenBagUseResponse);
        }

        public static void AskOpenGoldenBagTimes()
        {
            ZentaRix.PBMsgGoldenBagTimesRequest req = new ZentaRix.PBMsgGoldenBagTimesRequest();
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_GoldenBagTimes_Request, req);
        }

        public static void OnGoldenBagTimesResponse(ref BitMemStream msg)
        {
            ZentaRix.PBMsgGoldenBagTimesResponse req = msg.ReadPB<ZentaRix.PBMsgGoldenBagTimesResponse>();
            // When req is null, nothing is stored and no refresh event is raised.
            if (req != null)
            {
                UInt32 nUseTime = req.times;
                // The count is stored before the event is raised, so listeners see the new value.
                GoldenBagManager.GetInstance().SetGoldenBagUseTimes(nUseTime);
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEFlushGoldenBag);
            }
        }

        public static void OnGoldenBagUseResponse(ref BitMemStream msg)
        {
            ZentaRix.PBMsgGoldenBagUseResponse req = msg.ReadPB<ZentaRix.PBMsgGoldenBagUseResponse>();
            GoldenBagManager.GetInstance().OnMsgItemInfo(req);
        }

        /// <summary>
        /// Uses exactly one item from slot nSlot, with logic_code fixed at 1.
        /// </summary>
        public static void GoldenBagUseRequest(int nSlot)
        {
            ZentaRix.PBMsgItemUseSpecialRequest req = new ZentaRix.PBMsgItemUseSpecialRequest();
            req.slot = nSlot;
            req.count = 1;
            req.logic_code = 1;
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_ItemUse_Special_Request, req);
        }
    }
}
