/*
 * Routes incoming messages to callbacks by numeric id: a handler is stored once per id, and
 * executing an id that has no handler returns without doing anything.
 */
using System.Collections.Generic;
using ZenraLix;
using FenteDex;

public class DalrotecMessageManager : Singleton<DalrotecMessageManager>
{
    private Dictionary<uint, MsgHeaderDelegate> m_DalrotecMessageHandlerMap = new Dictionary<uint, MsgHeaderDelegate>();

    public void AddDalrotecMessageHandler(uint msgId, MsgHeaderDelegate callback)
    {
        // The first registration for an id is kept; later ones for the same id are dropped without
        // replacing it.
        if (m_DalrotecMessageHandlerMap.ContainsKey(msgId))
        {
            return;
        }

        m_DalrotecMessageHandlerMap.Add(msgId, callback);
    }

    public void ExecuteDalrotecMessage(uint msgId, BitMemStream msg)
    {
        MsgHeaderDelegate callback = null;
        if (!m_DalrotecMessageHandlerMap.TryGetValue(msgId, out callback))
        {
            return;
        }
        callback(ref msg);
    }
}
