using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// The mailbox: requests on mails by id (read, delete, take attachments) and the server's
    /// mailbox changes for MailManager.
    /// </summary>
    public class MsgMail : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_MailBox_Response, OnMailBoxResponse);
        }

        public static void SendRequire(PBMailRequire require)
        {
            SendToServer(EDalrotecMessageId.MSG_MailBox_Require, require);
        }

        private void OnMailBoxResponse(ref BitMemStream msg)
        {
            FenteDex.Singleton<MailManager>.GetInstance().OnMailResponse(msg.ReadPB<PBMailResponse>());
        }
    }
}
