/*
 * Carries Shilian rush requests and results between the client and ShilianRushManager. The three
 * registered named events pass the raw stream straight to the manager, which does all decoding.
 * The four senders each reset the shared MsgClient.mOutMsg, write their message name and push it
 * only when the header manager knows the name. Only StartRushShilian adds a payload.
 */
namespace T3MsgHandle
{
	internal class MsgShilianRush : MsgSuperFather
	{
		public MsgShilianRush ()
		{

		}

		public override void RegisterMessageHandler ()
		{
			AddMessageHandler ("SHILIAN_RUSH:SEND_SHILIAN_INFO", ImpluseGetShilianInfo);
			AddMessageHandler ("SHILIAN_RUSH:SHILIAN_RUSH_RESULT", ImpluseShilianRushResult);
			AddMessageHandler ("SHILIAN_RUSH:SEND_CLEAR_RESULT", ImpluseGetClearReuslt);
		}

		public static void ImpluseGetClearReuslt (ref ZenraLix.BitMemStream impluse)
		{
			// Like the other two handlers, this passes the stream by ref so ShilianRushManager
			// reads the payload itself.
			FenteDex.Singleton<FenteDex.ShilianRushManager>.GetInstance ().OnReceiveClearResult(ref impluse);
		}

		public static void ImpluseGetShilianInfo (ref ZenraLix.BitMemStream impluse)
		{
			FenteDex.Singleton<FenteDex.ShilianRushManager>.GetInstance ().OnReceiveShilianInfo (ref impluse);
		}

		public static void ImpluseShilianRushResult (ref ZenraLix.BitMemStream impluse)
		{
			FenteDex.Singleton<FenteDex.ShilianRushManager>.GetInstance ().OnReceiveShilianResult (ref impluse);
		}

		public static void StartRushShilian (byte rushWave)
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;

			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("SHILIAN_RUSH:RUSH_SHILIAN",ref msg) == true) 
			{
				// rushWave is written as one byte after the name, so only values 0 to 255 can be
				// requested.
				msg.Serial(ref rushWave);

				PushToServer (msg);
			}
		}

		public static void GetShilianInfo ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("SHILIAN_RUSH:GET_SHILIAN_INFO",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}

		/// <summary>
		/// No payload follows the name; an unknown name sends nothing and logs nothing.
		/// </summary>
		public static void ClearRushTime ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("SHILIAN_RUSH:CLEAR_SHILIAN_TIME",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}

		public static void CancelForShilianRush ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("SHILIAN_RUSH:CANCEL_SHILIAN_RUSH",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}
    }
}
