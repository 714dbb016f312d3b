using System.Collections.Generic;
using Common;

namespace FenteDex
{
    /// <summary>
    /// The client's event queue. AddEvent queues an event for the caller to fill; OnUpdate (each
    /// frame, from the game state manager) hands every event that is due to the functions
    /// registered for its id, in the order the events were added.
    /// </summary>
    public class ClientEventManager : RealSingleton<ClientEventManager>
    {
        public delegate void VoidDelegate(ClientEvent eve);

        private Dictionary<GameEventID, List<VoidDelegate>> mProcessFunctions = new Dictionary<GameEventID, List<VoidDelegate>>();
        private List<ClientEvent> mEvents = new List<ClientEvent>();

        public static ClientEventManager instance
        {
            get { return GetInstance(); }
        }

        public void AddProcessFunction(GameEventID id, VoidDelegate fun)
        {
            List<VoidDelegate> funs;
            if (!mProcessFunctions.TryGetValue(id, out funs))
            {
                funs = new List<VoidDelegate>();
                mProcessFunctions.Add(id, funs);
            }
            if (!funs.Contains(fun))
                funs.Add(fun);
        }

        public void RemoveProcessFunction(GameEventID id, VoidDelegate fun)
        {
            List<VoidDelegate> funs;
            if (mProcessFunctions.TryGetValue(id, out funs))
                funs.Remove(fun);
        }

        public ClientEvent AddEvent(GameEventID id)
        {
            ClientEvent e = new ClientEvent(id);
            mEvents.Add(e);
            return e;
        }

        /// <summary>Dispatches the event now instead of at the next update.</summary>
        public void ImmediatelyActiveEvent(ClientEvent e)
        {
            if (e == null)
                return;
            mEvents.Remove(e);
            Dispatch(e);
        }

        /// <summary>Drops the events not yet dispatched.</summary>
        public void ClearProcessEvent()
        {
            mEvents.Clear();
        }

        /// <summary>
        /// Events added while dispatching wait for the next update.
        /// </summary>
        public void OnUpdate()
        {
            float now = UnityEngine.Time.time;
            List<ClientEvent> due = new List<ClientEvent>();
            foreach (ClientEvent e in mEvents)
            {
                if (e.mActiveTime <= now)
                    due.Add(e);
            }
            foreach (ClientEvent e in due)
            {
                if (mEvents.Remove(e))
                    Dispatch(e);
            }
        }

        private void Dispatch(ClientEvent e)
        {
            List<VoidDelegate> funs;
            if (!mProcessFunctions.TryGetValue(e.GetID(), out funs))
                return;
            foreach (VoidDelegate fun in funs.ToArray())
                fun(e);
        }
    }
}
