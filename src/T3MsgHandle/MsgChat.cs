/*
 * Sends chat as protobuf requests, either on a channel or privately to one character by full id.
 * It decodes each chat response into a PBChatContent and passes it to ChatManager.
 */
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Chat lines: sent on a channel or privately to one character, and received from the server
    /// for ChatManager.
    /// </summary>
    public class MsgChat : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Chat_Response, OnChatResponse);
        }

        /// <summary>
        /// Content is passed by reference but is only read here; it is copied into the request
        /// before sending.
        /// </summary>
        public static void SendChannelChat(byte channel, ref string content)
        {
            PBChatRequire req = new PBChatRequire();
            req.chat_channel = channel;
            req.chat_content = content;
            SendToServer(EDalrotecMessageId.MSG_Chat_Require, req);
        }

        public static void SendPrivateChat(ulong fullId, ref string content)
        {
            PBPrivateChat req = new PBPrivateChat();
            req.role_id = fullId;
            req.chat_content = content;
            SendToServer(EDalrotecMessageId.MSG_Chat_Private_Require, req);
        }

        /// <summary>
        /// The whole body is decoded as one PBChatContent. An instance method is used because it is
        /// registered from the instance.
        /// </summary>
        private void OnChatResponse(ref BitMemStream msg)
        {
            FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().ReceivedChat(msg.ReadPB<PBChatContent>());
        }
    }
}
