using FenteDex;
using ZenraLix;

/// <summary>
/// The group meet (gathering): whether it is open to enter, how often the user met today and
/// what the last meet gave.
/// </summary>
public class GroupMeetManager : Singleton<GroupMeetManager>
{
    public bool MeetOpen;
    public int MeetTimes;
    public uint ExpGained;
    public uint MoneyGained;
    public uint ZhengQIGained;

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        MeetOpen = false;
        MeetTimes = 0;
        ExpGained = 0;
        MoneyGained = 0;
        ZhengQIGained = 0;
    }

    public void GetOpenTimes()
    {
        T3MsgHandle.MsgGroup.GetMeetTimes();
    }

    public void SendCheckMeetOpen()
    {
        T3MsgHandle.MsgGroup.SendCheckMeetOpen();
    }

    /// <summary>
    /// Whether the meet can be entered (1 bit).
    /// </summary>
    public void FlushMeetButton(ref BitMemStream stream)
    {
        stream.Serial(ref MeetOpen);
    }

    /// <summary>
    /// The meets done today (32 bits), then what the last one gave: experience, money, zhenqi.
    /// </summary>
    public void OnReceiveMeetTimes(ref BitMemStream stream)
    {
        stream.Serial(ref MeetTimes);
        stream.Serial(ref ExpGained);
        stream.Serial(ref MoneyGained);
        stream.Serial(ref ZhengQIGained);
    }
}
