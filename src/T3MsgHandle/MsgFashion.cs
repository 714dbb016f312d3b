/*
 * Links fashion network messages to the two fashion managers. RegisterMessageHandler maps incoming
 * message names to static handlers, or directly to a FashionTransManager method, and those hand
 * the stream to the singleton. The send methods reset the shared MsgClient.mOutMsg buffer, write
 * the message name, then write the fields in a fixed order before PushToServer.
 */
using ZenraLix;
using FenteDex;
using T3Sheets;

namespace T3MsgHandle
{
    /// <summary>
    /// Fashion 的 MsgHandler
    /// </summary>
    public class MsgFashion : MsgSuperFather
    {
        /// <summary>
        /// The TRANS_PRICE handler is bound to the FashionTransManager instance that exists when
        /// this registration runs.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            //收到万能符新属性等数据
            AddMessageHandler("FASHION:RECEIVE_ADVANCE", ImpulseReceiveAdvance);
            AddMessageHandler("FASHION:SERVER_COMBINE_COST", ImpulseReceiveCombineCost);
            AddMessageHandler("FASHION:FASHION_TRANS_SUCCESS", ImpulseFashTransSuccess);
            AddMessageHandler("FASHION:TRANS_PRICE", Singleton<FashionTransManager>.GetInstance().OnImpulseFashionTransPrice);
        }
        public static void ImpulseReceiveAdvance(ref BitMemStream bms)
        {
            Singleton<FashionAdvanceManager>.GetInstance().ReceiveAdvance(ref bms);
        }
        public static void ImpulseReceiveCombineCost(ref BitMemStream bms)
        {
            Singleton<FashionAdvanceManager>.GetInstance().ReceiveCombineCost(ref bms);
        }
        public static void ImpulseFashTransSuccess(ref BitMemStream bms)
        {
            Singleton<FashionTransManager>.GetInstance().OnTransSuccess(ref bms);
        }
		
        #region Fashion login/logoff
		
		// 客户端请求进阶
        public static void SendAdvance(int mainSlot, int viceSlot)
        {
            // The shared outgoing buffer is reset before each message so leftover bytes from an
            // earlier send are not included.
            MsgClient.mOutMsg.Reset();
            BitMemStream bms = MsgClient.mOutMsg;
            // If the name cannot be written, nothing is serialized or sent.
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream( "FASHION:SEND_ADVANCE", ref bms))
            {
                bms.Serial(ref mainSlot);
                bms.Serial(ref viceSlot);
                PushToServer(bms);
            }
        }
		
        //发送主副时尚符消耗
        public static void SendCombineCost(int mainSlot, int viceSlot)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream bms = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream( "FASHION:CLIENT_COMBINE_COST", ref bms))
            {
                bms.Serial(ref mainSlot);
                bms.Serial(ref viceSlot);
                PushToServer(bms);
            }
        }
		//发送换装请求
		public static void sendChangeFashion(uint flag)
		{
			// The item index written after the flag is always 0.
			int itemIndex = 0;
			MsgClient.mOutMsg.Reset();
			BitMemStream bms = MsgClient.mOutMsg;
			if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream( "HIDEORSHOW:CLIENT_HIDE_SHOW", ref bms))
			{
				bms.Serial(ref flag);
				bms.Serial(ref itemIndex);
				PushToServer(bms);
			}
		}
        //发送传承
        //mainSlot:主时装；viceSlot:副时装
        public static void sendFashionTrans(uint mainSlot, uint viceSlot)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream bms = MsgClient.mOutMsg;
            if (Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream( "FASHION:FASHION_TRANS", ref bms))
            {
                bms.Serial(ref mainSlot);
                bms.Serial(ref viceSlot);
                PushToServer(bms);
            }
        }

      
        #endregion
    }
}
