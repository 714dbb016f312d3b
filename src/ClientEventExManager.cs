using System.Collections.Generic;
using Common;
using FenteDex;

/// <summary>
/// The server's timed activities (charge rewards, shops...) that the pay award window shows: the
/// activities, which one the window shows, and their times as text.
/// </summary>
public class ClientEventExManager : Singleton<ClientEventExManager>
{
    public delegate void OnActOperatedHandle(IEventBase changedEvent, int opearCode);

    /// <summary>The activity of the window's "others" tab, 0 for none.</summary>
    public uint OthersActivityId;

    private List<IEventBase> mEvents = new List<IEventBase>();
    private TActivityTypeEx mActivityType = TActivityTypeEx.Unknown;
    private VoidDelegate mEventsFlush;
    private OnActOperatedHandle mEventChange;

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        mEvents.Clear();
        mActivityType = TActivityTypeEx.Unknown;
        OthersActivityId = 0;
    }

    public List<IEventBase> GetEvents()
    {
        return mEvents;
    }

    public IEventBase GetEvent(TActivityTypeEx type)
    {
        return mEvents.Find(e => e.GetType() == type);
    }

    public IEventBase GetEvent(uint id)
    {
        return mEvents.Find(e => e.GetID() == id);
    }

    public bool CheckEvent(TActivityTypeEx type)
    {
        return GetEvent(type) != null;
    }

    public void SetActivityType(TActivityTypeEx type)
    {
        mActivityType = type;
    }

    public TActivityTypeEx GetActivityType()
    {
        return mActivityType;
    }

    /// <summary>The "others" tab's activity, else the activity of the kind shown.</summary>
    public uint GetActivityId()
    {
        if (OthersActivityId != 0)
            return OthersActivityId;
        IEventBase e = GetEvent(mActivityType);
        return e == null ? 0 : e.GetID();
    }

    /// <summary>"start to end" in local time, each in the given format.</summary>
    public string GetData(uint start, uint end, string to, string format)
    {
        return string.Format("{0} {1} {2}", ClientTime.GetDataTime(start).ToString(format), to, ClientTime.GetDataTime(end).ToString(format));
    }

    public string GetDataTime(uint time)
    {
        return ClientTime.GetDataTime(time).ToString("yyyy-MM-dd HH:mm:ss");
    }

    public void RegisterEventsFlushHandle(VoidDelegate fun) { mEventsFlush += fun; }
    public void UnRegisterEventsFlushHandle(VoidDelegate fun) { mEventsFlush -= fun; }
    public void RegisterEventChangeHandle(OnActOperatedHandle fun) { mEventChange += fun; }
    public void UnRegisterEventChangeHandle(OnActOperatedHandle fun) { mEventChange -= fun; }
}
