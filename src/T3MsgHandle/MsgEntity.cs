using FenteDex;
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Requests about characters and maps; another character's information comes back as
    /// MSG_CharInfo_Response.
    /// </summary>
    public class MsgEntity : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_CharInfo_Response, Singleton<OtherCharManager>.GetInstance().Serial);
        }

        public static void SendCharInfoGet(ulong charId)
        {
            PBMsgCharInfoResquest req = new PBMsgCharInfoResquest();
            req.char_id = charId;
            SendToServer(EDalrotecMessageId.MSG_CharInfo_Request, req);
        }

        /// <summary>
        /// Asks for the maps to go through from one map to another (16 bits each).
        /// </summary>
        public static void GetMapPath(ushort fromMapId, ushort toMapId)
        {
            BitMemStream msg = MsgClient.Begin("ENTITY:MAP_PATH");
            if (msg != null)
            {
                msg.Serial(ref fromMapId);
                msg.Serial(ref toMapId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Fills the user's energy.
        /// </summary>
        public static void FillEnergy()
        {
            BitMemStream msg = MsgClient.Begin("ENTITY:FILL_ENERGY");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }
    }
}
