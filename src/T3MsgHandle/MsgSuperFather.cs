using System.Collections.Generic;

namespace T3MsgHandle
{
    /// <summary>
    /// Base for the message handler classes: it collects name-keyed handlers and offers the two
    /// send paths, named messages and Dalrotec messages.
    /// </summary>
    public abstract class MsgSuperFather
    {
        protected MsgSuperFather()
        {
        }

        #region MessageHandleMap

        public class MsgAndHandler
        {
            internal string Name;
            internal ZenraLix.MsgHeaderDelegate Callback;

            public MsgAndHandler(string name, ZenraLix.MsgHeaderDelegate callback)
            {
                Name = name;
                Callback = callback;
            }
        }

        /// <summary>
        /// This only holds name/callback pairs; something outside this class must read it to wire
        /// them up.
        /// </summary>
        internal List<MsgAndHandler> _HandlerList = new List<MsgAndHandler>();

        public abstract void RegisterMessageHandler();
        #endregion  //MessageHandleMap

        /// <summary>
        /// A single static Dalrotec sender is shared by every handler class.
        /// </summary>
        protected static ZentaRix.GameplayMessage m_DalrotecMessage = new ZentaRix.GameplayMessage();
        protected void AddMessageHandler(string name, ZenraLix.MsgHeaderDelegate callback)
        {
            MsgAndHandler data = new MsgAndHandler(name, callback);
            _HandlerList.Add(data);
        }

        protected void AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId msgId, ZenraLix.MsgHeaderDelegate callback)
        {
            // Dalrotec handlers go straight to DalrotecMessageManager rather than into
            // _HandlerList.
            FenteDex.Singleton<DalrotecMessageManager>.GetInstance().AddDalrotecMessageHandler((uint)msgId, callback);
        }

        /// <summary>
        /// sendNow is ignored; every message goes through SendActionGeneric.
        /// </summary>
        protected static bool PushToServer(ZenraLix.BitMemStream outMsg, bool sendNow = false)
        {
            return FenteDex.Singleton<FenteDex.GameClient>.GetInstance().GetNetManager().SendActionGeneric(outMsg);
        }

        protected static bool SendToServer<T>(ZentaRix.EDalrotecMessageId id, T pb) where T : class
        {
            return m_DalrotecMessage.Send<T>(id, pb);
        }

        protected static bool SendToServer(ZentaRix.EDalrotecMessageId id)
        {
            return m_DalrotecMessage.Send(id);
        }
    }

}
