using Common;
using FenteDex;
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Changing the character's role and sex: once the server has changed it, GEChangeJob takes the
    /// user back to login.
    /// </summary>
    public class MsgChangeJob : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_ChangeJob_Response, OnChangeJobResponse);
        }

        public static void AskChangeJob(int role, int sex)
        {
            PBChangeJobRequest req = new PBChangeJobRequest();
            req.role = role;
            req.gender = sex;
            SendToServer(EDalrotecMessageId.MSG_ChangeJob_Request, req);
        }

        public void OnChangeJobResponse(ref BitMemStream msg)
        {
            PBChangeJobResponse res = msg.ReadPB<PBChangeJobResponse>();
            if (res != null && res.result)
            {
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChangeJob);
            }
        }
    }
}
