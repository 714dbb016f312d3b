using FenteDex;

/// <summary>
/// Counts behind the red badges: the friend conversations waiting to be read.
/// </summary>
public class RedIconManger : Singleton<RedIconManger>
{
    public uint FriendMsgCount;
}
