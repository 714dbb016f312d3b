/*
 * Routes the server's show/hide flag message to ShowSthManager.ReceieveFlag, which reads the flag
 * value from the stream.
 */
using Common;
using UnityEngine;
using T3Sheets;
using ProtoTable;
using FenteDex;
using ZenraLix;
using T3MsgHandle;


namespace T3MsgHandle
{
    public class MsgShowSth : MsgSuperFather
    {
        public MsgShowSth()
        {
        }


		public override void RegisterMessageHandler()
		{
			AddMessageHandler("HIDEORSHOW:SERVER_RECEIEVE_FLAG", new MsgHeaderDelegate(ImpulseReceieveFlag));
		}


		//服务器回复客户端各个显示/隐藏flag信息,bms里为 unsigned int flag 值
		public static void ImpulseReceieveFlag(ref BitMemStream bms)
		{
			// The stream is passed on by reference, so the manager reads from the same stream.
			ShowSthManager.GetInstance().ReceieveFlag(ref bms);
		}
    }
}
