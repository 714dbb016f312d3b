/*
 * Binds the server's line-count and new-line answers to ServerBranchManager and sends the matching
 * requests. Each request is a named message that is pushed only when MsgClient.Begin returns a
 * stream.
 */
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Lines (branches) of the map: how many there are, and moving to another one.
    /// </summary>
    public class MsgBranchCast : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            // Both handlers are bound to the ServerBranchManager instance that exists at
            // registration time, and that instance receives every later message.
            AddMessageHandler("BRANCH:LINE_NUM", FenteDex.Singleton<ServerBranchManager>.GetInstance().OnGetLineNum);
            AddMessageHandler("BRANCH:NEW_LINE", FenteDex.Singleton<ServerBranchManager>.GetInstance().OnNewLine);
        }

        public static void SendToGetLineNum()
        {
            BitMemStream msg = MsgClient.Begin("BRANCH:GET_LINE_NUM");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        public static void RequireChangeLine(byte line)
        {
            BitMemStream msg = MsgClient.Begin("BRANCH:CHANGE_LINE");
            if (msg != null)
            {
                msg.Serial(ref line);
                PushToServer(msg);
            }
        }
    }
}
