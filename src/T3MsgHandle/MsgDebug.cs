using Common;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// GM commands for the server and what the client tells it of opened functions and guides.
    /// </summary>
    public class MsgDebug : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
        }

        /// <summary>
        /// A GM command for the server named by sendTo: whether it acts on the selected entity
        /// (1 bit), sendTo, sendName and the arguments.
        /// </summary>
        public static void command2Server(bool addEntity, string sendTo, string sendName, string args)
        {
            BitMemStream msg = MsgClient.Begin("DEBUG:COMMAND");
            if (msg != null)
            {
                msg.Serial(ref addEntity);
                msg.Serial(ref sendTo);
                msg.Serial(ref sendName);
                msg.Serial(ref args);
                PushToServer(msg);
            }
        }

        private static void Send(string name, int value)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                msg.Serial(ref value);
                PushToServer(msg);
            }
        }

        public static void openFunc(Window window) { Send("DEBUG:OPEN_FUNC", (int)window); }

        public static void setGuide_Use(GuideType guide) { Send("DEBUG:GUIDE_USE", (int)guide); }
    }
}
