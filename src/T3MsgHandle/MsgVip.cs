/*
 * Handles the login-gift exchange over Dalrotec message ids rather than named headers.
 * OnLoginGiftResponse decodes a PBLoginGiftResponse with ReadPB and passes its ok flag to
 * VipManager, doing nothing when the result is null. GainVipLoginGift and VipLoginGiftStateRequest
 * each send an empty PBCommonNoParam under different request ids.
 */
using ZentaRix;
using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    class MsgVip : MsgSuperFather
    {
        public MsgVip()
        {

        }

        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_LoginGift_Response, OnLoginGiftResponse);
        }

        public static void OnLoginGiftResponse(ref BitMemStream msg)
        {
            PBLoginGiftResponse pbMsg = msg.ReadPB<PBLoginGiftResponse>();
            if (pbMsg != null)
            {
                Singleton<VipManager>.GetInstance().SendStateEvent(pbMsg.ok);
            }
        }

        public static void GainVipLoginGift()
        {
            PBCommonNoParam cm = new PBCommonNoParam();
            SendToServer(EDalrotecMessageId.MSG_GetLoginGift_Request, cm);
        }

        public static void VipLoginGiftStateRequest()
        {
            PBCommonNoParam cm = new PBCommonNoParam();
            SendToServer(EDalrotecMessageId.MSG_LoginGift_Request, cm);
        }
    }
}
