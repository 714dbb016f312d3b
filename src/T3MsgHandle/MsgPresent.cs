/*
 * Routes gift-package messages between the server and PresentManager. The two registered
 * name-keyed handlers pass the incoming stream to PresentManager untouched, so all decoding
 * happens there. The two senders build their message in the shared MsgClient.mOutMsg buffer: reset
 * it, write the message name, append any payload, then push. When the header manager does not know
 * the name, nothing is sent and only a debug line is logged.
 */
namespace T3MsgHandle
{
	class MsgPresent : MsgSuperFather
	{
		public MsgPresent ()
		{

		}

		public override void RegisterMessageHandler ()
		{
			AddMessageHandler ("PRESENT:PUSH_PRESENT_LIST", ImpulsePresents);
			AddMessageHandler ("PRESENT:PUSH_PRESENT_LISTEX", ImpulsePresentsEx);
		}

		public static void ImpulsePresentsEx (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PresentManager>.GetInstance ().ImpulsePersentListEx(ref impulse);
		}

		public static void ImpulsePresents (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PresentManager>.GetInstance ().ImpulsePersentList(ref impulse);
		}

        // 领取礼包
		public static void SendGetPresent(uint activeId) {
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			// Reset must come before the name is written, because every sender in these classes
			// reuses this one buffer.
			msg.Reset();
			
			string strMessageName = "PRESENT:GET_PRESENT";
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream(
                strMessageName, ref msg) == true) {
                msg.Serial(ref activeId);

				PushToServer(msg);
			}
			else {
				Common.DebugLog.Log("Msg definition:" + strMessageName + " does not exist.");
			}
		}

        // 请求礼包列表
		public static void SendGetPresentList() {
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			msg.Reset();
			
			string strMessageName = "PRESENT:REQUIRE_PRESENT_LIST";
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream(
                strMessageName, ref msg) == true)
            {
                PushToServer(msg);
            }
            else {
                Common.DebugLog.Log("Msg definition:" + strMessageName + " does not exist.");
            }
		}
    }
}
