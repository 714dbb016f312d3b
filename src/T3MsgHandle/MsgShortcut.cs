/*
 * Sends a single shortcut-bar change as the named message SHORTCUT:OPT; no incoming handlers are
 * registered, and an unknown name sends nothing.
 */
namespace T3MsgHandle
{
    public class MsgShortcut : MsgSuperFather
    {
        public MsgShortcut()
        {
            
        }

        public override void RegisterMessageHandler ()
		{

		}


		public static void SendUpdateShortcut(byte slot1, byte slot2, byte opt, uint sheetId, ushort param)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("SHORTCUT:OPT",ref msg) == true)
			{
				// Fields go out as opt, slot1, slot2, sheetId, param, which is not the parameter
				// order.
				msg.Serial(ref opt);
				msg.Serial(ref slot1);
				msg.Serial(ref slot2);
				msg.Serial(ref sheetId);
				msg.Serial(ref param);

				PushToServer(msg);
			}
			else 
			{
			}
			
			msg = null;
		}
    }
}
