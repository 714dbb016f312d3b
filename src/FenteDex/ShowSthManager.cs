/*
 * Keeps the client's show/hide bit flags, updated from a server reply, and sends the fashion
 * show/hide choice to the server.
 */
using Common;
using T3MsgHandle;
using ZenraLix;


namespace FenteDex
{
	internal class ShowSthManager : Singleton<ShowSthManager>
	{
		//皮肤显示位存储，默认显示皮肤,参考定义 Prc_Common.HideOrShowInterface
		private uint showOrHideFlag;				

		public uint ShowOrHideFlag
		{
			get{ return showOrHideFlag; }
			set{ showOrHideFlag = value; }
		}

		public ShowSthManager()
		{
		}

		public void Init()
		{
			// Sets bit 0 and keeps any other bits.
			ShowOrHideFlag = ShowOrHideFlag | 1u;
		}

		public bool IsShow(HideOrShowInterface type)
		{
			// A type with value 3 tests the mask 1 << 3 = 8.
			uint checkNum = 1u << (int)type;
			bool res = (this.showOrHideFlag & checkNum) != 0;
			return res;
		}

		public void ChangeFashionShow( bool show )
		{
			uint param = (uint)( show ? 1 : 0 );		//0代表隐藏皮肤，1代表显示皮肤
			MsgFashion.sendChangeFashion( param );
		}

		//服务器回复客户端各个显示/隐藏flag信息,bms里为 unsigned int flag 值
		public void ReceieveFlag(ref BitMemStream bms)
		{
			if ( bms == null )
			{
				return;
			}
			uint tempFlag = 0;
			bms.Serial(ref tempFlag);
			// A message appears only when the flag value changes, chosen by the Begin bit.
			if (showOrHideFlag != tempFlag)
			{
				showOrHideFlag = tempFlag;
				if ( IsShow(HideOrShowInterface.Begin) )
				{
					RSingleton<MessageCodeMgr>.Instance.ShowMessage( "SHOW_FASHION_SUCCESS"  );
				}
				else
				{
					RSingleton<MessageCodeMgr>.Instance.ShowMessage( "HIDE_FASHION_SUCCESS" );
				}
			}
		}
	}
}
