/*
 * Routes the TITLE:ACTIVE message to TitleManager and builds the TITLE:USE request. The incoming
 * stream is passed on unread, so TitleManager reads its fields. The outgoing request writes the
 * sheet id and then a zero isEquip byte after the header.
 */
using ZentaRix;
using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    public class MsgTitle : MsgSuperFather
    {
        public MsgTitle()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("TITLE:ACTIVE", ImpulseActive);
        }

        public void ImpulseActive(ref BitMemStream impulse)
        {
            TitleManager tmgr = Singleton<FenteDex.TitleManager>.GetInstance();
            tmgr.ChangeTitleStateInfo(ref impulse);
        }
        public static void SendUseOrUnuseTitle(uint sheetId)
        {
            byte isEquip = 0;
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;

            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("TITLE:USE", ref outStream))
            {
                outStream.Serial(ref sheetId);
                outStream.Serial(ref isEquip);
                PushToServer(outStream);
            }
        }
    }
}
